using UnityEngine;

//Allows the Race of the Player be changed within the server
public class PlayerRaceModel : MonoBehaviour
{
	public Player _player;
	public RaceModelEquipDisplay _equipDisplay;

	public static readonly int _HUE = Shader.PropertyToID("_CALHue");
	public static readonly int _SATURATION = Shader.PropertyToID("_CALSaturation");
	public static readonly int _BRIGHTNESS = Shader.PropertyToID("_CALBrightness");
	public static readonly int _CONTRAST = Shader.PropertyToID("_CALContrast");
	public static readonly int _TINT = Shader.PropertyToID("_Tint");

	public ScriptablePlayerRace _scriptablePlayerRace;
	public bool _isCharacterCreationDisplay;

	public int SetTextureIndex { get; set; }
	// May be redundant:
	public int SetEyeIndex { get; set; }
	public int SetMouthIndex { get; set; }
	public int SetEarIndex { get; set; }
	public int SetHairIndex { get; set; }
	public int SetMiscIndex { get; set; }
	public int SetTailIndex { get; set; }

	[HeaderAttribute("Base Display")]
	public Transform _armatureTransform;
	public Transform _headBoneTransform;
	public SkinnedMeshRenderer _baseBodyMesh;
	public SkinnedMeshRenderer _baseArmMesh;
	public SkinnedMeshRenderer _baseBoobMesh;
	public SkinnedMeshRenderer _baseFeetMesh;
	public bool _displayBoobs;
	public bool _restBlink;
	public bool _isIdleAnim;
	public bool _canAltIdleAnim;
	public int _setTextureIndex; // May be redundant:
	public ColorAdjustShader_Profile _setSkinColorProfile;

	//Movement modification, to be in Constantly revised movement animator profile
	[HeaderAttribute("Animator Params")]
	public float _baseMovementMultiplier;
	public float _ledgeClimbOffset;

	public Animator _raceAnimator;
	public bool _hasAltMovementAnim;

	[HeaderAttribute("Hands")]
	public Transform _leftHandBone;
	public Transform _rightHandBone;

	[HeaderAttribute("Blendshape Weights")]
	[HideInInspector] public float _headWidth;
	[HideInInspector] public float _muzzleWeight;
	[HideInInspector] public float _heightWeight;
	[HideInInspector] public float _widthWeight;
	[HideInInspector] public float _torsoWeight;
	[HideInInspector] public float _armWeight;
	[HideInInspector] public float _boobWeight;
	[HideInInspector] public float _bellyWeight;
	[HideInInspector] public float _bottomWeight;

	//Body Dynamic Bones
	[HeaderAttribute("Dynamic Bones")]
	public DynamicBone[] _boobDynamicBones;
	public DynamicBone[] _assDynamicBones;
	public DynamicBone[] _bellyDynamicBone;

	//Eyes and Mouth sprite
	[HeaderAttribute("Eyes / Mouth")]
	public SkinnedMeshRenderer _faceMesh;
	public int _setEyeIndex; // May be redundant:
	public int _setMouthIndex; // May be redundant:

	//Set Player's current expression
	public EyeCondition _currentEyeCondition;
	public MouthCondition _currentMouthCondition;
	public float _eyeConditionBuffer;
	public float _mouthConditionBuffer;
	public float _currentEyeConditionBuffer;
	public float _currentMouthConditionBuffer;
	[HideInInspector] public bool _eyeConditionIsInfinite;
	[HideInInspector] public bool _mouthConditionIsInfinite;

	//Ear
	[HeaderAttribute("Ears")]
	[SerializeField] public Transform _earDisplayContainer;
	public SkinnedMeshRenderer[] _earDisplays;
	public bool _hideEars;
	public int _setEarIndex; // May be redundant:

	//Hairstyles
	[HeaderAttribute("HairStyles")]
	public MeshFilter _hairStyleMeshFilter;
	public MeshRenderer _hairStyleMeshRenderer;
	public bool _useHelmHair;
	public ColorAdjustShader_Profile _setHairColorProfile;
	public bool _hairHueIsBodyHue;
	public bool _muzzleWeightIsHead;
	public int _setHairIndex; // May be redundant:

