/*
 * Drives the look of a player's race model. Each frame, Update runs timed eye and mouth conditions
 * down and writes them as blend-shape weights on the face mesh, then handles the blink and idle
 * flags. The Iterate_ methods keep the race animator in step with the player's animator.
 * Apply_CharacterDisplay copies the skin, ear, tail and misc colours from the player's stats into
 * shader properties. Apply_AppearanceProfile fills the look fields from a profile and then runs
 * the PlayerVanityMode_ methods in a fixed order. Those methods read the shared _set*Index fields
 * and colour profiles, so the fields must be set before they are called.
 */
using UnityEngine;

//Allows the Race of the Player be changed within the server
public class PlayerRaceModel : MonoBehaviour
{
	/// <summary>
	/// Supplies isLocalPlayer, the death state, the personality and every stat colour read here.
	/// Handle_CharacterExpression only touches it when _faceMesh is assigned.
	/// </summary>
	public Player _player;
	public RaceModelEquipDisplay _equipDisplay;

	/// <summary>
	/// Property ids are resolved once for the type, so every SetFloat and SetColor below passes an
	/// int instead of hashing the property name on each call.
	/// </summary>
	public static readonly int _HUE = Shader.PropertyToID("_CALHue");
	public static readonly int _SATURATION = Shader.PropertyToID("_CALSaturation");
	public static readonly int _BRIGHTNESS = Shader.PropertyToID("_CALBrightness");
	public static readonly int _CONTRAST = Shader.PropertyToID("_CALContrast");
	public static readonly int _TINT = Shader.PropertyToID("_Tint");

	public ScriptablePlayerRace _scriptablePlayerRace;
	public bool _isCharacterCreationDisplay;

	/// <summary>
	/// The vanity methods copy the matching _set*Index fields into these auto-properties:
	/// SetEarIndex, SetHairIndex, SetEyeIndex and SetMouthIndex in the head pass, SetMiscIndex in
	/// the misc pass, SetTailIndex in the tail pass, and SetTextureIndex in Apply_TextureParameter.
	/// </summary>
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
	/// <summary>
	/// Written by PlayerVanityMode_SetBreasts, which also enables or disables _baseBoobMesh to
	/// match.
	/// </summary>
	public bool _displayBoobs;
	/// <summary>
	/// While true, every Update closes the eyes for one frame's time. ResetRestBlink clears it, and
	/// the next expression pass lets the closed condition time out.
	/// </summary>
	public bool _restBlink;
	/// <summary>
	/// Set by Iterate_AnimationCallback when the faded-in animation's name contains "Idle".
	/// Handle_CharacterAltIdle reads it and clears it.
	/// </summary>
	public bool _isIdleAnim;
	public bool _canAltIdleAnim;
	public int _setTextureIndex; // May be redundant:
	/// <summary>
	/// Its hue, saturation, brightness and contrast go onto the body, arm, feet, breast and face
	/// meshes. Apply_CharacterDisplay overwrites it from the skin colour, and
	/// Apply_AppearanceProfile replaces it with a new instance.
	/// </summary>
	public ColorAdjustShader_Profile _setSkinColorProfile;
	public PlayerRaceSpecies _raceSpecies;
	public GameObject _underClothesDisplay;	// worn under the outfit where the under clothes setting is on (humans)
	/// <summary>
	/// Reads false when no under-clothes object is assigned, and setting it without one does
	/// nothing.
	/// </summary>
	public bool _createUnderClothes { get => _underClothesDisplay != null && _underClothesDisplay.activeSelf; set { if (_underClothesDisplay != null) _underClothesDisplay.SetActive(value); } }

	//Movement modification, to be in Constantly revised movement animator profile
	[HeaderAttribute("Animator Params")]
	public float _baseMovementMultiplier;
	public TwoHandedOutfit _twoHandedOutfit = new TwoHandedOutfit();
	public float _ledgeClimbOffset;

