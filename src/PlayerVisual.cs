/*
 * Drives how a networked player looks and moves on screen, and relays visual events between the
 * owning client, the server and the other clients through Mirror Commands and ClientRpcs. At Start
 * it spawns the race model named by the synced appearance struct, and every change to that struct
 * re-applies colour, scale, layer and equipment through Apply_NetworkedCharacterDisplay. Update
 * keeps the model's rotation and animation flags running each frame. Other components call in to
 * play crossfades, particle effects, footsteps, water ripples, block orb states and equipment
 * models. Much of this shares the race model references, the culling and hidden flags, and the
 * per-slot gear array.
 */
#pragma warning disable 618

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using System.Runtime.CompilerServices;

public class PlayerVisual : NetworkBehaviour
{
    /// <summary>
    /// References to the player's sibling components, read throughout; none of them is null-checked
    /// before use, so each must be set before Update and the effect methods run.
    /// </summary>
    public Player _player;
    public PlayerMove _pMove;
    public PlayerSound _pSound;
    public PlayerEquipment _pEquip;
    public PlayerWater _pWater;
    public PlayerCombat _pCombat;
    public PlayerCasting _pCasting;

    //// PROPERTIE ID
    public static readonly int _HUE = Shader.PropertyToID("_HUE");
    /// <summary>
    /// Cached shader property IDs, passed to the colour profile so it can set the race model's
    /// material values without looking up names each time.
    /// </summary>
    public static readonly int _SATURATION = Shader.PropertyToID("_Saturation");
    public static readonly int _BRIGHTNESS = Shader.PropertyToID("_Brigthness");
    public static readonly int _CONTRAST = Shader.PropertyToID("_Contrast");
    public static readonly int _TINT = Shader.PropertyToID("_Tint");

    //// DEFAULT PLAYER VISUAL
    [Header("Player Visual Parameters")]
    [SyncVar(hook = nameof(OnAppearanceStructChange))]            public PlayerAppearanceStruct _playerAppearanceStruct;
    /// <summary>
    /// Objects switched on only in player-object mode, each time the display is applied.
    /// </summary>
    public GameObject[] _objectsToHideOnSeperateScene = new GameObject[] { };

    [Header("Player Model")]
    [SerializeField]                                              public Transform _raceModelContainer;
    /// <summary>
    /// Rotates the race model every Update unless _preventRotationLerp is set.
    /// </summary>
    public RotateObject _raceModelRotater;
    /// <summary>
    /// While true, Update skips the rotater; it is set by the rotation-prevent methods and cleared
    /// by PreventRotationLerp_Reset after its delay.
    /// </summary>
    public bool _preventRotationLerp = false;
    //
    public GameObject _raceModelObject;
    /// <summary>
    /// First found in Awake, then replaced in Create_PlayerRaceModel by the PlayerRaceModel on the
    /// spawned model's first child, when that child has one.
    /// </summary>
    public PlayerRaceModel _playerRaceModel;
    /// <summary>
    /// Optional; every use checks it before toggling hotbar armour.
    /// </summary>
    public RaceModelEquipDisplay _raceModelED;
    /// <summary>
    /// Its _isCulled flag and its first renderer object decide whether the model is drawn.
    /// </summary>
    public RenderModify _raceModelRenderMod;
    /// <summary>
    /// Not read by any method here.
    /// </summary>
    public GameObject _polymorphModelContainer; // model a polymorph condition puts in the race model container
    //
    public Vector3 _headPos;
    /// <summary>
    /// Culled state set from outside; Handle_PeerCullDisplay clears it again once the player moves
    /// or must be shown.
    /// </summary>
    public bool _isCulledDisplay;
    /// <summary>
    /// Server-written SyncVar; when true Handle_PeerCullDisplay hides the model whatever the cull
    /// state says.
    /// </summary>
    [SyncVar]                                                     public bool _forceHidden;
    //
    [Header("Player Animator")]
    public Animator _visualAnimator;
    /// <summary>
    /// Taken from the first child of this object in Awake.
    /// </summary>
    public PlayerModelAnimManager _raceModelAnimManager;
    /// <summary>
    /// SyncVar multiplier for movement animation speed, set on clients by Rpc_SetPlaybackSpeed and
    /// read by Update and ModifierAnimSpeed.
    /// </summary>
    [SyncVar]                                                     public float _movementAnimSpeedMod = 1;
    /// <summary>
    /// Base skill animation speed factor; ModifierAnimSpeed multiplies it by _movementAnimSpeedMod,
    /// so 1.25 × 1 gives 1.25.
    /// </summary>
    public float _animSpeedModify = 1.25f;
    /// <summary>
    /// Only when true does Flatten_Character run the squash effect.
    /// </summary>
    public bool _flattenedCharacter;

    //// EFFECTS
    [Header("Effects")]
    public LerpScale _visualContainerLerpScale;
    public LerpScale _blockOrbEffect;
    public MeshRenderer _blockOrbRender;
    //
    [Space]                                                       public GameObject _vanity_initEffectObject;
    public GameObject _vanity_removeEffectObject;
    //
    [Space]                                                       public ParticleSystem _teleportEffect;
    public ParticleSystem _blockShatterEffect;
    public ParticleSystem _hurtCloudEffect;
    public ParticleSystem _attackForceCloudEffect;
    public ParticleSystem _knockbackCloudEffect;
    public ParticleSystem _coinSellEffect;
    public ParticleSystem _deathSoulEffect;
    public ParticleSystem _parryWindowEffect;
    //
    [Space]                                                       public ParticleSystem _landEffect;
    public ParticleSystem _dashEffect;
    public ParticleSystem _doubleJumpRingEffect;
    public ParticleSystem _spinJumpEffect;
    public ParticleSystem[] _footStepEffects;
    //
    [Space]                                                       public ParticleSystem _waterEnterEffect;
    public ParticleSystem _waterExitEffect;
    public ParticleSystem _waterRippleEffect;
    public ParticleSystem _waterRippleEffectFoot;
    /// <summary>
    /// Not read by any method here.
    /// </summary>
    public float _wateRippleDetector;
    /// <summary>
    /// Shared radius from the last water ripple; Play_FootstepEffect reuses it to place footstep
    /// particles, so footsteps use whatever value the last ripple left.
    /// </summary>
    public float _wateRippleFootDetector;
    //
    [Space]                                                       public ParticleSystem _attributeCircleEffect;
    /// <summary>
    /// Not read by any method here.
    /// </summary>
    public ParticleSystem[] _attributeEffects;