	//Ear
	[HeaderAttribute("Misc Objects")]
	public Transform _miscDisplayContainer;
	public MeshRenderer[] _miscDisplays;
	public SkinnedMeshRenderer[] _miscSkinnedDisplays;
	public ColorAdjustShader_Profile _setMiscColorProfile;
	public bool _miscDisplayIsMouth;
	public bool _copyBodyColorProfile;
	public int _setMiscIndex; // May be redundant:

	//Tail
	[HeaderAttribute("Tails")]
	[SerializeField] public Transform _tailDisplayContainer;
	public SkinnedMeshRenderer[] _tailDisplays;
	[SerializeField] public bool _tailIsBodyColor;
	public int _setTailIndex; // May be redundant:

	//Code applied to make these base character features display from within the Player prefab attached components.
	// This is kept so the information can be modified beside scriptableplayerrace modifications.
	public void Awake()
    {

    }

	//Monobehaviour-based Character Display alterations for in-game.
	public void Update()
	{
		Handle_CharacterExpression();
		Handle_CharacterBlinkEffect();
		Handle_CharacterAltIdle();
	}

	//Monobehaviour component of character expressions.
	public void Handle_CharacterExpression ()
	{
		//EyeCondition is edited only by server-purposed applications.
		if (_faceMesh && _player.isLocalPlayer && !_player.isDead)
		{
			if (_eyeConditionBuffer > 0f)
			{
				_eyeConditionBuffer -= Time.deltaTime;
			}
			else if (_eyeConditionBuffer <= 0f && !_eyeConditionIsInfinite)
			{
				Reset_Expression();
			}

			//Set current expressions to loaded sprite renderer expression sprites; sprite load is handled in PlayerStats.
			if (_faceMesh != null)
			{
                switch (_currentEyeCondition)
                {
                    case EyeCondition.none:
                        _faceMesh.SetBlendShapeWeight(0, 101f);
                        _faceMesh.SetBlendShapeWeight(1, 0);
                        _faceMesh.SetBlendShapeWeight(2, 0);
                        _faceMesh.SetBlendShapeWeight(3, 0);
                        _faceMesh.SetBlendShapeWeight(4, 0);
                        _faceMesh.SetBlendShapeWeight(5, 0);
                        _faceMesh.SetBlendShapeWeight(6, 0);
                        _faceMesh.SetBlendShapeWeight(7, 0);
                        _currentEyeConditionBuffer = 0f;
                        break;
                    case EyeCondition.open:
                        _faceMesh.SetBlendShapeWeight(0, 1f);
                        _faceMesh.SetBlendShapeWeight(1, 99f);
                        _faceMesh.SetBlendShapeWeight(2, 0);
                        _faceMesh.SetBlendShapeWeight(3, 0);
                        _faceMesh.SetBlendShapeWeight(4, 0);
                        _faceMesh.SetBlendShapeWeight(5, 0);
                        _faceMesh.SetBlendShapeWeight(6, 0);
                        _faceMesh.SetBlendShapeWeight(7, 0);
                        break;
                    case EyeCondition.half:
                        _faceMesh.SetBlendShapeWeight(0, 1f);
                        _faceMesh.SetBlendShapeWeight(1, 0f);
                        _faceMesh.SetBlendShapeWeight(2, 0f);
                        _faceMesh.SetBlendShapeWeight(3, 0f);
                        _faceMesh.SetBlendShapeWeight(4, 0f);
                        _faceMesh.SetBlendShapeWeight(5, 0f);
                        _faceMesh.SetBlendShapeWeight(6, 0f);
                        _faceMesh.SetBlendShapeWeight(7, 0f);
                        _currentEyeConditionBuffer = 0f;
                        break;
                    case EyeCondition.closed:
                        _faceMesh.SetBlendShapeWeight(0, 0);
                        _faceMesh.SetBlendShapeWeight(1, 0);
                        _faceMesh.SetBlendShapeWeight(2, 0);
                        _faceMesh.SetBlendShapeWeight(3, 0);
                        _faceMesh.SetBlendShapeWeight(4, 0);
                        _faceMesh.SetBlendShapeWeight(5, 0);
                        _faceMesh.SetBlendShapeWeight(6, 101f);
                        _faceMesh.SetBlendShapeWeight(7, 0);
                        break;
                    case EyeCondition.sad:
                        _faceMesh.SetBlendShapeWeight(0, 0);
                        _faceMesh.SetBlendShapeWeight(1, 0);
                        _faceMesh.SetBlendShapeWeight(2, 0);
                        _faceMesh.SetBlendShapeWeight(3, 101f);
                        _faceMesh.SetBlendShapeWeight(4, 0);
                        _faceMesh.SetBlendShapeWeight(5, 0);
                        _faceMesh.SetBlendShapeWeight(6, 0);
                        _faceMesh.SetBlendShapeWeight(7, 0);
                        break;
                    case EyeCondition.mad:
                        _faceMesh.SetBlendShapeWeight(0, 0);
                        _faceMesh.SetBlendShapeWeight(1, 0);
                        _faceMesh.SetBlendShapeWeight(2, 0);
                        _faceMesh.SetBlendShapeWeight(3, 0);
                        _faceMesh.SetBlendShapeWeight(4, 0);
                        _faceMesh.SetBlendShapeWeight(5, 0);
                        _faceMesh.SetBlendShapeWeight(6, 0);
                        _faceMesh.SetBlendShapeWeight(7, 101f);
                        break;
                    case EyeCondition.SunglassesHalf:
                        _faceMesh.SetBlendShapeWeight(0, 11f);
                        _faceMesh.SetBlendShapeWeight(1, 90f);
                        _faceMesh.SetBlendShapeWeight(2, 0f);
                        _faceMesh.SetBlendShapeWeight(3, 0f);
                        _faceMesh.SetBlendShapeWeight(4, 0f);
                        _faceMesh.SetBlendShapeWeight(5, 0f);
                        _faceMesh.SetBlendShapeWeight(6, 0f);
                        _faceMesh.SetBlendShapeWeight(7, 0f);
                        break;
                    default:
                        break;

                }
            }

			//Set Current Mouth to selection
			if (_mouthConditionBuffer > 0f)
			{
				_mouthConditionBuffer -= Time.deltaTime;
			}
			else if (_mouthConditionBuffer <= 0f && !_mouthConditionIsInfinite)
			{
				_currentMouthCondition = _player._pStats._currentPersonality;
			}

            if (_faceMesh != null)
		    {
                switch (_currentMouthCondition)
                {
                    case MouthCondition.none:
                        _faceMesh.SetBlendShapeWeight(8, 101f);
                        _faceMesh.SetBlendShapeWeight(9, 0);
                        _faceMesh.SetBlendShapeWeight(10, 0);
                        _faceMesh.SetBlendShapeWeight(11, 0);
                        _faceMesh.SetBlendShapeWeight(12, 0);
                        _faceMesh.SetBlendShapeWeight(13, 0);
                        _faceMesh.SetBlendShapeWeight(14, 0);
                        _mouthConditionBuffer = 0f;
                        break;
                    case MouthCondition.smile:
                        _faceMesh.SetBlendShapeWeight(8, 0);
                        _faceMesh.SetBlendShapeWeight(9, 101f);
                        _faceMesh.SetBlendShapeWeight(10, 0);
                        _faceMesh.SetBlendShapeWeight(11, 0);
                        _faceMesh.SetBlendShapeWeight(12, 0);
                        _faceMesh.SetBlendShapeWeight(13, 0);
                        _faceMesh.SetBlendShapeWeight(14, 0);
                        break;
                    case MouthCondition.frown:
                        _faceMesh.SetBlendShapeWeight(8, 0);
                        _faceMesh.SetBlendShapeWeight(9, 0);
                        _faceMesh.SetBlendShapeWeight(10, 101f);
                        _faceMesh.SetBlendShapeWeight(11, 0);
                        _faceMesh.SetBlendShapeWeight(12, 0);
                        _faceMesh.SetBlendShapeWeight(13, 0);
                        _faceMesh.SetBlendShapeWeight(14, 0);
                        break;
                    case MouthCondition.opened:
                        _faceMesh.SetBlendShapeWeight(8, 0);
                        _faceMesh.SetBlendShapeWeight(9, 0);
                        _faceMesh.SetBlendShapeWeight(10, 0);
                        _faceMesh.SetBlendShapeWeight(11, 101f);
                        _faceMesh.SetBlendShapeWeight(12, 0);
                        _faceMesh.SetBlendShapeWeight(13, 0);
                        _faceMesh.SetBlendShapeWeight(14, 0);
                        break;
                    case MouthCondition.SpeechBubble:
                        break;
                    default:
                        break;

                }
			}
		}
	}

