using System;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Steamworks;

public partial class VanityMirrorManager : MonoBehaviour
{
	//Awake
	public void Awake()
	{
		if (_current != null && _current != this) 
		{
			Destroy (this.gameObject);
			return;
		} 
		else 
		{
			_current = this;
		}
	}

	public void Update ()
	{
		//If we've left the character creator scene while the mirror is open, close the menu.
		if (Application.loadedLevelName != "_Steam_Player_Character_Creator" && _isOpen == true)
		{
			_menuElement._isOpen = false;
			_menuElement.OpenCloseMenu ();

		}
	}

	//1) OPEN AUTO-STUFF.
	public IEnumerator Init_MenuElement()
	{
		yield return new WaitForSeconds (0.2f);
		_menuElement.OpenCloseMenu ();
	}


	//1) RACE MODEL VIEWPORT MANAGEMENT.
	public void Handle_RaceModelViewport()
	{

	}

	public void Set_CustomizationTab(int _index)
	{
		//First, disable all tabs.
		for (int i = 0; i < _customizationTabs.Length; i++) 
		{
			_customizationTabs [i].gameObject.SetActive (false);
		}

		//Second, enable the tab we want to focus on.
		_customizationTabs [_index].gameObject.SetActive (true);
		_currentCustomizationTab = _index;


	}

	public void Start_RaceModelDisplayRotation_Left()
	{
		_isRotatingDisplay = true;
		_rotationValue = 90f;

	}

	public void Start_RaceModelDisplayRotation_Right()
	{
		_isRotatingDisplay = true;
		_rotationValue = -90f;
	}

	public void Stop_RaceModelDisplayRotation()
	{
		_isRotatingDisplay = false;
	}

