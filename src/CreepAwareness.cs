/*
 * Keeps a creep's timers running each frame. Once the creep has been out of the engage state for 2
 * seconds, it marks the creep interested and moves the awareness sphere to the stored point of
 * interest. While colliders stay inside its trigger, living players, engaging creeps (once the
 * assist timer passes 2 seconds) and projectiles are passed to the interest and assist-aggro
 * handlers.
 */
using UnityEngine;

public partial class CreepAwareness : MonoBehaviour
{
    public Creep _baseCreep;

    [Header("Creep Awareness Behavior")]
    public SphereCollider _awarenessSphere;
    public int _awarenessChance;

    [Header("Runtime")]
    public Mirror.NetworkIdentity _aggroTargetBeforeDeath;

    public float _interestToAggroBuffer;
    public float _assistAggroBuffer;
    public float _onDeathBuffer;
    public float _generalInterestBuffer;
    public bool _isInterested;

    public Vector3 _pointOfInterestSpot;

    public void Awake()
    {
        _aggroTargetBeforeDeath = GetComponentInChildren<TargetRotation>()._networkIdentity;
    }

    // Update is called once per frame
    public void Update()
    {
        Handle_BufferParams();
        Handle_InterestCondition();
    }

    public void Handle_BufferParams()
    {
        // The death timer counts up to just over 2 seconds first. Only after that does the assist
        // timer count, and it also stops just past 2. Nothing in this code resets either timer.
        if (_onDeathBuffer <= 2.0f)
        {
            _onDeathBuffer += 1 * Time.deltaTime;
        }
        else
        {
            if (_assistAggroBuffer <= 2.0f)
            {
                _assistAggroBuffer += 1 * Time.deltaTime;
            }
        }
    }

    public void Init_InterestPoint(Vector3 _position)
    {
        _pointOfInterestSpot = _position;
    }

    public void Handle_InterestCondition()
    {
        if (_baseCreep._creepBehavior._currentCreepBehaviorState != CreepBehavior.CreepBehaviorState.engage)
        {
            // In the respond state the timer restarts each time it reaches 2 seconds. In other
            // non-engage states it stays full, so the sphere is re-placed at the point every
            // frame.
            if (_generalInterestBuffer < 2.0f)
            {
                _generalInterestBuffer += 1 * Time.deltaTime;
            }
            else
            {
                _isInterested = true;

                if (_baseCreep._creepBehavior._currentCreepBehaviorState == CreepBehavior.CreepBehaviorState.respond)
                {
                    _generalInterestBuffer = 0.0f;
                }

                _awarenessSphere.gameObject.transform.position = _pointOfInterestSpot;
            }
        }
    }

    public void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Player _p = other.GetComponent<Player>();

            if (_p._currentPlayerCondition == PlayerCondition.Dead) return;

            Init_Interest_OnPlayer(_p);
        }

        if (other.CompareTag("Creep"))
        {
            CreepBehavior _cB = other.GetComponent<CreepBehavior>();

            if (_cB._currentCreepBehaviorState == CreepBehavior.CreepBehaviorState.dead) return;

            // A creep that is engaging is used for assist aggro only once the assist timer has
            // passed 2 seconds.
            if (_cB._currentCreepBehaviorState == CreepBehavior.CreepBehaviorState.engage &&
                _assistAggroBuffer >= 2.0f)
            {
                Handle_CreepAssistAggro(_cB);
            }
        }

        if (other.CompareTag("ProjectileObject"))
        {
            ProjectileObject _projObj = other.GetComponent<ProjectileObject>();
            CreepPushCollision _cPC = other.GetComponent<CreepPushCollision>();

            // AoE projectiles that also carry a CreepPushCollision produce no interest.
            if (_projObj._structSeed.ProjectileElement_form == ProjectileObject.ProjectileStructSeed.ProjForm.AoE &&
                _cPC != null) return;

            Init_Interest_OnProjectile(_projObj);
        }
    }
}