    /// <summary>
    /// Reset EyeCondition to normal open eyes.
    /// </summary>
    public void ResetRestBlink()
    {
        _restBlink = false;
    }

    /// <summary>
    /// Reset Expression to normal open eyes and personality only.
    /// </summary>
    public void Reset_Expression()
    {
        _currentEyeCondition = EyeCondition.open;
        _currentMouthCondition = _player._pStats._currentPersonality;
    }

    /// <summary>
    /// Set EyeCondition both Locally and over the network.
    /// </summary>
    public void Set_EyeCondition (EyeCondition _eyeCondition, float _time)
    {
        _currentEyeCondition = _eyeCondition;
        _eyeConditionBuffer = _time;
        _eyeConditionIsInfinite = false;
    }

    /// <summary>
    /// Set MouthCondition both Locally and over a network.
    /// </summary>
    public void Set_MouthCondition(MouthCondition _mouthCondition, float _time)
    {
        _currentMouthCondition = _mouthCondition;
        _mouthConditionBuffer = _time;
        _mouthConditionIsInfinite = false;
    }
    /// <summary>
    /// Handle blink/close of Player's Locally registered eyes
    /// </summary>
    public void Handle_CharacterBlinkEffect ()
	{
		if (_restBlink)
		{
			Handle_CharacterExpression();
			_currentEyeCondition = EyeCondition.closed;
		}
	}