	public void Reset_RaceModelDisplayRotation()
	{
		_isRotatingDisplay = false;
		_setRaceModel.transform.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));
		_rotationValue = 90f;
	}

	public void RandomizeAll()
	{
		Randomize_ColorSliders ();
		Randomize_HeadSettings ();
		Randomize_BodySliders ();
	}

	public void Apply_TextureValue(int _value)
	{
		if (_value == 0) { 
			_scriptRace.bodyTextureMap = _setRaceModel._bodyTextureMap;
		}

		//Select our texture value.
		Texture2D _tx = _scriptRace._allTextures [_value];
		_scriptRace.bodyTextureMap = _tx;
		_setRaceModel.Apply_TextureParameter (_tx);
	}

	#region Color Management
	public void Randomize_ColorSliders()
	{
		Randomize_BodyColor ();
		Randomize_HairColor ();
		Randomize_MiscColor ();
	}

	public void Randomize_BodyColor()
	{
		_scriptRace.bodyHue = UnityEngine.Random.Range (0f, 1f);
		_scriptRace.bodyBrightness = UnityEngine.Random.Range (0.15f, 0.85f);
		_scriptRace.bodyContrast = UnityEngine.Random.Range (0.15f, 1.10f);
		_scriptRace.bodySaturation = UnityEngine.Random.Range (0.50f, 1.25f);
		//Apply the params.
		_setRaceModel.PlayerVanityMode_SetBodyModelVariables ();
		_hueSlider.value = _scriptRace.bodyHue;
		_brightnessSlider.value = _scriptRace.bodyBrightness;
		_contrastSlider.value = _scriptRace.bodyContrast;
		_saturationSlider.value = _scriptRace.bodySaturation;
	}

	public void Randomize_HairColor()
	{
		_scriptRace.hairHue = UnityEngine.Random.Range (0f, 1f);
		_scriptRace.hairBrightness = UnityEngine.Random.Range (0.15f, 0.85f);
		_scriptRace.hairContrast = UnityEngine.Random.Range (0.15f, 1.10f);
		_scriptRace.hairSaturation = UnityEngine.Random.Range (0.50f, 1.25f);

		//UPDATE VISUALS.
		_setRaceModel.PlayerVanityMode_SetHMVariables ();
		_hairHueSlider.value = _scriptRace.hairHue;
		_hairBrightnessSlider.value = _scriptRace.hairBrightness;
		_hairContrastSlider.value = _scriptRace.hairContrast;
		_hairSaturationSlider.value = _scriptRace.hairSaturation;
	}

	public void Randomize_MiscColor()
	{
		_scriptRace.miscHue = UnityEngine.Random.Range (0f, 1f);
		_scriptRace.miscBrightness = UnityEngine.Random.Range (0.15f, 0.85f);
		_scriptRace.miscContrast= UnityEngine.Random.Range (0.15f, 1.10f);
		_scriptRace.miscSaturation = UnityEngine.Random.Range (0.50f, 1.25f);
		//UPDATE VISUALS.
		_setRaceModel.PlayerVanityMode_SetMiscModelVariables ();
		_miscHueSlider.value = _scriptRace.miscHue;
		_miscBrightnessSlider.value = _scriptRace.miscBrightness;
		_miscContrastSlider.value = _scriptRace.miscContrast;
		_miscSaturationSlider.value = _scriptRace.miscSaturation;
	}

	public void Reset_Colors()
	{
		_scriptRace.bodyHue = 0.5f;
		_scriptRace.bodyBrightness = 0.5f;
		_scriptRace.bodyContrast = 0.9f;
		_scriptRace.bodySaturation = 0.9f;
		_scriptRace.hairHue = 0.5f;
		_scriptRace.hairBrightness = 0.5f;
		_scriptRace.hairContrast = 0.9f;
		_scriptRace.hairSaturation = 0.9f;
		_scriptRace.miscHue = 0.5f;
		_scriptRace.miscBrightness = 0.5f;
		_scriptRace.miscContrast= 0.9f;
		_scriptRace.miscSaturation = 0.9f;
		//Apply the params.
		_setRaceModel.PlayerVanityMode_SetBodyModelVariables ();
		_hueSlider.value = _scriptRace.bodyHue;
		_brightnessSlider.value = _scriptRace.bodyBrightness;
		_contrastSlider.value = _scriptRace.bodyContrast;
		_saturationSlider.value = _scriptRace.bodySaturation;

		//Apply the params.
		_setRaceModel.PlayerVanityMode_SetHMVariables ();
		_hairHueSlider.value = _scriptRace.hairHue;
		_hairBrightnessSlider.value = _scriptRace.hairBrightness;
		_hairContrastSlider.value = _scriptRace.hairContrast;
		_hairSaturationSlider.value = _scriptRace.hairSaturation;

		//UPDATE VISUALS.
		_setRaceModel.PlayerVanityMode_SetMiscModelVariables ();
		_miscHueSlider.value = _scriptRace.miscHue;
		_miscBrightnessSlider.value = _scriptRace.miscBrightness;
		_miscContrastSlider.value = _scriptRace.miscContrast;
		_miscSaturationSlider.value = _scriptRace.miscSaturation;
	}
	#endregion

	#region Head Customization
	public void Apply_EarValue(int _value)
	{
		//Assert our ear variation accordingly.
		_scriptRace.earVariation = _value;
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
	}

	public void Apply_EyeValue(int _value)
	{
		_scriptRace.eyeVariation = _value;
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
	}

	public void Apply_MouthValue(int _value)
	{
		_scriptRace.mouthVariation = _value;
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
	}

	public void Apply_HairValue(int _value)
	{
		_scriptRace.hairVariation = _value;
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
	}

	public void Apply_MiscValue(int _value)
	{
		_scriptRace.miscVariation = _value;
		_setRaceModel.PlayerVanityMode_SetMiscModel ();
	}

	public void Reset_Head()
	{
		_scriptRace.headWidth = 0.9f;
		_scriptRace.muzzle = 1f;
		_scriptRace.earVariation = 0;
		_scriptRace.eyeVariation = 0;
		_scriptRace.mouthVariation = 0;
		_scriptRace.hairVariation = 0;
		_scriptRace.miscVariation = 0;

		//Apply params and set sliders.
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
		_headSlider_headWidth.value = _scriptRace.headWidth;
		_headSlider_muzzle.value = _scriptRace.muzzle;

		_setRaceModel.PlayerVanityMode_SetMiscModelVariables ();
	}

	public void Randomize_HeadSettings()
	{
		//Randomize our head variations.
		Randomize_HairStyle();
		Randomize_Misc ();
		Randomize_Face ();
	}

	public void Randomize_HairStyle()
	{
		_scriptRace.hairVariation = UnityEngine.Random.Range (0, 9);
	}

	public void Randomize_Misc()
	{
		_scriptRace.miscVariation = UnityEngine.Random.Range (0, 9);
	}

	public void Randomize_Face()
	{
		_scriptRace.earVariation = UnityEngine.Random.Range (0, 11);
		_scriptRace.eyeVariation = 0;
		_scriptRace.mouthVariation = UnityEngine.Random.Range (0, 9);
	}
	#endregion

	#region Body Customization
	public void SelectBodyPreset_Male()
	{
		_scriptRace.bodyWidth = 1f;
		_scriptRace.armWidth = 1f;
		_scriptRace.chestSize = 1f;
		_scriptRace.bellySize = 1f;
		_scriptRace.stomachWidth = 1f;
		_setRaceModel.PlayerVanityMode_SetBodySliders ();
	}

	public void SelectBodyPreset_Female()
	{
		_scriptRace.bodyWidth = 0.9f;
		_scriptRace.armWidth = 0.7f;
		_scriptRace.chestSize = 1.2f;
		_scriptRace.bellySize = 0.5f;
		_scriptRace.stomachWidth = 1.25f;
		_setRaceModel.PlayerVanityMode_SetBodySliders ();
	}

	public void Apply_TailValue(int _value)
	{
		//Assert our tail variation accordingly.
		_scriptRace.tailVariation = _value;
		_setRaceModel.PlayerVanityMode_SetTailVariation (_value);
	}

	public void Randomize_BodySliders()
	{
		_scriptRace.bodyHeight = UnityEngine.Random.Range (0.8f, 1.2f);
		_scriptRace.bodyWidth = UnityEngine.Random.Range (0.8f, 1.2f);
		_scriptRace.armWidth = UnityEngine.Random.Range (0.8f, 1.2f);
		_scriptRace.chestSize = UnityEngine.Random.Range (0.5f, 1.5f);
		_scriptRace.bellySize = UnityEngine.Random.Range (0.5f, 1.5f);
		_scriptRace.stomachWidth = UnityEngine.Random.Range (0.8f, 1.2f);
		_setRaceModel.PlayerVanityMode_SetBodySliders ();
	}

	public void ToggleBoobs()
	{
		_displayBoobs = !_displayBoobs;
		if (_displayBoobs == true) {
			_chestIcon.sprite = _boobIcoSprite;
		} else {
			_chestIcon.sprite = _torsoIcoSprite;
		}

		_setRaceModel.PlayerVanityMode_SetBreasts ();
	}

	public void Reset_Body()
	{
		_bodySlider_height.value = _scriptRace.bodyHeight;
		_bodySlider_width.value = _scriptRace.bodyWidth;
		_bodySlider_armWidth.value = _scriptRace.armWidth;
		_bodySlider_chestSize.value = _scriptRace.chestSize;
		_bodySlider_bellySize.value = _scriptRace.bellySize;
		_bodySlider_bottomWidth.value = _scriptRace.stomachWidth;
		_setRaceModel.PlayerVanityMode_SetBodySliders ();
	}
	#endregion



	//2) RESET THE DISPLAY PARAMETERS.
	public IEnumerator Init_ResetParams()
	{
		yield return new WaitForSeconds (0.2f);
		Reset_Colors();
		Reset_Body ();
		Reset_Head ();
		Reset_RaceModelDisplayRotation ();
	}

	public void Apply_RaceModelDisplayParams()
	{
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
	}

	public void Send_NewCharacterAppearance()
	{
		//	Call command to manifest
		NetworkIdentity localIdentity = NetworkClient.connection.identity;
		PlayerCharacterAppearance _pAppearance = localIdentity.GetComponent<PlayerCharacterAppearance> ();

		_pAppearance._pProfile = new PlayerAppearance_Profile
		{
			//Head
			_headWidth = _pVisual._headWidth,
			_muzzle = _pVisual._muzzle,
			_earVariation = (byte)_pVisual._earIndex,
			_eyeVariation = (byte)_pVisual._eyeIndex,
			_mouthVariation = (byte)_pVisual._mouthIndex,

			//Body
			_heightMod = _pVisual._heightMod,
			_widthMod = _pVisual._widthMod,
			_armWidth = _pVisual._armWidth,
			_chestSize = _pVisual._chestSize,
			_bellySize = _pVisual._bellySize,
			_stomachWidth = _pVisual._stomachWidth,
			_tailVariation = (byte)_pVisual._tailIndex,

			//Colors
			_bodyHue = _pVisual._bodyHue,
			_bodyBrightness = _pVisual._bodyBrightness,
			_bodyContrast = _pVisual._bodyContrast,
			_bodySaturation = _pVisual._bodySaturation,
			_hairHue = _pVisual._hairHue,
			_hairBrightness = _pVisual._hairBrightness,
			_hairContrast = _pVisual._hairContrast,
			_hairSaturation = _pVisual._hairSaturation,
			_miscHue = _pVisual._miscHue,
			_miscBrightness = _pVisual._miscBrightness,
			_miscContrast = _pVisual._miscContrast,
			_miscSaturation = _pVisual._miscSaturation,

			//Models
			_bodyTextureMap = _pVisual._bodyCoat,
			_hairVariation = (byte)_pVisual._hairIndex,
			_miscVariation = (byte)_pVisual._miscIndex,

		}; _pAppearance.RPC_Update_CharacterAppearance ();

		//	Call command to send toggles
		NetworkIdentity nI = NetworkClient.connection.identity;
		PlayerAppearanceDisplay _pDisplay = nI.GetComponent<PlayerAppearanceDisplay> ();
		_pDisplay._raceName = _pVisual._raceString;
		_pDisplay._gender = _pVisual._gender [0].ToString ();
	}




}
