using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Golem block creep. Sleeps until woken up. Aggressive until defeat.
/// </summary>
public class CreepBehavior_kingGolem : CreepBehavior
{
    [Header("King Golem Behavior")]
    [SerializeField] public KingGolemState _currentState;
    [SerializeField] public ParticleSystem _eyeGlowEffect;

    [Header("Sleep Condition")]
    [SerializeField] public Collider _wakeupCollider;
    [SerializeField] public Transform _triggerPlayerTransform;
    public bool _wakeUpColliderTriggered = false;

    [Header("Shockwave Attack")]
    [SerializeField] public Transform _shockwaveAimerPos;
    [SerializeField] public GameObject _shockwavePrefab;

    [Header("Eye Rail Attack")]
    [SerializeField] public Transform _focusedRailTarget;
    [SerializeField] public float _backForceBeforeRail;
    [SerializeField] public float _timeBeforeRail;
    [SerializeField] public float _timeBeforeRotationFreeze;
    [SerializeField] public float _timeBEforeRotationUnlock;

    [Header("Dash Clap Attack")]
    [SerializeField] public float _timeBeforeDash_highHealth;
    [SerializeField] public float _timeBeforeDash_lowHealth;
    [SerializeField] public float _dashForce;
    [SerializeField] public float _distanceToClapAttack;
    public float _currentDistanceToTarget = 0f;

    public bool _summonedMinions = false;
    public bool _minionSummonMsg = false;

    /// <summary>
    /// Creep States
    /// </summary>
    public enum KingGolemState : byte
    {
        ASLEEP = 0,
        WAKING_UP = 1,
        IDLE = 2,
        SHOCKWAVE = 3,
        RAIL = 4,
        DASHCLAP = 5,
        DEAD = 6
    }

    public void Start()
    {
        Init_KingGolemState(KingGolemState.ASLEEP);
    }

    public override void Update()
    {
        base.Update();

        switch (_currentState)
        {
            case KingGolemState.ASLEEP:
                break;
            case KingGolemState.WAKING_UP:
                break;
            case KingGolemState.IDLE:
                if(_aggroTarget != null) _currentDistanceToTarget = Vector3.Distance(_aggroTarget.transform.position, transform.position);
                break;
            case KingGolemState.SHOCKWAVE:
                break;
            case KingGolemState.RAIL:
                break;
            case KingGolemState.DASHCLAP:
                break;
            case KingGolemState.DEAD:
                break;
        }

    }

    //==========================================================
    //                  CHARACTER FUNCTIONS
    //==========================================================

    public override void Behavior_OnUpdate()
    {
        base.Behavior_OnUpdate();
    }

    public override void Behavior_OnFixedUpdate()
    {
        base.Behavior_OnFixedUpdate();
    }

    public override void Behavior_OnHurt()
    {
        base.Behavior_OnHurt();

        // The announcement is sent once per life; only Reset_Behavior clears the flag again.
        if (!_minionSummonMsg)
        {
            // The 40% mark is truncated to an int before comparing, so with 105 max HP it is 42
            // and the message fires at 42 HP or less.
            float minionHealth = (float)_myEntity._maxHP * 0.40f;

            if (_myEntity._currentHP <= (int)minionHealth)
            {
                _myEntity.GetComponent<VFXEntity>().CmdAnnounce("MINIONS SUMMONED", 3);

                _minionSummonMsg = true;
            }
        }
    }

    //==========================================================
    //                   BOSS BEHAVIOR
    //==========================================================

