/*
 * Gives a creep sight-based aggro. The aggro capsule is enabled only while the creep has an aggro
 * target. For each collider staying in its trigger, a short raycast decides which entity is
 * actually seen. That entity may then set the creep's target, copy another creep's target, or
 * point at a projectile's creator, whenever the awareness chance reaches the creep's aggro bias.
 */
using UnityEngine;

public class CreepLineOfSight : MonoBehaviour
{
    public Creep _baseCreep;

    [Header("Creep Line Of Sight / Aggro Collider")]
    public CreepAwareness _creepAwareness;
    public CapsuleCollider _aggroCapsule;
    public LayerMask _layerMask;

    public void Awake()
    {
        _layerMask = LayerMask.GetMask("Terrain", "RuntimeCreated");
    }

    // Update is called once per frame
    public void Update()
    {
        // The capsule is only touched when its state differs from whether a target exists.
        if (_baseCreep._aggroedNetObj != null)
        {
            if (!_aggroCapsule.enabled)
            {
                _aggroCapsule.enabled = true;
            }
        }
        else
        {
            if (_aggroCapsule.enabled)
            {
                _aggroCapsule.enabled = false;
            }
        }
    }

    // Simulate a world collision raycast for object detection.
    public void OnTriggerStay(Collider other)
    {
        RaycastHit _objRaycast;
        Vector3 _direction = other.transform.position - transform.position;

        // Only colliders on the Terrain or RuntimeCreated layers within 2 units can be hit. The
        // first such hit must carry an entity tag, so terrain in front of the target blocks
        // detection.
        if (Physics.Raycast(transform.position, _direction, out _objRaycast, 2, _layerMask))
        {
            if (_objRaycast.collider.CompareTag("Player") || _objRaycast.collider.CompareTag("Creep") ||
                _objRaycast.collider.CompareTag("ClonedObject") || _objRaycast.collider.CompareTag("ProjectileObject"))
            {
                Handle_DetectEntityBehavior(_objRaycast.collider.transform);
            }
        }

        Debug.DrawRay(transform.position, _direction, Color.white);
    }

    public void Handle_DetectEntityBehavior(Transform _objectTransform)
    {
        if (_baseCreep == null) return;

        if (_objectTransform.CompareTag("Player") || _objectTransform.CompareTag("ClonedObject"))
        {
            Player _pTest = _objectTransform.GetComponent<Player>();

            if (_pTest != null && _pTest._currentPlayerCondition == PlayerCondition.Dead) return;
        }

        if (_objectTransform.CompareTag("Creep"))
        {
            CreepBehavior _cBTest = _objectTransform.GetComponent<CreepBehavior>();
            if (_cBTest._currentCreepBehaviorState == CreepBehavior.CreepBehaviorState.dead) return;
        }

        if (_objectTransform.CompareTag("Player"))
        {
            Player _pObj = _objectTransform.GetComponent<Player>();

            float _initBias = _baseCreep._aggroBias;

            // The premium raises the bias by a percentage. For example, a bias of 40 with a
            // premium of 25 gives 0.25 × 40 + 40 = 50, so the awareness chance must reach 50.
            if (_baseCreep._aggroBiasPremium > 0)
            {
                int _setPremiumMain = _baseCreep._aggroBiasPremium;

                _baseCreep._aggroBias = ((_setPremiumMain / 100f) * _baseCreep._aggroBias) + _baseCreep._aggroBias;
            }

            if (_creepAwareness._awarenessChance >= _baseCreep._aggroBias && !_pObj._isHidden)
            {
                _baseCreep._aggroedNetObj = _pObj.GetComponent<Mirror.NetworkIdentity>();
            }

            // The bias is restored right away, so the premium never compounds across calls.
            _baseCreep._aggroBias = _initBias;
        }
        else if (_objectTransform.CompareTag("Creep"))
        {
            CreepBehavior _cB = _objectTransform.GetComponent<CreepBehavior>();

            // Another creep's target is copied only if that creep is engaging while this creep's
            // assist timer is still under 2 seconds, or if it is idle. An idle creep's target may
            // itself be empty.
            if (_creepAwareness._awarenessChance >= _baseCreep._aggroBias &&
               ((_cB._currentCreepBehaviorState == CreepBehavior.CreepBehaviorState.engage && 
                _creepAwareness._assistAggroBuffer < 2.0f) || 
                _cB._currentCreepBehaviorState == CreepBehavior.CreepBehaviorState.idle))
            {
                // Only creeps listed by the same spawner share their target.
                if (_baseCreep._parentCreepSpawner._spawnedCreeps.Contains(_cB._baseCreep))
                {
                    _baseCreep._aggroedNetObj = _cB._baseCreep._aggroedNetObj;
                }
            }
        }
        else if (_objectTransform.CompareTag("ClonedObject"))
        {
            Player _playerClone = _objectTransform.GetComponent<Player>();

            float _initBias = _baseCreep._aggroBias;

            if (_baseCreep._aggroBiasPremium > 0)
            {
                int _setPremiumMain = _baseCreep._aggroBiasPremium;

                _baseCreep._aggroBias = ((_setPremiumMain / 100f) * _baseCreep._aggroBias) + _baseCreep._aggroBias;
            }

            if (_creepAwareness._awarenessChance >= _baseCreep._aggroBias && !_playerClone._isHidden)
            {
                _baseCreep._aggroedNetObj = _playerClone.netIdentity;
            }

            _baseCreep._aggroBias = _initBias;
        }
        else if (_objectTransform.CompareTag("ProjectileObject"))
        {
            ProjectileObject _projObj = _objectTransform.GetComponent<ProjectileObject>();
            ProjectileObject _pB = _projObj;

            // A moving projectile sets aggro on its creator. If the creator has no
            // NetworkIdentity, the target falls back to a random player chosen by the spawner.
            if (_creepAwareness._awarenessChance >= _baseCreep._aggroBias && !_pB._isStopped)
            {
                _baseCreep._aggroedNetObj = _projObj._creatorObject.GetComponent<Mirror.NetworkIdentity>();

                if (_baseCreep._aggroedNetObj == null)
                {
                    _baseCreep._aggroedNetObj = _baseCreep._parentCreepSpawner.Select_RandomPlayer().gameObject.GetComponent<Mirror.NetworkIdentity>();
                }
            }
        }
    }
}