    //// AWAKE AND START
    [MethodImpl(MethodImplOptions.NoInlining)]  // INITIALIZE
    public void OnAppearanceStructChange(PlayerAppearanceStruct _old, PlayerAppearanceStruct _new) { Apply_NetworkedCharacterDisplay(); }

    /// <summary>
    /// Runs before Start, so _playerRaceModel exists before the model is spawned; Update relies on
    /// that.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]  // AWAKE
    public void Awake()
    {
        // Assumes the first child carries PlayerModelAnimManager; GetComponent returns null if it
        // does not.
        _raceModelAnimManager = transform.GetChild(0).GetComponent<PlayerModelAnimManager>();
        // Gives Update a model to work on during the frame before Create_PlayerRaceModel replaces
        // it.
        _playerRaceModel = _raceModelContainer.GetComponentInChildren<PlayerRaceModel>();
    }

    /// <summary>
    /// The rigidbody step runs first because it edits the race prefab that the coroutine will
    /// instantiate.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]  // START
    public void Start()
    {
        // Must run before the coroutine, since the clone copies whatever Rigidbody settings the
        // prefab has at that moment.
        Init_CheckRaceTag();
        // Started as a coroutine so it can wait until the end of the frame before building the
        // model.
        StartCoroutine(Create_PlayerRaceModel());
    }

    /// <summary>
    /// Edits the Rigidbody on the race prefab itself, not on a clone, so every model spawned from
    /// that prefab afterwards is kinematic and ignores gravity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]  //// CHECK FOR RACE NAME TO INCLUDE FROM SPECIFIC MODEL
    public void Init_CheckRaceTag()
    {
        // LocateRace must return a race whose _raceModel is set here, because _raceModel is
        // dereferenced without a null check.
        if (GameManager._current.LocateRace(_playerAppearanceStruct._raceName)._raceModel.TryGetComponent(out Rigidbody rb))
        {
            rb.isKinematic = true;
            rb.useGravity = false;
        }
    }

    /// <summary>
    /// Clears the container, spawns the race prefab, swaps in its PlayerRaceModel, plays a quick
    /// flatten pop and then applies the synced look.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]  //// RACE MODEL OBJECT
    public IEnumerator Create_PlayerRaceModel()
    {
        // Waits until the end of the frame before touching the container's children.
        yield return new WaitForEndOfFrame();
        // Removes any previous model, so calling this again replaces the model instead of stacking
        // another one.
        _raceModelContainer.DestroyChildrens();

        // With no race prefab the container stays empty, and Apply_NetworkedCharacterDisplay later
        // needs a child to fall back on.
        if (GameManager._current.LocateRace(_playerAppearanceStruct._raceName)._raceModel)
        {
            // LocateRace is looked up again here, so it must return the same race it did for the
            // check above.
            _raceModelObject = Instantiate(GameManager._current.LocateRace(_playerAppearanceStruct._raceName)._raceModel, _raceModelContainer);
            // ResetLocal aligns the clone's local transform with the container.
            _raceModelObject.transform.ResetLocal();

            // get the mesh object
            if (_raceModelObject.transform.GetChild(0).TryGetComponent(out PlayerRaceModel __playerRaceModel))
                _playerRaceModel = __playerRaceModel;

            // With 0.01 s per step the scale goes 0 → 1.2 → 1 over about 0.02 s.
            StartCoroutine(Init_FlattenEffect(0.01f));
        }

        // Runs even when no prefab was spawned, so the look is applied to whatever
        // _raceModelObject or the container's first child holds.
        Apply_NetworkedCharacterDisplay();
    }

    /// <summary>
    /// Every frame: turns the model unless rotation is held, then updates alternate and conditional
    /// animation.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // The rotater is told whether the race scale differs from 1.
        if (!_preventRotationLerp)
            _raceModelRotater.Iterate_Rotation(_playerAppearanceStruct._raceScaleMod != 1);