	public Animator _raceAnimator;
	public bool _hasAltMovementAnim;
	public Renderer[] _myRenderer = new Renderer[0];	// renderers of the model, [0] is the body
	/// <summary>
	/// Defaults to one bool, "Race_AltMovement". Iterate_AltAnimation applies every entry, and each
	/// one is forced false unless _hasAltMovementAnim is set.
	/// </summary>
	public AnimBool[] _animBools = { new AnimBool { _param = "Race_AltMovement" } };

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
	/// <summary>
	/// Seconds left on the current eye condition. Handle_CharacterExpression subtracts
	/// Time.deltaTime each pass, and once it is at or below zero, Reset_Expression runs unless the
	/// condition is marked infinite.
	/// </summary>
	public float _eyeConditionBuffer;
	public float _mouthConditionBuffer;
	public float _currentEyeConditionBuffer;
	public float _currentMouthConditionBuffer;
	/// <summary>
	/// While set, a condition stays after its buffer runs out. Set_EyeCondition and
	/// Set_MouthCondition clear these flags.
	/// </summary>
	[HideInInspector] public bool _eyeConditionIsInfinite;
	[HideInInspector] public bool _mouthConditionIsInfinite;

	//Ear
	[HeaderAttribute("Ears")]
	[SerializeField] public Transform _earDisplayContainer;
	/// <summary>
	/// One renderer per ear variation. Show_Variation enables only the entry at _setEarIndex.
	/// </summary>
	public SkinnedMeshRenderer[] _earDisplays;
	public bool _hideEars;
	public int _setEarIndex; // May be redundant:

	//Hairstyles
	[HeaderAttribute("HairStyles")]
	public MeshFilter _hairStyleMeshFilter;
	public MeshRenderer _hairStyleMeshRenderer;
	public bool _useHelmHair;
	public ColorAdjustShader_Profile _setHairColorProfile;
	/// <summary>
	/// When set, the hair takes the skin colour profile instead of _setHairColorProfile.
	/// </summary>
	public bool _hairHueIsBodyHue;
	/// <summary>
	/// When set, _muzzleWeight is overwritten with _headWidth in both Apply_CharacterDisplay and
	/// the head pass, so the head scales evenly in x and z.
	/// </summary>
	public bool _muzzleWeightIsHead;
	public int _setHairIndex; // May be redundant:

	//Ear
	[HeaderAttribute("Misc Objects")]
	public Transform _miscDisplayContainer;
	public MeshRenderer[] _miscDisplays;
	public SkinnedMeshRenderer[] _miscSkinnedDisplays;
	public ColorAdjustShader_Profile _setMiscColorProfile;
	public bool _miscDisplayIsMouth;
	/// <summary>
	/// When set, the misc pieces take the skin profile, and PlayerVanityMode_SetBodyModelVariables
	/// also reapplies the misc colours.
	/// </summary>
	public bool _copyBodyColorProfile;
	public int _setMiscIndex; // May be redundant:

