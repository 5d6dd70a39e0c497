/*
 * Runs the local player's combat loop each frame: it reads attack, sheathe and quick-swap input,
 * drives the attack-queue and air-attack coroutines, and routes interrupts and blocking through
 * the server. Update calls the handlers in a fixed order, and when this player is also the server
 * it ends with the hitbox sync. Coroutine handles such as _comboSequenceRoutine,
 * _meleeAttackRoutine and _meleeSetRoutine act as shared guards: ??= starts a routine only while
 * its handle is null, and the interrupt and end paths clear them. An interrupt goes from the
 * client command to the server method and then to a ClientRpc, so the server and every client
 * clear _isAttacking and stop the melee routine.
 */
using UnityEngine;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using System.Linq; //<- for queries

public partial class PlayerCombat : NetworkBehaviour
{   
    #region unity built in 
    public override void OnStartLocalPlayer(){
        Init_CombatLogic(); //<-- initting combat material
    }

    /// <summary>
    /// Remote copies of the player return at once, so only the owning client reads input; the
    /// hitbox sync at the end runs only when that client is also the server.
    /// </summary>
    public void Update(){
        if(!isLocalPlayer) return;
        Handle_EquippedWeaponry();
        Client_Handle_CombatControl();
        Client_Handle_WeaponSheatheControl();
   
        Client_Handle_QuickSwapWeaponControl();
        Handle_WeaponParams();
        Handle_BlockingCondition();

        if(isServer)
            Server_HitBoxConditions();
    }

    #region command logic
    /// <summary>
    /// Runs on the server and clears only the damage collider; Server_HitBoxConditions copies its
    /// state onto _meleeHitBox on a later host tick.
    /// </summary>
    [Command]
    public void Cmd_ResetHitboxes(){
        _meleeDamageCollider.enabled = false;
    }
    
    /// <summary>
    /// Turns off the melee hitbox and its damage collider together, for use at launch as the
    /// trailing note says.
    /// </summary>
    [ServerCallback]
    public void Server_DisableHitboxObjects(){
        _meleeHitBox.enabled = false;

        _pMove._legCollider.size = new Vector3(_pMove._legCollider.size.x, _pMove._legCollider.size.y, _pMove._legCollider.size.z);
        _pMove._legCollider.center = new Vector3(_pMove._legCollider.center.x, _pMove._legCollider.center.y, _pMove._legCollider.center.z);

        _meleeDamageCollider.enabled = false; //disable at launch
    }
    #endregion
    #endregion

    #region Combat State + Condition
    /// <summary>
    /// The guards are checked in order and the first failing one returns. When all pass, a pure
    /// client first sends its look direction to the server, then the weaponAction event fires
    /// locally if it has listeners.
    /// </summary>
    [ClientCallback]
    public void Client_InitAttackAction(float _buffer){
        if(!isLocalPlayer) return;
        if(!_canAttack) return;
        if(_isAttacking) return; //<- FIRST and FOREMOST

        if(_isKnockedDown || _isStaggerDamaged || _statusEntity._isStaggered || _isDead || _isStunned) return;
        if(_isHoldingObject) return;
        if(_isBlocking) return;

        if(!isServer) _player.Cmd_AttackDirection(_lookDir);
        _attackEvents.weaponAction?.Invoke();
    }
    #endregion

    #region Combat Basic  
    /// <summary>
    /// While a melee move is switching weapons, the disable timer takes that move's switching
    /// slowdown; otherwise it takes the current attack's move slowdown.
    /// </summary>
    [ClientCallback]
    public void Client_BufferingParams(){
        _selfControlDisableTimer =  _meleeAndSwitching ? 
        _meleeMoveStateRef._meleeInfo._slowedWhileSwitchingVelocity : 
        _weaponAttackInfo._moveSlowdown;
    }