        // Alternate animation is on when either the renderer or the display reports the model as
        // culled.
        _playerRaceModel.Iterate_AltAnimation(_raceModelRenderMod._isCulled || _isCulledDisplay);
        // Passes the animator speed, the synced speed multiplier and the moving flag.
        _playerRaceModel.Iterate_AnimationCondition(_visualAnimator.speed, _movementAnimSpeedMod, _pMove._isMoving);
    }


    //// ANIMATOR SHTIFF //////////////////////////////////////////////////////////////////////////////////////////////////////////


    //// ANIMATIONS SENDING
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Send_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer, LatencyCheck _latencyCheck)
    {
        // send the animation to everyone excpet the owner, owneralways sends the anim instantly
        Cmd_CrossFadeAnim(_animName, _animFadeTime, _animLayer);

        // send "send new anim" to owner, but with the latency delay
        LeanTween.delayedCall(_latencyCheck._latencyExecuteTime, () =>
        {
            // then we then "time it" with the alloted delay to wait before sending the anim back to the owner
            LeanTween.delayedCall(_latencyCheck._totalLatencyTime, () =>
            {
                // Runs only after both nested delays, so the total wait is _latencyExecuteTime
                // plus _totalLatencyTime; for example 0.05 + 0.1 gives 0.15 s.
                // IncludeRpc_Crossfade has no includeOwner flag, so the owner gets it too.
                IncludeRpc_Crossfade(_animName, _animFadeTime, _animLayer);
            });
        });
    }

    /// <summary>
    /// Same ending as the delayed path in Send_CrossFadeAnim, but with one wait of _time seconds
    /// run as a coroutine.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]  // SEND ANIM BACK TO ONLY THE OWNER SIDE
    public IEnumerator Emit_AnimTime(string _animName, float _animFadeTime, int _animLayer, float _time)
    {
        // WaitForSeconds uses scaled time, so a paused time scale holds the crossfade back.
        yield return new WaitForSeconds(_time);
        // Plays the crossfade on every client that gets the Rpc.
        IncludeRpc_Crossfade(_animName, _animFadeTime, _animLayer);
    }
    //
    [MethodImpl(MethodImplOptions.NoInlining)]  // LOCAL PREDICTION ANIM
    public void Local_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer)
    {
        // The model callback gets the state name before the crossfade starts, the same order the
        // Rpc handlers use.
        _playerRaceModel.Iterate_AnimationCallback(_visualAnimator, _animName, _animLayer);
        // Plays the state at once on this client only, with no network traffic.
        _visualAnimator.CrossFadeInFixedTime(_animName, _animFadeTime, _animLayer);
    }

    //// CROSS FADE ANIM / client synchronization
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command] // CLIENT -> SERVER
    public void Cmd_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer) { Rpc_CrossFadeAnim(_animName, _animFadeTime, _animLayer); }

    /// <summary>
    /// Skips the owner, who has already played the state locally or will get it later through
    /// IncludeRpc_Crossfade.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc(includeOwner = false)]   // SERVER -> CLIENT
    public void Rpc_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer)
    {
        // The callback comes first, then the crossfade, matching the local version.
        _playerRaceModel.Iterate_AnimationCallback(_visualAnimator, _animName, _animLayer);
        _visualAnimator.CrossFadeInFixedTime(_animName, _animFadeTime, _animLayer);
    }

    // rpc back to the client to not only ensure client to host but client to server correct time sync
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc]     // SERVER -> CLIENT
    public void IncludeRpc_Crossfade(string _animName, float _animFadeTime, int _animLayer)
    {
        // This Rpc reaches the owner as well, so the owner plays the state here once the latency
        // delays have run.
        _playerRaceModel.Iterate_AnimationCallback(_visualAnimator, _animName, _animLayer);
        _visualAnimator.CrossFadeInFixedTime(_animName, _animFadeTime, _animLayer);
    }

    //// HIDE WEAPON / client synchronization
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]   // CLIENT -> SERVER
    public void Cmd_HideWeapon(float _time) { Rpc_HideWeapon(_time); }

    /// <summary>
    /// Each client's equipment hides its weapon renderer for _time seconds.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc]     // SERVER -> CLIENTS
    public void Rpc_HideWeapon(float _time) { _pEquip.Toggle_WeaponRendererForTime(_time); }


    //// ANIMTIONS ETC ////////////////////////////////////////////////////////////////////////////////////////////////////////////


    //// ANIMATOR TOOLBOX
    [MethodImpl(MethodImplOptions.NoInlining)]  /// CALLBACK STUFF
    public void Iterate_AnimationCallback(string _animName, int _animLayer)
        => _playerRaceModel.Iterate_AnimationCallback(_visualAnimator, _animName, _animLayer);

    //
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Flatten_Character(float _flattenTime)
    {
        // Does nothing unless _flattenedCharacter is set.
        if (_flattenedCharacter)
            StartCoroutine(Init_FlattenEffect(_flattenTime));
    }

    //
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Init_FlattenEffect(float _time)
    {
        // Three steps, each _time apart: flat, overshoot to 1.2 height, then full size; the
        // LerpScale eases between the targets.
        _visualContainerLerpScale.setScale = new Vector3(1, 0, 1);

        // Only after each wait does the next target scale apply.
        yield return new WaitForSeconds(_time);
        _visualContainerLerpScale.setScale = new Vector3(1, 1.2f, 1);

        yield return new WaitForSeconds(_time);
        // Ends at Vector3.one whatever the scale was before.
        _visualContainerLerpScale.setScale = Vector3.one;
    }

    //
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]   // CLIENT -> SERVER / PlayerCasting / BlockTriggerBase
    public void Cmd_ChangeClimbAnimationSpeed(float _value) { Rpc_SetPlaybackSpeed(_value); }

    /// <summary>
    /// Every client stores the new multiplier, which Update and ModifierAnimSpeed read.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc] // SERVER -> CLIENT / PlayerCasting / BlockTriggerBase
    public void Rpc_SetPlaybackSpeed(float _value) { _movementAnimSpeedMod = _value; }

    //
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback] // CLIENT
    public void Iterate_AnimationCondition() 
        => _playerRaceModel.Iterate_AnimationCondition(_visualAnimator.speed, _movementAnimSpeedMod, _pMove._isMoving);

    //// ALT MOVEMENT ANIM BOOL
    [MethodImpl(MethodImplOptions.NoInlining)] // CLEAN UP CHECK / PlayerWater
    [Command]   // CLIENT -> SERVER
    public void Cmd_AltMovementAnimBool(bool _isTrue) { Rpc_AltMovementBool(_isTrue); }

    /// <summary>
    /// Index 0 of the race model's _animBools is the slot this method drives.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] // CLEAN UP CHECK / PlayerWater
    [ClientRpc] // SERVER -> CLIENT
    public void Rpc_AltMovementBool(bool _isTrue)
    {
        // Models with no anim bool list skip the call; a list that exists must hold at least one
        // entry.
        if (_playerRaceModel._animBools != null)
            _playerRaceModel._animBools[0].SetTarget(_isTrue);
    }

    //
    [MethodImpl(MethodImplOptions.NoInlining)]  // CULL OPTIMIZATION
    public void Handle_PeerCullDisplay()
    {
        // && binds tighter than ||, so this reads: moving, or (weapon equipped and culled), or
        // (renderer culled and culled); any of these clears the display cull.
        if (_pMove)
            if (_pMove._isMoving || _pEquip.isWeaponEquipped && _isCulledDisplay || _raceModelRenderMod._isCulled && _isCulledDisplay)
                _isCulledDisplay = false; // reset

        // _forceHidden wins over the cull state, so a hidden model stays hidden even while moving.
        if (!_forceHidden)
            RenderPlayerModel(!_isCulledDisplay);
        else { RenderPlayerModel(false); }
    }

    //
    public enum HideRenderType : byte { HELM, CAPE, CHEST, LEGGINGS }
    public bool _hideHelm, _hideCape, _hideChest, _hideLeggings;   // armour pieces the owner chose to hide (inventory toggles)

    /// <summary>
    /// As a Command this runs only on the server, so it changes the server's copy of the gear
    /// objects.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command] // CLIENT -> SERVER
    public void Cmd_HideArmorRender(int _value, bool _isTrue) { Request_VisualSpellAction((int)_hideRenderSlots[_value], !_isTrue); }
    /// <summary>
    /// _value picks an entry here by HideRenderType order: 1 (CAPE) gives ItemEquipType.Cape; a
    /// value outside 0–3 throws. _isTrue is inverted, so true hides the slot.
    /// </summary>
    static readonly ItemEquipType[] _hideRenderSlots = { ItemEquipType.Helm, ItemEquipType.Cape, ItemEquipType.Chest, ItemEquipType.Legs };   // by HideRenderType

    /// <summary>
    /// Wrapper through which every show or hide passes, including the TargetRpc and fade paths.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RenderPlayerModel(bool _isTrue) { Emit_RenderDisplay(_isTrue); }

    /// <summary>
    /// Clears _isCulled, so after any explicit show or hide the renderer no longer counts as culled
    /// until something sets it again.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]  // SERVER
    public void Emit_RenderDisplay(bool _isTrue)
    {
        _raceModelRenderMod._isCulled = false;
        // Only the first renderer object is switched; _rendererObject must have at least one
        // entry.
        _raceModelRenderMod._rendererObject[0].SetActive(_isTrue);
    }

    //// RANDOM SPIN
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]   // CLIENT -> SERVER
    public void Cmd_ResetSpinPlayerModel() { Rpc_ResetSpinPlayerModel(); }

    /// <summary>
    /// Sets the model's yaw to _value degrees; pitch and roll are zeroed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc] // SERVER -> CLIENT
    public void Rpc_RandomSpinPlayerModel(float _value) { _playerRaceModel.transform.localEulerAngles = new Vector3(0, _value, 0); }

    /// <summary>
    /// Every client zeroes the model's local rotation.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc] // SERVER -> CLIENT
    public void Rpc_ResetSpinPlayerModel() { Local_ResetSpinPlayerModel(); }

    /// <summary>
    /// Also called without the network, as the local form of the reset.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]  // LOCAL FUNCTION INITIALIZE
    public void Local_ResetSpinPlayerModel() { _playerRaceModel.transform.localEulerAngles = Vector3.zero; }

    /// <summary>
    /// The coroutine starts before the flag is set, but its first wait is _time seconds, so the
    /// flag is already true before any reset can happen.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc] // SERVER -> CLIENT
    public void Rpc_PreventRotationLerp(float _time) { StartCoroutine(PreventRotationLerp_Reset(_time)); _preventRotationLerp = true; }

    /// <summary>
    /// Local form of the Rpc above. If calls overlap, the earlier coroutine can clear the flag
    /// before the later delay has run out.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    // NetworkInit -> SiblingToggle
    public void Prevent_RotationLerp(float _time) { StartCoroutine(PreventRotationLerp_Reset(_time)); _preventRotationLerp = true; }
    //
    [MethodImpl(MethodImplOptions.NoInlining)]  //// SOME ROTATIONS LIKE EXTRIME FLIPS DON'T WORK UNLESS IT'S INSTANT USING THIS HACK
    public void HardReset_RotationLerpInit(float _time) { StartCoroutine(HardReset_RotationLerp(_time)); }
    //
    [MethodImpl(MethodImplOptions.NoInlining)]  // RESET THE ROTATION IN LIKE 0.001s TO PREVENT ANY LERPING
    public IEnumerator HardReset_RotationLerp(float _time)
    {
        // The struct is copied at the start, so a change to the synced struct while this runs does
        // not alter the steps.
        PlayerAppearanceStruct _orignalStruct = _playerAppearanceStruct;
        // A very high lerp speed makes the next rotation close to instant.
        _raceModelRotater._rotationLerpSpeed = 1000f;

        yield return new WaitForSeconds(_time);
        // After that the speed climbs back in five steps, _time apart: 10%, 15%, 30%, 75%, then
        // 100%. With _rotationSpeed 20 that is 1000, 2, 3, 6, 15 and then 20 after 5 × _time.
        _raceModelRotater._rotationLerpSpeed = _orignalStruct._rotationSpeed * 0.1f;

        yield return new WaitForSeconds(_time);
        _raceModelRotater._rotationLerpSpeed = _orignalStruct._rotationSpeed * 0.15f;

        yield return new WaitForSeconds(_time);
        _raceModelRotater._rotationLerpSpeed = _orignalStruct._rotationSpeed * 0.3f;

        yield return new WaitForSeconds(_time);
        _raceModelRotater._rotationLerpSpeed = _orignalStruct._rotationSpeed * 0.75f;

        yield return new WaitForSeconds(_time);
        _raceModelRotater._rotationLerpSpeed = _orignalStruct._rotationSpeed;
    }
    //
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator PreventRotationLerp_Reset(float _time) { yield return new WaitForSeconds(_time); _preventRotationLerp = false; }

    //// APPLY STUFF
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]   // CLIENT -> SERVER
    public void Cmd_SendNew_PlayerAppearanceStruct(PlayerAppearanceStruct _newStruct) { _playerAppearanceStruct = _newStruct; }

    /// <summary>
    /// Re-applies the synced look to the race model. It runs from the SyncVar hook, after the model
    /// spawns, and from the context menu.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ContextMenu("Apply_Display(Debug)")]
    public void Apply_NetworkedCharacterDisplay()
    {
        // If no model was spawned, the container's first child is used and cached; the container
        // must then have at least one child, or GetChild throws.
        if (_raceModelObject || (_raceModelObject = _raceModelContainer.GetChild(0).gameObject))
        {
            // Modes are matched by prefix, for example a mode name starting with "Clone" counts as
            // clone; _gameModeName must not be null.
            bool _isClone = _playerAppearanceStruct._gameModeName.StartsWith("Clone");
            bool _isDarkmode = _playerAppearanceStruct._gameModeName.StartsWith("Darkmode");
            bool _isNPC = _playerAppearanceStruct._gameModeName.StartsWith("NPC");

            // DEFAULT
            _raceModelObject.layer = LayerMask.NameToLayer(_player._pVisual.gameObject.layer == 15 ? "Networked - Player" : "GhostMode");

            // ALT VARIABLES & COMPARRISON / SET ACTIVE / CLONE
            _raceModelObject.SetActive(!(_isClone || _isDarkmode));

            // DISPLAY
            _playerAppearanceStruct._raceColor.SetColor(_isClone || _isDarkmode ? new Color(0.5f, 0.5f, 0.5f, 1) : Color.white);
            // Applies the colour profile to the model's renderer objects using the cached property
            // IDs.
            _playerAppearanceStruct._raceColor.ApplyToRenderer(this, _HUE, _SATURATION, _BRIGHTNESS, _CONTRAST, _TINT, _raceModelRenderMod._rendererObject);

            // CHARACTER SCALE BASED ON RACE
            _isClone = true;
            // Clears the teleport state on the rotater each time the look is applied.
            _raceModelRotater._inTeleport = false;
            // Scales evenly by the race modifier: 1.2 gives a model 20% larger on every axis.
            _raceModelObject.transform.localScale = new Vector3(_playerAppearanceStruct._raceScaleMod, _playerAppearanceStruct._raceScaleMod, _playerAppearanceStruct._raceScaleMod);
            // _isClone was set to true just above, so this always enables the first renderer.
            _playerRaceModel._myRenderer[0].enabled = _isClone;

            // IF SHARED INSIDE THE PLAYER SELECT
            if (_playerAppearanceStruct._inPlayerSelect || _playerAppearanceStruct._inCharacterCreator || _playerAppearanceStruct._inPlayerEditor || _playerAppearanceStruct._inSwimming)
            {
                // get the it out of the scene
                GetComponent<PlayerAppearanceApply>().Iterate_SeperateScenePosition(_player, _playerAppearanceStruct);
            }
            else
            {
                // come back
                _raceModelObject.transform.localPosition += Vector3.zero * Time.deltaTime;
                _raceModelObject.transform.localEulerAngles += Vector3.zero * Time.deltaTime;
            }

            // equiping appearances
            _pEquip.Set_EquipParams_BySyncStructs();
            // Recolours attribute effects with a fixed magenta.
            _pCombat.Iterate_AttributeColors(false, new Color(1, 0, 1));

            // Hide Unnessary elements
            if (_pMove._playerController.transform.parent != null)   // a player at the scene's root has none
                LeanTweenExt.LeanScale(_pMove._playerController.transform.parent.GetChild(0).gameObject, Vector3.one, 0f);
            // Reads the struct through _player._pVisual, not through this component's own field.
            foreach (var obj in _objectsToHideOnSeperateScene) { obj.SetActive(_player._pVisual._playerAppearanceStruct._inPlayerObjectMode); }
        }
    }

    //// BLOCK ORB STUFF
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]    // CLIENT / PlayerCasting
    public void Handle_BlockOrbEffects()
    {
        // Reading Renderer.material gives this renderer its own material instance, so the colour
        // changes below affect this orb only.
        Material _blockOrbMat = _blockOrbRender.material;
        // The orb object is always activated; an empty block count hides it through a zero scale
        // and a transparent colour instead.
        _blockOrbEffect.gameObject.SetActive(true);

        // block orb effect / kill
        if (_pCasting._currentBlockCount <= 0 || _pCasting._maxBlockCount == 0)
        {
            _blockOrbEffect.setScale = Vector3.zero;
            _blockOrbMat.SetColor("_BaseColor", new Color(0, 0, 0, 0));
        }

        // block orb effect / block
        else if (_pCasting._currentBlockCount > 0 && _pCasting._maxBlockCount > 0 && _pCasting._currentBlockCount <= _pCasting._maxBlockCount)
        {
            _blockOrbEffect.setScale = Vector3.one;
            _blockOrbMat.SetColor("_BaseColor", new Color(1, 1, 1, 0.5f));
        }

        // block orb effect / overblock
        else if (_pCasting._currentBlockCount >= _pCasting._maxBlockCount && _pCasting._maxBlockCount > 0)
        {
            _blockOrbEffect.setScale = Vector3.one;
            _blockOrbMat.SetColor("_BaseColor", new Color(1, 0.4f, 0, 0.5f));
        }
    }

    //// WATER ripple
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]    // CLIENT / PlayerWaterDetection
    public void Handle_WaterRipplingEffect()
    {
        // movement
        if (_pWater._isSliding)
        {
            // Ripples appear only while sliding with a direction input and an enabled water ball
            // collider.
            if (_pMove._movementDirectionFixed != new Vector2(0, 0) && _pWater._wBall._sphereCollider.enabled)
            {
                // Radius grows with speed: r = 0.5 and speed 20 give 0.5 + 0.5 × 0.2 = 0.6.
                _wateRippleFootDetector = (float)(_pWater._wBall._sphereCollider.radius + _pWater._wBall._sphereCollider.radius * (_pWater._wBall._rb.velocity.magnitude * 0.01f));

                // A new ripple object is spawned on every call and nothing here destroys it. The
                // height is half the radius less 0.25, so 0.6 gives 0.05.
                ParticleSystem.ShapeModule _shapeWaterRipple = Instantiate(_waterRippleEffectFoot, transform.position + new Vector3(0, _wateRippleFootDetector * 0.5f - 0.25f, 0), Quaternion.identity).shape;
                _shapeWaterRipple.radius = _wateRippleFootDetector;
            }
        }

        // foot
        else
        {
            // (r + r) × 0.25 is half the foot collider radius: r = 0.5 gives 0.25.
            _wateRippleFootDetector = (float)(_pWater._waterFootCheck._sphereCollider.radius + _pWater._waterFootCheck._sphereCollider.radius) * 0.25f;

            // Height is 0.1 plus half the radius, so 0.25 gives 0.225.
            ParticleSystem.ShapeModule _shapeWaterRipple = Instantiate(_waterRippleEffectFoot, transform.position + new Vector3(0, 0.1f + (_wateRippleFootDetector * 0.5f), 0), Quaternion.identity).shape;
            // The ShapeModule is a handle onto the clone's particle system, so setting radius here
            // changes the spawned object.
            _shapeWaterRipple.radius = _wateRippleFootDetector;
        }
    }

    //// ANIM EVENT FOOTSTEP PARTICLE EFFECT HANDLE / client synchronization
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Play_FootstepEffect(int _index)
    {
        // player visual
        _footStepEffects[_index].transform.localScale = _raceModelObject ? _raceModelObject.transform.localScale : Vector3.one;

        // spawn object a bit higher on water surface detected
        if (_pWater._isSliding && _pWater._wBall._sphereCollider.enabled)
            Instantiate(_footStepEffects[_index], transform.position + new Vector3(0, _wateRippleFootDetector * 0.5f - 0.25f, 0), Quaternion.identity);
        else
            Instantiate(_footStepEffects[_index], transform.position + (new Vector3(0, _wateRippleFootDetector, 0) * 0.5f), Quaternion.identity);
    }

    //// TELEPORT EFFECT / client synchronization
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc] // SERVER -> CLIENT
    public void Rpc_PlayTeleportEffect() { _teleportEffect.Play(); }

    /// <summary>
    /// Plays the teleport effect on this client only, with no network call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]    // CLIENT
    public void Init_TeleportEffect() { _teleportEffect.Play(); }
    //
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]   // CLIENT -> SERVER
    public void Cmd_VanitySparkleEffect() { Rpc_VanitySparkleEffect(); }

    /// <summary>
    /// Shrinks the model, then runs the inner routine twice: first with weapons shown and the scale
    /// kept at zero, then with weapons hidden and the vanity gear put back on.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc] // SERVER -> CLIENT
    public void Rpc_VanitySparkleEffect()
    {
        _visualContainerLerpScale.setScale = Vector3.zero;

        // Runs before the second call, so hotbar weapons end up hidden.
        Stop_VanitySparkleEffect(false, 3f, () => { if (_visualContainerLerpScale) { _visualContainerLerpScale.setScale = Vector3.zero; } });
        // The vanity gear goes back on only if one was stored by
        // Init_SetEquip_TransmogByScriptable.
        Stop_VanitySparkleEffect(true, 3.2f, () => { if (equipVisual._vanityEquip) { Init_SetEquip_Vis_ByScriptable(equipVisual._vanityEquip); } });

        void Stop_VanitySparkleEffect(bool _destroyWeapons, float _timeDelay, Action _action)
        {
            // Both effect prefabs must be assigned, or the whole routine, sound and toggles
            // included, is skipped.
            if (_vanity_initEffectObject && _vanity_removeEffectObject)
            {
                // The init effect is spawned each call and not destroyed here.
                GameObject _initEffect = Instantiate(_vanity_initEffectObject, transform.position, Quaternion.identity);
                GameObject _removeEffect = Instantiate(_vanity_removeEffectObject, transform.position, Quaternion.identity);

                // Fades out the player's current audio before the warp sounds.
                _pSound.Stop_AudioFadeTime(0.1f, true);
                AudioSource.PlayClipAtPoint(_pSound._warp, transform.position, 0.8f);
                AudioSource.PlayClipAtPoint(_pSound._teleport, transform.position, 1f);

                // Clients other than the local player play the two clips a second time.
                if (!isLocalPlayer)
                {
                    AudioSource.PlayClipAtPoint(_pSound._warp, transform.position, 0.8f);
                    AudioSource.PlayClipAtPoint(_pSound._teleport, transform.position, 1f);
                }

                // true hides hotbar weapons and armour; false shows them.
                if (_destroyWeapons)
                {
                    _pEquip.Toggle_AllHotbarWeapons(false);

                    if (_raceModelED)
                        _raceModelED.Toggle_AllHotbarArmors(false);
                }

                else
                {
                    _pEquip.Toggle_AllHotbarWeapons(true);

                    if (_raceModelED)
                        _raceModelED.Toggle_AllHotbarArmors(true);
                }

                _action?.Invoke();
                // Only the remove effect gets a timed destroy.
                Destroy(_removeEffect, _timeDelay);
            }
        }
    }

    //// MOVEMENT / JUMP VISUALS
    [Header("Movement Visuals")]
    public Animator _heldAnimator;      // animator of the held (jump) equipment, if any
    public bool _showBlueprint;         // a placement blueprint is shown in front of the player
    /// <summary>
    /// Set on the server by the two gesture Commands below and synced to every client.
    /// </summary>
    [SyncVar] public bool _canCancelGesture;
    public bool _isPerformingSkill;                 // a skill gesture is playing (set by PlayerCasting)
    public bool _isDissolving => _forceHidden;      // the model is faded out (respawn / transport)

    /// <summary>
    /// Sets the animator's "Move Anim Type" integer from the enum, so Run_Forward is 0 and
    /// Transition_Fall is 6.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]  // PlayerMove: which locomotion clip the model plays
    public void ChangeAnim(MoveAnimType _type) => _visualAnimator.SetInteger("Move Anim Type", (int)_type);

    //// SKILL ANIMATION (skill behaviours)
    /// <summary>A skill gesture's variation (e.g. a blink's direction, 0 none): the skill's gesture replays on the layer for everyone.</summary>
    public void Send_AnimationVariation(int _variation, int _animLayer, SkillObjectBehavior _skill)
    {
        // The variation is set on this client's animator only; it is not sent.
        _visualAnimator.SetInteger("Animation Variation", _variation);
        // A missing skill or skill object leaves _s null, and the crossfade is skipped.
        ScriptableSkill _s = _skill != null && _skill._skillObject != null ? _skill._skillObject._scriptSkill : null;
        // The gesture goes through Rpc_CrossFadeAnim, which skips the owner, with a fixed 0.1 s
        // fade.
        if (_s != null) Rpc_CrossFadeAnim(_s._gestureName, 0.1f, _animLayer);
    }

    /// <summary>True once the base layer's current state has played to the normalized time (1 = its end).</summary>
    public bool CheckAnimation(float _normalizedTime) => _visualAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= _normalizedTime;

    /// <summary>Speeds the skill states up by the skill speed factor (the animator's "_animSpeed" multiplier).</summary>
    public void ModifierAnimSpeed() => _visualAnimator.SetFloat("_animSpeed", _animSpeedModify * _movementAnimSpeedMod);

    /// <summary>Turns an object (a skill's effect) to face the player's fixed movement direction, when there is one.</summary>
    public void GetDirectionFixed(GameObject _object)
    {
        // Zero direction leaves the object's facing unchanged.
        Vector2 _dir = _pMove._movementDirectionFixed;
        // Maps 2D input onto the ground plane: input y becomes world z.
        if (_dir != Vector2.zero) _object.transform.forward = new Vector3(_dir.x, 0f, _dir.y);
    }

    /// <summary>
    /// Plays locally first, then asks the server to play it for the others.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Request_DoubleJumpVisual() { Init_DoubleJumpVisual(); Cmd_DoubleJumpVisual(); }

    [Command] public void Cmd_DoubleJumpVisual() { Rpc_DoubleJumpVisual(); }
    /// <summary>
    /// Skips the owner, who has already played it in Request_DoubleJumpVisual.
    /// </summary>
    [ClientRpc(includeOwner = false)] public void Rpc_DoubleJumpVisual() { Init_DoubleJumpVisual(); }

    public void Init_DoubleJumpVisual()
    {
        // Each effect is optional and plays only if assigned.
        if (_doubleJumpRingEffect) _doubleJumpRingEffect.Play();
        if (_spinJumpEffect) _spinJumpEffect.Play();
    }

    /// <summary>Shows or hides the worn gear model of equip slot `_slot` (hidden while a spin jump plays).</summary>
    public void Request_VisualSpellAction(int _slot, bool _show)
    {
        // Out-of-range slots and empty slots are ignored.
        if (_slot >= 0 && _slot < _equipArmor.Length && _equipArmor[_slot])
            _equipArmor[_slot].SetActive(_show);
    }

    /// <summary>Shows the gear of `_slot` again once the player is back on the ground.</summary>
    public IEnumerator RevertVisualEquip(int _slot)
    {
        // Checks isGrounded once per frame and continues on the first grounded frame.
        yield return new WaitUntil(() => _pMove._playerController.isGrounded);
        Request_VisualSpellAction(_slot, true);
    }

    /// <summary>Landing after a double jump: the land effect plays and hidden gear comes back.</summary>
    public void Send_LandSpellEquip()
    {
        if (_landEffect) _landEffect.Play();
        // Shows every gear slot, whichever ones were hidden.
        for (int i = 0; i < _equipArmor.Length; i++)
            Request_VisualSpellAction(i, true);
    }

    //// SKILL GESTURES
    [Command] public void Cmd_CanCancelActionGesture(string _gestureName) { _canCancelGesture = true; }
    /// <summary>
    /// The gesture name is not read; only the flag changes.
    /// </summary>
    [Command] public void Cmd_CantCancelActionGesture(string _gestureName) { _canCancelGesture = false; }

    //// VISIBILITY (respawn / transport)
    /// <summary>Server: hides or shows the model for everyone; the owner's client is told directly as well.</summary>
    public void Rpc_SetModelVisibility(bool _visible, NetworkConnection _conn)
    {
        // Runs on the server and writes the SyncVar, which then reaches all clients.
        _forceHidden = !_visible;
        // A null connection skips the direct owner call; the SyncVar still applies.
        if (_conn != null) Target_SetModelVisibility(_conn, _visible);
    }

    /// <summary>
    /// The owner's client is shown or hidden at once instead of waiting for the next
    /// Handle_PeerCullDisplay.
    /// </summary>
    [TargetRpc] public void Target_SetModelVisibility(NetworkConnection _conn, bool _visible) { RenderPlayerModel(_visible); }

    [ClientRpc]
    public void RpcFadeToShow()
    {
        // Only the server may write the SyncVar; other clients get the cleared value through sync.
        if (isServer) _forceHidden = false;
        if (_visualContainerLerpScale)
        {
            // Starting from zero scale makes the LerpScale grow the model back to full size.
            _visualContainerLerpScale.transform.localScale = Vector3.zero;
            _visualContainerLerpScale.setScale = Vector3.one;
        }
        RenderPlayerModel(true);
    }

    //// CARRIED FLAG (a slow flag keeps its carrier from using the hearth skill)
    [Header("Carried Flag")]
    public bool _isCarryingFlag;
    /// <summary>
    /// Created with default values, so its fields start unset until assigned.
    /// </summary>
    public CarriedFlag _carriedFlagParent = new CarriedFlag();

    [Serializable]
    public class CarriedFlag { public Transform _flagParent; public FlagMovementType _movementType; }

    //// SAVED LOOK (kept in the character profile by ProfileDataSender)
    [Header("Saved Look")]
    public Color _colorHairOne = Color.white, _colorHairTwo = Color.white, _colorEyeOne = Color.white, _colorScleraOne = Color.white;
    /// <summary>
    /// Saved hair, eye and beard choices; no method here reads them.
    /// </summary>
    public int _hairIndex, _eyeIndex, _beardIndex;

    //// LOOK PROFILE (the vanity mirror sends the edited look; every client shows it on the race model)
    public PlayerAppearance_Profile _pProfile;
    /// <summary>
    /// Defaults to "Male"; no method here changes it.
    /// </summary>
    public string _gender = "Male";

    /// <summary>
    /// Sends the current profile through the Command, which passes it to the Rpc for every client.
    /// </summary>
    public void RPC_Update_CharacterAppearance() => Cmd_UpdateCharacterAppearance(_pProfile);
    [Command] public void Cmd_UpdateCharacterAppearance(PlayerAppearance_Profile _profile) { Rpc_UpdateCharacterAppearance(_profile); }

    [ClientRpc]
    public void Rpc_UpdateCharacterAppearance(PlayerAppearance_Profile _profile)
    {
        // Every client keeps the profile and applies it to its race model if one exists.
        _pProfile = _profile;
        if (_playerRaceModel) _playerRaceModel.Apply_AppearanceProfile(_profile);
        // Only the local player's client writes the profile into the loaded character file.
        if (isLocalPlayer && ProfileDataManager._current && ProfileDataManager._current._characterFile != null)
            ProfileDataManager._current._characterFile._appearanceProfile = _profile;   // kept with the character when it is saved
    }

    //// EQUIPMENT VISUALS (worn gear models, one slot per ItemEquipType)
    [Header("Equipment Visuals")]
    public GameObject[] _equipArmor = new GameObject[EquipSyncStruct._slotCount];
    /// <summary>
    /// Holds the vanity equipment re-applied after the sparkle and poof effects.
    /// </summary>
    public EquipVisualState equipVisual = new EquipVisualState();

    [Serializable]
    public class EquipVisualState { public ScriptableEquipment _vanityEquip; }

    /// <summary>Puts the equipment's item model on the race model in its slot, replacing what was there.</summary>
    public void Init_SetEquipVisual_ByScriptable(ScriptableEquipment _equip)
    {
        // A null equipment does nothing, and the old model stays.
        if (_equip == null)
            return;
        // The equip type's numeric value is the slot index; it must be below _equipArmor.Length,
        // or the assignment below throws.
        int _slot = (int)_equip._equipType;
        // The old model in the slot is destroyed first, so a slot never holds two.
        Remove_SlotVisual(_slot);
        // With no item prefab the slot is left empty after removal.
        if (_equip._itemPrefab)
        {
            _equipArmor[_slot] = Instantiate(_equip._itemPrefab, _raceModelContainer);
            _equipArmor[_slot].transform.ResetLocal();
        }
    }

    /// <summary>
    /// Unwraps the item's equipment data; a null item does nothing.
    /// </summary>
    public void Init_SetEquipVisual_ByScriptable(ItemData _item) { if (_item != null) Init_SetEquipVisual_ByScriptable(_item._eData); }
    public void Init_SetEquip_Vis_ByScriptable(ScriptableEquipment _equip) => Init_SetEquipVisual_ByScriptable(_equip);
    /// <summary>
    /// Stores the equipment as the vanity piece before showing it, so the sparkle and poof effects
    /// can put it back later.
    /// </summary>
    public void Init_SetEquip_TransmogByScriptable(ScriptableEquipment _equip) { equipVisual._vanityEquip = _equip; Init_SetEquipVisual_ByScriptable(_equip); }
    /// <summary>
    /// Removal uses the item's _eSlots value as the slot index; it only runs when the item has
    /// equipment data.
    /// </summary>
    public void Init_RemoveIndividualVisual(ItemData _item) { if (_item != null && _item._eData != null) Remove_SlotVisual((int)_item._eSlots); }

    [Command] public void Cmd_HandleEquipVisual(ScriptableEquipment _equip) { Rpc_HandleEquipVisual(_equip); }
    /// <summary>
    /// Every client swaps the slot model.
    /// </summary>
    [ClientRpc] public void Rpc_HandleEquipVisual(ScriptableEquipment _equip) { Init_SetEquipVisual_ByScriptable(_equip); }
    [Command] public void Cmd_RemoveEquipsVisual(ScriptableEquipment _equip) { Rpc_RemoveEquipsVisual(_equip); }
    /// <summary>
    /// Clears the slot for the equipment's type on each client.
    /// </summary>
    [ClientRpc] public void Rpc_RemoveEquipsVisual(ScriptableEquipment _equip) { if (_equip != null) Remove_SlotVisual((int)_equip._equipType); }

    public void Remove_SlotVisual(int _slot)
    {
        // Out-of-range or empty slots return quietly, so double removal does nothing.
        if (_slot < 0 || _slot >= _equipArmor.Length || _equipArmor[_slot] == null)
            return;
        Destroy(_equipArmor[_slot]);
        // Nulled at once because Destroy happens at the end of the frame, and checks in the
        // meantime must already see an empty slot.
        _equipArmor[_slot] = null;
    }

    /// <summary>Puts an armour piece's mesh on an item display: the mesh the piece brings (helm override, cape, chest collar),
    /// else the item's own mesh. `_viewerName` is the client player the display is built for.</summary>
    public void Handle_ArmorModSkinnedMeshDisplay(MeshFilter _itemMesh, SkinnedMeshRenderer _display, ScriptableArmor _armor, string _viewerName)
    {
        if (_display == null)
            return;
        // The armour's own mesh is picked by type: helm override, cape mesh, chest neck collar;
        // any other type gives null.
        Mesh _mesh = _armor is ScriptableHelm _helm ? _helm._helmOverrideMesh : _armor is ScriptableCape _cape ? _cape._capeMesh : _armor is ScriptableChestpiece _chest ? _chest._neckCollarMesh : null;
        // Falls back to the item's mesh when the armour brings none, and to null if neither
        // exists.
        _display.sharedMesh = _mesh != null ? _mesh : _itemMesh != null ? _itemMesh.sharedMesh : null;
        // For example viewer "Viewer" and armour "IronHelm" give "Viewer_IronHelm_display"; with
        // no armour the middle part is "armor".
        _display.gameObject.name = _viewerName + "_" + (_armor != null ? _armor.name : "armor") + "_display";
    }

    /// <summary>Coin sound for shop actions; selling also bursts the coin effect.</summary>
    public void Play_CombatAudio(string _action)
    {
        // Matching is exact and case-sensitive; any other action plays only the sound.
        if (_action == "Sell" && _coinSellEffect) _coinSellEffect.Play();
        // The purchase sound plays for every action when the sound source exists.
        if (_pSound && _pSound._aSrcGeneral) _pSound._aSrcGeneral.PlayOneShot(_pSound._purchaseItemSound);
    }

    //// POOF SMOKE EFFECT
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]   // CLIENT -> SERVER
    public void Cmd_PoofSmokeEffect() { Rpc_PoofSmokeEffect(); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc] // SERVER -> CLIENT
    public void Rpc_PoofSmokeEffect()
    {
        // Same two-step shape as the sparkle effect: weapons shown then hidden, and the vanity
        // gear put back.
        _visualContainerLerpScale.setScale = Vector3.zero;

        Emit_PoofSmoke(false, 3f, () => { if (_visualContainerLerpScale) { _visualContainerLerpScale.setScale = Vector3.zero; } });
        Emit_PoofSmoke(true, 3.2f, () => { if (equipVisual._vanityEquip) { Init_SetEquip_Vis_ByScriptable(equipVisual._vanityEquip); } });

        void Emit_PoofSmoke(bool _destroyWeapons, float _timeDelay, Action _action)
        {
            // Both prefabs must be set, although only the remove effect is spawned.
            if (_vanity_initEffectObject && _vanity_removeEffectObject)
            {
                GameObject _removeEffect = Instantiate(_vanity_removeEffectObject, transform.position, Quaternion.identity);

                if (_pSound)
                {
                    // Unlike the sparkle, this passes false to the fade.
                    _pSound.Stop_AudioFadeTime(0.1f, false);
                    AudioSource.PlayClipAtPoint(_pSound._warp, transform.position, 0.8f);

                    // Other clients hear the warp clip twice.
                    if (!isLocalPlayer)
                        AudioSource.PlayClipAtPoint(_pSound._warp, transform.position, 0.8f);
                }

                if (_destroyWeapons)
                {
                    _pEquip.Toggle_AllHotbarWeapons(false);

                    if (_raceModelED)
                        _raceModelED.Toggle_AllHotbarArmors(false);
                }

                else
                {
                    _pEquip.Toggle_AllHotbarWeapons(true);

                    if (_raceModelED)
                        _raceModelED.Toggle_AllHotbarArmors(true);
                }

                _action?.Invoke();
                // The remove effect is destroyed after _timeDelay seconds.
                Destroy(_removeEffect, _timeDelay);
            }
        }
    }
}

