/*
 * Adds two moves to the caster's PlayerMove. When enabled, the wall kick is called by name every
 * 0.1 s and, airborne with a target, waits for a Jump press, turns the player to its facing
 * direction and, if a wall is ahead, holds it briefly and launches it off the wall. The dash long
 * jump is attached to the static dash-cancel event and replaces the double jump by raising the max
 * jump count, lifting the player on a gravity-free glide that FreezeTimeForward carries.
 * _isKicking and _isDashJumping are shared by these routines, Update_SkillBehavior and
 * UpdateNextSkill_Reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillBehavior_agileTechnique : SkillObjectBehavior
{
    // The caster's StatusEntity and PlayerVisual come from SkillObjectBehavior.
    public PlayerMove _pMove;
    public PlayerTargeting _pTargeting;

    [Header("Agile Technique Skill")]
    public int _maxJumpModifier = 10;

    [Space]
    [SerializeField] public float _wallKickDetection;
    [SerializeField] public float _wallKickJumpForce;
    [SerializeField] public float _wallKickForwardForce;
    [SerializeField] public float _wallKickSlopeDetection;  //not in use
    [SerializeField] public float _wallKickGravityMod;       
    [SerializeField] public float _timeBeforeWallkick;
    [SerializeField] public float _jumpPressTimeNeeded;
    [SerializeField] public int _staminaCostForKick;
    [SerializeField] public bool _enableWallKick;
    [SerializeField] public bool _lockControlWhileWallKick;

    public float _jumpPresses = 999f;
    public int _currentWallKicks;
    public bool _isKicking = false;

    [Space]
    [SerializeField] public float _dashJumpForce;
    [SerializeField] public float _dashJumpForwardForce;
    [SerializeField] public float _dashJumpGravityMod;
    [SerializeField] public float _timeBeforeDashLongJump;
    [SerializeField] public bool _enableDashLongjump;

    public bool _isDashJumping = false;
    public int _dashPresses = 999;

    //==========================================================
    //                      BEHAVIOUR            
    //==========================================================

    public override void Init_SkillBehavior()
    {
        _pMove = _myPlayer._pMove;
        _pTargeting = _myPlayer._pTargeting;

        //CAN JUMP FUNCTION
        if (_enableWallKick) InvokeRepeating(nameof(Init_WallKick), 0f, 0.1f);

        //Overwrite Doublejump mechanic with longjump
        if (_enableDashLongjump)
        {
            //PlayerMove
            PlayerCombat._updateSkill_dashCancel += Init_DashLongJump;
            // Raising max jumps to _maxJumpModifier (10 by default) also lets Init_WallKick run,
            // since it quits when max jumps is 1.
            _pMove._maxJumps = _maxJumpModifier;

            //PlayerVisual            
            _pMove._disableDoubleJumpAnim = true;
        }
    }

    public override void End_SkillBehavior()
    {
        // Stops the wall kick polling; the dash event stays attached until OnDestroy.
        CancelInvoke(nameof(Init_WallKick));
    }

    public void OnDestroy()
    {
        // The event is static, so without this a destroyed skill would stay attached to it.
        PlayerCombat._updateSkill_dashCancel -= Init_DashLongJump;
    }

    //==========================================================
    //                      UPDATERS            
    //==========================================================

    public override void Update_SkillBehavior()
    {
        if (isOwned)
        {
            // && binds tighter than ||: movement locks while kicking with no wall kicks left, or
            // while kicking with _lockControlWhileWallKick set.
            if (_isKicking && _currentWallKicks <=0 || _lockControlWhileWallKick && _isKicking)
            {
                _pMove.Apply_MovementLockCondition(MovementLockType.MoveLocked, _timeBeforeWallkick);
            }
        }
    }

    //==========================================================
    //                   CO-ROUTINES             
    //==========================================================

    /// <summary>
    /// While in air, on last air jump press and while facing a wall press towards wall direction.
    /// the player wallkicks upward and forward and is able to jump one more time in air.
    /// </summary>
    public IEnumerator Init_WallKick()
    {
        // Quits when only one jump is allowed, while a kick is under way, or with no targeted
        // entity.
        if (_pMove._maxJumps == 1) yield break;
        if (_isKicking) yield break;

        if (_myPlayer._pTargeting._targetedEntity == null) yield break;

        // Waits frame by frame for the next Jump press.
        while (!Input.GetButtonDown("Jump"))
        {
            yield return null;
        }

        //While jumping / Jump Button pressed twice
        bool fl_isInYAxis = _myPlayer._pMove._rigidBody.velocity.y != 0 && !_myPlayer._pMove._playerController.isGrounded;
        // Airborne with no presses left, the count is refilled to _jumpPressTimeNeeded and this
        // press does nothing more.
        if (fl_isInYAxis && _jumpPresses <= 0)
        {
            _jumpPresses = _jumpPressTimeNeeded;
            yield break;
        }

        //=============================================================================================

        //See's wall right next to him in his current rotation
        Ray ray = new Ray(_myPlayer.transform.position, _myPlayer.transform.forward);
        // Every layer but layer 2, Unity's built-in Ignore Raycast layer.
        int layerMask = ~(1 << 2); //ignored layer
        // The flag is true when the forward ray hits nothing within _wallKickDetection, and then
        // the routine turns back and exits; the kick only goes on when something is hit.
        bool fl_canWallKick = !Physics.Raycast(ray, _wallKickDetection, layerMask);

        //Turns around to see wall
        _myPlayer._pMove._rigidBody.velocity = Vector3.zero;

        float startTime = 0; float length = 0;
        Quaternion myCurrentRotation = _pVisual.transform.rotation;
        
        // The player turns toward the facing direction until it is within 0.01 degrees of it.
        while (startTime < length || Quaternion.Angle(_pVisual.transform.rotation, _pTargeting._myMeFacingDirection) >= 0.01f)
        {
            length += Time.deltaTime;
            startTime += Time.deltaTime;

            // Lerp clamps its t at 1, so once the summed time reaches 1 s the rotation lands
            // exactly on the facing and the loop ends at the latest then.
            _pVisual.transform.rotation = Quaternion.Lerp(_pVisual.transform.rotation, _pTargeting._myMeFacingDirection, startTime);
            yield return new WaitForFixedUpdate();
        }

        if (fl_canWallKick)
        {
            _myPlayer._pMove._rigidBody.velocity = Vector3.zero;
            // With no wall, the player is stopped, the skill object takes the visual's rotation
            // from before the turn, and the press count is refilled.
            transform.rotation = myCurrentRotation;

            _isKicking = false;
            _jumpPresses = _jumpPressTimeNeeded;
            yield break;
        }

        //=============================================================================================

        //haltetime
        _isKicking = true;
        // During the pause before the kick the player is air-locked, with gravity scaled by
        // _wallKickGravityMod.
        _pMove._isAirLocked = true;
        _pMove._baseGravityMultiplier = _wallKickGravityMod;

        yield return new WaitForSeconds(_timeBeforeWallkick);

        //stamina cost
        _statusEntity.CmdChangeStamina(-_staminaCostForKick);

        // The ray is cast again from the skill object's position, keeping its earlier direction.
        ray.origin = transform.position;
        Vector3 direction = Vector3.zero;

        //check for surface to walk on
        bool _onzero = Physics.Raycast(ray, out RaycastHit hit, _wallKickDetection, layerMask);
        // Example: facing +Z into a wall whose normal is -Z, the reflection (0,0,-1) plus up gives
        // (0,1,-1); with forward force 8 and jump force 10 the velocity change is (0,10,-8). With
        // no hit, the push is along forward plus up.
        if (!_onzero) direction = transform.forward + transform.up;
        else direction = Vector3.Reflect(transform.forward, hit.normal).normalized + Vector3.up;

        //add force
        _myPlayer._pMove._rigidBody.velocity = Vector3.zero;
        // VelocityChange applies at once and ignores mass; the vertical part is always
        // _wallKickJumpForce.
        _myPlayer._pMove._rigidBody.AddForce(new Vector3(direction.x * _wallKickForwardForce, _wallKickJumpForce, direction.z * _wallKickForwardForce), ForceMode.VelocityChange);

        //Make available to jump
        _pMove._isAirLocked = false;
        _isKicking = false;

        _pMove._baseGravityMultiplier = 1;
        _pMove._disableDoubleJumpAnim = false;
        // The kick counts as one more jump on PlayerMove's counter and takes one from the
        // remaining wall kicks.
        _pMove._currentJumps++;

        _currentWallKicks--;

        yield return null;
    }

    /// <summary>
    /// Player will jump high and far while dashing. Instantly airborne for 0.1 secs after skill is used.
    /// Only usable once, gets reset after landing on ground.
    /// </summary>
    public IEnumerator Init_DashLongJump()
    {
        // Starts at 999 uses; after a completed glide it is set to 1 once _timeBeforeDashLongJump
        // has passed.
        if (_dashPresses <= 0) yield break;
        // Only from the ground, and not while another dash jump runs.
        if (_isDashJumping || !_myPlayer._pMove._playerController.isGrounded) yield break;

        _isDashJumping = true;
        _dashPresses--;

        _pMove._jumpForce = _dashJumpForce;
        _pMove._forwardForceMultiplier = _dashJumpForwardForce;
        // One jump short of the max: with 10 max jumps the counter is set to 9.
        _pMove._currentJumps = _pMove._maxJumps - 1;

        _pMove.Init_Jump();
        // The end point is a fixed world offset, not along the player's facing: from (0,0,0) it is
        // (2,2,5).
        Vector3 maxForward = new Vector3(_myPlayer.transform.position.x + 2f,_myPlayer.transform.position.y + 2f, _myPlayer.transform.position.z + 5f);
        Vector3 currentForward = _myPlayer.transform.position;

        _myPlayer._pMove._rigidBody.velocity = Vector3.zero;
        // Gravity stays off until landing or reaching the end point.
        _myPlayer._pMove._rigidBody.useGravity = false;

        StartCoroutine(FreezeTimeForward(maxForward));
        // FreezeTimeForward snaps onto the end point on its last step, so this exact comparison
        // can become equal.
        while (currentForward != maxForward)
        {
            yield return new WaitForFixedUpdate();
            currentForward = _myPlayer.transform.position;
            _pMove._disableDoubleJumpAnim = true;

            if (_myPlayer._pMove._playerController.isGrounded)
            {
                // Landing early restores jump force, forward multiplier and jump count to their
                // defaults and turns gravity back on.
                _pMove._jumpForce = 1;
                _pMove._forwardForceMultiplier = 1;
                _pMove._currentJumps = 0;

                _isDashJumping = false;
                _myPlayer._pMove._rigidBody.useGravity = true;
                yield break;
            }
        }
        
        _myPlayer._pMove._rigidBody.useGravity = true;

        _pMove._jumpForce = 1;
        _pMove._forwardForceMultiplier = 1;
        _pMove._currentJumps = 0;

        _isDashJumping = false;

        yield return new WaitForSeconds(_timeBeforeDashLongJump);
        _dashPresses = 1;
    }

    public void UpdateNextSkill_Reset()
    {
        // Restores what a finished dash jump leaves: base jump force and forward multiplier of 1,
        // no jumps counted, gravity on.
        _isDashJumping = false;
        _pMove._currentJumps = 0;
        _pMove._jumpForce = 1;
        _pMove._forwardForceMultiplier = 1;

        _myPlayer._pMove._rigidBody.useGravity = true;
    }

    /// <summary>
    /// While the dash long jump lasts (gravity off), carries the caster on toward its end point each
    /// fixed frame, at the dash jump's forward force in units per second.
    /// </summary>
    public IEnumerator FreezeTimeForward(Vector3 _endPoint)
    {
        // Stops as soon as _isDashJumping clears, for example on landing.
        while (_isDashJumping && _myPlayer.transform.position != _endPoint)
        {
            Vector3 _toEnd = _endPoint - _myPlayer.transform.position;
            float _step = _dashJumpForwardForce * Time.fixedDeltaTime;
            // Example: a forward force of 10 at a 0.02 s fixed step moves 0.2 units per frame; the
            // (2,2,5) offset is about 5.74 units, so about 29 frames, the last one snapping
            // exactly onto the end.
            _myPlayer.transform.position = _toEnd.magnitude <= _step ? _endPoint : _myPlayer.transform.position + _toEnd.normalized * _step;
            yield return new WaitForFixedUpdate();
        }
    }
}
