/*
 * Fight logic for a standard creep built on CreepBehavior. While the creep is engaged with an
 * aggro target, Behavior_OnUpdate adds frame time to one attack timer. It starts either a melee
 * swing when the creep is near and stopped, or a chance-based distance attack when the target is
 * within radius. Both call Stop_Movement, which sets the timer to -2, resets the distance chance
 * and freezes rotation or movement for set times. A shot then goes through
 * CombatCreep_ShootProjectile or its NoYAxis variant. These wait twice 0.25 s, aim with a raycast
 * and fire an object from _projectiles, but only while _distanceHelperString still names the
 * chosen attack; otherwise the creep returns to idle. _initDistanceAttack blocks new attacks until
 * the shot resolves.
 */
using UnityEngine;
using Mirror;

public class CreepBehavior_StandardCreep : CreepBehavior
{
    [Header("Standard Creep")]
    [SerializeField] public float _attackRate;
    [SerializeField] public int _currentSwingState;
    [SerializeField] public bool _randomizeSwingState;

    [SerializeField] public bool _stopMovementWhileAttacking;
    [SerializeField] public bool _freezeRotationWhileAttacking;
    [SerializeField] public float _freezeRotationTimer;
    [SerializeField] public float _freezeMovementTimer;
    [SerializeField] public float _timeBeforeFreeze;
    [SerializeField] public bool _isPassiveCreep;
    /// <summary>
    /// Seconds since the last attack. Stop_Movement sets it to -2, so with _attackRate 1.5 the next
    /// swing needs 3.5 s; a resolved shot sets it to _attackRate, so a swing can follow at once.
    /// </summary>
    public float _currentAttackRateBuffer;

    [Header("Distance Attack")]
    [SerializeField] public bool _canDistanceAttack;
    [SerializeField] public float _distanceAttackRadius;
    [SerializeField] public float _distanceAttackRate;
    [SerializeField][Range(0, 1)] public float _chanceToDistanceAttack;
    [SerializeField] public float _distanceAttackTimeBeforeFreeze;
    public bool _initDistanceAttack;
    [Tooltip("Attack animation playing now, and the distance attack it must still be for the shot to go off.")]
    public string _distanceHelperString;
    public string _chosenDistanceAttackString;
    /// <summary>
    /// Chance used by the next distance roll; Stop_Movement and Reset_Behavior restore it, and a
    /// failed roll sets it to 0.
    /// </summary>
    public float _distanceAttackChanceBuffer;
    [Header("Projectiles")]
    [SerializeField] public Transform _projectileAimer;
    [SerializeField] public GameObject[] _projectiles;

