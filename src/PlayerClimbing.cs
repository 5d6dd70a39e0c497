/*
 * Handles the owner's rope, ladder and ledge movement, each frame running ledge control before
 * rope control. Entering a trigger on layer 2 or 13 stores it as _ropeParent, chooses PlayerMove's
 * ladder or rope check position, switches gravity off and sets _onRope. Leaving it undoes all
 * three. On the rope, the vertical axis drives climbing and Space jumps off. On a ledge while
 * airborne, W, Space or a charged attack picks a movement lock or a jump-off. The actual forces
 * are all applied by PlayerMove.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class PlayerClimbing : NetworkBehaviour {
	public CharacterController _playerController;
	public Player _player;
	public PlayerMove _pMove;
	public PlayerVisual _pVisual;
	public PlayerCombat _pCombat;
    public StatusEntity _statusEntity;


	[Header("Rope / Ladder Climbing")]
	[SerializeField] public float _climbSpeed;
	[SerializeField] public float _distanceToLadderDetect;
	[SerializeField] public float _turnSpeed;
	public bool _isClimbing;
	public bool _isGoingDown;
	public bool _onRope;
	[Space]
	[SerializeField] public float _climbInitBuffer;
	public float _ledgeGrabBuffer;
	/// <summary>
	/// Time spent climbing since attaching; for the first 0.02 s the player is pulled toward the
	/// rope.
	/// </summary>
	public float _climbAttachBuffer;
	[Space]
	public Transform _ropeParent;
	public LadderEndCap[] _ladderParentEndCaps;
	public bool _isMovingOnRope;

	[Header("Ledge Climbing")]
	[SerializeField] public Transform _ledgeClimbCastChestPos;
	[SerializeField] public Transform _ledgeClimbCastNormalPos;
	[SerializeField] public Vector2 _allowedLedgeGrabNormalThreshold;
	/// <summary>
	/// When above zero, a player who grabs a ledge with less air time than this is thrown off it.
	/// </summary>
	[SerializeField] public float _airTimeNeededToLedgeClimb;
	[SerializeField] public float _ledgeClimbCastLength;
	[SerializeField] public float _ledgeForwardCastLength;
	[SerializeField] public float _ledgeJumpUpForce;
	[SerializeField] public float _ledgeJumpForwardForce;
	public float _ledgePlayerPositionOffset;
	public GroundType _parentGroundTypeObject;
	public bool _onLedge;
	public RaycastHit _hit;


	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake() {		
		_isMovingOnRope = false;
		_isClimbing = false;
        _onRope = false;
        _onLedge = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update() { Handle_LedgeClimbControl(); Handle_RopeClimbControl(); }
	
	[MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_LedgeClimbControl() {
		// Ledge input is read only while airborne with a ground type object set.
		if (_parentGroundTypeObject == null || _player._pMove._playerController.isGrounded) return;
		// Too little air time forces a jump-off at fixed forces: 15 up, 10 forward, gravity 2.
		if (_onLedge && _statusEntity._entityType == EntityType.Player && _airTimeNeededToLedgeClimb > 0f && _pMove._airTime < _airTimeNeededToLedgeClimb) { 
			float _jumpUpForce = 15f;
			float _jumpForwardForce = 10f;
			Init_JumpOffLedgeGrab(_jumpUpForce, _jumpForwardForce, 2f); 
		}
		else if (_onLedge && Input.GetKeyDown(KeyCode.W)) {
			_pMove.Apply_MovementLockCondition(MovementLockType.Normal, 0);
		}
		else if (_onLedge && Input.GetKeyDown(KeyCode.Space)) {
			// While dashing, the jump uses 80% of the up force and a forward force of 20.
			float _jumpUpForce = _player._statusEntity.isDash ? _ledgeJumpUpForce * 0.8f : _ledgeJumpUpForce;
			float _jumpForwardForce = _player._statusEntity.isDash ? 20f : _ledgeJumpForwardForce;
			Init_JumpOffLedgeGrab(_jumpUpForce, _jumpForwardForce); 
		}
		else if (_onLedge && Input.GetKey(KeyCode.Space) && _pCombat._isAttacking && _pCombat._isChargingWeapon && _pCombat._attackState == AttackStage._CHARGING) {
			Init_JumpOffLedgeGrab(_ledgeJumpUpForce * 0.5f, _ledgeJumpForwardForce); 
		}
	}
	
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Init_JumpOffLedgeGrab(float _force, float _fowardForce, float _altGravity = 0) {
        _player._memberOutlineColor = _player._resetOutlineColor;
        _onLedge = false;
        _ledgeGrabBuffer = 0f;
        // The impact effect and sound play only for a short-air-time jump with a non-empty
        // nickname.
        if (_airTimeNeededToLedgeClimb > 0f && _player._pMove._airTime < _airTimeNeededToLedgeClimb && _player._nickname != "") { 
            _player._pMove._runCloudEffect.Play();
            _player._pSound.Send_NeutralSound(NeutralPlayerSoundAction.HardImpact);
		}
        _pMove.Init_JumpOffLedgeGrab(_force, _fowardForce, _altGravity);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_RopeClimbControl() {
        // Counts even off the rope, which is what lets the trigger delays expire.
        _climbInitBuffer = Mathf.Clamp(_climbInitBuffer + Time.deltaTime, 0, 10f);
        if (!_onRope) return;
        _player._memberOutlineColor = _player._resetOutlineColor;
        if (Input.GetKeyDown(KeyCode.Space)) {
            float _force = 15f;
            float _fowardForce = 22f;
            Init_JumpOffRope(_force, _fowardForce);
            return;
        }
        float _yInput = Input.GetAxis("Vertical");
        // Going down starts below -0.01 but ends only above 0.7; values between keep the last
        // direction.
        if (_yInput < -0.01f) _isGoingDown = true;
        else if (_yInput > 0.7f) _isGoingDown = false;
        if (_climbInitBuffer < 0.15f) return;
        if (_yInput <= -0.01f) {
            _isMovingOnRope = true;
            // An attack with health above 0 stops climbing while the input is held.
            if (_player._statusEntity.Networkhealth > 0 && _pCombat._isAttacking) _isClimbing = false;
            else _isClimbing = true;
        } else if (_yInput >= 0.7f) {
            _isMovingOnRope = true;
            if (_player._statusEntity.Networkhealth > 0 && _pCombat._isAttacking) _isClimbing = false;
            else _isClimbing = true;
        } else {
            _isMovingOnRope = false;
            _isClimbing = false;
        }
        if (_isClimbing) { 
            _climbAttachBuffer += Time.deltaTime;
            // After 0.02 s PlayerMove does the climbing; before that the player moves toward the
            // rope at 3 units per second.
            if (_climbAttachBuffer > 0.02f) 
				_pMove.Init_ClimbVertical_LadderAttach(_climbSpeed, _turnSpeed);
            else if (_climbAttachBuffer <= 0.02f) 
				transform.position = Vector3.MoveTowards(transform.position, _ropeParent.transform.position, Time.deltaTime * 3f);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Init_JumpOffRope(float _upwardsJumpForce, float _forwardsForce) {
        _onRope = false;
        _pMove.Init_JumpOffRope(_upwardsJumpForce, _forwardsForce);
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	[ClientCallback]
	public void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer != 2 && other.gameObject.layer != 13) return;
		// A layer-13 trigger is ignored within 1.25 s of the last enter or exit, which stops
		// re-grabbing right after a jump-off.
		if (other.gameObject.layer == 13 && _climbInitBuffer < 1.25f) return;
		_ropeParent = other.transform;
		_climbInitBuffer = 0f;
		_climbAttachBuffer = 0f;
		// Climbing gear counts only when the trigger's parent has a PlayerLadder.
		_statusEntity._playerHasClimbingGear = other.transform.parent != null && other.transform.parent.GetComponent<PlayerLadder>() != null;
		if (((_ropeParent == null || _ropeParent.name == null) && other.transform.parent == null) || _ropeParent == null) return;
		// A rope object whose name contains "Ladder" uses the ladder check position.
		if (_ropeParent.name.Contains("Ladder")) _pMove._climbCheckPosition = _pMove._climbingCheckPositionLadder;
		else _pMove._climbCheckPosition = _pMove._climbingCheckPositionRope;
		_onRope = true;
		_pMove._gravMultiply = 0;   // it hangs on the rope: no fall while on it
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[ClientCallback]
	public void OnTriggerExit(Collider other) { 
		// The layer-13 delay is checked first, so leaving too soon keeps _onRope and zero gravity.
		if (other.gameObject.layer == 13 && _climbInitBuffer < 1.25f) return;
		if (other.gameObject.layer != 2 && other.gameObject.layer != 13) return;
		_climbInitBuffer = 0f;
		_climbAttachBuffer = 0f;
		_onRope = false;
		_pMove._climbCheckPosition = null;
		// Restores normal gravity once the player leaves the rope.
		_pMove._gravMultiply = 1;
	}
}
