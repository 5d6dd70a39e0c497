using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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
        _rb.velocity = Vector3.zero;

        base.Behavior_OnHurt();
    }

    //==========================================================
    //                   BEHAVIOR
    //==========================================================

    public override void Reset_Behavior()
    {
        base.Reset_Behavior();
        _isChargeAttacking = false;
        // StopCoroutine is called with a new enumerator from Mekboar_Charge here.
        StopCoroutine(Mekboar_Charge());
    }

    public override void Behavior_OnUpdate()
    {
        if (_isDead) return;

        switch (_myEntity._entityState)
        {
            case EntityState.ATTACK:
                // While charging, the destination and the dash command are sent again every frame,
                // and the cooldown stays full until the charge stops.
                if (_isChargeAttacking)
                {
                    _agent.isStopped = false;
                    _agent.SetDestination(_myAggroTarget.transform.position);

                    CmdForceDash_ChargeAttack(_myAggroTarget);
                    _currentChargeCooldown = _chargeCooldown;
                }
                break;
        }
    }

    public override void Behavior_OnFixedUpdate()
    {
        if (_isDead) return;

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
        _agent.velocity = Vector3.zero;
        _agent.isStopped = true;

        _animator.SetTrigger("Charge_revUp");

        yield return new WaitForSeconds(_chargeRevUpTime);
        _chargeDustEffect.Play();

        _isChargeAttacking = true;
    }

    public void Play_DustEffect()
    {
        _chargeDustEffect.Play();
    }
}
