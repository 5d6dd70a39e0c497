/*
 * Flies a pooled projectile from firing until it stops or goes back to the pool.
 * Initialize_Projectile places and aims the projectile and then runs the same setup that OnEnable
 * runs. That setup caches the visual's particle systems and child transforms, resets the lifetime
 * and stop flags, rewires the damage colliders under the visual, and hands over to Init_Movement,
 * which starts the effects and sets _initMovement. Update counts the lifetime down and steers the
 * boomerang return, while FixedUpdate moves the body each physics step until the stop flags hold
 * it. Trigger contacts arm the damage colliders and may stop the projectile or start delayed
 * spawns. Init_StopProjectile hides and destroys visual parts, plays the stop effects and may
 * destroy the object, and ReturnObjectToPool deactivates it after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using static UnityEngine.ParticleSystem;
using UnityEngine.SceneManagement;
using MilkShake;

[RequireComponent(typeof(Rigidbody))]
public class ProjectileObject : MonoBehaviour
{
    /// <summary>Attack the projectile carries from its shooter (stat) and of its own (base).</summary>
    [System.Serializable]
    public struct ProjectileObjectData
    {
        public int _projObjAttackStat;
        public int _projObjBaseAttack;
    }

    /// <summary>Shape the projectile was made with: a single body or an area of effect.</summary>
    [System.Serializable]
    public struct ProjectileStructSeed
    {
        public enum ProjForm { Single, AoE }
        public ProjForm ProjectileElement_form;
    }

    /// <summary>
    /// Set in Awake; FixedUpdate and the stop paths check it for null, and Init_StopProjectile
    /// picks its destroy delay from its isKinematic flag.
    /// </summary>
    public Rigidbody _rb;
    public ProjectileObjectData _projObjData;
    public ProjectileStructSeed _structSeed;

    /// <summary>
    /// On every enable each entry is bound to this projectile and moved under _projectileVisual;
    /// hit boxes are switched on with their hit buffers cleared, hurt boxes switched off.
    /// </summary>
    public CombatCollider[] _dmgColliders;

    [Header("Spawn Conditions")]
    public DelaySpawn[] _delaySpawns;

    [SerializeField]
    public bool _delaySpawnsOnAwake, _delaySpawnsOnStop, _delaySpawnsOnGroundCollide, _endSpawnsOnStop;

    /// <summary>
    /// Latched once contact or the end-of-flight stop has started the delayed spawns, so those
    /// paths start them once.
    /// </summary>
    public bool _delaySpawnsCallback;

    [Header("Projectile Transform")]
    public Transform _parentTransform;
    public Transform _targetTransform;
    /// <summary>
    /// Added to the parent's position in Assign_ParentParameters; Init_Movement can overwrite it
    /// with the parent-minus-target vector when reflecting without a rigidbody.
    /// </summary>
    public Vector3 _offsetPosition;
    public float _forwardPosMod;

    public bool _applyPositionToParent, _applyRotationToParent, _ignoreYAxisRotation, _canReflect;

    [Header("Projectile Speed"), SerializeField]
    public float _projectileForwardSpeed;

    [SerializeField]
    public float _forwardSpeedModifyOnCollide;

    [SerializeField]
    public float _timeBeforeMovement;

    [SerializeField]
    public bool _stackSpeedModify;

    [SerializeField]
    public bool _alwaysKinematic;

    public float _currentProjectileForwardSpeed;

    /// <summary>
    /// _speedModfied blocks collider arming in OnTriggerEnter once it is set; _initMovement gates
    /// all movement in FixedUpdate, set by Init_Movement and cleared by ReturnObjectToPool.
    /// </summary>
    public bool _speedModfied, _isStopped, _initMovement;

    [Header("Projectile Gravity"), SerializeField]
    public float _gravity;

    [SerializeField]
    public float _projectileUpwardsForce;

    [Header("Projectile Bounce"), SerializeField]
    public float _bounceVelocity;

    [Header("Projectile Lifetime"), SerializeField]
    public float _projectileLifetime;

    [SerializeField]
    public float _lifeTimeModifyOnCollide;

    [SerializeField]
    public float _returnToObjectPoolTime;

    /// <summary>
    /// Copied into _currentTargetTransformBuffer on enable and copied back on each hit, so hits
    /// restore it to its enable-time value.
    /// </summary>
    [SerializeField]
    public float _targetTransformTime;

    [SerializeField]
    public bool _stackLifeTimeModify;

    [SerializeField]
    public bool _destroyOnStop;
    /// <summary>
    /// _currentLifetimeValue counts down each frame and stops the projectile once it reaches zero.
    /// </summary>
    public float _currentLifetimeValue, _currentTargetTransformBuffer;
    public bool _lifeTimeModified;

    [Header("Raycast Directory"), SerializeField]
    public bool _useRaycastPrediction;

    [SerializeField]
    public float _raycastLength;

    [SerializeField]
    public Vector3 _rayHitPoint;


    [Header("Boomerang Effect")]
    [SerializeField]
    public bool _returnToParent;

    /// <summary>
    /// Boomerang: once _returnToParentTimer runs out, the projectile moves toward _targetTransform
    /// at _returnSpeed units per second and goes back to the pool within _returnDistDetection.
    /// </summary>
    [SerializeField]
    public float _timeBeforeReturnToParent, _returnSpeed, _returnDistDetection;

    [Header("Projectile Collision Callback")]
    [SerializeField]
    public bool _stopOnGroundCollide;

    [SerializeField]
    public bool _stopOnEntityCollide;

    [SerializeField]
    public bool _disableDamageColliderOnStop;

    [SerializeField]
    public bool _stopIfOnSeperateScene;

    [SerializeField]
    public bool _stopVelocityOnEntityCollide;

    [Header("Projectile Visual"), SerializeField]
    public GameObject _projectileVisual;

    //Caching all child projectile objects.
    public Transform[] _cachedVisualObjects;

    [Space]
    [SerializeField]
    public MeshFilter _meshFilter;

    [SerializeField]
    public MeshRenderer _meshRenderer;

    [SerializeField]
    public bool _useWeaponMesh;

    [Space]
    [SerializeField]
    public Animator _projectileAnim;

    [SerializeField]
    public ParticleSystem _projectileOnStopEffect;

    [SerializeField]
    public bool _collisionAnimation;

    [Space]
    [SerializeField]
    public GameObject[] _visualsToHideOnStopped;

    /// <summary>
    /// Refilled on every enable and stopped in Init_StopProjectile.
    /// </summary>
    public ParticleSystem[] _particleCache;

    [Header("Camera Shake"), SerializeField]
    public float _distanceToShakeCamera;

    [SerializeField]
    public ShakePreset _shakePreset;

    [Header("Projectile Audio"), SerializeField]
    public AudioSource _aSrcOnStop;

    [SerializeField]
    public AudioSource _aSrcOnGroundCollide;

    [SerializeField]
    public AudioSource _aSrcOnEntityCollide;

    /// <summary>
    /// Played when a damage collider with _triggerAudioEffect is armed on contact.
    /// </summary>
    public AudioSource[] _aSrcCache;


    /// <summary>
    /// Counts down in Handle_ProjectileLifetime and is reset on each hit; while it is zero or
    /// below, the return movement runs.
    /// </summary>
    public float _returnToParentTimer;

    [Header("Projectile Owner")]
    public GameObject _creatorObject;
    public Player _creatorPlayer;
    public int _creatorLevel;

    /// <summary>Turns the lights of the projectile's visual on or off.</summary>
    public bool _activateLight
    {
        // True if any light in the children, inactive ones included, is enabled; the setter
        // switches them all together.
        get { foreach (Light _light in GetComponentsInChildren<Light>(true)) if (_light.enabled) return true; return false; }
        set { foreach (Light _light in GetComponentsInChildren<Light>(true)) _light.enabled = value; }
    }

    /// <summary>
    /// Fires a (pooled) projectile for its creator: placed at the spawn point, aimed from the origin
    /// at the aim point (flat when the Y axis is ignored), homing on the target if any, then
    /// (re)started as on enable.
    /// </summary>
    public void Initialize_Projectile(Player _player, Vector3 _spawnPos, Vector3 _aimPos, Quaternion _rotation, Vector3 _originPos, GameObject _target, int _level, GameObject _creator, bool _ignoreYAxis)
    {
        _creatorPlayer = _player;
        _creatorObject = _creator;
        _creatorLevel = _level;
        _targetTransform = _target != null ? _target.transform : null;
        _ignoreYAxisRotation = _ignoreYAxis;
        transform.position = _spawnPos;
        // The aim runs from the origin, not from the spawn point: origin (0,0,0) and aim (3,2,4)
        // with Y ignored give (3,0,4), a level heading.
        Vector3 _dir = _aimPos - _originPos;
        if (_ignoreYAxis) _dir.y = 0;
        // A zero direction (aim equal to origin, or straight up or down with Y ignored) cannot
        // feed LookRotation, so the caller's rotation is used instead.
        transform.rotation = _dir != Vector3.zero ? Quaternion.LookRotation(_dir) : _rotation;
        // An object that is already active gets no OnEnable call, so the setup runs directly;
        // otherwise activation triggers OnEnable, which runs it.
        if (gameObject.activeSelf) Init_OnEnableFunction();
        else gameObject.SetActive(true);
    }

    /// <summary>Turns the hit boxes of the damage colliders on.</summary>
    public void ActivateColliders()
    {
        // Only hit boxes that carry a Collider are switched on; hurt boxes are left as they are.
        foreach (CombatCollider _dmgCollider in _dmgColliders)
            if (_dmgCollider != null && _dmgCollider._dmgColliderType == DmgColliderType.HitBox && _dmgCollider.TryGetComponent(out Collider _col)) _col.enabled = true;
    }

    /// <summary>
    /// In the editor, fills the mesh references from components on this object only when they are
    /// empty, so assigned references are kept.
    /// </summary>
    public void OnValidate()
    {
        if (TryGetComponent<MeshFilter>(out MeshFilter _meshFilterComponent))
        {
            if (_meshFilter == null)
            {
                _meshFilter = _meshFilterComponent;
            }

        }

        if (TryGetComponent<MeshRenderer>(out MeshRenderer _renderComponent))
        {
            if (_meshRenderer == null)
            {
                _meshRenderer = _renderComponent;

            }

        }
    }


    /// <summary>
    /// Awake runs before the first OnEnable, so _rb is ready before the first setup.
    /// </summary>
    public virtual void Awake()
    {
        _rb = GetComponent<Rigidbody>();
    }

    public virtual void OnEnable()
    {
        Init_OnEnableFunction();
    }

    public void Init_OnEnableFunction()
    {
        ParticleSystem[] _particleEffects = _projectileVisual.GetComponentsInChildren<ParticleSystem>(true);

        if (_particleEffects != null)
        {
            // Recached on every enable because Init_StopProjectile destroys visual children, so
            // the set can change between flights.
            _particleCache = _particleEffects;
        }

        Transform[] _visualChildren = _projectileVisual.GetComponentsInChildren<Transform>(true);

        if (_visualChildren != null)
        {
            _cachedVisualObjects = _visualChildren;
        }

        // Resets the per-flight state so a pooled projectile starts each flight with full lifetime
        // and is not stopped.
        _currentTargetTransformBuffer = _targetTransformTime;
        _isStopped = false;
        _lifeTimeModified = false;
        _currentLifetimeValue = _projectileLifetime;
        _projectileVisual.SetActive(true);

        foreach (var _dmgCollider in _dmgColliders)
        {
            if (_dmgCollider != null)
            {
                _dmgCollider._projectileObject = this;
                // Under the visual these colliders survive Init_StopProjectile, which skips
                // objects carrying a CombatCollider when it destroys visual parts.
                _dmgCollider.transform.SetParent(_projectileVisual.transform);

                if (_dmgCollider._dmgColliderType == DmgColliderType.HitBox)
                {
                    _dmgCollider.gameObject.GetComponent<Collider>().enabled = true;
                    // A new flight: the targets the last one hit may be hit again.
                    _dmgCollider._damageBufferPool.Clear();
                }

                if (_dmgCollider._dmgColliderType == DmgColliderType.HurtBox)
                {
                    _dmgCollider.gameObject.GetComponent<Collider>().enabled = false;
                }

            }
        }

        // With a weapon mesh, the parent's MeshFilter and MeshRenderer replace this object's own,
        // which are destroyed at the end of the frame.
        if (_useWeaponMesh)
        {
            if (_parentTransform != null)
            {
                Transform _preCacheTransform = _meshFilter.transform.parent;
                _meshFilter.transform.parent = null;

                if (_parentTransform.TryGetComponent(out MeshFilter _parentMeshFilter))
                {
                    Destroy(_meshFilter);
                    _meshFilter = _parentMeshFilter;
                }

                if (_parentTransform.TryGetComponent(out MeshRenderer _parentMeshRenderer))
                {
                    Destroy(_meshRenderer);
                    _meshRenderer = _parentMeshRenderer;

                }


                _meshFilter.transform.parent = _preCacheTransform;

            }

            // This path returns before Init_Movement, so FixedUpdate does not move the projectile
            // until Init_Movement is called from elsewhere.
            return;
        }

        Init_Movement();
    }

    /// <summary>
    /// Applied in order: position, then rotation, then the parent's yaw, then reflection; each
    /// later step overrides the rotation set by the ones before it.
    /// </summary>
    public void Assign_ParentParameters()
    {
        if (_applyPositionToParent == true)
        {
            Debug.Log($"Applying spawn position to parent at position {_parentTransform.position}");

            if (_offsetPosition != null && _parentTransform != null)
            {
                transform.position = _parentTransform.position + _offsetPosition;
                // The forward push uses the rotation the projectile has before the rotation steps
                // below run.
                transform.position += transform.forward * _forwardPosMod;

            }
        }

        if (_applyRotationToParent == true)
        {
            Debug.Log($"Applying spawn rotation to parent at rotation {_parentTransform.rotation}");

            if (_parentTransform != null)
            {
                transform.rotation = _parentTransform.localRotation;
            }
        }

        if (_ignoreYAxisRotation == true)
        {
            if (_parentTransform != null)
            {
                // Keeps the projectile's own pitch and roll and takes only the parent's yaw; for
                // example, (10, 0, 0) with a parent yaw of 90 becomes (10, 90, 0).
                transform.rotation = Quaternion.Euler(transform.eulerAngles.x, _parentTransform.eulerAngles.y, transform.eulerAngles.z);
            }
        }

        if (_canReflect == true)
        {
            if (_parentTransform != null && _targetTransform != null)
            {
                // Points along the line from the target to the parent.
                var _dir = _parentTransform.transform.position - _targetTransform.transform.position;
                transform.rotation = Quaternion.LookRotation(_dir);
            }
        }

    }

    public void Begin_AudioEffect()
    {
        foreach (var _audioSource in _aSrcCache)
        {
            if (_audioSource != null)
            {
                _audioSource.transform.SetParent(null);
                // After detaching, localPosition is the world position, so each source moves to
                // the parent's local position values.
                _audioSource.transform.localPosition = _parentTransform.localPosition;

            }
        }
    }

    public void Begin_ShakeEffect()
    {
        if (_shakePreset == null)
        {
            return;
        }

        // Example: with a threshold of 10 and the parent 8 units away, every shaker plays the
        // preset; at 12 units nothing plays.
        if (_distanceToShakeCamera >= 0 && _parentTransform != null)
        {
            float _distance = Vector3.Distance(_parentTransform.position, transform.position);

            if (_distance < _distanceToShakeCamera)
            {
                //Apply shake preset.
                Shaker.ShakeAll(_shakePreset);
            }

        }
    }

    public void Init_DelaySpawns()
    {
        foreach (var _spawn in _delaySpawns)
        {
            if (_spawn != null)
            {
                // Each entry's _spawnIndex indexes _delaySpawns again, so an index can point at
                // another entry than the one it came from.
                StartCoroutine(SpawnDelay_Object(_spawn._spawnIndex));
            }
        }
    }

    /// <summary>
    /// Unity ends coroutines when their object is disabled or destroyed, so a spawn whose delay has
    /// not run out is dropped if the projectile is pooled or destroyed first.
    /// </summary>
    public IEnumerator SpawnDelay_Object(int _index)
    {
        yield return new WaitForSeconds(_delaySpawns[_index]._spawnDelay);

        if (_delaySpawns[_index]._objectToSpawn != null)
        {
            // The clone takes the position and rotation of the entry's parent transform at the
            // moment the delay ends, not at the moment the spawn was started.
            Instantiate(_delaySpawns[_index]._objectToSpawn, _delaySpawns[_index]._parentTransform.position, _delaySpawns[_index]._parentTransform.rotation);
        }
    }

    public virtual void Update()
    {
        Handle_ProjectileLifetime();
        Handle_ProjectileHostDisplay();
    }
    public void Handle_ProjectileLifetime()
    {
        if (_destroyOnStop == true)
        {
            // While the projectile is set to be destroyed on stop and its animator is disabled,
            // the mesh is cleared every frame.
            if (_projectileAnim != null && _projectileAnim.enabled == false)
            {
                if (_meshFilter != null)
                {
                    _meshFilter.mesh = null;
                }
            }
        }

        // The countdown stops at zero or below and _isStopped makes the stop run once; lifetime 3
        // at 0.02 s frames stops after about 150 frames.
        if (_currentLifetimeValue <= 0)
        {
            if (_isStopped == false)
            {
                Init_StopProjectile();
            }
        }
        else
        {
            _currentLifetimeValue -= Time.deltaTime;
        }

        //This is for the slow returning boomerang projectile!
        if (_returnToParent == true)
        {

            if (_returnToParentTimer <= 0)
            {
                if (_targetTransform != null)
                {
                    transform.position = Vector3.MoveTowards(transform.position, _targetTransform.position, _returnSpeed * Time.deltaTime);
                    float _dist = Vector3.Distance(transform.position, _targetTransform.position);

                    if (_dist < _returnDistDetection)
                    {
                        // _isStopped is set first so the lifetime check does not stop the
                        // projectile again while the pool deactivates it.
                        _isStopped = true;
                        ReturnObjectToPool();
                    }
                }
            }
            else
            {
                _returnToParentTimer -= Time.deltaTime;
            }

        }

    }

    public void Handle_ProjectileHostDisplay()
    {

    }

    public virtual void FixedUpdate()
    {
        // A stopped projectile is frozen before any movement: a kinematic body, with zero velocity
        // when _stopVelocityOnEntityCollide is set, and the step ends here.
        if (_stopOnEntityCollide == true)
        {
            if (_isStopped == true)
            {
                if (_rb != null)
                {
                    _rb.isKinematic = true;

                    if (_stopVelocityOnEntityCollide == true)
                    {
                        _rb.velocity = Vector3.zero;
                    }

                    return;
                }
            }
        }

        if (_stopOnGroundCollide == true)
        {
            if (_isStopped == true)
            {
                if (_rb != null)
                {
                    _rb.isKinematic = true;
                    return;
                }
            }
        }

        if (_initMovement == false)
        {
            return;
        }

        if (_alwaysKinematic == true)
        {
            _rb.isKinematic = true;
        }

        if (_rb != null)
        {
            if (_rb.isKinematic == true)
            {
                // A kinematic body is moved through its transform. At speed 100, gravity 10,
                // upward force 100 and a 0.02 s step, it moves 0.2 forward, 0.02 down and 0.02 up
                // per step.
                transform.position += -transform.up * (_gravity / 10 * Time.deltaTime) + transform.forward * (_projectileForwardSpeed / 10 * Time.deltaTime) + transform.up * (_projectileUpwardsForce / 100 * Time.deltaTime);

            }
            else
            {
                // Keeps the vertical velocity, zeroes the world X and Z parts, and adds the scaled
                // terms as velocity; at speed 100 and a 0.02 s step, the forward term is 0.2 units
                // per second.
                _rb.velocity = new Vector3(0, _rb.velocity.y) + transform.forward * (_projectileForwardSpeed / 10 * Time.deltaTime) + transform.up * (_projectileUpwardsForce / 100 * Time.deltaTime) - transform.up * (_gravity / 10 * Time.deltaTime);

            }
        }


    }

    /// <summary>
    /// Shows the visuals again that the last stop hid, and makes all visual particle systems loop
    /// and play.
    /// </summary>
    public void Init_Movement()
    {
        foreach (var _visualElement in _visualsToHideOnStopped)
        {
            if (_visualElement != null)
            {
                _visualElement.SetActive(true);
            }
        }

        if (_parentTransform != null)
        {
            if (_parentTransform.TryGetComponent(out Rigidbody _rigidBody))
            {
                if (_rigidBody == null)
                {
                    _rb = null;
                }
            }

            if (_rb == null)
            {
                // With no rigidbody and reflection on, the vector from target to parent becomes
                // the spawn offset that Assign_ParentParameters adds to the parent's position.
                if (_canReflect == true)
                {
                    if (_parentTransform != null && _targetTransform != null)
                    {
                        var _dir = _parentTransform.transform.position - _targetTransform.transform.position;
                        _offsetPosition = _dir;
                    }
                }
            }
        }

        ParticleSystem[] _particleEffects = _projectileVisual.GetComponentsInChildren<ParticleSystem>(true);

        if (_particleEffects != null)
        {
            foreach (var _particleEffect in _particleEffects)
            {
                if (_particleEffect != null)
                {
                    var _main = _particleEffect.main;
                    _main.loop = true;

                    _particleEffect.Play();

                }
            }
        }

        ParticleSystem[] _particleEffects_02 = _projectileVisual.GetComponentsInChildren<ParticleSystem>(true);

        if (_particleEffects_02 != null)
        {
            foreach (var _particleEffect in _particleEffects_02)
            {
                if (_particleEffect != null)
                {
                    var _main = _particleEffect.main;
                    _main.loop = true;
                }
            }
        }

        // Clearing the stop and setting _initMovement lets FixedUpdate start moving the body.
        _isStopped = false;
        _initMovement = true;
    }

    public virtual void OnTriggerEnter(Collider _other)
    {
        // Colliders are armed only while the projectile is moving and its speed has not been
        // locked by a non-stacking Modify_ProjectileSpeed.
        if (_speedModfied == false)
        {
            if (_isStopped == false)
            {
                foreach (var _dmgCollider in _dmgColliders)
                {
                    if (_dmgCollider != null)
                    {

                        // Without a stop flag, only inactive colliders arm and play audio, so the
                        // sound plays on first arming; with a stop flag, every contact plays it.
                        if (_stopOnEntityCollide == false && _stopOnGroundCollide == false)
                        {
                            if (_dmgCollider._isActive == false)
                            {
                                if (_dmgCollider._triggerAudioEffect == true)
                                {

                                    foreach (var _aSRC in _aSrcCache)
                                    {
                                        if (_aSRC != null)
                                        {
                                            _aSRC.Play();
                                        }
                                    }

                                }

                                _dmgCollider._isActive = true;
                            }
                        }
                        else
                        {
                            if (_dmgCollider._triggerAudioEffect == true)
                            {

                                foreach (var _aSRC in _aSrcCache)
                                {
                                    if (_aSRC != null)
                                    {
                                        _aSRC.Play();
                                    }
                                }

                            }

                            _dmgCollider._isActive = true;
                        }

                    }
                }

                _targetTransformTime = _currentTargetTransformBuffer;


                if (_returnToParent == true)
                {
                    // Each hit restarts the boomerang delay.
                    _returnToParentTimer = _timeBeforeReturnToParent;
                }


                Projectile_EntityCollideCallback();
            }
        }

        // Delayed spawns are checked outside the stopped test, so contact with a Player or the
        // ground can still start them after a stop.
        if (_delaySpawns.Length > 0)
        {
            if (_delaySpawnsCallback == false)
            {
                if (_other.TryGetComponent(out Player _player))
                {
                    Init_DelaySpawns();
                    _delaySpawnsCallback = true;
                }

                if (_delaySpawnsOnGroundCollide == true)
                {
                    if (_other.gameObject.CompareTag("Ground") == true || _other.gameObject.CompareTag("NonNavigable") == true)
                    {
                        Init_DelaySpawns();
                        _delaySpawnsCallback = true;
                    }
                }
            }
        }


    }

    public void Projectile_EntityCollideCallback()
    {
        if (_stopOnEntityCollide == true)
        {
            Init_StopProjectile();
            // Zeroing the collide modifier makes later Modify_ProjectileSpeed calls subtract
            // nothing.
            _forwardSpeedModifyOnCollide = 0;

            if (_shakePreset != null)
            {
                Begin_ShakeEffect();
            }

        }
    }

    public void Modify_ProjectileLifeTime()
    {
        if (_lifeTimeModified == false)
        {
            if (_stackLifeTimeModify == false)
            {
                _lifeTimeModified = true;
            }

            // Example: 3 s left and a modifier of 1 leave 2 s; without stacking, only the first
            // call per flight counts, since the latch is cleared on enable.
            _currentLifetimeValue -= _lifeTimeModifyOnCollide;
        }

    }

    public void Modify_ProjectileSpeed()
    {
        if (_speedModfied == false)
        {
            if (_stackSpeedModify == false)
            {
                _speedModfied = true;
            }

            // Example: speed 100 and a modifier of 30 give 70; with stacking, every call subtracts
            // again, and because the latch is not cleared on enable, the lock carries over to
            // later flights.
            _projectileForwardSpeed -= _forwardSpeedModifyOnCollide;
        }
    }

    public void Init_StopProjectile()
    {
        _isStopped = true;

        foreach (var _dmgCollider in _dmgColliders)
        {
            if (_disableDamageColliderOnStop == true)
            {
                _dmgCollider._isActive = false;
            }

        }

        foreach (var _visualElement in _visualsToHideOnStopped)
        {
            if (_visualElement != null)
            {
                _visualElement.SetActive(false);
            }
        }

        foreach (var _particleEffect in _particleCache)
        {
            if (_particleEffect != null)
            {
                _particleEffect.Stop();
            }
        }

        // The visual's parts go; the visual itself and the hitboxes moved under it stay for the projectile's reuse.
        foreach (var _visualObject in _cachedVisualObjects)
        {
            if (_visualObject != null && _visualObject != _projectileVisual.transform && _visualObject.GetComponent<CombatCollider>() == null)
            {
                Destroy(_visualObject.gameObject);
            }
        }

        if (_endSpawnsOnStop == true)
        {
            if (_delaySpawnsCallback == false)
            {
                if (_delaySpawns.Length > 0)
                {
                    Init_DelaySpawns();
                    _delaySpawnsCallback = true;

                }
            }
        }

        // Unlike the end-of-flight path, this starts the spawns on every stop, whatever the latch
        // says.
        if (_delaySpawnsOnStop == true)
        {
            if (_delaySpawns.Length > 0)
            {
                Init_DelaySpawns();
            }
        }

        if (_projectileOnStopEffect != null)
        {
            var _main = _projectileOnStopEffect.main;
            _main.loop = true;

            _projectileOnStopEffect.Play();
        }

        if (_aSrcOnStop != null)
        {
            _aSrcOnStop.Play();
        }


        // With an animator the mesh is hidden; the destroy delay is 2 s for a dynamic body and,
        // for a kinematic one, 1.5 s with the collision animation or none without it.
        if (_projectileAnim != null)
        {
            _meshRenderer.enabled = false;


            if (_meshFilter != null)
            {
                _meshFilter.GetComponent<MeshRenderer>().enabled = false;
                _meshFilter.mesh = null;
            }

            if (_collisionAnimation == true)
            {
                _projectileAnim.enabled = true;

                if (_destroyOnStop == true)
                {
                    if (_rb)
                    {
                        if (_rb.isKinematic == false)
                        {
                            Destroy(gameObject, 2f);
                        }
                        else
                        {
                            Destroy(gameObject, 1.5f);
                        }
                    }

                }
            }
            else
            {
                if (_destroyOnStop == true)
                {
                    if (_rb == true)
                    {
                        if (_rb.isKinematic == false)
                        {
                            Destroy(gameObject, 2f);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }

                }
            }
        }
        else
        {
            // Without an animator, a projectile set to be destroyed on stop goes at once.
            if (_destroyOnStop == true)
            {
                Destroy(gameObject);
            }
        }

    }

    public void ReturnObjectToPool()
    {
        // Clearing _initMovement halts movement in FixedUpdate until the next enable runs
        // Init_Movement.
        _initMovement = false;


        StartCoroutine(ObjectPooling.DeactivateObjectByTime(gameObject, _returnToObjectPoolTime));

    }
}