/// Network-synced look of a player: race, colour profile, scale and the scene mode it is shown in.
[Serializable]
public struct PlayerAppearanceStruct
{
    /// <summary>
    /// Name passed to GameManager's LocateRace to pick the race prefab.
    /// </summary>
    public string _raceName;
    /// <summary>
    /// Checked by prefix for the Clone, Darkmode and NPC modes.
    /// </summary>
    public string _gameModeName;
    public ColorAdjustShader_Profile _raceColor;
    /// <summary>
    /// Uniform scale for the model, and Update passes the rotater whether it differs from 1.
    /// </summary>
    public float _raceScaleMod;
    /// <summary>
    /// Full rotation lerp speed that HardReset_RotationLerp ramps back up to.
    /// </summary>
    public float _rotationSpeed;
    /// <summary>
    /// Any of the first four sends the model to the separate-scene position; _inPlayerObjectMode
    /// switches the hide-list objects on.
    /// </summary>
    public bool _inPlayerSelect, _inCharacterCreator, _inPlayerEditor, _inSwimming, _inPlayerObjectMode;
}

/// Delays used to play an owner's animation in step with what the other clients see.
[Serializable]
public struct LatencyCheck
{
    /// <summary>
    /// First delay before the owner's crossfade is scheduled.
    /// </summary>
    public float _latencyExecuteTime;
    /// <summary>
    /// Second delay, added on top of the first.
    /// </summary>
    public float _totalLatencyTime;
}

/// Locomotion clips PlayerMove picks for the model (the animator's "Move Anim Type").
public enum MoveAnimType { Run_Forward, Run_Backwards, Run_Left, Run_Right, Sprint, Dash, Transition_Fall }

/// How a carried flag slows its carrier.
public enum FlagMovementType { NORMAL, SLOW }