	/// <summary>
	/// Handles the reset of Idle Alt of character, which acts as a priority over IdleGrounded. One is used for player, the other for NPC. Probably redundant.
	/// </summary>
	public void ResetIdleAlt()
    {
		_isIdleAnim = false;
    }

    /// <summary>
    /// Handle Idle Alt of character. Resets the ResetIdleAlt coroutine.
    /// </summary>
    public void Handle_CharacterAltIdle ()
	{
		if (_isIdleAnim)
		{
			_raceAnimator.SetBool("Race_IdleGrounded", false);
			ResetIdleAlt();
		}
	}

	/// <summary>
	/// Assigns character display to all chosen variables for character display alteration.
	/// </summary>
	public void Apply_CharacterDisplay ()
	{
		#region shader-color setting
		//Hue modifications
		if (_player._pStats.isColorWhite)
		{
			_setSkinColorProfile._hue = 0f;
			_setSkinColorProfile._saturation = 0f;
			_setSkinColorProfile._brightness = 0f;
			_setSkinColorProfile._contrast = 0f;
		}
		else
		{
			_setSkinColorProfile.Set_ProfileColor(_player._pStats._skinColor);
		}

		if (_baseBodyMesh)
		{
			_baseBodyMesh.material.SetColor(_TINT, _player._pStats._skinColor);
			_baseBodyMesh.material.SetFloat(_HUE, _setSkinColorProfile._hue);
			_baseBodyMesh.material.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
			_baseBodyMesh.material.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
			_baseBodyMesh.material.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
		}

		if (_baseArmMesh)
		{
			_baseArmMesh.material.SetColor(_TINT, _player._pStats._skinColor);
			_baseArmMesh.material.SetFloat(_HUE, _setSkinColorProfile._hue);
			_baseArmMesh.material.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
			_baseArmMesh.material.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
			_baseArmMesh.material.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
		}

		if (_baseFeetMesh)
		{
			_baseFeetMesh.material.SetColor(_TINT, _player._pStats._skinColor);
			_baseFeetMesh.material.SetFloat(_HUE, _setSkinColorProfile._hue);
			_baseFeetMesh.material.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
			_baseFeetMesh.material.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
			_baseFeetMesh.material.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
		}

		if (_baseBoobMesh)
		{
			_baseBoobMesh.material.SetColor(_TINT, _player._pStats._skinColor);
			_baseBoobMesh.material.SetFloat(_HUE, _setSkinColorProfile._hue);
			_baseBoobMesh.material.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
			_baseBoobMesh.material.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
			_baseBoobMesh.material.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
		}

		if (_faceMesh)
		{
			_faceMesh.material.SetColor(_TINT, _player._pStats._skinColor);
			_faceMesh.material.SetFloat(_HUE, _setSkinColorProfile._hue);
			_faceMesh.material.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
			_faceMesh.material.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
			_faceMesh.material.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
		}
		#endregion

		#region shader-displays
		for (int i = 0; i < _earDisplays.Length; i++)
		{
			if (_useHelmHair)
            {
				_earDisplays[i].enabled = false;
            }
			else
            {
				_earDisplays[i].sharedMaterial.SetColor(_TINT, _player._pStats._earColor);
				_earDisplays[i].sharedMaterial.SetFloat(_HUE, _player._pStats._earColor.r);
				_earDisplays[i].sharedMaterial.SetFloat(_SATURATION, _player._pStats._earColor.g);
				_earDisplays[i].sharedMaterial.SetFloat(_BRIGHTNESS, _player._pStats._earColor.b);
				_earDisplays[i].sharedMaterial.SetFloat(_CONTRAST, _player._pStats._earColor.a);
			}
		}

		if (_muzzleWeightIsHead)
        {
			_muzzleWeight = _headWidth;
		}

		for (int i = 0; i < _tailDisplays.Length; i++)
		{
			if (_tailIsBodyColor)
			{
				_tailDisplays[i].sharedMaterial.SetColor(_TINT, _player._pStats._skinColor);
				_tailDisplays[i].sharedMaterial.SetFloat(_HUE, _setSkinColorProfile._hue);
				_tailDisplays[i].sharedMaterial.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
				_tailDisplays[i].sharedMaterial.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
				_tailDisplays[i].sharedMaterial.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
			}
			else
            {
				_tailDisplays[i].sharedMaterial.SetColor(_TINT, _player._pStats._tailColor);
				_tailDisplays[i].sharedMaterial.SetFloat(_HUE, _player._pStats._tailColor.r);
				_tailDisplays[i].sharedMaterial.SetFloat(_SATURATION, _player._pStats._tailColor.g);
				_tailDisplays[i].sharedMaterial.SetFloat(_BRIGHTNESS, _player._pStats._tailColor.b);
				_tailDisplays[i].sharedMaterial.SetFloat(_CONTRAST, _player._pStats._tailColor.a);
			}
		}

		for (int i = 0; i < _miscSkinnedDisplays.Length; i++)
		{
			if (_copyBodyColorProfile)
            {
				_miscSkinnedDisplays[i].sharedMaterial.SetColor(_TINT, _player._pStats._skinColor);
				_miscSkinnedDisplays[i].sharedMaterial.SetFloat(_HUE, _setSkinColorProfile._hue);
				_miscSkinnedDisplays[i].sharedMaterial.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
				_miscSkinnedDisplays[i].sharedMaterial.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
				_miscSkinnedDisplays[i].sharedMaterial.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
			}
            else
            {
				_miscSkinnedDisplays[i].sharedMaterial.SetColor(_TINT, _player._pStats._tailColor);
			}
		}
		#endregion
	}