    public override void Server_Behavior_OnSpawn()
    {

    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>One melee swing: its animation, the freeze while it plays, and the hitboxes live for a quarter second.</summary>
    public void StandardCreep_OnAttack()
    {
        // Set before the swing index changes, so it names the animation just started. A melee
        // swing also overwrites the chosen distance string, so a shot still waiting fails its
        // check and is cancelled.
        _distanceHelperString = "Attack_" + _currentSwingState;
        _baseCreep.Server_CrossFadeAnim("Attack_" + _currentSwingState, 0.1f, 0);
        // Integer Random.Range excludes 2, so randomized swings only pick Attack_0 or Attack_1.
        if (_randomizeSwingState) _currentSwingState = Random.Range(0, 2);
        Stop_Movement();

        foreach (CombatCollider _hitbox in _creepCombatColliders)
        {
            _hitbox._collider.enabled = true;
            // CombatCollider's disable timer closes these hitboxes 0.25 s later and clears their
            // hit pools.
            _hitbox._timeBeforeColliderDisable = 0.25f;
        }
    }

    /// <summary>
    /// A distance attack, if its chance comes up: the chosen attack's animation, whose clip's event
    /// (CombatCreep_ShootProjectile) looses the shot, and the freeze while it plays. A missed roll
    /// spends the chance until the next stop.
    /// </summary>
    public void StandardCreep_OnDistanceAttack()
    {
        // Example with _chanceToDistanceAttack 0.3: a roll of 0.2 attacks, while 0.5 fails and
        // zeroes the chance. From then on every roll fails, because Random.value is never below 0,
        // until the next Stop_Movement or Reset_Behavior.
        if (Random.value >= _distanceAttackChanceBuffer)
        {
            _distanceAttackChanceBuffer = 0;
            return;
        }

        _distanceHelperString = _chosenDistanceAttackString;
        _baseCreep.Server_CrossFadeAnim(_chosenDistanceAttackString, 0.1f, 0);
        Stop_Movement();
    }

    public void Stop_Movement()
    {
        _currentAttackRateBuffer = -2;
        _distanceAttackChanceBuffer = _chanceToDistanceAttack;
        Init_FreezeTransforms();
    }

    public void Init_FreezeTransforms()
    {
        if(_freezeRotationWhileAttacking)
        {
            // The creep's body snaps to this transform's rotation. When the tween ends, the creep
            // returns to Idle unless it is staggered or dead.
            _baseCreep._creepObject.transform.rotation = transform.rotation;
            LeanTween.rotateLocal(_baseCreep._creepObject.transform.gameObject, transform.forward, _freezeRotationTimer).setEaseLinear().setOnComplete(() => {
                if(_baseCreep._combatScript._currentState != CreepStates.Staggered && _baseCreep._combatScript._currentState != CreepStates.Dead)
                {
                    _baseCreep._combatScript._currentState = CreepStates.Idle;
                    _baseCreep._combatScript._currentCreepPosState = CreepPosStates.IdlePosition;
                }
            });
        }

        if(_stopMovementWhileAttacking)
        {
            // Movement stops through three settings: zero max velocity, the move break, and zero
            // body velocity. After _freezeMovementTimer they are restored from the path
            // controller's _velocity, unless the creep is staggered or dead.
            _baseCreep._pathFindCtrl._navigator._maxVelocity = 0;
            _baseCreep._pathFindCtrl._moveBreak = true;
            _baseCreep._creepRB.velocity = Vector3.zero;
            LeanTween.delayedCall(gameObject, _freezeMovementTimer, () => {
                if(_baseCreep._combatScript._currentState != CreepStates.Staggered && _baseCreep._combatScript._currentState != CreepStates.Dead)
                {
                    _baseCreep._pathFindCtrl._navigator._maxVelocity = _baseCreep._pathFindCtrl._velocity;
                    _baseCreep._pathFindCtrl._moveBreak = false;
                }
            });
        }
    }

    /// <summary>Cancels a shot's attack animation: the creep crossfades back to idle.</summary>
    public void Reset_AttackAnim()
    {
        _baseCreep.Server_CrossFadeAnim("Idle", 0.15f, 0);
    }

    public override void Behavior_OnHurt()
    {
        base.Behavior_OnHurt();
    }

    public override void Reset_Behavior()
    {
        base.Reset_Behavior();
        
        _currentAttackRateBuffer = 0;
        // The timer starts again from 0, and the distance chance goes back to its configured
        // value.
        _distanceAttackChanceBuffer = _chanceToDistanceAttack;
    }

    /// <summary>
    /// Engaged, the creep fights its aggro target (its combat target): it swings once an attack-rate
    /// period has passed while it stands near it, else, if it can, attacks from a distance once a
    /// distance-attack period has passed while the target is within its distance-attack radius.
    /// </summary>
    public override void Behavior_OnUpdate()
    {
        // Nothing happens unless the creep is engaging and has an aggro target. The target is
        // copied into the combat script every frame, and the shot code reads it there.
        if (_currentCreepBehaviorState != CreepBehaviorState.engage || _baseCreep._aggroedNetObj == null) return;
        _baseCreep._combatScript._combatTarget = _baseCreep._aggroedNetObj.gameObject;

        _currentAttackRateBuffer += Time.deltaTime;
        // Melee wins when both attacks are ready. The distance attack uses the same timer against
        // _distanceAttackRate and needs the target within _distanceAttackRadius.
        if (!_isPassiveCreep && !_initDistanceAttack && _currentAttackRateBuffer >= _attackRate && _baseCreep._pathFindCtrl._isStoppedAndNearTarget)
        {
            StandardCreep_OnAttack();
        }
        else if (!_isPassiveCreep && _canDistanceAttack && !_initDistanceAttack && _currentAttackRateBuffer >= _distanceAttackRate
            && Vector3.Distance(transform.position, _baseCreep._combatScript._combatTarget.transform.position) <= _distanceAttackRadius)
        {
            StandardCreep_OnDistanceAttack();
        }
    }

    public override void Behavior_OnFixedUpdate()
    {
    }

    /// <summary>
    /// _initDistanceAttack blocks new attacks while the shot resolves. Every way out of the two
    /// delays clears it and sets the timer to _attackRate, so a cancelled shot can be followed by a
    /// swing at once.
    /// </summary>
    public void CombatCreep_ShootProjectile(int _index)
    {
        _initDistanceAttack = true;
        
        LeanTween.delayedCall(0.25f, () => {
            if(_distanceHelperString == _chosenDistanceAttackString && _baseCreep._combatScript._combatTarget != null)
            {
                // The ray runs level from the weapon toward the target's x and z at the weapon's
                // height.
                Vector3 targetPositionHeight = new Vector3(_baseCreep._combatScript._combatTarget.transform.position.x, _baseCreep._combatScript._creepWeapon.transform.position.y, _baseCreep._combatScript._combatTarget.transform.position.z);
                Vector3 directionTowardsTarget = (targetPositionHeight - _baseCreep._combatScript._creepWeapon.transform.position).normalized;
                Ray rayDirection = new Ray(_baseCreep._combatScript._creepWeapon.transform.position, directionTowardsTarget);
                RaycastHit hit;
                // A ray with unlimited length that hits nothing cancels the shot and returns the
                // creep to idle.
                if (Physics.Raycast(rayDirection, out hit, Mathf.Infinity))
                {
                    _projectileAimer.position = hit.point;
                    // The aim point is the ray's hit point raised or lowered to the target's
                    // height.
                    _projectileAimer.position = new Vector3(_projectileAimer.position.x, _baseCreep._combatScript._combatTarget.transform.position.y, _projectileAimer.position.z);

                    LeanTween.delayedCall(0.25f, () => {
                        if(_distanceHelperString == _chosenDistanceAttackString && _baseCreep._combatScript._combatTarget != null)
                        {
                            if(_distanceHelperString == _chosenDistanceAttackString)
                            {
                                switch(_index)
                                {
                                    case 0:
                                        // Index 0 fires straight at the aim point with height kept
                                        // (_ignoreYAxis false).
                                        Init_CreepProjectile(_index, false);
                                    break;

                                    case 1:
                                        Transform _projectileHelpTransform = _projectiles[_index].transform;
                                        Quaternion _offsetRotation = _projectileAimer.localRotation;
                                        _offsetRotation = Quaternion.Euler(_projectileAimer.localRotation.x, _projectileAimer.localRotation.y + 10, _projectileAimer.localRotation.z);
                                        _projectileHelpTransform.localRotation = Quaternion.Lerp(_projectileHelpTransform.localRotation, _offsetRotation, 1.0f);
                                        _projectileHelpTransform.position = _baseCreep._combatScript._creepWeapon.transform.position;
                                        // Setting the right axis overrides the rotation just set,
                                        // so the projectile's local X ends up facing the aim point
                                        // turned 10 degrees in yaw.
                                        _projectileHelpTransform.right = Quaternion.Euler(0, 10, 0) * (_projectileAimer.position - _projectileHelpTransform.position);
                                        Init_CreepProjectile(_index, true);
                                    break;
                                }
                                // After firing, the timer sits at _attackRate, so a melee swing
                                // can start on the next frame if the creep is near and stopped.
                                _initDistanceAttack = false;
                                _currentAttackRateBuffer = _attackRate;
                            }
                            else
                            {
                                _initDistanceAttack = false;
                                _currentAttackRateBuffer = _attackRate;
                                Reset_AttackAnim();
                            }
                        }
                        else
                        {
                            _initDistanceAttack = false;
                            _currentAttackRateBuffer = _attackRate;
                            Reset_AttackAnim();
                        }
                    });
                }
                else
                {
                    _initDistanceAttack = false;
                    _currentAttackRateBuffer = _attackRate;
                    Reset_AttackAnim();
                }
            }
            else
            {
                _initDistanceAttack = false;
                _currentAttackRateBuffer = _attackRate;
                Reset_AttackAnim();
            }
        });
    }

    /// <summary>
    /// Same flow as CombatCreep_ShootProjectile, with two differences. The aim point stays at the
    /// weapon's height and every index fires with _ignoreYAxis true. Indices 1 and 2 are turned 25
    /// degrees to either side, so calls with indices 0, 1 and 2 give a three-way spread.
    /// </summary>
    public void CombatCreep_ShootProjectile_NoYAxis(int _index)
    {
        _initDistanceAttack = true;
        
        LeanTween.delayedCall(0.25f, () => {
            if(_distanceHelperString == _chosenDistanceAttackString && _baseCreep._combatScript._combatTarget != null)
            {
                Vector3 targetPositionHeight = new Vector3(_baseCreep._combatScript._combatTarget.transform.position.x, _baseCreep._combatScript._creepWeapon.transform.position.y, _baseCreep._combatScript._combatTarget.transform.position.z);
                Vector3 directionTowardsTarget = (targetPositionHeight - _baseCreep._combatScript._creepWeapon.transform.position).normalized;
                Ray rayDirection = new Ray(_baseCreep._combatScript._creepWeapon.transform.position, directionTowardsTarget);
                RaycastHit hit;
                if (Physics.Raycast(rayDirection, out hit, Mathf.Infinity))
                {
                    _projectileAimer.position = hit.point;
                    _projectileAimer.position = new Vector3(_projectileAimer.position.x, _baseCreep._combatScript._creepWeapon.transform.position.y, _projectileAimer.position.z);

                    LeanTween.delayedCall(0.25f, () => {
                        if(_distanceHelperString == _chosenDistanceAttackString && _baseCreep._combatScript._combatTarget != null)
                        {
                            if(_distanceHelperString == _chosenDistanceAttackString)
                            {
                                switch(_index)
                                {
                                    case 0:
                                        Init_CreepProjectile(_index, true);
                                    break;
                                    case 1:
                                        Transform _projectileHelpTransform = _projectiles[_index].transform;
                                        Quaternion _offsetRotation = _projectileAimer.localRotation;
                                        _offsetRotation = Quaternion.Euler(_projectileAimer.localRotation.x, _projectileAimer.localRotation.y + 25, _projectileAimer.localRotation.z);
                                        _projectileHelpTransform.localRotation = Quaternion.Lerp(_projectileHelpTransform.localRotation, _offsetRotation, 1.0f);
                                        _projectileHelpTransform.position = _baseCreep._combatScript._creepWeapon.transform.position;
                                        // As with index 1 in the other shot method, the right axis
                                        // set last decides the facing: the aim direction turned 25
                                        // degrees in yaw, and -25 for index 2 below.
                                        _projectileHelpTransform.right = Quaternion.Euler(0, 25, 0) * (_projectileAimer.position - _projectileHelpTransform.position);
                                        Init_CreepProjectile(_index, true);
                                    break;

                                    case 2:
                                        Transform _projectileHelpTransformTwo = _projectiles[_index].transform;
                                        Quaternion _offsetRotationTwo = _projectileAimer.localRotation;
                                        _offsetRotationTwo = Quaternion.Euler(_projectileAimer.localRotation.x, _projectileAimer.localRotation.y - 25, _projectileAimer.localRotation.z);
                                        _projectileHelpTransformTwo.localRotation = Quaternion.Lerp(_projectileHelpTransformTwo.localRotation, _offsetRotationTwo, 1.0f);
                                        _projectileHelpTransformTwo.position = _baseCreep._combatScript._creepWeapon.transform.position;
                                        _projectileHelpTransformTwo.right = Quaternion.Euler(0, -25, 0) * (_projectileAimer.position - _projectileHelpTransformTwo.position);
                                        Init_CreepProjectile(_index, true);
                                    break;
                                }
                                _initDistanceAttack = false;
                                _currentAttackRateBuffer = _attackRate;
                            }
                            else
                            {
                                _initDistanceAttack = false;
                                _currentAttackRateBuffer = _attackRate;
                                Reset_AttackAnim();
                            }
                        }
                        else
                        {
                            _initDistanceAttack = false;
                            _currentAttackRateBuffer = _attackRate;
                            Reset_AttackAnim();
                        }
                    });
                }
                else
                {
                    _initDistanceAttack = false;
                    _currentAttackRateBuffer = _attackRate;
                    Reset_AttackAnim();
                }
            }
            else
            {
                _initDistanceAttack = false;
                _currentAttackRateBuffer = _attackRate;
                Reset_AttackAnim();
            }
        });
    }

    /// <summary>
    /// Fires the _projectiles object at _index, which must lie inside the array. It starts from the
    /// creep's position, heads for the aim point with the weapon's rotation, and carries the
    /// target, the creep's level and this object; then its colliders and light are switched on.
    /// </summary>
    public void Init_CreepProjectile(int _index, bool _ignoreYAxis)
    {
        ProjectileObject _projObj = _projectiles[_index].GetComponent<ProjectileObject>();
        _projObj.Initialize_Projectile(null, transform.position, _projectileAimer.position, _baseCreep._combatScript._creepWeapon.transform.rotation, transform.position, _baseCreep._combatScript._combatTarget, _baseCreep._combatScript._statStruct._level, gameObject, _ignoreYAxis);

        _projObj.ActivateColliders();
        _projObj._activateLight = true;
    }
}
