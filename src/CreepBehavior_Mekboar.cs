using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

/// <summary>
/// Mekboar creep. Charge ability.
/// </summary>
public class CreepBehavior_Mekboar : CreepBehavior
{
    [Header("Mekboar Behavior")]
    [SerializeField] public float _chargeRevUpTime;
    [SerializeField] public float _chargeRestBufferTime;
    [SerializeField] public float _chargeColliderDisableBuffer;
    [SerializeField] public float _chargeCooldown;
    [SerializeField] public ParticleSystem _chargeDustEffect;
    public bool _isChargeAttacking = false;
    public bool _chargeFocus;
    public float _currentChargeCooldown = 0f;
    public Coroutine _chargeRoutine;

    //==========================================================
    //                  CHARACTER FUNCTIONS
    //==========================================================

    /// <summary>
    /// On server entity spawn.
    /// </summary>
    public override void Server_Behavior_OnSpawn()
    {
        base.Server_Behavior_OnSpawn();
    }

    public override void Behavior_OnHurt()
    {
        // Velocity is cleared before the base hurt logic, so a hit stops any charge momentum.
        _baseCreep._creepRB.velocity = Vector3.zero;

        base.Behavior_OnHurt();
    }

    //==========================================================
    //                   BEHAVIOR
    //==========================================================

    public override void Reset_Behavior()
    {
        base.Reset_Behavior();
        _isChargeAttacking = false;
        _chargeFocus = false;
        // The running charge stops, so it sets no charge flag after the reset.
        if (_chargeRoutine != null) StopCoroutine(_chargeRoutine);
    }

    public override void Behavior_OnUpdate()
    {
        if (_baseCreep._isDead) return;

        switch (_currentCreepBehaviorState)
        {
            case CreepBehaviorState.engage:
                // While charging, the destination and the dash command are sent again every frame,
                // and the cooldown stays full until the charge stops.
                if (_isChargeAttacking)
                {
                    _baseCreep._pathFindCtrl._disablePathing = false;
                    _baseCreep._pathFindCtrl._target = _baseCreep._aggroedNetObj.transform;

                    CmdForceDash_ChargeAttack(_baseCreep._aggroedNetObj);
                    _currentChargeCooldown = _chargeCooldown;
                }
                // Off cooldown and not yet focused on a charge, the boar revs up for one.
                else if (_currentChargeCooldown <= 0 && !_chargeFocus)
                {
                    _chargeFocus = true;
                    _chargeRoutine = StartCoroutine(Mekboar_Charge());
                }
                break;
        }
    }

    public override void Behavior_OnFixedUpdate()
    {
        if (_baseCreep._isDead) return;

        // The cooldown counts down in physics time and may end slightly below zero.
        if (_currentChargeCooldown > 0)
        {
            _currentChargeCooldown = _currentChargeCooldown - Time.fixedDeltaTime;
        }
    }

    //==========================================================
    //                   CHARGE ATTACK BEHAVIOR
    //==========================================================

    /// <summary>
    /// Mekboar dash action.
    /// </summary>
    public IEnumerator Mekboar_Charge()
    {
        // The boar stops completely during the rev-up, then the charge flag starts the chase in
        // Behavior_OnUpdate.
        _baseCreep._creepRB.velocity = Vector3.zero;
        _baseCreep._pathFindCtrl._disablePathing = true;

        _baseCreep._creepAnim.SetTrigger("Charge_revUp");

        yield return new WaitForSeconds(_chargeRevUpTime);
        _chargeDustEffect.Play();

        _isChargeAttacking = true;

        // The charge lasts its rest buffer time; then the dash speed goes and the cooldown runs.
        yield return new WaitForSeconds(_chargeRestBufferTime);
        _isChargeAttacking = false;
        _chargeFocus = false;
        _baseCreep._pathFindCtrl.Refresh_Dash();
    }

    /// <summary>
    /// Drives the charge: the pathfinder follows the target with the dash speed (_distanceToDash)
    /// added on top of its own, until the charge flag is cleared.
    /// </summary>
    public void CmdForceDash_ChargeAttack(NetworkIdentity _target)
    {
        if (_target == null) return;
        _baseCreep._pathFindCtrl._target = _target.transform;
        _baseCreep._pathFindCtrl.VelocityDash_Forward(_distanceToDash);
    }

    public void Play_DustEffect()
    {
        _chargeDustEffect.Play();
    }
}
