/*
 * Drives a character appearance editor opened from a mirror. Opening records the local player's
 * visual and race, then enables the menu element after a short delay. Each UI handler writes
 * values into _setRaceModel, the preview model, and calls one of its PlayerVanityMode_ methods to
 * redraw it. Where sliders show those values, the handler writes them back so the UI matches.
 * Randomize and Reset methods group these writes by colors, head and body, and
 * Send_NewCharacterAppearance copies the preview's state into a new profile on the local player's
 * networked PlayerVisual.
 */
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
		// Keeps one instance: a later copy destroys its own GameObject and returns before
		// registering, so _current stays on the first one.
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

	/// <summary>
	/// Runs every frame but only acts while _isOpen is true and the loaded level name differs from
	/// the one recorded in Open_VanityMirror.
	/// </summary>
	public void Update ()
	{
		//If we've left the scene the mirror was opened in while it is open, close the menu.
		if (Application.loadedLevelName != _openedInScene && _isOpen == true)
		{
			_menuElement.isEnabled = false;
			// The assignment inside the argument clears _isOpen and passes false in one step, so
			// this branch stops firing on later frames.
			_menuElement.EnableElement (_isOpen = false);

		}
	}

	//0) OPEN: a mirror of the map (its trigger) shows the local player's look to edit.
	string _openedInScene;
	/// <summary>
	/// _pVisual must be read first, because LocateRace takes its race name from _pVisual's
	/// appearance struct; _scriptRace is later used by Apply_TextureValue and
	/// Send_NewCharacterAppearance.
	/// </summary>
	public void Open_VanityMirror()
	{
		_pVisual = Player._mainPlayer._pVisual;
		_scriptRace = GameManager._current.LocateRace(_pVisual._playerAppearanceStruct._raceName);
		// Recorded so Update can tell when the player has left this scene with the menu still
		// open.
		_openedInScene = Application.loadedLevelName;
		// The menu is not shown here; the coroutine enables it about 0.2 seconds after this call
		// returns.
		StartCoroutine(Init_MenuElement());
	}

	public void Close_VanityMirror()
	{
		// Only clears _isOpen; _openedInScene is left as is, and Update ignores it while _isOpen
		// is false.
		_menuElement.EnableElement(_isOpen = false);
	}

	//1) OPEN AUTO-STUFF.
	public IEnumerator Init_MenuElement()
	{
		// WaitForSeconds uses scaled time, so with Time.timeScale at 0 the menu would not appear.
		yield return new WaitForSeconds (0.2f);
		_menuElement.EnableElement (_isOpen = true);
	}


	//1) RACE MODEL VIEWPORT MANAGEMENT.
	public void Handle_RaceModelViewport()
	{

	}

	/// <summary>
	/// _index must be a valid index into _customizationTabs; an out-of-range value throws after
	/// every tab is already hidden, leaving none visible and _currentCustomizationTab unchanged.
	/// </summary>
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
		// Only sets the flag and a signed value, +90 for left and -90 for right; these methods do
		// not turn the model themselves.
		_rotationValue = 90f;

	}

	public void Start_RaceModelDisplayRotation_Right()
	{
		_isRotatingDisplay = true;
		_rotationValue = -90f;
	}

	public void Stop_RaceModelDisplayRotation()
	{
		// Leaves _rotationValue untouched; the next Start_ call overwrites it anyway.
		_isRotatingDisplay = false;
	}

	public void Reset_RaceModelDisplayRotation()
	{
		_isRotatingDisplay = false;
		// Faces the model at 180 degrees yaw and restores _rotationValue to the left-direction
		// value.
		_setRaceModel.transform.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));
		_rotationValue = 90f;
	}

	/// <summary>
	/// Leaves the skin texture and tail untouched; through Randomize_Face the eye index always ends
	/// up 0.
	/// </summary>
	public void RandomizeAll()
	{
		Randomize_ColorSliders ();
		Randomize_HeadSettings ();
		Randomize_BodySliders ();
	}

	public void Apply_TextureValue(int _value)
	{
		if (_value == 0) { 
			_setRaceModel._setTextureIndex = 0;
		}

		//Select our texture value.
		Texture _tx = _scriptRace._skinTextureGroups [_value]._textures [0];
		_setRaceModel._setTextureIndex = _value;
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
		// Float Random.Range includes both ends, so hue spans the full 0 to 1 range while the
		// other three values stay in narrower bands; hair and misc use the same bands.
		_setRaceModel._setSkinColorProfile._hue = UnityEngine.Random.Range (0f, 1f);
		_setRaceModel._setSkinColorProfile._brightness = UnityEngine.Random.Range (0.15f, 0.85f);
		_setRaceModel._setSkinColorProfile._contrast = UnityEngine.Random.Range (0.15f, 1.10f);
		_setRaceModel._setSkinColorProfile._saturation = UnityEngine.Random.Range (0.50f, 1.25f);
		//Apply the params.
		_setRaceModel.PlayerVanityMode_SetBodyModelVariables ();
		// The sliders are set after the redraw so the UI shows the randomized values.
		_hueSlider.value = _setRaceModel._setSkinColorProfile._hue;
		_brightnessSlider.value = _setRaceModel._setSkinColorProfile._brightness;
		_contrastSlider.value = _setRaceModel._setSkinColorProfile._contrast;
		_saturationSlider.value = _setRaceModel._setSkinColorProfile._saturation;
	}

	public void Randomize_HairColor()
	{
		_setRaceModel._setHairColorProfile._hue = UnityEngine.Random.Range (0f, 1f);
		_setRaceModel._setHairColorProfile._brightness = UnityEngine.Random.Range (0.15f, 0.85f);
		_setRaceModel._setHairColorProfile._contrast = UnityEngine.Random.Range (0.15f, 1.10f);
		_setRaceModel._setHairColorProfile._saturation = UnityEngine.Random.Range (0.50f, 1.25f);

		//UPDATE VISUALS.
		_setRaceModel.PlayerVanityMode_SetHMVariables ();
		_hairHueSlider.value = _setRaceModel._setHairColorProfile._hue;
		_hairBrightnessSlider.value = _setRaceModel._setHairColorProfile._brightness;
		_hairContrastSlider.value = _setRaceModel._setHairColorProfile._contrast;
		_hairSaturationSlider.value = _setRaceModel._setHairColorProfile._saturation;
	}

	public void Randomize_MiscColor()
	{
		_setRaceModel._setMiscColorProfile._hue = UnityEngine.Random.Range (0f, 1f);
		_setRaceModel._setMiscColorProfile._brightness = UnityEngine.Random.Range (0.15f, 0.85f);
		_setRaceModel._setMiscColorProfile._contrast= UnityEngine.Random.Range (0.15f, 1.10f);
		_setRaceModel._setMiscColorProfile._saturation = UnityEngine.Random.Range (0.50f, 1.25f);
		//UPDATE VISUALS.
		_setRaceModel.PlayerVanityMode_SetMiscModelVariables ();
		_miscHueSlider.value = _setRaceModel._setMiscColorProfile._hue;
		_miscBrightnessSlider.value = _setRaceModel._setMiscColorProfile._brightness;
		_miscContrastSlider.value = _setRaceModel._setMiscColorProfile._contrast;
		_miscSaturationSlider.value = _setRaceModel._setMiscColorProfile._saturation;
	}

	/// <summary>
	/// Neutral defaults for all three profiles are hue and brightness 0.5, contrast and saturation
	/// 0.9; each profile is then redrawn and its four sliders synced, in the same order as the
	/// randomizers.
	/// </summary>
	public void Reset_Colors()
	{
		_setRaceModel._setSkinColorProfile._hue = 0.5f;
		_setRaceModel._setSkinColorProfile._brightness = 0.5f;
		_setRaceModel._setSkinColorProfile._contrast = 0.9f;
		_setRaceModel._setSkinColorProfile._saturation = 0.9f;
		_setRaceModel._setHairColorProfile._hue = 0.5f;
		_setRaceModel._setHairColorProfile._brightness = 0.5f;
		_setRaceModel._setHairColorProfile._contrast = 0.9f;
		_setRaceModel._setHairColorProfile._saturation = 0.9f;
		_setRaceModel._setMiscColorProfile._hue = 0.5f;
		_setRaceModel._setMiscColorProfile._brightness = 0.5f;
		_setRaceModel._setMiscColorProfile._contrast= 0.9f;
		_setRaceModel._setMiscColorProfile._saturation = 0.9f;
		//Apply the params.
		_setRaceModel.PlayerVanityMode_SetBodyModelVariables ();
		_hueSlider.value = _setRaceModel._setSkinColorProfile._hue;
		_brightnessSlider.value = _setRaceModel._setSkinColorProfile._brightness;
		_contrastSlider.value = _setRaceModel._setSkinColorProfile._contrast;
		_saturationSlider.value = _setRaceModel._setSkinColorProfile._saturation;

		//Apply the params.
		_setRaceModel.PlayerVanityMode_SetHMVariables ();
		_hairHueSlider.value = _setRaceModel._setHairColorProfile._hue;
		_hairBrightnessSlider.value = _setRaceModel._setHairColorProfile._brightness;
		_hairContrastSlider.value = _setRaceModel._setHairColorProfile._contrast;
		_hairSaturationSlider.value = _setRaceModel._setHairColorProfile._saturation;

		//UPDATE VISUALS.
		_setRaceModel.PlayerVanityMode_SetMiscModelVariables ();
		_miscHueSlider.value = _setRaceModel._setMiscColorProfile._hue;
		_miscBrightnessSlider.value = _setRaceModel._setMiscColorProfile._brightness;
		_miscContrastSlider.value = _setRaceModel._setMiscColorProfile._contrast;
		_miscSaturationSlider.value = _setRaceModel._setMiscColorProfile._saturation;
	}
	#endregion

	#region Head Customization
	public void Apply_EarValue(int _value)
	{
		//Assert our ear variation accordingly.
		_setRaceModel._setEarIndex = _value;
		// The ear, eye, mouth and hair setters all share this one head redraw; the misc setter
		// uses PlayerVanityMode_SetMiscModel instead.
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
	}

	public void Apply_EyeValue(int _value)
	{
		_setRaceModel._setEyeIndex = _value;
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
	}

	public void Apply_MouthValue(int _value)
	{
		_setRaceModel._setMouthIndex = _value;
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
	}

	public void Apply_HairValue(int _value)
	{
		_setRaceModel._setHairIndex = _value;
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
	}

	public void Apply_MiscValue(int _value)
	{
		_setRaceModel._setMiscIndex = _value;
		_setRaceModel.PlayerVanityMode_SetMiscModel ();
	}

	public void Reset_Head()
	{
		// Unlike Reset_Body, only the two head sliders are synced here; the indices return to 0
		// without any slider update.
		_setRaceModel._headWidth = 0.9f;
		_setRaceModel._muzzleWeight = 1f;
		_setRaceModel._setEarIndex = 0;
		_setRaceModel._setEyeIndex = 0;
		_setRaceModel._setMouthIndex = 0;
		_setRaceModel._setHairIndex = 0;
		_setRaceModel._setMiscIndex = 0;

		//Apply params and set sliders.
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
		_headSlider_headWidth.value = _setRaceModel._headWidth;
		_headSlider_muzzle.value = _setRaceModel._muzzleWeight;

		_setRaceModel.PlayerVanityMode_SetMiscModelVariables ();
	}

	/// <summary>
	/// The three helpers only set indices, and the redraw happens once here afterwards; called
	/// alone, they change no visuals.
	/// </summary>
	public void Randomize_HeadSettings()
	{
		//Randomize our head variations.
		Randomize_HairStyle();
		Randomize_Misc ();
		Randomize_Face ();
		_setRaceModel.PlayerVanityMode_SetHeadModelVariables ();
		_setRaceModel.PlayerVanityMode_SetMiscModel ();
	}

	public void Randomize_HairStyle()
	{
		// Integer Random.Range excludes the maximum, so hair and misc get 0 to 8, ears 0 to 10,
		// and mouth 0 to 8.
		_setRaceModel._setHairIndex = UnityEngine.Random.Range (0, 9);
	}

	public void Randomize_Misc()
	{
		_setRaceModel._setMiscIndex = UnityEngine.Random.Range (0, 9);
	}

	public void Randomize_Face()
	{
		_setRaceModel._setEarIndex = UnityEngine.Random.Range (0, 11);
		_setRaceModel._setEyeIndex = 0;
		_setRaceModel._setMouthIndex = UnityEngine.Random.Range (0, 9);
	}
	#endregion

	#region Body Customization
	public void SelectBodyPreset_Male()
	{
		// The presets leave height at its current value, and unlike Reset_Body they do not update
		// the body sliders.
		_setRaceModel._widthWeight = 1f;
		_setRaceModel._armWeight = 1f;
		_setRaceModel._boobWeight = 1f;
		_setRaceModel._bellyWeight = 1f;
		_setRaceModel._bottomWeight = 1f;
		_setRaceModel.PlayerVanityMode_SetBodySliders ();
	}

	public void SelectBodyPreset_Female()
	{
		_setRaceModel._widthWeight = 0.9f;
		_setRaceModel._armWeight = 0.7f;
		_setRaceModel._boobWeight = 1.2f;
		_setRaceModel._bellyWeight = 0.5f;
		_setRaceModel._bottomWeight = 1.25f;
		_setRaceModel.PlayerVanityMode_SetBodySliders ();
	}

	public void Apply_TailValue(int _value)
	{
		//Assert our tail variation accordingly.
		_setRaceModel._setTailIndex = _value;
		// The index is stored for Send_NewCharacterAppearance and also passed straight to the tail
		// setter.
		_setRaceModel.PlayerVanityMode_SetTailVariation (_value);
	}

	public void Randomize_BodySliders()
	{
		// Height, width, arms and bottom vary within 0.8 to 1.2, while chest and belly get the
		// wider 0.5 to 1.5 band.
		_setRaceModel._heightWeight = UnityEngine.Random.Range (0.8f, 1.2f);
		_setRaceModel._widthWeight = UnityEngine.Random.Range (0.8f, 1.2f);
		_setRaceModel._armWeight = UnityEngine.Random.Range (0.8f, 1.2f);
		_setRaceModel._boobWeight = UnityEngine.Random.Range (0.5f, 1.5f);
		_setRaceModel._bellyWeight = UnityEngine.Random.Range (0.5f, 1.5f);
		_setRaceModel._bottomWeight = UnityEngine.Random.Range (0.8f, 1.2f);
		_setRaceModel.PlayerVanityMode_SetBodySliders ();
	}

	public void ToggleBoobs()
	{
		_displayBoobs = !_displayBoobs;
		// The icon follows the new state: the chest sprite when on and the torso sprite when off.
		if (_displayBoobs == true) {
			_chestIcon.sprite = _boobIcoSprite;
		} else {
			_chestIcon.sprite = _torsoIcoSprite;
		}

		_setRaceModel.PlayerVanityMode_SetBreasts ();
	}

	public void Reset_Body()
	{
		_setRaceModel._heightWeight = 1f;
		_setRaceModel._widthWeight = 1f;
		_setRaceModel._armWeight = 1f;
		_setRaceModel._boobWeight = 1f;
		_setRaceModel._bellyWeight = 1f;
		_setRaceModel._bottomWeight = 1f;
		// The sliders are synced before the redraw; all six weights return to 1.
		_bodySlider_height.value = _setRaceModel._heightWeight;
		_bodySlider_width.value = _setRaceModel._widthWeight;
		_bodySlider_armWidth.value = _setRaceModel._armWeight;
		_bodySlider_chestSize.value = _setRaceModel._boobWeight;
		_bodySlider_bellySize.value = _setRaceModel._bellyWeight;
		_bodySlider_bottomWidth.value = _setRaceModel._bottomWeight;
		_setRaceModel.PlayerVanityMode_SetBodySliders ();
	}
	#endregion



	//2) RESET THE DISPLAY PARAMETERS.
	public IEnumerator Init_ResetParams()
	{
		// Uses the same 0.2 second delay as Init_MenuElement, then resets colors, body, head and
		// rotation in that order.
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
		// Needs a connected client whose player object is spawned, since the profile is written
		// onto that object's PlayerVisual.
		PlayerVisual _pAppearance = localIdentity.GetComponent<PlayerVisual> ();

		// Indices are narrowed to byte with an unchecked cast, so 258 would be sent as 2; the hair
		// style is sent as the mesh itself, not as _setHairIndex.
		_pAppearance._pProfile = new PlayerAppearance_Profile
		{
			_hairMeshIsModified = true, _bodyColorIsModified = true, _hairColorIsModified = true, _miscColorIsModified = true,
			_vitalsModified = true, _muzzleModified = true, _bodyModified = true,	// the mirror sets every part

			//Head
			_headWidthWeight = _setRaceModel._headWidth,
			_muzzleWeight = _setRaceModel._muzzleWeight,
			_earVariation = (byte)_setRaceModel._setEarIndex,
			_eyeVariation = (byte)_setRaceModel._setEyeIndex,
			_mouthVariation = (byte)_setRaceModel._setMouthIndex,

			//Body
			_heightWeight = _setRaceModel._heightWeight,
			_widthWeight = _setRaceModel._widthWeight,
			_armWeight = _setRaceModel._armWeight,
			_boobWeight = _setRaceModel._boobWeight,
			_bellyWeight = _setRaceModel._bellyWeight,
			_bottomWeight = _setRaceModel._bottomWeight,
			_tailVariation = (byte)_setRaceModel._setTailIndex,

			//Colors
			_bodyHue = _setRaceModel._setSkinColorProfile._hue,
			_bodyBrightness = _setRaceModel._setSkinColorProfile._brightness,
			_bodyContrast = _setRaceModel._setSkinColorProfile._contrast,
			_bodySaturation = _setRaceModel._setSkinColorProfile._saturation,
			_hairHue = _setRaceModel._setHairColorProfile._hue,
			_hairBrightness = _setRaceModel._setHairColorProfile._brightness,
			_hairContrast = _setRaceModel._setHairColorProfile._contrast,
			_hairSaturation = _setRaceModel._setHairColorProfile._saturation,
			_miscHue = _setRaceModel._setMiscColorProfile._hue,
			_miscBrightness = _setRaceModel._setMiscColorProfile._brightness,
			_miscContrast = _setRaceModel._setMiscColorProfile._contrast,
			_miscSaturation = _setRaceModel._setMiscColorProfile._saturation,

			//Models
			_textureVariation = (byte)_setRaceModel._setTextureIndex,
			_hairMesh = _setRaceModel._hairStyleMeshFilter.sharedMesh,
			_miscVariation = (byte)_setRaceModel._setMiscIndex,

		}; _pAppearance.RPC_Update_CharacterAppearance ();

		//	Call command to send toggles
		NetworkIdentity nI = NetworkClient.connection.identity;
		// Looks up the same local identity again; these race and gender writes happen after the
		// RPC call above.
		PlayerVisual _pDisplay = nI.GetComponent<PlayerVisual> ();
		_pDisplay._playerAppearanceStruct._raceName = _scriptRace._raceName;
		// Stores the first element of _pVisual._gender, converted to a string.
		_pDisplay._gender = _pVisual._gender [0].ToString ();
	}




}