    public void Init_KingGolemState(KingGolemState _setstate)
    {
        // Each case sets up the entity for the state, and the state field is written after the
        // switch, so code run from here still sees the previous state.
        switch (_setstate)
        {
            case KingGolemState.ASLEEP:             
                _myEntity._canAttack = false;
                _myEntity._isBlockActive = true;
                _myEntity._hasHealthBar = false;               

                _myEntity.Init_EntityState(EntityState.DISABLED);

                _wakeupCollider.enabled = true;
                break;

            case KingGolemState.WAKING_UP:             
                Debug.Log(gameObject.name + " woke up.");

                _animator.SetTrigger("Wakeup");

                _wakeupCollider.enabled = false;
                SharingIsCaring_CombatText.DisplaySingular(ScriptableEffectMaterial.GetEffectMaterial(effectMatMaterial.SLEEP), Vector3.zero, 15f, 1f, gameObject);
                break;

            case KingGolemState.IDLE:
                _myEntity._canAttack = true;
                _myEntity._isBlockActive = true;
                _myEntity._hasHealthBar = true;

                _myEntity.Init_EntityState(EntityState.IDLE);

                // Only the server starts the boss music intro, so it runs once instead of once per
                // client.
                if (_myEntity.isServer) StartCoroutine(Init_BossMusicIntro());
                break;

            case KingGolemState.SHOCKWAVE:
                StartCoroutine(Init_Shockwave());
                break;

            case KingGolemState.RAIL:
                StartCoroutine(Init_Rail());
                break;

            case KingGolemState.DASHCLAP:
                StartCoroutine(Init_Dashclap());
                break;

            case KingGolemState.DEAD:
                _myEntity._canAttack = false;
                _myEntity._isBlockActive = false;
                _myEntity._hasHealthBar = false;
               
                _myEntity.Init_EntityState(EntityState.DISABLED);                
                break;
        }

        // Attack states start coroutines that later call back into IDLE, so this assignment
        // happens before that callback.
        _currentState = _setstate;
    }

    /// <summary>
    /// KingGolem Shockwave subroutine.
    /// </summary>
    public IEnumerator Init_Shockwave()
    {
        _animator.SetTrigger("Shockwave_Init");

        // The agent may close fully on the aimer during the windup; the stopping distance of 3 is
        // put back before returning to IDLE.
        Turn_TowardsSpecificTarget(_shockwaveAimerPos);
        _agent.stoppingDistance = 0f;
        yield return new WaitForSeconds(1f);

        //SPAWN SHOCKWAVES 
        if(_myEntity.isServer) Spawn_Shockwave();

        yield return new WaitForSeconds(2f);

        _agent.stoppingDistance = 3f;
        Init_KingGolemState(KingGolemState.IDLE);
        yield return null;
    }

    /// <summary>
    /// KingGolem eye rail attack subroutine.
    /// </summary>
    public IEnumerator Init_Rail()
    {
        _animator.SetTrigger("Rail_Init");

        //player push backward
        if (_myEntity.isServer) _myEntity.GetComponent<PlayerEntity>().TargetForceDash((_myEntity._myAggroTarget.GetComponent<PlayerEntity>()), _backForceBeforeRail);
        yield return new WaitForFixedUpdate();

        //shoot eye rail
        yield return null;

        //freeze rotation
        _eyeGlowEffect.Play();

        Turn_TowardsSpecificTarget(_focusedRailTarget);
        _agent.stoppingDistance = 0f;

        // Rotation keeps tracking the rail target for this long, then locks so the beam keeps its
        // last facing.
        yield return new WaitForSeconds(_timeBeforeRotationFreeze);
        _canRotate = false;

        //wait until eye rail attack pull finishes
        yield return new WaitForSeconds(_timeBeforeRail);

        // This pull hits the closest player to the golem, which need not be the player pushed back
        // earlier.
        if (_myEntity.isServer) _myEntity.GetComponent<PlayerEntity>().TargetForceDash((TargetingManager.ReturnClosestPlayer(transform.position)).GetComponent<PlayerEntity>(), 20f);
        yield return new WaitForFixedUpdate();

        // Rotation stays locked until this delay ends, and then the golem goes back to IDLE.
        yield return new WaitForSeconds(_timeBEforeRotationUnlock);
        _agent.stoppingDistance = 3f;

        _canRotate = true;

        Init_KingGolemState(KingGolemState.IDLE);
        yield return null;
    }

