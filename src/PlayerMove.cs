/*
 * Moves a networked player each frame. On the server it watches for falls below the world. On the
 * owning client it turns input into CharacterController motion, adds jump lift, dashes, attack
 * pushes and gravity, and settles movement locks and the move animation. Update runs the server
 * fall check, the lock pass, the input pass (movement, jump, attack push, gravity, jump again,
 * dash), and then Handle_MoveState, which reads the input vector the earlier steps left. Most
 * state sits in public fields that other player components set directly, and Handle_Gravity clears
 * many of them on landing; move speed is a SyncVar written by the server.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Mirror;

//This class handles data, rules and events related to movement



public class PlayerMove : NetworkBehaviour
{
    
    /// <summary>
    /// Supplies the move-angle value that picks the run animation, the input velocity read by the
    /// slope check, and the last ground position recorded on each jump.
    /// </summary>
    public NetworkTransformUnreliable _netTransform;

    public float _returnToSpawnBuffer;

    public Player _player;

    public PlayerClimbing _pClimb;
    public PlayerTargeting _pTargeting;
    public PlayerCasting _pCasting;
    public PlayerVisual _pVisual;
    public PlayerCombat _pCombat;

    public PlayerWater _pWater;
    public PlayerSound _pSound;

    public StatusEntity _statusEntity;

    [Header("General Movement")]
    public CharacterController _playerController;
    public Rigidbody _rigidBody;
    [SerializeField] public LayerMask _environmentMask, _wallMask;  // what ledge probes and the wall check hit
    public BoxCollider _legCollider;
    [Tooltip("How fast the player turns toward an aim point, per second.")]
    public float _turnRate = 10f;
    /// <summary>
    /// SlowRevUp scales speed by the rev-up share; CastStrafeRestrictMovement is set by
    /// Apply_CastStrafeLock and cleared by Reset_CastStrafeLock.
    /// </summary>
    public MovementAction _currentMovementAction;
    /// <summary>
    /// Rebuilt from the axes each frame in Handle_MovementControl, then possibly replaced by
    /// attack-push steering or a dash ending; Handle_MoveState reads it at the end of Update.
    /// </summary>
    public Vector3 _worldSpaceInput;

    /// <summary>
    /// Final input vector of the last frame that got through Handle_MovementControl without an
    /// early return.
    /// </summary>
    public Vector3 _cachedLastInput;

    /// <summary>
    /// Strafe on or off; _strafeToggleWasOn marks that the last key release turned it off, which
    /// changes what the next release does.
    /// </summary>
    public bool _strafeToggle;
    public bool _strafeToggleWasOn;
    public bool _isPushblock; // holding a push block (set by the interaction, released by the block)
    public GameObject _pushBlockObj;
    public bool _isSkillAttackType; // in the short attack-pose lunge of an interaction (PlayerInteract), reset once it is queued
    public bool _canTrainingDummy = true; // cleared while a blink carries the player (SkillBehavior_Blink)
    public string[] _inputList = { "Horizontal", "Jump", "Sprint", "Attack", "Block", "Vertical", "Interact", "Target" }; // input axes the skills read by index (5: forward/back, 7: aim)

    // The interaction's lunge: the attack pose and a short push along the facing.
    public void Event_AttackForwardDash()
    {
        _isSkillAttackType = true;
        if (_pVisual != null && _pVisual._visualAnimator != null) _pVisual._visualAnimator.SetBool(Definitions.anim_isAttacking, true);
        _attackForceInput = transform.forward;
        // The push runs along the current facing with no delay: force 1 shrinking by 1 + 4 = 5 per
        // second lasts 0.2 s and carries the player about 0.1 units.
        Init_AttackForceApply(1f, 4f, 0f);
    }

    // Faces the heading given in degrees clockwise from +z (toward a push block).
    public void Event_DirectionMove(float _heading) => transform.rotation = Quaternion.Euler(0f, _heading, 0f);

    /// <summary>
    /// Base run speed, written on the server by Reset_MoveSpeed and Add_MoveSpeed and synced to
    /// clients, where the owner's Handle_MovementControl multiplies it into each frame's motion.
    /// </summary>
    [Space]
    
    [SyncVar]
    public float _movSpeed;

    /// <summary>
    /// Rev-up progress, grown by 175 per second in Handle_MovementControl while SlowRevUp is
    /// active; the field below holds the speed share that progress maps to.
    /// </summary>
    public float _currentRevUpSpeed;
    public float _attackMovementSpeedModifier;


    /// <summary>
    /// Set by On_WalkableSlope: 1.75 when moving with the facing on land, 1.0 on water, 2.077
    /// otherwise; scales the pull along the surface normal in Handle_Gravity.
    /// </summary>
    public float slopeForce;


    /// <summary>
    /// Lock mode for the player; Apply_MovementLockCondition, the resyncs, Reset_CastStrafeLock and
    /// attack-push steering write it.
    /// </summary>
    [Header("Movement Locking Conditions")]
    public MovementLockType _movementLockType;
    /// <summary>
    /// While positive, Handle_MovementControl skips its Move and the lock pass applies Full_Locked;
    /// it counts down in real seconds. Each jump sets it to 0.05.
    /// </summary>
    public float _freezeMovementBuffer;
    /// <summary>
    /// Counted down every frame in the lock pass whatever its value, so it goes below zero when
    /// idle; landing and resets set it to 0.
    /// </summary>
    public float _lockControlBuffer;
    /// <summary>
    /// While positive, strafing is forced off and neither the toggle nor hold mode can switch it
    /// on.
    /// </summary>
    public float _disableStrafeBuffer;
    /// <summary>
    /// Makes Handle_MovementControl return before reading input or moving.
    /// </summary>
    public bool _lockControl;
    /// <summary>
    /// Set by air locks; cleared when the lock pass sees the controller grounded, on long landings
    /// and by each jump.
    /// </summary>
    public bool _lockControlMidair;

    /// <summary>
    /// Picks a direction-locked rather than a plain move lock while casting or attacking.
    /// </summary>
    public bool _castStrafeLock;

    /// <summary>
    /// Largest lock timer asked for; Apply_MovementLockCondition raises it to a longer timer and
    /// never lowers it.
    /// </summary>
    public float _movLockBuffer;

    ///Gravity
    [Header("Gravity")]
    [SerializeField] public float gravityScale;
    [SerializeField] public float groundDetection;

    /// <summary>
    /// Steady downward speed used as _gravity while supported and set again on each jump.
    /// </summary>
    [SerializeField] public float defaultGravScale;
    /// <summary>
    /// Values On_WalkableSlope writes back to the controller's stepOffset and slopeLimit.
    /// </summary>
    [SerializeField] public float defaultStepOffset;
    public bool _isStep;   // the profile loader clears it before it gears a fresh character
    [SerializeField] public float defaultSlopeOffset;

    /// <summary>
    /// Divisor on gravity moves: 2 on water, 3 on land, 1 when supported with gravityScale at or
    /// below 0.875.
    /// </summary>
    public float _underwaterGravityScaleMod;

    /// <summary>
    /// Zeroed by climbing and by both resyncs; becomes a downward value when supported and on each
    /// jump.
    /// </summary>
    public Vector3 _gravity;

    /// <summary>
    /// _airTime counts seconds off the ground in Handle_Gravity, backwards during SlowRevUp; a
    /// landing after more than _airTimeLockBuffer clears locks and jump state.
    /// </summary>
    [Space]
    public float _airTime;
    public float _airTimeLockBuffer;

    [SerializeField] public float _baseGravityMultiplier;
    /// <summary>
    /// Multiplier on the airborne fall speed, set by each jump; a value of 0 also makes
    /// Apply_CastStrafeLock disable strafing.
    /// </summary>
    public float _gravMultiply;

    /// <summary>
    /// _jumpForce is the current upward lift: Handle_MovementControl adds it to the motion and
    /// lowers it by gravity each frame down to 0, so 10 with gravity -9.81 runs out after about
    /// 1.02 s.
    /// </summary>
    [Header("Jumping")]
    public float _jumpForce;
    public float _standardJumpForce;
    public float _underwaterJumpForce;
    /// <summary>
    /// Divisor for Apply_SimpleJumpGravity's jump speed: a jump force of 10 over 2 gives 5.
    /// </summary>
    public float _holdJumpAirTimeSubtract;

    /// <summary>
    /// Jumps used since landing, checked against the limit; Handle_JumpControl raises the limit to
    /// 3 once the player is airborne.
    /// </summary>
    public int _currentJumps, _maxJumps;

    /// <summary>
    /// Set by JumpPress and consumed by Handle_JumpControl once the jump count is under the limit.
    /// </summary>
    public bool _isJumpInput;
    /// <summary>
    /// Marks that the airborne step of Handle_JumpControl has run since landing, so its visual
    /// request and limit change happen once per flight.
    /// </summary>
    public bool _disableDoubleJumpAnim;

    /// <summary>
    /// Hold_JumpEquipAnim acts only while this is zero or more.
    /// </summary>
    public float _holdJumpBuffer;

    /// <summary>
    /// _jumpForwardForce is a forward push added to the motion each frame; it lasts until a long
    /// landing clears it.
    /// </summary>
    [Space]
    public float _jumpForwardForce;
    public float _ctrlJumpForce;

    public bool initJumpPress;
    /// <summary>
    /// Set by the first jump after the airborne visual; the next JumpPress made on the ground sends
    /// the land equip and clears it.
    /// </summary>
    public bool _jumpToLandBuffer;

    [Header("Dash Dodge")]
    [SerializeField] public float dashSpeed;
    [SerializeField] public float dashTime;
    [SerializeField] public float dashCoolDown;

    /// <summary>
    /// Set to 0.125 when a dash ends early because input was released, telling DashEvent to leave
    /// the input vector alone.
    /// </summary>
    public float _dashCallbackTimer;

    /// <summary>
    /// _dashActionBuffer is true while a dash runs; _dashCooldown stays true from the dash start
    /// until its cooldown ends.
    /// </summary>
    public bool _dashActionBuffer = false;
    public bool _dashCooldown = false;

    public Vector3 _dashDir;

    [Header("Slope Sliding")]
    [SerializeField] public float _slideVelocity;
    /// <summary>
    /// Ray length, and the largest hit distance RayGroundCheck accepts.
    /// </summary>
    [SerializeField] public float _slopeDetectRadius;
    [SerializeField] public float _slopeDetectDistance;

    public Vector3 slopeSlideVelocity;
    /// <summary>
    /// Last surface normal RayGroundCheck found, or zero when it found none.
    /// </summary>
    public Vector3 _hitPointNormal;
    public bool IsSlidingOnSlope
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _isSlidingOnSlope;
        }
    }
    public bool _isSlidingOnSlope;


    /// <summary>
    /// _attackForce is a signed push speed along _attackForceInput, run down to zero at 1 +
    /// _attackForceDampen per second.
    /// </summary>
    [Header("Attack Force Params")]
    public float _attackForce;
    public float _attackForceDampen;

    /// <summary>
    /// When set, Handle_AttackForceControl steers the input along the push and locks direction.
    /// </summary>
    public bool _inputDirectionAttackForce;
    public bool _isChargeAttackForced;

    public Vector3 _attackForceInput;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // Any reference left empty in the inspector is looked up on the same GameObject.
        _player = _player ?? GetComponent<Player>();
        _netTransform = _netTransform ?? GetComponent<NetworkTransformUnreliable>();
        _playerController = _playerController ?? GetComponent<CharacterController>();
        _pWater = _pWater ?? GetComponent<PlayerWater>();
        _pSound = _pSound ?? GetComponent<PlayerSound>();

        _pClimb = _pClimb ?? GetComponent<PlayerClimbing>();
        _pTargeting = _pTargeting ?? GetComponent<PlayerTargeting>();
        
        _pCasting = _pCasting ?? GetComponent<PlayerCasting>();
        _pVisual = _pVisual ?? GetComponent<PlayerVisual>();
        _statusEntity = _statusEntity ?? GetComponent<StatusEntity>();
        _pCombat = _pCombat ?? GetComponent<PlayerCombat>();

        // Enabled here, before the first Update, so the Move calls act on it.
        _playerController.enabled = true;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // Combat logic runs only where this instance is the server; on pure clients the component
        // stays disabled. (The network has set the instance up by its first frame, not in Awake.)
        _pCombat.enabled = isServer;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Order: server fall check, then the owner's lock pass, then input and physics, and last
        // the move state, which reads this frame's input vector.
        Server_WorldPositioning();

        Client_LocalPlayerMoveLockControl();
        Client_LocalPlayerControl();
        Handle_MoveState();
    }

    // MOVE STATE (read by the model's animation events)
    [Header("Move State")]
    public PlayerMoveState playerState;
    public float _lastMovedTime;            // Time.time of the last frame the player moved
    public float _modMovedBuffer = 0.25f;   // how long the player must stand still to count as not moving
    public bool _isMoving, _isPlayerRunning, _isPlaying = true, _isAirLocked;
    public Vector2 _movementDirectionFixed;
    public GroundMaterial _groundMaterial;
    public ParticleSystem _runCloudEffect;
    public float _jumpForceMultiplier = 1f, _forwardForceMultiplier = 1f, _forwardMoveDecayMultiplier = 1f;
    public float _speedBuff;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Handle_MoveState()
    {
        // moving means on the ground; off it, rising counts as jumping and sinking as falling.
        Vector3 _velocity = _playerController ? _playerController.velocity : Vector3.zero;
        if (_playerController && _playerController.isGrounded)
        {
            playerState = PlayerMoveState.MOVING;
            // Touching ground ends any air lock.
            _isAirLocked = false;
        }
        else
            playerState = _velocity.y > 0f ? PlayerMoveState.JUMPING : PlayerMoveState.FALLING;

        _movementDirectionFixed = new Vector2(_worldSpaceInput.x, _worldSpaceInput.z);
        // Only horizontal input counts, and it must be longer than 0.01 (sqrMagnitude 0.0001) to
        // count as moving.
        _isMoving = _movementDirectionFixed.sqrMagnitude > 0.0001f;
        if (_isMoving)
            _lastMovedTime = Time.time;
        _isPlayerRunning = _isMoving && _movSpeed > 0f && playerState == PlayerMoveState.MOVING;

        // the ground under the player tells the footsteps which sound to play.
        if (_playerController && _playerController.isGrounded && Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out RaycastHit _hit, 1f) && _hit.collider.TryGetComponent(out GroundType _ground))
            _groundMaterial = _ground.groundMaterial;
    }

    // CLIMBING (driven by PlayerClimbing)
    [Header("Climbing")]
    public Transform _climbCheckPosition;
    public Transform _climbingCheckPositionLadder;
    public Transform _climbingCheckPositionRope;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_ClimbVertical_LadderAttach(float _climbSpeed, float _turnSpeed)
    {
        // climbs along the rope/ladder with the vertical input and turns to face it.
        float _yInput = Input.GetAxis("Vertical");
        // Clearing gravity and air time keeps Handle_Gravity from carrying a fall into the climb.
        _gravity = Vector3.zero;
        _airTime = 0f;
        if (_playerController)
            _playerController.Move(Vector3.up * _yInput * _climbSpeed * Time.deltaTime);

        Transform _rope = _pClimb ? _pClimb._ropeParent : null;
        if (_rope != null)
        {
            // The player turns only about the vertical axis, because the offset's height is
            // dropped; when standing on the rope's axis the turn is skipped, since a zero
            // direction has no look rotation.
            Vector3 _toRope = _rope.position - transform.position;
            _toRope.y = 0f;
            if (_toRope.sqrMagnitude > 0.0001f)
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_toRope), _turnSpeed * Time.deltaTime);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_JumpOffLedgeGrab(float _force, float _forwardForce, float _altGravity = 0)
    {
        // a given alternative gravity replaces the normal multiplier for this jump.
        Init_Jump(_force, _forwardForce, _altGravity > 0 ? _altGravity : 1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_JumpOffRope(float _upwardsJumpForce, float _forwardsForce)
    {
        // Dropping the climb point detaches the player before the jump.
        _climbCheckPosition = null;
        Init_Jump(_upwardsJumpForce, _forwardsForce, 1);
    }

    // RESYNC after a teleport/respawn
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void RestoreSync(Vector3 _position)
    {
        // Runs only on the server: the position goes straight to the transform, and gravity and
        // air time restart from zero.
        transform.position = _position;
        _gravity = Vector3.zero;
        _airTime = 0f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [TargetRpc]
    public void RestoreSync(NetworkConnection _conn)
    {
        // ends any knockback/lock on the owner so it moves again from where the server put it.
        _lockControl = false;
        _lockControlBuffer = 0f;
        _freezeMovementBuffer = 0f;
        _movementLockType = MovementLockType.Normal;
        _gravity = Vector3.zero;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StateToAir()
    {
        // Marks the player airborne without moving it; Handle_MoveState recomputes playerState
        // from the controller on the next Update.
        playerState = PlayerMoveState.JUMPING;
        _airTime = 0f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_AirLockCondition()
    {
        // holds the player in the air until an attack animation releases it with a jump.
        _isAirLocked = true;
        // Both flags drop when the player touches ground (Handle_MoveState, the lock pass) or
        // jumps.
        _lockControlMidair = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_Jump()
    {
        // Clears the air lock first, then jumps with the configured forces times their
        // multipliers; _forwardMoveDecayMultiplier goes in as the gravity multiplier.
        _isAirLocked = false;
        _lockControlMidair = false;
        Init_Jump(_jumpForce * _jumpForceMultiplier, _jumpForwardForce * _forwardForceMultiplier, _forwardMoveDecayMultiplier);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearSpeedBuff()
    {
        _speedBuff = 0f;
        _attackMovementSpeedModifier = 0f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Shake_TopCamera(float _time, float _distance, float _decay)
    {
        // only the owner's camera shakes, and only for a noticeable distance.
        if (isLocalPlayer && _distance > 0f && CameraFunction._current && _time > 0f)
            MilkShake.Shaker.ShakeAll(CameraFunction._current._verticalShakePreset ? CameraFunction._current._verticalShakePreset : CameraFunction._current.ShakePreset);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Server_WorldPositioning()
    {
        // Server only: a player below y = -5 has its health set to 0 on every frame it stays
        // there.
        if (transform.position.y < -5f)
        { 
            _player._statusEntity.Networkhealth = 0;
        }
    }

    /// <summary>
    /// ==============================
    /// LOCAL PLAYER MOVEMENT HANDLING
    /// ==============================
    /// - This happens on owner client and host SERVER only.
    /// ==============================
    /// </summary>

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Client_LocalPlayerMoveLockControl()
    {
        // Only the owner of a living player runs the lock pass.
        if (!_player.isOwned || _statusEntity.Networkhealth <= 0)
            return;


        // Casting, channeling, charge casting, or attacking without charging a weapon asks for a
        // move lock, direction-locked when _castStrafeLock is set, with the current lock timer.
        if (_pCasting._isCasting || _pCasting._isChanneling || _pCasting._isChargeCasting || (_pCombat._isAttacking && !_pCombat._isChargingWeapon))
        {
            Apply_MovementLockCondition(_castStrafeLock ? MovementLockType.MoveLocked_DirectionLocked : MovementLockType.MoveLocked, _movLockBuffer);
        }
        else
        {
            // Outside those actions the cast strafe restriction and the strafe-disable timer are
            // cleared.
            Reset_CastStrafeLock();

        }

        // A freeze also asks for a full lock, reusing the control timer as its length.
        if (_freezeMovementBuffer > 0)
        {
            Apply_MovementLockCondition(MovementLockType.Full_Locked, _lockControlBuffer);
            _freezeMovementBuffer -= 1 * Time.deltaTime;
        }

        if (_lockControlMidair)
        {
            if (!_player.isOwned)
                return;

            // The midair lock lasts until the controller reports ground.
            if (this._playerController.isGrounded)
            {
                _lockControlMidair = false;
            }
        }

        _lockControlBuffer -= 1 * Time.deltaTime;

        if (_disableStrafeBuffer > 0)
        {
            _strafeToggle = false;
            _disableStrafeBuffer -= 1 * Time.deltaTime;
        }

        // The move animation is refreshed every frame from here.
        Send_MoveAnim();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Reset_PlayerControllerParams()
    {
        // Puts the living owner back to a standing start: input, pushes, sliding, locks, gravity
        // multiplier, air time and jump state are cleared.
        if (!_player.isOwned || _statusEntity.Networkhealth <= 0)
            return;

        _attackForceInput = Vector3.zero;
        _worldSpaceInput = Vector3.zero;

        _player._pMove._attackForceDampen = 0;
        _hitPointNormal = Vector3.zero;
        _isSlidingOnSlope = false;
        _pCasting._isChargeCasting = false;
        _pVisual._showBlueprint = false;

        _pCombat._isKnockedDown = false;
        _lockControlBuffer = 0;
        _lockControl = false;
        _lockControlMidair = false;

        _gravMultiply = 1;
        _airTime = 0;

        _currentJumps = 0;
        _isJumpInput = false;
        _disableDoubleJumpAnim = false;

        // A blinking or a guarding status is each answered with CmdApplyElementStatus on the
        // server, with the physical damage type and 1.
        if (_statusEntity._isBlinking)
            _statusEntity.CmdApplyElementStatus((byte)DamageType.PhysicalDamage, 1);

        if (_statusEntity._isGuarding)
            _statusEntity.CmdApplyElementStatus((byte)DamageType.PhysicalDamage, 1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Send_MoveAnim()
    {
        // Dash and sprint take priority over direction. Otherwise ClientMoveAngleDifference picks
        // the run: below -0.75 backwards; -0.75 to -0.25 backwards, or right when strafing; above
        // 0.75 forward; 0.25 to 0.75 forward, or left when strafing; -0.25 to 0.25 forward, or
        // left when strafing.
        if (_statusEntity.isDash)
        {
            _pVisual.ChangeAnim(MoveAnimType.Dash);
            return;
        }
        else if (_statusEntity.isSprint)
        {
            _pVisual.ChangeAnim(MoveAnimType.Sprint);
            return;
        }
        else if (_netTransform.ClientMoveAngleDifference() < -.75f)
        {
            _pVisual.ChangeAnim(MoveAnimType.Run_Backwards);
            return;
        }
        else if (_netTransform.ClientMoveAngleDifference() < -.25f)
        {
            if (!_strafeToggle)
                _pVisual.ChangeAnim(MoveAnimType.Run_Backwards);

            else
                _pVisual.ChangeAnim(MoveAnimType.Run_Right);

        }
        else if (_netTransform.ClientMoveAngleDifference() > .75f)
        {
            _pVisual.ChangeAnim(MoveAnimType.Run_Forward);
            return;
        }

        else if (_netTransform.ClientMoveAngleDifference() > .25f)
        {
            if (!_strafeToggle)
                _pVisual.ChangeAnim(MoveAnimType.Run_Forward);

            else
                _pVisual.ChangeAnim(MoveAnimType.Run_Left);
        }

        else if (_netTransform.ClientMoveAngleDifference() > -.25f)
        {
            if (!_strafeToggle)
                _pVisual.ChangeAnim(MoveAnimType.Run_Forward);

            else
                _pVisual.ChangeAnim(MoveAnimType.Run_Left);
        }
    }


    [ClientCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Set_MovementAction(MovementAction _mA)
    {
        _currentMovementAction = _mA;
    }

    /// <summary>
    /// Lets the server lock the owning client's movement for a time.
    /// </summary>
    [TargetRpc]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Target_LockMovement(MovementLockType _lockType, float _timer)
    {
        Apply_MovementLockCondition(_lockType, _timer);
    }

    [TargetRpc]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Target_LockLookRotationMidair()
    {
        _lockControlMidair = true;
    }

    [ClientCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Apply_MovementLockCondition(MovementLockType _lockType, float _timer)
    {
        // Only the local player keeps locks. The timer only grows: asking for 0.3 after 0.5 leaves
        // 0.5, while the lock type always takes the newest value.
        if (!isLocalPlayer)
            return;

        if (_timer > _movLockBuffer)
            _movLockBuffer = _timer;

        _movementLockType = _lockType;
    }


    [ServerCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset_MoveSpeed()
    {
        // Server only: base speed comes back to the stats' haste speed and the SyncVar carries it
        // to clients.
        _movSpeed = _player._pStats._hasteSpeed;
    }

    [ServerCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add_MoveSpeed(float _value)
    {
       // Server only: stacks on the current speed, so a negative value slows the player.
       _movSpeed +=_value;
    }

    /// <summary>
    /// ==============================
    /// LOCAL PLAYER MOVEMENT HANDLING
    /// ==============================
    /// - This happens on owner client and host SERVER only.
    /// ==============================
    /// </summary>

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Client_LocalPlayerControl()
    {
        // Only the owner's input moves its player.
        if (!_player.isOwned || _statusEntity.Networkhealth <= 0)
        {
            return;
        }

        //SIMPLE MOVEMENT HANDLERS
        Handle_MovementControl();

        //ADVANCED
        if (!_pCasting._isChargeCasting)
        {
            // During a charge cast no jump, attack push or dash is handled, but gravity still
            // runs.
            if (Input.GetButtonDown("Jump")) JumpPress();
            Handle_JumpControl();
            Handle_AttackForceControl();
        }

        // Gravity runs between the two jump passes, so the second pass sees the grounded state
        // after gravity has moved the controller.
        Handle_Gravity();

        if (!_pCasting._isChargeCasting)
        {
            Handle_JumpControl();
            Handle_DashControl();
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_MovementControl()
    {
        // A control lock stops input and movement for the frame, and the input vector keeps its
        // last value.
        if (_lockControl)
            return;

        // Speed band for the footstep sound and the animator's WalkRunState, measured against
        // haste speed; with a haste speed of 5, a move speed of 5 gives band 1.
        byte _speedParam = 0;

        if( _movSpeed <= _player._pStats._hasteSpeed * 1.2f)
        {

            _speedParam = 1;
            if( _movSpeed >= _player._pStats._hasteSpeed * 1.2f)
            {
                _speedParam = 2;

                if(_movSpeed >= _player._pStats._hasteSpeed * 1.4)
                {
                    _speedParam = 3;
                }
            }
        }

        _pSound._moveSpeedParam = _speedParam;
        _pVisual._visualAnimator.SetInteger("WalkRunState", _speedParam);

        // Raw axes are clamped to length 1 so diagonals are no faster: (1, 0, 1) becomes about
        // (0.71, 0, 0.71).
        _worldSpaceInput = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
        _worldSpaceInput = Vector3.ClampMagnitude(_worldSpaceInput, 1);

        if (_isSlidingOnSlope && _hitPointNormal != Vector3.zero)
        {
            // While sliding, the slope normal times _slideVelocity, scaled by frame time, is added
            // to the input.
            _worldSpaceInput += _hitPointNormal * _slideVelocity * Time.deltaTime;
        }

        //Strafing Toggle
        if (Input.GetButtonUp("StrafeMode") && !_disableStrafeBuffer.IsGreaterThanZero())
        {
            // On key release: off turns on; on turns off and sets _strafeToggleWasOn; the release
            // after that only clears both, and the next one turns strafing on again.
            if (!_strafeToggle)
            {
                _strafeToggle = true;
                if (_strafeToggleWasOn)
                {
                    _strafeToggle = false;
                    _strafeToggleWasOn = false;
                }
            }
            else
            {
                _strafeToggle = false;
                _strafeToggleWasOn = true;
            }
        }
        // Hold strafe mode (settings): strafing lasts while the key is held (or a weapon is out, if set).
        if (Player_AnimationProfileHandler._inputStrafeMode == StrafeMode.Hold && !_disableStrafeBuffer.IsGreaterThanZero())
            _strafeToggle = Player_AnimationProfileHandler.Hold_Strafe(Input.GetButton("StrafeMode"), _pCombat._equippedWeapon != null && _pCombat._currentSheathCondition != WeaponSheatheCondition.UNARMED);


        // Rev-up scales speed while an attack or cast winds up.
        if (_currentMovementAction == MovementAction.SlowRevUp)
        {
            // The rev-up ends once no cast input or cast state remains: progress and share are
            // reset and the method returns before any Move this frame.
            if (!_pCasting._castInput && !_pCasting._isCasting && !_pCasting._isChanneling && !_pCasting._isChargeCasting)
            {
                _currentRevUpSpeed = 0;
                _attackMovementSpeedModifier = 0;
                _currentMovementAction = MovementAction.Normal;
                return;
            }

            if (_pCasting._isChargeCasting)
            {
                // A charge cast pins progress at 50 and leaves the share unchanged.
                _currentRevUpSpeed = 50f;
            }
            else
            {
                // With _slowRevUpSpeed at 100: up to 25 the share is 0.1, up to 50 it is 0.5, up
                // to 75 it is 0.75, between 75 and 100 the last share stays, and from 100 on it is
                // 1. At 175 per second, full speed comes after about 0.57 s.
                if (_currentRevUpSpeed >= _pCasting._slowRevUpSpeed)
                {
                    _attackMovementSpeedModifier = 1;
                }
                else
                {
                    if (_currentRevUpSpeed <= _pCasting._slowRevUpSpeed / 4)
                    {
                        _attackMovementSpeedModifier = .1f;
                    }
                    else if (_currentRevUpSpeed <= _pCasting._slowRevUpSpeed / 2)
                    {
                        _attackMovementSpeedModifier = .5f;
                    }
                    else if (_currentRevUpSpeed <= _pCasting._slowRevUpSpeed * 3 / 4)
                    {
                        _attackMovementSpeedModifier = .75f;
                    }


                    _currentRevUpSpeed += 175 * Time.deltaTime;
                }
            }
        }


        //BACKWARDS MOVEMENT
        if (_worldSpaceInput.x < .01f && _worldSpaceInput.x > -.01f && _worldSpaceInput.z < 0)
        {
            // Straight-back input keeps its world axes and is slowed to 75%: (0, 0, -1) becomes
            // (0, 0, -0.75).
            _worldSpaceInput = Quaternion.AngleAxis(0, Vector3.up) * _worldSpaceInput;
            _worldSpaceInput.z = _worldSpaceInput.z * .75f;
        }

        //DIAGONALBACKWARDS
        else if (_worldSpaceInput.z < 0)
        {
            // Diagonal back input also keeps its world axes, with z at 75% and x at 67.5%.
            _worldSpaceInput = Quaternion.AngleAxis(0, Vector3.up) * _worldSpaceInput;
            _worldSpaceInput.z = _worldSpaceInput.z * .75f;
            _worldSpaceInput.x = _worldSpaceInput.x * .675f;
        }
        else if ((_worldSpaceInput.x > .01f || _worldSpaceInput.x < -.01f) && _worldSpaceInput.z < .01f && _worldSpaceInput.z > -.01f)
        {
            // Sideways and forward input is turned by the model container's yaw, so it follows the
            // model's facing.
            _worldSpaceInput = Quaternion.AngleAxis(_pVisual._raceModelContainer.eulerAngles.y, Vector3.up) * _worldSpaceInput;
        }
        else
        {
            _worldSpaceInput = Quaternion.AngleAxis(_pVisual._raceModelContainer.eulerAngles.y, Vector3.up) * _worldSpaceInput;
        }

        _cachedLastInput = _worldSpaceInput;

        // The controller moves along the input at the move speed (a rev-up's share of it while
        // attacking), a dash along its direction at the dash speed, and a jump's lift carries it up
        // and on, spent by gravity as it goes.
        float _speed = (_movSpeed + _speedBuff) * (_currentMovementAction == MovementAction.SlowRevUp ? _attackMovementSpeedModifier : 1f);
        Vector3 _motion = _statusEntity.isDash ? _dashDir * dashSpeed : _worldSpaceInput * _speed;
        // A frozen frame skips the move, but the lift below still decays.
        if (_freezeMovementBuffer <= 0)
            _playerController.Move((_motion + Vector3.up * _jumpForce + transform.forward * _jumpForwardForce) * Time.deltaTime);
        _jumpForce = Mathf.Max(0f, _jumpForce + Physics.gravity.y * Time.deltaTime);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Reset_CastStrafeLock()
    {
        // The cast strafe restriction ends only if it is the current action; the strafe-disable
        // timer is cleared either way.
        if (_currentMovementAction == MovementAction.CastStrafeRestrictMovement)
        {
            _movementLockType = MovementLockType.Normal;
            _currentMovementAction = MovementAction.Normal;
        }

        _disableStrafeBuffer = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Apply_CastStrafeLock()
    {
        // A rev-up is left alone. A zero gravity multiplier starts a 0.5 s strafe disable; while
        // that timer runs the action is CastStrafeRestrictMovement, and otherwise, with a nonzero
        // multiplier, it goes back to Normal.
        if (_currentMovementAction == MovementAction.SlowRevUp)
            return;

        if (_gravMultiply == 0)
        {
            _disableStrafeBuffer = .5f;
        }

        if (_disableStrafeBuffer > 0)
        {
            _strafeToggle = false;
            _currentMovementAction = MovementAction.CastStrafeRestrictMovement;
            return;
        }

        if (_gravMultiply != 0)
        {
            _disableStrafeBuffer = 0;
            _currentMovementAction = MovementAction.Normal;
        }

        return;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool On_WalkableSlope()
    {
        // Refreshes _hitPointNormal through RayGroundCheck. When that reports ground or leaves a
        // normal, slopeForce is chosen by whether velocity points with the facing (1.75, or 1.0 on
        // water) or against it (2.077), and the default step offset and slope limit are written
        // back.
        bool _isHit = RayGroundCheck();

        if (_isHit)
        {
            Vector3 localVel = _playerController.transform.InverseTransformDirection(_netTransform.inputVelocity);
            float velDot = Vector3.Dot(_playerController.transform.forward, localVel.normalized);

            if (velDot > 0)
            {
                if (_player._pWater._isOnWater)
                {
                    slopeForce = 1.000f;
                }
                else
                {
                    slopeForce = 1.75f;
                }
            }
            else
            {
                slopeForce = 2.077f;
            }

            _playerController.stepOffset = defaultStepOffset;
            _player._pMove._playerController.slopeLimit = defaultSlopeOffset;

            return false;
        }
        if (_hitPointNormal != Vector3.zero)
        {
            Vector3 localVel = _playerController.transform.InverseTransformDirection(_netTransform.inputVelocity);
            float velDot = Vector3.Dot(_playerController.transform.forward, localVel.normalized);

            if (velDot > 0)
            {
                if(_player._pWater._isOnWater)
                {
                    slopeForce = 1.000f;
                }
                else
                {
                    slopeForce = 1.75f;
                }
            }
            else
            {
                slopeForce = 2.077f;
            }

            _playerController.stepOffset = defaultStepOffset;
            _player._pMove._playerController.slopeLimit = defaultSlopeOffset;

            return false;
        }

        return false;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool RayGroundCheck()
    {
        #region GroundCheck
        // Probe spacing: 1 / 10 = 0.1 and 1 / (10 × 0.5) = 0.2 units.
        float multiplier = 10f;
        float radMultiply = 1f;
        float distance = _slopeDetectRadius;
        float detectDis = _slopeDetectDistance;

        if (_player._pWater._isOnWater && !_player._pWater._isSubmerged)
        {
            //We return false while player character is on top of waves for more floaty feel.
            //Check grounded is implicitly called in Unity's _playerController lib, only issue is normal not returned
            //So we must RayCast to find normal
            return false;
        }
        else if (_player._statusEntity._isInAir || _player._pWater._isUnderWater)
        {
            //Check those variants against this default
            return false;
        }
        // Seven probe points around the vertical line through VectorToRotateAround, turned by the
        // controller's yaw: 0 centre, 1 front 0.1, 2 front 0.1 and right 0.2, 3 left 0.2, 4 right
        // 0.2, 5 back 0.1 and left 0.2, 6 back 0.1 and right 0.2.
        for (int i = 0; i < 7; i++)
        {
            bool _hitPlayer = false;
            float _cos = Mathf.Cos(_playerController.transform.eulerAngles.y * Mathf.Deg2Rad);
            float _sin = Mathf.Sin(_playerController.transform.eulerAngles.y * Mathf.Deg2Rad);

            Vector3 localSpot = Vector3.zero;
            Vector3 VectorToRotateAround = new Vector3(0, _playerController.transform.position.y, 0);
            Vector3 vector;
            switch (i)
            {
                case 0:
                    localSpot = new Vector3(0f, _playerController.transform.position.y, 0f);

                    break;
                case 1:
                    localSpot = new Vector3(0f, _playerController.transform.position.y, radMultiply / multiplier);
                    vector = localSpot - VectorToRotateAround;
                    localSpot = VectorToRotateAround + new Vector3((vector.x * _cos + radMultiply / multiplier * _sin), _playerController.transform.position.y, (-vector.x * _sin + radMultiply / multiplier * _cos));
                    // A rotation axis pointing down flips the angle's sign. Past -35.5° the front
                    // probe is recomputed from its turned offset with 0.05 in place of 0.1.
                    _playerController.transform.rotation.ToAngleAxis(out float _dirCheck, out Vector3 _axis);

                    if(_axis.y.RoundToDecimal(2) < 0)
                    {
                        _dirCheck *= -1;
                    }    

                    if (_dirCheck < -35.5f)
                    {
                        vector = localSpot - VectorToRotateAround;
                        localSpot = VectorToRotateAround + new Vector3((vector.x * _cos + ((radMultiply / 2f) / multiplier) * _sin), _playerController.transform.position.y, (-vector.x * _sin + ((radMultiply / 2f) / multiplier) * _cos));

                        break;
                    }

                    break;
                case 2:
                    localSpot = new Vector3(radMultiply / (multiplier * .5f), _playerController.transform.position.y, radMultiply / multiplier);
                    vector = localSpot - VectorToRotateAround;
                    localSpot = VectorToRotateAround + new Vector3((vector.x * _cos + radMultiply / multiplier * _sin), _playerController.transform.position.y, (-vector.x * _sin + radMultiply / multiplier * _cos));

                    _playerController.transform.rotation.ToAngleAxis(out float _dirCheck2, out Vector3 _axis2);

                    if (_axis2.y.RoundToDecimal(2) < 0)
                    {
                        _dirCheck2 *= -1;
                    }

                    if (_dirCheck2 < -35.5f)
                    {
                        vector = localSpot - VectorToRotateAround;
                        localSpot = VectorToRotateAround + new Vector3((vector.x * _cos + ((radMultiply / 2f) / multiplier) * _sin), _playerController.transform.position.y, (-vector.x * _sin + ((radMultiply / 2f) / multiplier) * _cos));

                        break;
                    }

                    break;
                case 3:
                    localSpot = new Vector3(-radMultiply / (multiplier * .5f), _playerController.transform.position.y, 0f);
                    vector = localSpot - VectorToRotateAround;
                    localSpot = VectorToRotateAround + new Vector3((vector.x * _cos +0 * _sin), _playerController.transform.position.y, (-vector.x * _sin + 0 * _cos));

                    break;
                case 4:
                    localSpot = new Vector3(radMultiply / (multiplier * .5f), _playerController.transform.position.y, 0f);
                    vector = localSpot - VectorToRotateAround;
                    localSpot = VectorToRotateAround + new Vector3((vector.x * _cos + 0 * _sin), _playerController.transform.position.y, (-vector.x * _sin + 0 * _cos));

                    break;
                case 5:
                    localSpot = new Vector3(-radMultiply / (multiplier * .5f), _playerController.transform.position.y, -radMultiply / multiplier);
                    vector = localSpot - VectorToRotateAround;
                    localSpot = VectorToRotateAround + new Vector3((vector.x * _cos + -radMultiply / multiplier * _sin), _playerController.transform.position.y, (-vector.x * _sin + -radMultiply / multiplier * _cos));

                    _playerController.transform.rotation.ToAngleAxis(out float _dirCheck3, out Vector3 _axis3);

                    if (_axis3.y.RoundToDecimal(2) < 0)
                    {
                        _dirCheck3 *= -1;
                    }

                    // The back probes get the same 0.05 recompute, but past +35.5°.
                    if (_dirCheck3 > 35.5f)
                    {
                        vector = localSpot - VectorToRotateAround;
                        localSpot = VectorToRotateAround + new Vector3((vector.x * _cos + (-(radMultiply / 2f) / multiplier) * _sin), _playerController.transform.position.y, (-vector.x * _sin + (-(radMultiply / 2f) / multiplier) * _cos));
                        break;
                    }
                    break;
                case 6:
                    localSpot = new Vector3(radMultiply / (multiplier * .5f), _playerController.transform.position.y, -radMultiply / multiplier);
                    vector = localSpot - VectorToRotateAround;
                    localSpot = VectorToRotateAround + new Vector3((vector.x * _cos + -radMultiply / multiplier * _sin), _playerController.transform.position.y, (-vector.x * _sin + -radMultiply / multiplier * _cos));

                    _playerController.transform.rotation.ToAngleAxis(out float _dirCheck4, out Vector3 _axis4);

                    if (_axis4.y.RoundToDecimal(2) < 0)
                    {
                        _dirCheck4 *= -1;
                    }

                    if (_dirCheck4 > 35.5f)
                    {
                        vector = localSpot - VectorToRotateAround;
                        localSpot = VectorToRotateAround + new Vector3((vector.x * _cos + (-(radMultiply / 2f) / multiplier) * _sin), _playerController.transform.position.y, (-vector.x * _sin + (-(radMultiply / 2f) / multiplier) * _cos));
                        break;
                    }

                    break;
                default:
                    localSpot = new Vector3(0f, _playerController.transform.position.y, 0f);
                    break;
            }

            // A straight-down ray of _slopeDetectRadius length on _environmentMask; a hit closer
            // than _slopeDetectDistance stores its normal and ends the check with true.
            Ray ray = new Ray(localSpot, -Vector3.up);

            RaycastHit playerHit;
            if (Physics.Raycast(ray, out playerHit, distance, _environmentMask) && Vector3.Distance(localSpot, playerHit.point) < detectDis)
                {
                    _hitPointNormal = playerHit.normal;
                    return true;
                }
           


            //Left foot
            if (Physics.SphereCast(new Vector3(-radMultiply / (multiplier *.5f), _playerController.transform.position.y, 0f), radMultiply / multiplier, -Vector3.up, out playerHit, distance))
            {
                // The foot spherecasts (radius 0.1, any layer) end the check on their first hit
                // outside the Player layer: within _slopeDetectDistance of the player the normal
                // is kept and the result is true; farther away it is cleared and the result is
                // false. Player-layer hits only set _hitPlayer.
                string localSpotName = LayerMask.LayerToName(playerHit.transform.gameObject.layer);

                if (localSpotName != "Player")
                {
                    if (Vector3.Distance(_player.transform.position, playerHit.point) >= detectDis)
                    {
                        _hitPointNormal = Vector3.zero;
                        return false;
                    }
                    else
                    {
                        _hitPointNormal = playerHit.normal;
                        return true;
                    }
                }
                else
                {
                    _hitPlayer = true;
                }
            }

            //Right foot
            if (Physics.SphereCast(new Vector3(radMultiply / (multiplier * .5f), _playerController.transform.position.y, 0f), radMultiply / multiplier, -Vector3.up, out playerHit, distance))
            {
                string localSpotName = LayerMask.LayerToName(playerHit.transform.gameObject.layer);

                if (localSpotName != "Player")
                {
                    if (Vector3.Distance(_player.transform.position, playerHit.point) >= detectDis)
                    {
                        _hitPointNormal = Vector3.zero;
                        return false;
                    }
                    else
                    {
                        _hitPointNormal = playerHit.normal;
                        return true;
                    }
                }
                else
                {
                    _hitPlayer = true;
                }
            }

            // When neither foot hit anything, the normal is cleared before the next probe; a
            // Player-layer hit keeps it.
            if(!_hitPlayer)
            {
                _hitPointNormal = Vector3.zero;
            }    

        }

        #endregion

        return false;
    }

    /// <summary>
    /// ============================== 
    /// GRAVITY HANDLER
    /// ============================== 
    /// - Handles both gravity related forces (ie: Jumping, etc), as well as gravity for the player.
    /// ==============================
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_Gravity()
    {
        // Being grounded, on water or sliding counts as supported.
        if(_playerController.isGrounded || _player._pWater._isOnWater || _isSlidingOnSlope)
        {
            // Landing after more than _airTimeLockBuffer seconds in the air ends locks, knockdown
            // and jump forces and resets the jump count; shorter hops keep them.
            if(_airTime > _airTimeLockBuffer)
            {
                _freezeMovementBuffer = 0;
                _lockControlBuffer = 0;
                _lockControl = false;
                _lockControlMidair = false;
                _disableDoubleJumpAnim = false;
                _jumpToLandBuffer = false;

                _pCombat._isKnockedDown = false;
                _jumpForwardForce = 0;
                _jumpForce = 0;
                _currentJumps = 0;

                _airTime = 0;
            }

            // The soft impact sound plays on each supported frame while the gravity multiplier is
            // nonzero.
            if (_gravMultiply != 0)
            {
                _pSound.Send_NeutralSound(NeutralPlayerSoundAction.SoftImpact);
            }

            // Attack sliding ends, and the combat side probes the ground below again.
            _player._pCombat.isAttackSliding = false;
            _player._pCombat.Handle_MoveDownRaycast();

            _player._pCombat.slideDirection = Vector3.zero;
            // Sliding while not grounded falls at four times Physics.gravity, so -9.81 gives
            // -39.24 per second; the -95 cap only bites with stronger gravity.
            if (!_playerController.isGrounded && _isSlidingOnSlope)
            {
                _gravMultiply = 2;
                _gravity = Physics.gravity * _gravMultiply * 2;


                if (_player.isOwned)
                {
                    if (_gravity.y < -95)
                    {
                        _gravity = Vector3.down * 95;
                    }
                   
                    _playerController.Move(_gravity * Time.deltaTime);
                }

            }
            else
            {
                // Otherwise gravity becomes a steady defaultGravScale downward. With no slope
                // normal and no water, the controller is also pushed down by its own height per
                // second so it stays on the ground.
                _gravity = -Vector3.up * defaultGravScale;

                if(_hitPointNormal == Vector3.zero && !_player._pWater._isOnWater)
                {
                    _player._pMove._playerController.Move(Vector3.down * _player._pMove._playerController.height * Time.deltaTime);
                }
            }

            // Above a gravityScale of 0.875 the slope limit is raised by 5 for the frame;
            // On_WalkableSlope writes the default back when it finds a normal.
            if (gravityScale > .875f)
            {
                if (gravityScale != 0 || !RayGroundCheck())
                {
                    _playerController.slopeLimit = defaultSlopeOffset + 5;
                }

                // On a reported slope, gravity leans against the surface normal by slopeForce
                // before the move.
                if (On_WalkableSlope())
                {
                    _gravity -= _hitPointNormal * slopeForce;

                    if (_player._pWater._isOnWater)
                    {
                        _playerController.Move(_gravity * Time.deltaTime);
                    }
                    else
                    {
                        _playerController.Move(_gravity.normalized * _gravity.magnitude * Time.deltaTime);
                    }

                    return;
                }

                else
                {

                    // Otherwise the downward speed is divided by 2 on water or 3 on land: a
                    // defaultGravScale of 20 with gravityScale 1 moves about 6.67 per second on
                    // land.
                    if (_player._pWater._isOnWater)
                    {
                        _underwaterGravityScaleMod = 2;
                    }
                    else
                    {
                        _underwaterGravityScaleMod = 3;
                    }
                    _playerController.Move(_gravity * gravityScale * Time.deltaTime / _underwaterGravityScaleMod);

                    return;
                }
            }
            else
            {
                // A low gravity scale moves nothing here, and the slope limit returns to default
                // once the controller sinks faster than 0.5.
                _underwaterGravityScaleMod = 1;

                if (_playerController.velocity.y < -.5f)
                    _playerController.slopeLimit = defaultSlopeOffset;
            }
        }
        else
        {
            // In the air, time counts up, or down during a rev-up. The fall speed is gravity ×
            // gravityScale × _gravMultiply, divided by 2 on water or 3 on land: -9.81, 1 and 1
            // give about -3.27 per second, against which the lift in Handle_MovementControl works.
            if (_currentMovementAction == MovementAction.SlowRevUp)
            {
                _airTime -= 1f * Time.deltaTime;
            }
            else
            {
                _airTime += 1f * Time.deltaTime;
            }

            if (_player._pWater._isOnWater)
            {
                _underwaterGravityScaleMod = 2;
            }
            else
            {
                _underwaterGravityScaleMod = 3;
            }

            _playerController.Move(Physics.gravity * gravityScale * _gravMultiply * Time.deltaTime / _underwaterGravityScaleMod);
        }

    }

    /// <summary>
    /// ==============================
    /// JUMP HANDLER
    /// ==============================
    /// - Handles differerent types of jumps for the player. 
    /// ==============================
    /// </summary>

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_JumpControl()
    {
        // The first frame in the air (or under a control lock) with the controller centre's y
        // above -0.5 requests the double-jump visual once and allows 3 jumps until landing.
        if ( (!_playerController.isGrounded || _lockControl) && _disableDoubleJumpAnim == false)
        {
           
            if(_playerController.center.y > -.5f)
            {
                _disableDoubleJumpAnim = true;
                _pVisual.Request_DoubleJumpVisual();
                _maxJumps = 3;
            }
        }

        if (_currentJumps < _maxJumps)
        {
            if (_isJumpInput)
            {
                // One press, one jump, while under the limit.
                _isJumpInput = false;
                // The forward push is the lift left over plus 0.5: from the ground with no lift it
                // is 0.5, and a mid-air jump with 4 lift left gets 4.5. Water uses the underwater
                // jump force.
                Init_Jump(_player._pWater._isOnWater ? _underwaterJumpForce : _standardJumpForce, _jumpForce + .5f, 1);

                // The first jump after the airborne visual requests a spell-action visual and
                // starts RevertVisualEquip(2); the flag set here makes the next grounded jump
                // press send the land equip.
                if (_disableDoubleJumpAnim && !_jumpToLandBuffer)
                {
                    _jumpToLandBuffer = true;
                    _pVisual.Request_VisualSpellAction(0, false);
                    StartCoroutine(_pVisual.RevertVisualEquip(2));
                }

                _currentJumps++;
            }
        }
    }

    //Target Rpc Version Only... Client Version is same, its just sent thru Target_InitJump as well

    [TargetRpc]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Target_InitJump(float _force, float _forwardForce, float _gravityMultiply)
    {
        Init_Jump(_force, _forwardForce, _gravityMultiply);
    }

    [ClientCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_Jump(float _force, float _forwardForce, float _gravityMultiply)
    {
        // The last ground position is recorded before anything else, even when the jump is
        // cancelled below.
        _netTransform.Event_LastGndPos();

        // A submerged jump doubles the gravity multiplier and emits water.
        if (_player._pWater._isOnWater && _pWater._isSubmerged)
        {
            _gravityMultiply *= 2;
            _player._pWater.Request_Emit(_player._pWater._settings, 3, true);
        }

        // A knocked-down player gets no lift and no push, only the new gravity multiplier.
        if (_pCombat._isKnockedDown)
        {
            _jumpForce = 0;
            _jumpForwardForce = 0;
            _gravMultiply = _gravityMultiply;
            return;
        }



        // The 0.05 s freeze makes Handle_MovementControl skip its moves and adds a full lock while
        // the lift is being set; sliding and control locks end.
        _freezeMovementBuffer = .05f;
        _jumpForce = _force;
        _jumpForwardForce = _forwardForce;
        _gravity = -Vector3.up * defaultGravScale;
        _gravMultiply = _gravityMultiply;

        _isSlidingOnSlope = false;
        _lockControl = false;
        _lockControlMidair = false;

    }


    [ClientCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void JumpPress()
    {
        // A press made on the ground first completes a pending land equip.
        JumpToLandBuffer();
        _isJumpInput = true;
    }

    [ClientCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void JumpToLandBuffer()
    {
        if (!_playerController.isGrounded)
            return;


        if (_jumpToLandBuffer)
        {
            _pVisual.Send_LandSpellEquip();
            _jumpToLandBuffer = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Init_DoubleJumpAnimPrompt()
    {
        yield return new WaitForSeconds(0);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Init_AttackForceApply(float _applyForce, float _forceDampen, float _timeBefore)
    {
        _attackForce = _applyForce;
        _attackForceDampen = _forceDampen;

        // Force and dampen start the push that Handle_AttackForceControl plays out; a negative
        // force flips the direction unless a weapon is charging.
        if(_applyForce < 0 && !_pCombat._isChargingWeapon)
        {
            _attackForceInput *= -1;
        }

        // With a delay, Apply_AttackForceParams later turns on input steering along the push,
        // unless it is a dodge attack, and ends the cast.
        if(_timeBefore > 0)
        {
            StartCoroutine(Apply_AttackForceParams(_applyForce, _forceDampen, _timeBefore));
        }    


        // The push starts without input steering; while a weapon charges, the server target is set
        // 10 units ahead of the facing.
        if(_player.isClient)
        {
            _player._pMove._inputDirectionAttackForce = false;

            if (_pCombat._isChargingWeapon)
            {
                _player._pTargeting.CmdSetTargetPosition(transform.position + transform.forward * 10, _player.transform.eulerAngles);
            }
        } 
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public IEnumerator Apply_AttackForceParams(float _applyForce, float _forceDampen, float _timeBefore)
    {
        yield return new WaitForSeconds(_timeBefore);

        if (!_pCasting._isDodgeAttack && _player.isOwned)
            _player._pMove._inputDirectionAttackForce = true;

        _pCasting.EndCast();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_AttackForceControl()
    {
        // Steering replaces the frame's input vector with the push direction, marks facing, clears
        // the control timer and locks direction. It runs after Handle_MovementControl, so the
        // override affects the rest of this frame only.
        if (_inputDirectionAttackForce)
        {
            _worldSpaceInput = _attackForceInput;
            _player._pCombat._isFacingInput = true;
            _lockControlBuffer = 0;
            _movementLockType = MovementLockType.MoveLocked_DirectionLocked;
        }


        // A positive push moves along _attackForceInput and shrinks by 1 + _attackForceDampen per
        // second; crossing zero ends steering and sliding and plays a sound. A negative push does
        // the same in reverse.
        if (_attackForce > 0)
        {
            _playerController.Move((_attackForceInput * _attackForce) * Time.deltaTime);
          

            _attackForce -= (1 + _attackForceDampen) * Time.deltaTime;

            if (_attackForce < 0)
            {
                _inputDirectionAttackForce = false;
                _attackForce = 0;

                _pSound.Send_NeutralSound(_pSound._pitchDividers[0], (short)0);
                _player._pMove._isSlidingOnSlope = false;
            }


        }
        else if (_attackForce < 0)
        {
            _playerController.Move((_attackForceInput * _attackForce) * Time.deltaTime);
            _attackForce += (1 + _attackForceDampen) * Time.deltaTime;

            if (_attackForce > 0)
            {
                _inputDirectionAttackForce = false;
                _attackForce = 0;

                _pSound.Send_NeutralSound(_pSound._pitchDividers[0], (short)0);
                _player._pMove._isSlidingOnSlope = false;
            }
        }
    }


    /// <summary>
    /// ==============================
    /// DASH HANDLER
    /// ==============================
    /// - Handles dashing w/ cd, as well as toggling dash animations.
    /// ==============================
    /// </summary>

    #region Dash
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_DashAnim()
    {
        _pVisual.ChangeAnim(MoveAnimType.Dash);
       StartCoroutine(DashEvent());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_DashControl()
    {
        // A dash starts on the sprint input along the input direction, once its cooldown is over.
        if (Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") == 0 && Input.GetAxisRaw("Sprint") == 0)
        {
            // With no direction and no sprint input, a running dash ends at once: the input keeps
            // the dash direction, and the 0.125 marker tells DashEvent not to clear it.
            if (_dashDir != Vector3.zero && _statusEntity.isDash)
            {
                _worldSpaceInput = _dashDir;
                _statusEntity.isDash = false;
                _dashCallbackTimer = 0.125f;
                Send_MoveAnim();
                _dashDir = Vector3.zero;
            }
                
        }
        else if (Input.GetButtonDown("Sprint") && !_dashCooldown && !_dashActionBuffer)
        {
            // A sprint press with no cooldown and no dash running starts a dash along the input,
            // or along the facing when the input is near zero.
            _dashDir = _worldSpaceInput.sqrMagnitude > 0.0001f ? _worldSpaceInput.normalized : transform.forward;
            _statusEntity.isDash = true;
            _dashCooldown = true;
            Init_DashAnim();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public IEnumerator DashEvent()
    {
        // Blocks new dashes for dashTime, then clears the input unless the dash already ended
        // early, resets the marker, and releases the cooldown dashCoolDown seconds later.
        _dashActionBuffer = true;


        yield return new WaitForSeconds(dashTime);
        if (_dashCallbackTimer <= 0)
        {
            _worldSpaceInput = Vector3.zero;
        }
        else
        {
            _dashCallbackTimer = 0;
        }

        _statusEntity.isDash = false;
        _dashActionBuffer = false;

        yield return new WaitForSeconds(dashCoolDown);
        _dashCooldown = false;
    }

    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Apply_SimpleJumpGravity()
    {
        // In the air, gravity builds each frame; on the ground it is held at -5 and jumps reset. A
        // pending jump sets the upward speed to _jumpForce / _holdJumpAirTimeSubtract and counts a
        // jump without clearing the input flag.
        if (!_playerController.isGrounded)
        {
            _gravity += Physics.gravity * gravityScale * Time.deltaTime;
        }

        if (_playerController.isGrounded)
        {
            _gravity.y = -5;
            _currentJumps = 0;
        }

        if (_isJumpInput)
        {
            _gravity.y = _jumpForce / _holdJumpAirTimeSubtract;
            _currentJumps++;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Can_TurnTowardsInput()
    {
        // Turning is possible only on the ground. Outside strafing and casting, input within 15°
        // of the facing needs no turn; a running dash or a slide also blocks turning.
        if (this._playerController.isGrounded)
        {
            if (!_strafeToggle && !_pCasting._isCasting && !_pCasting._isChanneling)
            {
                float signedAngle = Vector3.SignedAngle(transform.forward, _worldSpaceInput.normalized, Vector3.up);

                if ((signedAngle < 15 && signedAngle > -15))
                {
                    return false;
                }
            }

            if (_dashActionBuffer)
                return false;

            if (_isSlidingOnSlope)
                return false;

            return true;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Apply_SlopeSlide()
    {
        _playerController.Move(_hitPointNormal * _slideVelocity * Time.deltaTime);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Hold_JumpEquipAnim()
    {
        // Without a held animator the hold timer is zeroed and nothing is set; a negative timer
        // also skips.
        if (_pVisual._heldAnimator == null)
        {
            _holdJumpBuffer = 0;
            return;
        }

        if (_holdJumpBuffer < 0)
            return;

        _pVisual._heldAnimator.SetBool("Released", false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Release_JumpEquipAnim()
    {
        if (_pVisual._heldAnimator == null)
            return;

        _pVisual._heldAnimator.SetBool("Released", true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset_JumpEquipAnim()
    {
        if (_pVisual._heldAnimator == null)
            return;

        _pVisual._heldAnimator.SetBool("Released", false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Is_FacingWall()
    {
        // True when a collider on _wallMask lies within 5 units ahead of the player's position.
        return Physics.Raycast(_player.transform.position, transform.forward, 5, _wallMask);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Set_RunForwardAnim()
    {
        _pVisual.ChangeAnim(MoveAnimType.Run_Forward);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Set_RunLeftAnim()
    {
        _pVisual.ChangeAnim(MoveAnimType.Run_Left);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Set_FallTransitionAnim()
    {
        _pVisual.ChangeAnim(MoveAnimType.Transition_Fall);
    }

}

/// <summary>
/// How input becomes motion: SlowRevUp scales speed, and CastStrafeRestrictMovement marks the
/// strafe restriction during casts.
/// </summary>
public enum MovementAction { Normal, SlowRevUp, CastStrafeRestrictMovement }

/// <summary>
/// Lock modes set by the lock pass, the resyncs, casts and attack-push steering.
/// </summary>
public enum MovementLockType { Normal, MoveLocked, MoveLocked_DirectionLocked, Full_Locked }

/// <summary>
/// Derived each frame in Handle_MoveState from ground contact and vertical velocity.
/// </summary>
public enum PlayerMoveState { MOVING, JUMPING, FALLING }