    /// <summary>
    /// A swap key press or an upward scroll (positive delta) starts Queue_WeaponSwap on that frame.
    /// The command timer counts down only on frames with no swap input, and Mathf.Max stops it at
    /// 0: 0.01 left with a deltaTime of 0.016 becomes 0, not -0.006.
    /// </summary>
    [ClientCallback]
    public void Client_Handle_QuickSwapWeaponControl(){
        float _scrollControl = Input.mouseScrollDelta.y;

        if(Input.GetKeyDown(InputControlManager.current._quickSwapWeapon)){
            StartCoroutine(Queue_WeaponSwap());
        }else if(_scrollControl > 0){
            StartCoroutine(Queue_WeaponSwap());
        }else{
            if(_currentCommandTimer > 0){
                _currentCommandTimer = Mathf.Max(0, _currentCommandTimer - Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// True only when input is present and the player is not holding an object, wounded, knocked
    /// down, jumping, heavy-swinging or attacking.
    /// </summary>
    public bool CanQuickSwapWeapon(bool _hasInput){
        if(!_hasInput) return false;
        if(_isHoldingObject 
            || _isWounded || _isKnockedDown
            || _isJumping || _isHeavySwing) return false;
        if(_isAttacking) return false;

        return true;
    }

    /// <summary>
    /// The swap animation restarts from time 0 only when no attack is playing, so a swing is not
    /// cut off. Swapping also leaves the unarmed state, and if weapon casting is allowed but not
    /// active, it turns casting on and shows the projection object.
    /// </summary>
    [ClientCallback]
    public void Init_QuickSwapWeapon(){
        if(!_isAttacking){
            _pAnimator.Play($"Quick Swap Condition", 
            _locomotionLayerIndex, 0f);
        }

        if(_isUnarmed){
            _isUnarmed = false;
        }

        if(!_weaponCastingCondition && _canCastWep){
            _weaponCastingCondition = true;
            _currentScriptureProjection.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// When run on the server, this toggles the synced _isUsingAltWeapon, so each call flips
    /// between the main and alternative weapon and clients get the value through sync.
    /// </summary>
    [Command]
    public void Cmd_QuickSwapWeapon(){
        if(isClientOnly)
            _pAnimator.SetBool("Is Using Alt", !_isUsingAltWeapon);
        else _isUsingAltWeapon = !_isUsingAltWeapon;
    }
    
    /// <summary>
    /// Setting the synced condition fires OnWeaponSheatheChange; _isUnarmed is a plain field and
    /// changes only on the server's copy.
    /// </summary>
    [Command]
    public void Cmd_SheatheWeapon(WeaponSheatheCondition _sheatheType)
    {
        _currentSheathCondition = _sheatheType;
        _isUnarmed = _sheatheType == WeaponSheatheCondition.UNARMED;
    }

    //                              <client-side only>
    public void OnWeaponSheatheChange(WeaponSheatheCondition _oldValue, WeaponSheatheCondition _newValue){
        // UNARMED selects the unarmed type, and any other condition reads
        // _equippedWeapon.weaponType, so an armed condition needs _equippedWeapon to be set.
        _currentScriptableWeaponType = _newValue == WeaponSheatheCondition.UNARMED ?
            _unarmedScriptableWeaponType : _equippedWeapon.weaponType;

        _setWepTypeCombatParams = _currentScriptableWeaponType._combatParams != null ? _currentScriptableWeaponType._combatParams : null;
    }
    
    /// <summary>
    /// Waits for the end of the frame, then for a sheathe or unsheathe flag. The stance animation
    /// plays only for an unsheathe while unarmed and not attacking. After 0.5 s of real time,
    /// unaffected by timeScale, IDLE is forced whichever branch ran.
    /// </summary>
    public IEnumerator Queue_WeaponSheatheCondition(){
        yield return new WaitForEndOfFrame();
        yield return new WaitUntil(()=> _isUnSheathingWeapon || _isSheathingWeapon);

        if(!_isAttacking && _isUnSheathingWeapon && _isUnarmed)
            _pAnimator.Play($"Stance Sheathing Weapon",_locomotionLayerIndex, 0f);

        yield return new WaitForSecondsRealtime(0.5f);
        
        _pAnimator.Play($"IDLE", _locomotionLayerIndex, 0f);
    }
    #endregion

    #region Attacking Conditions, Controls
    //  WEAPON Sheathe Offset
    //  cancel attack if weapon sheath is being held down
    [ClientCallback]
    public void Client_Handle_WeaponSheatheControl() 
    {
        // An armed player starts the sheathe queue once, and ??= keeps a running routine from
        // being doubled. Separately, when neither weapon nor spell casting is active, the player
        // is disarmed locally and the condition becomes UNARMED.
        if (Input.GetKeyDown(InputControlManager.current._sheatheWeapon)){
            if (!_isUnarmed)
                _sheatheConditionRoutine ??= StartCoroutine(Queue_WeaponSheatheCondition());
            
            if(!_canCastWep && !_spellCastingCondition){
                _currentSheathCondition = WeaponSheatheCondition.UNARMED;
                _isDisarmed = true; //<-- dont need to invoke this purely on the client
                _pAnimator.SetBool("Disarmed", true);
            }
        }

        if(Input.GetKeyUp(InputControlManager.current._sheatheWeapon)){
            // Releasing the sheathe key returns to the sheathed state (unarmed without a weapon) and allows weapon casting again.
            _isDisarmed = false;
            _canCastWep = true;
            _currentSheathCondition = _equippedWeapon != null ? WeaponSheatheCondition.SHEATHED : WeaponSheatheCondition.UNARMED;
            _pAnimator.SetBool("Disarmed", false);
        }
    }

    //                  all other ClientRpc commands set rely on isLocalPlayer p
    #region combat interrupt
    [Command]
    public void Cmd_InterruptCombat(bool _resetAnimation){
        // Client requests go through the same server routine that the host calls directly.
        Server_InterruptCombat(_resetAnimation);
    }

    /// <summary>
    /// Clears the attack and queue flags and stops the melee routine, nulling its handle so later
    /// ??= checks can start a new one. It then turns off the damage collider and tells every client
    /// to do the same.
    /// </summary>
    [ServerCallback]
    public void Server_InterruptCombat(bool _resetAnimation){
        _isAttacking = false;
        _withinAttackQueue = false;

        if(_meleeAttackRoutine != null){
            StopCoroutine(_meleeAttackRoutine);
            _meleeAttackRoutine = null;
        }

        _meleeDamageCollider.enabled = false; //turn off last hitbox

        Rpc_InterruptCombat(_resetAnimation);
    }

    /// <summary>
    /// Coroutines run on each machine, so every client stops its own copy. Only the owner touches
    /// the animator, and IDLE restarts from time 0 only when _resetAnimation is true.
    /// </summary>
    [ClientRpc]
    public void Rpc_InterruptCombat(bool _resetAnimation){
        _isAttacking = false;

        if(_meleeAttackRoutine != null){
            StopCoroutine(_meleeAttackRoutine);
            _meleeAttackRoutine = null;
        }

        if(isLocalPlayer){
            _pAnimator.SetBool("Recovering", false);
            if(_resetAnimation) _pAnimator.Play($"IDLE", _locomotionLayerIndex, 0.0f);
        }
    }

    public void Init_CombatInterruption(bool _resetAnimation){
        Cmd_InterruptCombat(_resetAnimation);
    }

    /// <summary>
    /// While a melee routine runs, the swing index must lie in 0..Count-1 or nothing happens at
    /// all. If the animator is in that swing's state it is sent to IDLE; the interrupt then goes
    /// through the server and a new attack queue starts. With no melee routine, a queue starts only
    /// if none is running.
    /// </summary>
    public void CombatInterrupt(){ 
        if(!isLocalPlayer) return;

        if(_meleeAttackRoutine != null){
            if(_currentSwingState >= 0 
            && _currentSwingState < _weaponAnimSwingTransitions.Count){
                if(_pAnimator.GetCurrentAnimatorStateInfo(_locomotionLayerIndex).IsName(_weaponAnimSwingTransitions[_currentSwingState])){
                    _pAnimator.StopPlayback();
                    _pAnimator.SetBool("Recovering", false);
                    _pAnimator.Play($"IDLE",_locomotionLayerIndex);
                }

                Init_CombatInterruption(true);
                StopCoroutine(_meleeAttackRoutine);
                StartCoroutine(Init_AttackQueue());
            }
        }else{
            _comboSequenceRoutine ??= StartCoroutine(Init_AttackQueue());
        }
    }

    /// <summary>
    /// Attack input with the command buffer at or below 0 runs the guarded attack action. In the
    /// jump-attack layer, with air input and a passing fall check, it also starts the air attack.
    /// Any attack input refreshes the combo reset buffer and, with no melee routine, starts a queue
    /// unless one is already running.
    /// </summary>
    [ClientCallback]
    public void Client_Handle_CombatControl() {
        //attack based on some sort of contextual input
        if(_localAttackInput && _commandBufferTimer <= 0){
            Client_InitAttackAction(_commandBufferTimer);
            
            if(_jumpAndAttackTypeLayer 
            && _localAttackInput && _localAirAttackInput
            && CanJumpAttack())
            Init_Attack();
        }

        if(_localAttackInput){
            _currentComboResetBuffer = _maxComboResetBuffer; //<-- yes it is supposed to be local

            if(_meleeAttackRoutine == null){
                _comboSequenceRoutine ??= StartCoroutine(Init_AttackQueue());
            }
        }

        if(_inAttackQueue != _withinAttackQueue)
            _withinAttackQueue = _inAttackQueue;
    }

    /// <summary>
    /// Each pass flips _isAttacking (false becomes true, true becomes false), but holding
    /// air-attack input forces it to false. The pass resets the swing state to 0 in the animator
    /// and the field and waits _commandBufferTimer seconds of scaled time. It then sends a
    /// non-resetting interrupt, which clears _isAttacking on the server and clients.
    /// </summary>
    public IEnumerator Init_AttackQueue() {
        _isChargingWeapon = false;

        while (_canComboAttack ){

            Client_InitAttackAction(_commandBufferTimer);

            _isAttacking = !_isAttacking && !_localAirAttackInput;
            _currentComboResetBuffer = _maxComboResetBuffer; //???VERY NECESSARY TO DO, DONT REMVOE OR ELSE GRRR

            _pAnimator.SetInteger("Weapon Anim State", 0);
            _pAnimator.SetInteger("Swing State", 0);

            _currentSwingState = 0;

            yield return new WaitForSeconds(_commandBufferTimer);

            Init_CombatInterruption(false);
            
            if(_meleeAttackRoutine == null)
                _comboSequenceRoutine ??= StartCoroutine(Init_AttackQueue());
        } //queue use of weapon

        // The queue is done: the next attack input starts a new one.
        _comboSequenceRoutine = null;
    }
    #endregion
    #endregion

    #region Command Action Structure
    /// <summary>
    /// This SyncVar hook acts only when blocking turns on while this machine's block input is held.
    /// The server check it calls is a ServerCallback, so on a pure client it does nothing.
    /// </summary>
    public void OnBlockingChange(bool _oldBool, bool _newBool){
        if (_localBlockingInput && _newBool){
            _blockStateRoutine = null;
            Server_Handle_BlockCondition();
        }
    }
    #endregion

    #region block state init conditionals
    /// <summary>
    /// Does nothing while block input is held. Otherwise it requests that blocking turn off, clears
    /// the blocking handle, and stops and clears the block TTL coroutine if one exists.
    /// </summary>
    [ServerCallback]
    public void Server_Handle_BlockCondition()
    {
        if (_localBlockingInput) return;
        Cmd_ApplyBlockCondition(false);
        _blockingRoutine = null;

        if (_blockStateRoutineTTL != null)
        {
            StopCoroutine(_blockStateRoutineTTL);
            _blockStateRoutineTTL = null;
        }
    }
    #endregion

    #region block state apply bool conditionals
    /// <summary>
    /// Turning blocking off also sends Target_CancelBlock to the owning client, which drops its
    /// Parrying and Blocking animator flags.
    /// </summary>
    [Command]
    public void Cmd_ApplyBlockCondition(bool _isTrue){
        _isBlocking = _isTrue;

        if(!_isBlocking) Target_CancelBlock(); //well, i guess this theoretically works
    }
    #endregion

    #region Jumping And Normal Attack Conditionals
    //EFFECTIVELY THE SAME THING EXCEPT THAT THIS DOESNT USE _canAttack due to extra logic needed on the outer condition
    [ClientCallback]
    public bool CanJumpAttack(){
        // Falling means downward speed above 1: a velocity.y of -1.5 gives 1.5 and passes, while
        // -0.5 fails. The jump-attack buffer must also have run out, the player must be able to
        // move, and must not be wounded or knocked down.
        return -_pMove._playerController.velocity.y > 1f && 
        _jumpAttackBuffer <= 0 &&  
        !_isWounded && !_isKnockedDown &&  _canMove;
    }

    //reason for the command buffer here being a thing whivh applies to both, due to the falling attack conds
    [ClientCallback]
    public void Init_Attack(){
        // While _meleeSetRoutine is set, ??= ignores this call; End_AirAttack clears the handle.
        _player.Cmd_AttackDirection(_lookDir);
        _meleeSetRoutine ??= StartCoroutine(Init_AirAttack());
    }

    [ClientCallback]
    public void Init_PlayerJump(){
        // Zeroing the vertical velocity before the impulse makes every jump the same: falling at
        // -3 with a jumpForce of 5 ends at 5, not 2.
        if(_isGrounded){
            if(_isStaggered) _isStaggered = false;
            _pMove._rigidBody.velocity = new Vector3(_pMove._rigidBody.velocity.x, 0, _pMove._rigidBody.velocity.z); //reset only Y axis
            _pMove._rigidBody.velocity += Vector3.up * _pMove._jumpForce; //jump strength only applied once
        }   
    }

    //rework a system to decipher whether if the player is on a slope: ray; if falling & on slope
    public IEnumerator Init_AirAttack() {
        // && binds tighter than ||, so this waits for air input while able to jump, or for the
        // jump-attack layer to turn off.
        yield return new WaitUntil(() => _localAirAttackInput && _canJump || !_jumpAndAttackTypeLayer);

        yield return new WaitWhile(() => _detectGroundFromAirAttack && !_isGrounded);

        // Since _isGrounded is true inside the loop, _detectGroundFromAirAttack becomes false and
        // the routine waits until something sets it true again. _isAirAttacked is raised and
        // lowered within the same frame.
        while(_detectGroundFromAirAttack && _isGrounded && _localAirAttackInput) {
            _currentAttackCommandBuffer = 0.45f;
            Client_InitAttackAction(_commandBufferTimer);

            _pAnimator.ResetTrigger("AttackTrigger"); //this one is not really needed
            _pAnimator.Play("Ground Slam Attack", _locomotionLayerIndex, 0f);
            _isAirAttacked = true;

            // The push runs against the current motion at three times the jump force; a zero
            // velocity normalizes to zero, so no force is added then.
            _pMove._rigidBody.AddForce((-_pMove._rigidBody.velocity.normalized * _pMove._jumpForce) * 3f);
            _isAirAttacked = false;
            _detectGroundFromAirAttack = !_isGrounded;
            yield return new WaitUntil(()=> _detectGroundFromAirAttack);
        }
    }

    /// <summary>
    /// Clears the air-attack flags, stops the routine and nulls its handle, so Init_Attack can
    /// start a new one.
    /// </summary>
    [ClientCallback]
    public void End_AirAttack(){
        _isAirAttacked = false;
        _localAirAttackInput = false;
        _detectGroundFromAirAttack = false;

        if(_meleeSetRoutine != null){
            StopCoroutine(_meleeSetRoutine);
            _meleeSetRoutine = null;
        }
    }
    #endregion

    #region interruption
    [ClientCallback]
    public void Init_Interrupt(){
        // Only the owner, with attack input held, stops the melee routine and starts an attack
        // queue unless one is already running.
        if(isLocalPlayer && _localAttackInput){
            if(_meleeAttackRoutine != null)
                StopCoroutine(_meleeAttackRoutine);

            _comboSequenceRoutine ??= StartCoroutine(Init_AttackQueue());
        }
    }  
    #endregion

    #region Charge Attack Specific
    /// <summary>
    /// Relays the owner's charge level through the server to every client.
    /// </summary>
    [Command]
    public void Cmd_WeaponChargeDisplay(int _value){
        Rpc_WeaponChargeDisplay(_value);
    }

    //             <client_side_invoke>
    [ClientRpc]
    public void Rpc_WeaponChargeDisplay(int _value){
        // The int is widened to decimal for the stats field; for example, 3 becomes 3m.
        _pStats._currentChargeLevel = System.Convert.ToDecimal(_value);
    }

    [ClientCallback]
    public void Release_WeaponCharge(){ //part of the upkeep indicator / positional-offset-interpolation (?)
        // Ending the charge leaves the displayed charge level untouched; only the charging flag
        // and the TTL buffer change.
        _isChargingWeapon = false; //zeroed _value should still sttill be gettable
        _weaponChargeTTLBuffer = 0; //start decrement from 0 or -1(2) if _currentChargeTimer modified
    }
    #endregion
    #region Charge Alt Attack Specific
    public void Init_ChargeAttackRotationLock(){
    }

    public void Init_ShootProjectile(int _swingState){
    }
    #endregion
}
