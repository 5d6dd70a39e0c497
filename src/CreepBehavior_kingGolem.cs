/*
 * Runs a sleeping boss golem that wakes when a player's wake sensor enters its trigger and then
 * loops through attacks. Init_KingGolemState is the one place that switches state: it sets the
 * aggro, guard and targeting flags, starts the coroutine for an attack state, and each attack
 * coroutine ends by calling it again with IDLE. While IDLE, Update measures the distance to the
 * aggro target and Behavior_OnUpdate uses it to choose the next attack, so a new attack is only
 * chosen after the last one has gone back to IDLE. Shockwave spawning and arena completion go
 * through the ServerParameters state that Handle_KingGolemServerParams reads.
 */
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
    /// <summary>
    /// Lets the trigger start the wake-up only once per sleep; entering ASLEEP clears it again.
    /// </summary>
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

    [Header("Boss Music")]
    [SerializeField] public string _bossIntroSound = "BossIntro";
    [SerializeField] public string _bossLoopSound = "BossLoop";
    /// <summary>
    /// Seconds waited after the intro clip starts before the loop clip is played.
    /// </summary>
    [SerializeField] public float _bossIntroLength = 4f;

    [Header("Dash Clap Attack")]
    [SerializeField] public float _timeBeforeDash_highHealth;
    [SerializeField] public float _timeBeforeDash_lowHealth;
    [SerializeField] public float _dashForce;
    [SerializeField] public float _distanceToClapAttack;
    /// <summary>
    /// Refreshed each frame only while IDLE and inside the dash clap chase loop; in other states it
    /// keeps its last value.
    /// </summary>
    public float _currentDistanceToTarget = 0f;

    public bool _summonedMinions = false;
    /// <summary>
    /// One-shot flag for the 40% health message; Reset_Behavior clears it.
    /// </summary>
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
        // Every instance, server and client alike, begins asleep with the wake-up collider armed.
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
                // Measured only while idle, which is the only state in which Behavior_OnUpdate
                // compares it with _distanceToClapAttack.
                if(_baseCreep._aggroedNetObj != null) _currentDistanceToTarget = Vector3.Distance(_baseCreep._aggroedNetObj.transform.position, transform.position);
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

        // Idle with a target, the golem picks its next attack: a dash clap on a target beyond clap
        // range, else a shockwave or an eye rail.
        if (_currentState == KingGolemState.IDLE && _baseCreep._aggroedNetObj != null)
            Init_KingGolemState(_currentDistanceToTarget > _distanceToClapAttack ? KingGolemState.DASHCLAP : (Random.value < 0.5f ? KingGolemState.SHOCKWAVE : KingGolemState.RAIL));
    }

    public override void Behavior_OnFixedUpdate()
    {
        base.Behavior_OnFixedUpdate();
    }

    public override void Behavior_OnHurt()
    {
        base.Behavior_OnHurt();

        // A hit that takes its last health defeats it (to every peer, through its server parameters).
        if (_statusEntity._currentHealth <= 0)
        {
            // The DEAD state stops every coroutine locally; pushing DEAD through ServerParameters
            // reaches the DEAD case of Handle_KingGolemServerParams, which marks the arena
            // completed.
            Init_KingGolemState(KingGolemState.DEAD);
            GetComponent<ServerParameters>().ServerCurrentSetState(KingGolemState.DEAD);
        }

        if (!_minionSummonMsg)
        {
            // The threshold is 40% of max health, cut to an int: with max health 1001 it is 400.4,
            // so the message fires once current health is 400 or less.
            float minionHealth = (float)_baseCreep._statStruct._maxHealth * 0.40f;

            if (_statusEntity._currentHealth <= (int)minionHealth)
            {
                // Sends the notice as a target message to every ChatBehaviour in the scene.
                foreach (ChatBehaviour _cb in FindObjectsOfType<ChatBehaviour>()) _cb.Target_RecieveTriggerMessage("MINIONS SUMMONED");

                _minionSummonMsg = true;
            }
        }
    }

    //==========================================================
    //                   BOSS BEHAVIOR
    //==========================================================

    public void Init_KingGolemState(KingGolemState _setstate)
    {
        // The state is stored only after the switch, so an attack coroutine's code up to its first
        // yield runs while _currentState still reads IDLE; once this call returns, the stored
        // attack state keeps Behavior_OnUpdate from choosing another attack until the coroutine
        // sets IDLE.
        switch (_setstate)
        {
            case KingGolemState.ASLEEP:             
                _baseCreep._disableAggro = true;
                _statusEntity._isGuarding = true;
                _baseCreep._isTargetable = false;               

                _currentCreepBehaviorState = CreepBehaviorState.idle;

                // Re-arms the wake sensor trigger and its one-shot flag, so the golem can be woken
                // again after a reset.
                _wakeupCollider.enabled = true;
                _wakeUpColliderTriggered = false;
                break;

            case KingGolemState.WAKING_UP:             
                Debug.Log(gameObject.name + " woke up.");

                _baseCreep._creepAnim.SetTrigger("Wakeup");

                // With the wake collider off, no further trigger can start a second wake-up.
                _wakeupCollider.enabled = false;
                _baseCreep.Server_AggroIcon(0);
                break;

            case KingGolemState.IDLE:
                _baseCreep._disableAggro = false;
                _statusEntity._isGuarding = true;
                _baseCreep._isTargetable = true;

                _currentCreepBehaviorState = CreepBehaviorState.idle;

                // The music coroutine only runs on the server instance.
                if (_baseCreep.isServer) StartCoroutine(Init_BossMusicIntro());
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
                _baseCreep._disableAggro = true;
                _statusEntity._isGuarding = false;
                _baseCreep._isTargetable = false;
               
                _currentCreepBehaviorState = CreepBehaviorState.idle;                
                // An attack under way ends with it.
                StopAllCoroutines();
                break;
        }

        _currentState = _setstate;
    }

    /// <summary>
    /// KingGolem Shockwave subroutine.
    /// </summary>
    public IEnumerator Init_Shockwave()
    {
        // Shockwave timeline: face the aimer and drop the stop distance to 0, after 1 s spawn the
        // wave (server only), after 2 s more restore the stop distance of 3 and go back to IDLE,
        // about 3 s in all.
        _baseCreep._creepAnim.SetTrigger("Shockwave_Init");

        Turn_TowardsSpecificTarget(_shockwaveAimerPos);
        _baseCreep._pathFindCtrl._navigator._stopDistance = 0f;
        yield return new WaitForSeconds(1f);

        //SPAWN SHOCKWAVES 
        if(_baseCreep.isServer) Spawn_Shockwave();

        yield return new WaitForSeconds(2f);

        _baseCreep._pathFindCtrl._navigator._stopDistance = 3f;
        Init_KingGolemState(KingGolemState.IDLE);
        yield return null;
    }

    /// <summary>
    /// KingGolem eye rail attack subroutine.
    /// </summary>
    public IEnumerator Init_Rail()
    {
        // Rail timeline: the server throws the aggro target back with _backForceBeforeRail, the
        // eyes glow and the golem faces _focusedRailTarget, after _timeBeforeRotationFreeze it
        // stops turning, after _timeBeforeRail the nearest living player is thrown, and after
        // _timeBEforeRotationUnlock turning and the stop distance of 3 come back before IDLE.
        _baseCreep._creepAnim.SetTrigger("Rail_Init");

        //player push backward
        if (_baseCreep.isServer) TargetForceDash((_baseCreep._aggroedNetObj.GetComponent<Player>()), _backForceBeforeRail);
        yield return new WaitForFixedUpdate();

        //shoot eye rail
        yield return null;

        //freeze rotation
        _eyeGlowEffect.Play();

        Turn_TowardsSpecificTarget(_focusedRailTarget);
        _baseCreep._pathFindCtrl._navigator._stopDistance = 0f;

        yield return new WaitForSeconds(_timeBeforeRotationFreeze);
        // From here the pathfinder no longer turns the golem toward its target, so the aim set
        // above holds through the rail.
        _baseCreep._pathFindCtrl._dontLookAtTarget = true;

        //wait until eye rail attack pull finishes
        yield return new WaitForSeconds(_timeBeforeRail);

        // A fixed force of 20, aimed at the nearest living player, who need not be the aggro
        // target.
        if (_baseCreep.isServer) TargetForceDash((ReturnClosestPlayer(transform.position)).GetComponent<Player>(), 20f);
        yield return new WaitForFixedUpdate();

        yield return new WaitForSeconds(_timeBEforeRotationUnlock);
        _baseCreep._pathFindCtrl._navigator._stopDistance = 3f;

        _baseCreep._pathFindCtrl._dontLookAtTarget = false;

        Init_KingGolemState(KingGolemState.IDLE);
        yield return null;
    }

    /// <summary>
    /// KingGolem dash clap attack subroutine.
    /// </summary>
    public IEnumerator Init_Dashclap()
    {
        // Half of max health, cut to an int: with max health 1000 the threshold is 500, so 600
        // health gets the normal wind-up and 500 or less gets the fast one.
        float currentHPRangeNeeded = (float)_baseCreep._statStruct._maxHealth * 0.5f;

        if (_statusEntity._currentHealth > (int)currentHPRangeNeeded)
        {
            _baseCreep._creepAnim.SetTrigger("Dashclap_Init");
            yield return new WaitForSeconds(_timeBeforeDash_highHealth);
        }
        else
        {
            _baseCreep._creepAnim.SetTrigger("Dashclap_Init_Fast");
            // The fast wind-up plays at double animator speed; the speed goes back to 1 after the
            // clap.
            _baseCreep._creepAnim.SetFloat("Dashclap_Speed", 2f);

            yield return new WaitForSeconds(_timeBeforeDash_lowHealth);
        }

        // An orientation speed of 0 keeps the golem from turning during the charge; it is set back
        // to 120 after the clap.
        _baseCreep._pathFindCtrl._navigator._orientationSpeed = 0f;
        _baseCreep._pathFindCtrl._moveBreak = false;
        _baseCreep._pathFindCtrl._navigator.SetDestination(_baseCreep._aggroedNetObj.transform.position);

        // Chases until the target is within _distanceToClapAttack, measuring the distance again
        // every frame; a distance of exactly 0 also ends the loop.
        while ( (_currentDistanceToTarget >= _distanceToClapAttack) && (_currentDistanceToTarget != 0f))
        {
            _currentDistanceToTarget = Vector3.Distance(transform.position, _baseCreep._aggroedNetObj.transform.position);
            yield return null;
        }

        //dash animation - lower stoppingdistance so the clap hits

        _baseCreep._pathFindCtrl._navigator.SetDestination(_baseCreep._aggroedNetObj.transform.position);
        yield return new WaitForFixedUpdate();

        //hit target with attack

        yield return new WaitForSeconds(0.25f);

        _baseCreep._creepAnim.SetFloat("Dashclap_Speed", 1f);
        _baseCreep._pathFindCtrl._navigator._orientationSpeed = 120f;
        // The max velocity is set to 7 here, whatever it was before the dash.
        _baseCreep._pathFindCtrl._navigator._maxVelocity = 7f;
        yield return new WaitForFixedUpdate();

        // Setting the destination to its own position halts the navigator before the golem goes
        // idle.
        _baseCreep._pathFindCtrl._navigator.SetDestination(transform.position);

        Init_KingGolemState(KingGolemState.IDLE);
        yield return null;
    }

    /// <summary>
    /// Spawn Creepos at shockwave positions.
    /// </summary>
    public void Spawn_Shockwave()
    {
        // A dead golem spawns no shockwave.
        if (_baseCreep._isDead) return;

        // The prefab itself is spawned by the SHOCKWAVE case of Handle_KingGolemServerParams,
        // which reads this parameter.
        GetComponent<ServerParameters>().ServerCurrentSetState(KingGolemState.SHOCKWAVE);
    }

    /// <summary>
    /// Server action. Replicates the movementtype param around all clients.
    /// </summary>
    public void Handle_KingGolemServerParams()
    {
        // Only SHOCKWAVE and DEAD have effects here; the other states do nothing in this method.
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
                // Marks the spawner's arena completed, if the spawner has one.
                if (_baseCreep._parentCreepSpawner._creepArena) _baseCreep._parentCreepSpawner._creepArena._arenaCompleted = true;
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
        // Going back to ASLEEP turns off aggro and targeting and re-arms the wake sensor.
        Init_KingGolemState(KingGolemState.ASLEEP);
    }

    //==========================================================
    //                          TRIGGERS
    //==========================================================

    public void OnTriggerEnter(Collider other)
    {
        // Only the server instance reacts to the wake sensor.
        if (!_baseCreep.isServer) return;

        switch (other.gameObject.tag)
        {
            case "Boss_triggerwakeup":
                // The tagged collider is the player's boss wake sensor; the golem wakes once.
                if (_wakeUpColliderTriggered) break;
                _wakeUpColliderTriggered = true;
                // The player is found on a parent of the sensor's collider.
                _triggerPlayerTransform = other.GetComponentInParent<Player>().transform;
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
        // The aggro target is the player whose sensor met the wake-up collider.
        Player myTarget = _triggerPlayerTransform.GetComponent<Player>();
        // Its threat on the golem makes it the target (tagged, as a hit does).
        _baseCreep.Server_AddThreat(myTarget.netIdentity, 1);
        _baseCreep.Server_HandleAggroParams();

        // The wake-up collider's object and its parents below the golem (its sleeping set) are hidden.
        foreach (Transform child in _wakeupCollider.GetComponentsInParent<Transform>())
        {
            // GetComponentsInParent lists the collider's own object first and then its ancestors,
            // so the loop disables that chain up to but not including the golem; the golem and
            // anything above it stay active.
            if (child == transform)
            {
                break;
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        _baseCreep._creepAnim.enabled = true;
        Turn_TowardsSpecificTarget(_triggerPlayerTransform);
        // Wake timeline: face the player and wait 1.5 s, play the wake-up animation, hide the
        // collider's object a frame later, then after 2 s more go IDLE, about 3.5 s in all.
        yield return new WaitForSeconds(1.5f);

        Init_KingGolemState(KingGolemState.WAKING_UP);
        yield return null;

        _wakeupCollider.gameObject.SetActive(false);

        // Once up, it stands idle and fights.
        yield return new WaitForSeconds(2f);
        Init_KingGolemState(KingGolemState.IDLE);
    }

    //==========================================================
    //                          HELPERS
    //==========================================================

    /// <summary>Turns the golem (flat, around Y) to face a point and makes it the pathfinder's target.</summary>
    public void Turn_TowardsSpecificTarget(Transform _target)
    {
        if (_target == null) return;
        Vector3 _dir = Vector3.Scale(_target.position - transform.position, RaycastPathFinder.XZ);
        // A zero flat direction (target straight above the golem or on its spot) leaves the
        // rotation as it is, since LookRotation needs a nonzero vector.
        if (_dir != Vector3.zero) transform.rotation = Quaternion.LookRotation(_dir);
        _baseCreep._pathFindCtrl._target = _target;
    }

    /// <summary>The living player nearest a point (null when there is none).</summary>
    public Player ReturnClosestPlayer(Vector3 _position)
    {
        Player _closest = null;
        float _closestDist = float.MaxValue;
        foreach (Player _p in FindObjectsOfType<Player>())
        {
            // Players marked dead are skipped; a player without a status entity still counts.
            if (_p._statusEntity != null && _p._statusEntity._syncIsDead) continue;
            float _dist = Vector3.Distance(_position, _p.transform.position);
            if (_dist < _closestDist) { _closest = _p; _closestDist = _dist; }
        }
        return _closest;
    }

    /// <summary>Throws a player away from the golem with the given force (a jump along that direction).</summary>
    public void TargetForceDash(Player _target, float _force)
    {
        if (_target == null || _target._pMove == null) return;
        Vector3 _dir = Vector3.Scale(_target.transform.position - transform.position, RaycastPathFinder.XZ);
        if (_dir != Vector3.zero) _target.transform.forward = _dir.normalized;
        // The arguments scale with the force: a force of 20 gives Init_Jump(5, 20, 1).
        _target._pMove.Init_Jump(_force * 0.25f, _force, 1f);
    }

    /// <summary>Plays the boss music intro, then its loop.</summary>
    public IEnumerator Init_BossMusicIntro()
    {
        // Without an AudioManager the coroutine ends at once and no music plays.
        if (AudioManager.instance == null) yield break;
        AudioManager.instance.Play(_bossIntroSound);
        yield return new WaitForSeconds(_bossIntroLength);
        // The loop clip is skipped if the golem died during the intro.
        if (!_baseCreep._isDead) AudioManager.instance.Play(_bossLoopSound);
    }
}