	//Tail
	[HeaderAttribute("Tails")]
	[SerializeField] public Transform _tailDisplayContainer;
	public SkinnedMeshRenderer[] _tailDisplays;
	/// <summary>
	/// Chooses whether the tail copies the skin values or uses its own colour in
	/// Apply_CharacterDisplay, and the misc profile in vanity mode.
	/// </summary>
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
		// The order matters. The expression pass writes the current condition first, and the blink
		// pass then sets closed and runs the expression pass again, so the closed shape is written
		// in the same frame.
		Handle_CharacterExpression();
		Handle_CharacterBlinkEffect();
		Handle_CharacterAltIdle();
	}

	//Monobehaviour component of character expressions.
	public void Handle_CharacterExpression ()
	{
		//EyeCondition is edited only by server-purposed applications.
		if (_faceMesh && _player.isLocalPlayer && !_player._pCombat._isDead)
		{
			// Only the local, living player with a face mesh updates expressions. Example:
			// Set_EyeCondition(sad, 2) counts the buffer down over about 2 seconds of frames; the
			// first pass that finds it at zero or below resets the eyes to open.
			if (_eyeConditionBuffer > 0f)
			{
				_eyeConditionBuffer -= Time.deltaTime;
			}
			else if (_eyeConditionBuffer <= 0f && !_eyeConditionIsInfinite)
			{
				// Reset_Expression also returns the mouth to the stats personality, so an eye
				// timeout ends a timed mouth condition as well.
				Reset_Expression();
			}

			//Set current expressions to loaded sprite renderer expression sprites; sprite load is handled in PlayerStats.
			if (_faceMesh != null)
			{
                // Blend shapes 0 to 7 are the eye set. Each case writes all eight, so no weight
                // from an earlier condition remains. Any other value writes nothing and leaves the
                // last weights in place.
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
                        // The none and half cases also zero _currentEyeConditionBuffer; the other
                        // cases leave it alone.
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
                    // The only eye case that blends two shapes, 0 and 1, at once.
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
				// This works like the eye countdown, but on timeout only the mouth returns to the
				// personality, and it is reassigned on every pass until a new timed condition
				// arrives. A condition set with time 0 is replaced in the same pass, before it is
				// ever written.
				_mouthConditionBuffer -= Time.deltaTime;
			}
			else if (_mouthConditionBuffer <= 0f && !_mouthConditionIsInfinite)
			{
				_currentMouthCondition = _player._pStats._currentPersonality;
			}

            if (_faceMesh != null)
		    {
                // Blend shapes 8 to 14 are the mouth set. SpeechBubble and unknown values write
                // nothing, which keeps the previous mouth weights.
                switch (_currentMouthCondition)
                {
                    // The none case also zeroes the mouth buffer, so the next pass hands the mouth
                    // back to the personality, unless the condition is marked infinite.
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
        // Ending the blink flag does not reopen the eyes itself. The closed condition, set for one
        // frame's time, runs out on the next expression pass.
        _restBlink = false;
    }

    /// <summary>
    /// Reset Expression to normal open eyes and personality only.
    /// </summary>
    public void Reset_Expression()
    {
        // Eyes go to open, not none, so shape 1 carries the weight afterwards.
        _currentEyeCondition = EyeCondition.open;
        _currentMouthCondition = _player._pStats._currentPersonality;
    }

    /// <summary>
    /// Set EyeCondition both Locally and over the network.
    /// </summary>
    public void Set_EyeCondition (EyeCondition _eyeCondition, float _time)
    {
        // Sets only this component's fields, and the condition shows on the next expression pass.
        // A time of 0 or less is reset to open in that same pass, before it is drawn.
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
		// Trace: the buffer is set to this frame's deltaTime, and the extra expression pass
		// subtracts that same value to reach about zero without resetting, so closed is written.
		// The next frame times it out unless _restBlink is still true, in which case the blink
		// repeats.
		if (_restBlink)
		{
			Set_EyeCondition(EyeCondition.closed, Time.deltaTime);
			Handle_CharacterExpression();
		}
	}

	/// <summary>
	/// Handles the reset of Idle Alt of character, which acts as a priority over IdleGrounded. One is used for player, the other for NPC. Probably redundant.
	/// </summary>
	public void ResetIdleAlt()
    {
		_isIdleAnim = false;
    }

	/// <summary>Culled models stop animating; visible ones apply their animation bools (alt movement only where the race has it).</summary>
	public void Iterate_AltAnimation(bool _isCulled)
	{
		// A culled model's animator is disabled entirely. Visible models re-enable it and push
		// every bool.
		if (!_raceAnimator)
			return;
		_raceAnimator.enabled = !_isCulled;
		if (!_isCulled)
			foreach (AnimBool _bool in _animBools)
				_bool.Apply(_raceAnimator, _hasAltMovementAnim);
	}

	/// <summary>Keeps the race model's animator in step with the player's: moving speed is scaled by the movement modifier.</summary>
	public void Iterate_AnimationCondition(float _animSpeed, float _movementSpeedMod, bool _isMoving)
	{
		if (!_raceAnimator)
			return;
		// Example: animSpeed 1, modifier 1.2 and base multiplier 0.8 give 0.96 while moving. A
		// base multiplier of 0 or below counts as 1, and when not moving the speed is animSpeed
		// unscaled.
		_raceAnimator.speed = _isMoving ? _animSpeed * _movementSpeedMod * (_baseMovementMultiplier > 0 ? _baseMovementMultiplier : 1) : _animSpeed;
		_raceAnimator.SetBool("Race_Moving", _isMoving);
	}

	/// <summary>Mirrors an animation the player's animator fades into onto the race model; idle animations mark the idle state.</summary>
	public void Iterate_AnimationCallback(Animator _source, string _animName, int _animLayer)
	{
		// The name match is case-sensitive. The cross-fade is skipped when the source is this race
		// animator, so it never fades into its own state.
		_isIdleAnim = _animName.Contains("Idle");
		if (_raceAnimator && _raceAnimator != _source)
			_raceAnimator.CrossFadeInFixedTime(_animName, 0.1f, _animLayer);
	}

    /// <summary>
    /// Handle Idle Alt of character. Resets the ResetIdleAlt coroutine.
    /// </summary>
    public void Handle_CharacterAltIdle ()
	{
		// Each idle callback turns "Race_IdleGrounded" off once, then clears the flag until the
		// next idle callback sets it again.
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
			// With a white colour, all four adjustments are zeroed instead of being derived from
			// the skin colour.
			_setSkinColorProfile._hue = 0f;
			_setSkinColorProfile._saturation = 0f;
			_setSkinColorProfile._brightness = 0f;
			_setSkinColorProfile._contrast = 0f;
		}
		else
		{
			_setSkinColorProfile.Set_ProfileColor(_player._pStats._skinColor);
		}

		// Each base mesh gets the same tint and four adjustments. Reading .material gives that
		// renderer its own material instance, so other users of the shared material are unchanged.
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
		// Shows only the chosen ear variation, and none when ears are hidden or helm hair is on.
		// The loop below still colours each ear display, so switching variation keeps the colour.
		Show_Variation(_earDisplays, _setEarIndex, !_hideEars && !_useHelmHair);   // the chosen ears, hidden under helm hair
		for (int i = 0; i < _earDisplays.Length; i++)
		{
			// The ear colour's channels are used as raw adjustment values, not converted: r
			// becomes hue, g saturation, b brightness and a contrast. For example, an ear colour
			// of (0.5, 1, 1, 1) sets hue to 0.5.
			if (_useHelmHair)
            {
				_earDisplays[i].enabled = false;
            }
			else
            {
				_earDisplays[i].material.SetColor(_TINT, _player._pStats._earColor);
				_earDisplays[i].material.SetFloat(_HUE, _player._pStats._earColor.r);
				_earDisplays[i].material.SetFloat(_SATURATION, _player._pStats._earColor.g);
				_earDisplays[i].material.SetFloat(_BRIGHTNESS, _player._pStats._earColor.b);
				_earDisplays[i].material.SetFloat(_CONTRAST, _player._pStats._earColor.a);
			}
		}

		if (_muzzleWeightIsHead)
        {
			_muzzleWeight = _headWidth;
		}

		for (int i = 0; i < _tailDisplays.Length; i++)
		{
			// Body-coloured tails copy the skin values. Otherwise the tail colour's r, g, b and a
			// feed hue, saturation, brightness and contrast directly, as with the ears.
			if (_tailIsBodyColor)
			{
				_tailDisplays[i].material.SetColor(_TINT, _player._pStats._skinColor);
				_tailDisplays[i].material.SetFloat(_HUE, _setSkinColorProfile._hue);
				_tailDisplays[i].material.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
				_tailDisplays[i].material.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
				_tailDisplays[i].material.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
			}
			else
            {
				_tailDisplays[i].material.SetColor(_TINT, _player._pStats._tailColor);
				_tailDisplays[i].material.SetFloat(_HUE, _player._pStats._tailColor.r);
				_tailDisplays[i].material.SetFloat(_SATURATION, _player._pStats._tailColor.g);
				_tailDisplays[i].material.SetFloat(_BRIGHTNESS, _player._pStats._tailColor.b);
				_tailDisplays[i].material.SetFloat(_CONTRAST, _player._pStats._tailColor.a);
			}
		}

		for (int i = 0; i < _miscSkinnedDisplays.Length; i++)
		{
			if (_copyBodyColorProfile)
            {
				_miscSkinnedDisplays[i].material.SetColor(_TINT, _player._pStats._skinColor);
				_miscSkinnedDisplays[i].material.SetFloat(_HUE, _setSkinColorProfile._hue);
				_miscSkinnedDisplays[i].material.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
				_miscSkinnedDisplays[i].material.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
				_miscSkinnedDisplays[i].material.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
			}
            else
            {
				// Only the tint changes here; the four adjustment properties keep their previous
				// values.
				_miscSkinnedDisplays[i].material.SetColor(_TINT, _player._pStats._tailColor);
			}
		}
		#endregion
	}

	/// <summary>
	/// Assigns dynamic bone parameters to rigged components.
	/// </summary>
	public void Set_DynamicBoneParams ()
    {
		// Example: _boobWeight 1 gives gravity (-1, 15, 0), elasticity 1, inertia 0.01 and damping
		// 0.01. The bottom bones use the same formula with _bottomWeight.
		for (int i = 0; i < _boobDynamicBones.Length; i++)
        {
			_boobDynamicBones[i]._Gravity = new Vector3(-_boobWeight, _boobWeight * 15f, 0f);
			_boobDynamicBones[i]._Elasticity = _boobWeight;
			_boobDynamicBones[i]._Inert = _boobWeight / 100f;
			_boobDynamicBones[i]._Damping = _boobWeight / 100f;
		}

		for (int i = 0; i < _assDynamicBones.Length; i++)
		{
			_assDynamicBones[i]._Gravity = new Vector3(-_bottomWeight, _bottomWeight * 15f, 0f);
			_assDynamicBones[i]._Elasticity = _bottomWeight;
			_assDynamicBones[i]._Inert = _bottomWeight / 100f;
			_assDynamicBones[i]._Damping = _bottomWeight / 100f;
		}

		for (int i = 0; i < _bellyDynamicBone.Length; i++)
		{
			// Unlike the other two groups, belly gravity is not multiplied by 15 on y; a weight of
			// 1 gives (-1, 1, 0).
			_bellyDynamicBone[i]._Gravity = new Vector3(-_bellyWeight, _bellyWeight, 0f);
			_bellyDynamicBone[i]._Elasticity = _bellyWeight;
			_bellyDynamicBone[i]._Inert = _bellyWeight / 100f;
			_bellyDynamicBone[i]._Damping = _bellyWeight / 100f;
		}
	}

	//// VANITY MODE (VanityMirrorManager; PlayerVisual.Rpc_UpdateCharacterAppearance): the model's own look values shown on its meshes
	void Apply_ColorProfile(ColorAdjustShader_Profile _profile, params Renderer[] _renderers)
	{
		// A null profile or array does nothing, and null entries are skipped. Through params, a
		// caller can pass single renderers or a whole array.
		if (_profile != null && _renderers != null)
			foreach (Renderer _r in _renderers)
				if (_r) _profile.ApplyToRenderer(this, _HUE, _SATURATION, _BRIGHTNESS, _CONTRAST, _TINT, _r);
	}

	/// Shows only display `_index` of a set of part variations (none when `_show` is false).
	static void Show_Variation(Renderer[] _displays, int _index, bool _show)
	{
		// Example: with four displays and index 2, only [2] is enabled. An index outside the array
		// hides all of them, and null entries are left untouched.
		if (_displays != null)
			for (int i = 0; i < _displays.Length; i++)
				if (_displays[i]) _displays[i].enabled = _show && i == _index;
	}

	/// <summary>
	/// Returns the first texture of a group, or null when the array is null or empty.
	/// </summary>
	static Texture First(Texture[] _textures) => _textures != null && _textures.Length > 0 ? _textures[0] : null;

	/// Skin colour on the body meshes, the ears and the parts that take the body colour.
	public void PlayerVanityMode_SetBodyModelVariables()
	{
		// The skin profile goes on every base mesh and every ear display. Tail, misc and hair
		// follow it only when their flags tie them to the body.
		Apply_ColorProfile(_setSkinColorProfile, _baseBodyMesh, _baseArmMesh, _baseFeetMesh, _baseBoobMesh, _faceMesh);
		Apply_ColorProfile(_setSkinColorProfile, _earDisplays);
		if (_tailIsBodyColor) Apply_ColorProfile(_setSkinColorProfile, _tailDisplays);
		if (_copyBodyColorProfile) PlayerVanityMode_SetMiscModelVariables();
		if (_hairHueIsBodyHue) PlayerVanityMode_SetHMVariables();
	}

	/// Hair colour on the hair mesh (the body colour where the race ties them).
	public void PlayerVanityMode_SetHMVariables() => Apply_ColorProfile(_hairHueIsBodyHue ? _setSkinColorProfile : _setHairColorProfile, _hairStyleMeshRenderer);

	/// Misc colour on the misc pieces, and on the tail where it does not take the body colour.
	public void PlayerVanityMode_SetMiscModelVariables()
	{
		// The misc pieces use the skin profile when _copyBodyColorProfile is set. The tail line
		// below always uses the misc profile itself, whenever the tail is not body-coloured.
		ColorAdjustShader_Profile _misc = _copyBodyColorProfile ? _setSkinColorProfile : _setMiscColorProfile;
		Apply_ColorProfile(_misc, _miscDisplays);
		Apply_ColorProfile(_misc, _miscSkinnedDisplays);
		if (!_tailIsBodyColor) Apply_ColorProfile(_setMiscColorProfile, _tailDisplays);
	}

	/// Shows the chosen misc piece only, then colours it.
	public void PlayerVanityMode_SetMiscModel()
	{
		// Enables the same index in both misc arrays, so a variation may have a plain mesh, a
		// skinned mesh or both.
		SetMiscIndex = _setMiscIndex;
		Show_Variation(_miscDisplays, _setMiscIndex, true);
		Show_Variation(_miscSkinnedDisplays, _setMiscIndex, true);
		PlayerVanityMode_SetMiscModelVariables();
	}

	public void PlayerVanityMode_SetTailVariation(int _index)
	{
		// Stores the index in both the field and the property before showing that tail; an index
		// outside the array hides every tail.
		_setTailIndex = SetTailIndex = _index;
		Show_Variation(_tailDisplays, _index, true);
	}

	/// Ears, hair style, eye and mouth textures (face materials 0 and 1) and head shape (width across, muzzle forward).
	public void PlayerVanityMode_SetHeadModelVariables()
	{
		// Copies the chosen indices into the Set* properties before they are used below.
		SetEarIndex = _setEarIndex; SetHairIndex = _setHairIndex; SetEyeIndex = _setEyeIndex; SetMouthIndex = _setMouthIndex;
		Show_Variation(_earDisplays, _setEarIndex, !_hideEars && !_useHelmHair);
		ScriptablePlayerRace _race = _scriptablePlayerRace;
		// Helm hair replaces the style mesh. Otherwise the chosen style is used, and an index past
		// the list clears the hair mesh to null.
		if (_race && _hairStyleMeshFilter)
			_hairStyleMeshFilter.sharedMesh = _useHelmHair ? _race._helmHairMesh : _race._hairStyleMeshes != null && _setHairIndex < _race._hairStyleMeshes.Length ? _race._hairStyleMeshes[_setHairIndex] : null;
		if (_race && _faceMesh)
		{
			// The eye texture goes on face material 0 and the mouth texture on material 1, each
			// only when the material exists and the index is inside the race's texture list.
			Material[] _faceMaterials = _faceMesh.materials;
			if (_faceMaterials.Length > 0 && _race._eyeTextures != null && _setEyeIndex < _race._eyeTextures.Length)
				_faceMaterials[0].mainTexture = First(_race._eyeTextures[_setEyeIndex]._textures);
			if (_faceMaterials.Length > 1 && _race._mouthTextures != null && _setMouthIndex < _race._mouthTextures.Length)
				_faceMaterials[1].mainTexture = First(_race._mouthTextures[_setMouthIndex]._textures);
		}
		if (_muzzleWeightIsHead)
			_muzzleWeight = _headWidth;
		// Example: _headWidth 1.1 and _muzzleWeight 0.9 give a head scale of (1.1, 1, 0.9). With
		// _muzzleWeightIsHead set, both become 1.1.
		if (_headBoneTransform)
			_headBoneTransform.localScale = new Vector3(_headWidth, 1f, _muzzleWeight);
	}

	/// Height and width scale the armature; torso, arms, chest, belly and bottom drive the body blend shapes 0-4 (weight 50 at 1).
	public void PlayerVanityMode_SetBodySliders()
	{
		// Width scales both x and z. Example: width 1.2 and height 0.9 give (1.2, 0.9, 1.2).
		if (_armatureTransform)
			_armatureTransform.localScale = new Vector3(_widthWeight, _heightWeight, _widthWeight);
		float[] _weights = { _torsoWeight, _armWeight, _boobWeight, _bellyWeight, _bottomWeight };
		// Body blend shapes 0 to 4 follow the order of _weights. A slider of 1 gives weight 50,
		// and 2 gives 100.
		for (int i = 0; i < _weights.Length && _baseBodyMesh; i++)
			_baseBodyMesh.SetBlendShapeWeight(i, _weights[i] * 50f);
		if (_baseArmMesh) _baseArmMesh.SetBlendShapeWeight(0, _armWeight * 50f);
		if (_baseBoobMesh) _baseBoobMesh.SetBlendShapeWeight(0, _boobWeight * 50f);
		// Dynamic bones are updated only when all three bone arrays are assigned.
		if (_boobDynamicBones != null && _assDynamicBones != null && _bellyDynamicBone != null)
			Set_DynamicBoneParams();
	}

	/// The mirror's chest toggle: the breast mesh shows where the race allows it.
	public void PlayerVanityMode_SetBreasts()
	{
		// With an active vanity mirror, its toggle is copied; without one, each call flips the
		// current value. Races that disallow the chest mesh force it off either way.
		_displayBoobs = VanityMirrorManager._current ? VanityMirrorManager._current._displayBoobs : !_displayBoobs;
		if (_scriptablePlayerRace && !_scriptablePlayerRace._allowBoobs)
			_displayBoobs = false;
		if (_baseBoobMesh)
			_baseBoobMesh.enabled = _displayBoobs;
	}

	/// Puts a skin texture on the body meshes (the face keeps its own).
	public void Apply_TextureParameter(Texture _texture)
	{
		// The face mesh is not in this list, so it keeps its own texture.
		SetTextureIndex = _setTextureIndex;
		foreach (Renderer _r in new Renderer[] { _baseBodyMesh, _baseArmMesh, _baseFeetMesh, _baseBoobMesh })
			if (_r) _r.material.mainTexture = _texture;
	}

	/// Takes the values of a look profile (sent by the vanity mirror) and shows them.
	public void Apply_AppearanceProfile(PlayerAppearance_Profile _aP)
	{
		// A null profile changes nothing. Otherwise every look field is written first, because the
		// passes below read those fields, not the profile.
		if (_aP == null)
			return;
		_headWidth = _aP._headWidthWeight; _muzzleWeight = _aP._muzzleWeight; _heightWeight = _aP._heightWeight; _widthWeight = _aP._widthWeight;
		_armWeight = _aP._armWeight; _boobWeight = _aP._boobWeight; _bellyWeight = _aP._bellyWeight; _bottomWeight = _aP._bottomWeight;
		// New profile instances are created, so objects holding the previous profiles are not
		// changed by later edits.
		_setSkinColorProfile = new ColorAdjustShader_Profile { _hue = _aP._bodyHue, _saturation = _aP._bodySaturation, _brightness = _aP._bodyBrightness, _contrast = _aP._bodyContrast };
		_setHairColorProfile = new ColorAdjustShader_Profile { _hue = _aP._hairHue, _saturation = _aP._hairSaturation, _brightness = _aP._hairBrightness, _contrast = _aP._hairContrast };
		_setMiscColorProfile = new ColorAdjustShader_Profile { _hue = _aP._miscHue, _saturation = _aP._miscSaturation, _brightness = _aP._miscBrightness, _contrast = _aP._miscContrast };
		_setTextureIndex = _aP._textureVariation; _setEarIndex = _aP._earVariation; _setEyeIndex = _aP._eyeVariation; _setMouthIndex = _aP._mouthVariation; _setMiscIndex = _aP._miscVariation;
		ScriptablePlayerRace _race = _scriptablePlayerRace;
		// The hair index is found by matching the profile's mesh against the race's list. A mesh
		// not in the list gives -1, which is clamped to 0, the first style.
		if (_race && _aP._hairMesh && _race._hairStyleMeshes != null)
			_setHairIndex = Mathf.Max(0, System.Array.IndexOf(_race._hairStyleMeshes, _aP._hairMesh));
		// The skin texture is applied only when the texture index falls inside the race's texture
		// groups.
		if (_race && _race._skinTextureGroups != null && _setTextureIndex < _race._skinTextureGroups.Length)
			Apply_TextureParameter(First(_race._skinTextureGroups[_setTextureIndex]._textures));
		// The order here is texture, head, misc, tail, sliders, body colour, then hair colour. The
		// body colour pass can already apply misc and hair colours when they are tied to the body.
		PlayerVanityMode_SetHeadModelVariables();
		PlayerVanityMode_SetMiscModel();
		PlayerVanityMode_SetTailVariation(_aP._tailVariation);
		PlayerVanityMode_SetBodySliders();
		PlayerVanityMode_SetBodyModelVariables();
		PlayerVanityMode_SetHMVariables();
	}
}

public enum EyeCondition { none, open, half, closed, sad, mad, SunglassesHalf }

public enum MouthCondition { none, smile, frown, opened, SpeechBubble }

/// <summary>An animator bool that eases to its target: set the target, apply it each frame.</summary>
[System.Serializable]
public class AnimBool
{
	public string _param;
	public bool _target;

	public void SetTarget(bool _value) => _target = _value;
	/// <summary>
	/// The parameter is true only when both the target and the caller's permission are true, so a
	/// disallowed bool is driven false on every apply.
	/// </summary>
	public void Apply(Animator _animator, bool _allowed) => _animator.SetBool(_param, _target && _allowed);
}