    /// <summary>
    /// KingGolem dash clap attack subroutine.
    /// </summary>
    public IEnumerator Init_Dashclap()
    {
        // Below or at half HP the faster windup and double animation speed are used; e.g. 200 max
        // HP switches at 100 HP.
        float currentHPRangeNeeded = (float)_myEntity._maxHP * 0.5f;

        if (_myEntity._currentHP > (int)currentHPRangeNeeded)
        {
            _animator.SetTrigger("Dashclap_Init");
            yield return new WaitForSeconds(_timeBeforeDash_highHealth);
        }
        else
        {
            _animator.SetTrigger("Dashclap_Init_Fast");
            _animator.SetFloat("Dashclap_Speed", 2f);

            yield return new WaitForSeconds(_timeBeforeDash_lowHealth);
        }

        // Zero angular speed keeps the dash straight at the target position taken when the dash
        // begins.
        _agent.angularSpeed = 0f;
        _agent.isStopped = false;
        _agent.SetDestination(_myAggroTarget.transform.position);

        // The loop ends when within clap range; a distance of exactly zero also ends it, as it is
        // the field's starting value.
        while ( (_currentDistanceToTarget >= _distanceToClapAttack) && (_currentDistanceToTarget != 0f))
        {
            _currentDistanceToTarget = Vector3.Distance(_agent.nextPosition, _myAggroTarget.transform.position);
            yield return null;
        }

        //dash animation - lower stoppingdistance so the clap hits

        _agent.SetDestination(_myAggroTarget.transform.position);
        yield return new WaitForFixedUpdate();

        //hit target with attack

        yield return new WaitForSeconds(0.25f);

        // Animation speed, turning and movement speed are put back to normal values after the
        // clap.
        _animator.SetFloat("Dashclap_Speed", 1f);
        _agent.angularSpeed = 120f;
        _agent.speed = 7f;
        yield return new WaitForFixedUpdate();

        // Setting the destination to the current position makes the agent stop moving before it
        // returns to IDLE.
        _agent.SetDestination(transform.position);

        Init_KingGolemState(KingGolemState.IDLE);
        yield return null;
    }

    /// <summary>
    /// Spawn Creepos at shockwave positions.
    /// </summary>
    public void Spawn_Shockwave()
    {
        // A dead golem never spawns a shockwave even if the windup coroutine is still running.
        if (_isDead) return;

        GetComponent<ServerParameters>().ServerCurrentSetState(KingGolemState.SHOCKWAVE);
    }

    /// <summary>
    /// Server action. Replicates the movementtype param around all clients.
    /// </summary>
    public void Handle_KingGolemServerParams()
    {
        // Runs when the replicated state changes, so each case acts on every peer that handles it.
        switch (GetComponent<ServerParameters>()._currentParam_kingGolemState)
        {
            case KingGolemState.ASLEEP:
                break;

            case KingGolemState.WAKING_UP:
                break;

            case KingGolemState.IDLE:
                break;

            case KingGolemState.SHOCKWAVE:
                ServerParameters.MakeServerIns(_shockwavePrefab, _shockwaveAimerPos.transform.position, _shockwaveAimerPos.transform.rotation, false, true, 5f);
                break;

            case KingGolemState.RAIL:
                break;

            case KingGolemState.DASHCLAP:
                break;

            case KingGolemState.DEAD:
                // Reaching DEAD marks the boss as defeated for the exit logic.
                ExitGame._bossDefeated = true;
                break;
        }
    }

    /// <summary>
    /// Reset the creep state.
    /// Debug gizmo button.
    /// </summary>
    public override void Reset_Behavior()
    {
        base.Reset_Behavior();

        _minionSummonMsg = false;
        Init_KingGolemState(KingGolemState.ASLEEP);
    }

    //==========================================================
    //                          TRIGGERS
    //==========================================================

    public void OnTriggerEnter(Collider other)
    {
        // Wake-up is driven only by the server.
        if (!_myEntity.isServer) return;

        switch (other.gameObject.tag)
        {
            case "Boss_triggerwakeup":
                StartCoroutine(Init_WakeUp());
                Debug.Log(gameObject.name + " woke up.");
                break;
        }
    }

    //==========================================================
    //                          COROUTINES
    //==========================================================

    public IEnumerator Init_WakeUp()
    {
        // The aggro target is whichever player owns the wake-up collider in its parents.
        PlayerEntity myTarget = _wakeupCollider.GetComponentInParent<PlayerEntity>();
        _myAggroTarget = myTarget;

        // Every parent of the wake-up collider is hidden except the triggering player's transform.
        foreach (Transform child in _wakeupCollider.GetComponentsInParent<Transform>())
        {
            if (child == _triggerPlayerTransform)
            {
                continue;
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        _animator.enabled = true;
        Turn_TowardsSpecificTarget(_triggerPlayerTransform);
        yield return new WaitForSeconds(1.5f);

        Init_KingGolemState(KingGolemState.WAKING_UP);
        yield return null;

        // The collider object is turned off one frame after WAKING_UP begins, so the trigger can't
        // fire again.
        _wakeupCollider.gameObject.SetActive(false);
    }
}