	/// <summary>
	/// Assigns dynamic bone parameters to rigged components.
	/// </summary>
	public void Set_DynamicBoneParams ()
    {
		for (int i = 0; i < _boobDynamicBones.Length; i++)
        {
			_boobDynamicBones[i]._Gravity = new Vector3(-_boobWeight, _boobWeight * 15f, 0f);
			_boobDynamicBones[i]._Elasticity = _boobWeight;
			_boobDynamicBones[i]._Inert = _boobWeight / 100f;
			_boobDynamicBones[i]._Damping = _boobWeight / 100f;
		}

		for (int i = 0; i < _assDynamicBones.Length; i++)
		{
			_assDynamicBones[i]._Gravity = new Vector3(-_boobWeight, _boobWeight * 15f, 0f);
			_assDynamicBones[i]._Elasticity = _boobWeight;
			_assDynamicBones[i]._Inert = _boobWeight / 100f;
			_assDynamicBones[i]._Damping = _boobWeight / 100f;
		}

		for (int i = 0; i < _bellyDynamicBone.Length; i++)
		{
			_bellyDynamicBone[i]._Gravity = new Vector3(-_boobWeight, _boobWeight, 0f);
			_bellyDynamicBone[i]._Elasticity = _boobWeight;
			_bellyDynamicBone[i]._Inert = _boobWeight;
			_bellyDynamicBone[i]._Damping = _boobWeight;
		}
	}
}

public enum EyeCondition { none, open, half, closed, sad, mad, SunglassesHalf }

public enum MouthCondition { none, smile, frown, opened, SpeechBubble }
