using Mirror;
using UnityEngine;
using UnityEngine.Events;

// Used for all creeps that use the Skelly Pathfinder - Might restricted from other character classes
[RequireComponent(typeof(Rigidbody))]
public partial class RaycastPathFinder : NetworkBehaviour
{
    // PUBLIC VARIABLES
    public Creep _creep;
    /// <summary>
    /// The Rigidbody is re-fetched in Awake, so any value assigned here in the Inspector is
    /// overwritten.
    /// </summary>
    public Rigidbody _rb;

    [Header("Raycast Pathfinder")]
    public Transform _target;
    public Collider _pushCollider;

    [Header("Pathfinding")]
    public Transform _blockRayCaster;
    public float marginCollision;
    [SerializeField] public LayerMask _layer;

    [Space]
    public bool _disablePathing;
    [SyncVar] public bool _dontLookAtTarget;
    public bool _blocked;
    public static Vector3 XZ = new Vector3(1, 0, 1);
    public Vector3 blockDirection, escapeDirection;
    public float _blockedTime;

    public RaycastHit _hit;

    [Header("Pathing Nodes")]
    public Transform[] _pathFindNodes;
    public float _timeBetweenNodes;
    public float _currentTimeBetweenNodes;
    public bool _canPatrolNodes;
    public int _currentNodeIndex;

    [Header("Movement Params")]
    public float _baseMovSpeed;
    public float _currentMovSpeed;
    public float _turnSpeed;

    [Header("Gravity")]
    public float gravityScale;
    public float _gravityBuffer;
    public bool _disableGravity;
    [Space]
    public float _groundDetection;
    public bool _isGrounded;
    public Vector3 _gravity;

    [Header("Target Stopping Distance")]
    public float _targetStoppingDistance;
    public float _distanceToTarget;
    public bool _isStoppedAndNearTarget;
    public bool _initDash;
    public float _dashVelocity;

    // For easy indexing
    public int CurrentNodeIndex
    {
        get
        {
            return _currentNodeIndex;
        }

        set
        {
            _currentNodeIndex = value;
            _currentTimeBetweenNodes = 0;
        }
    }

    /// <summary>
    /// Pathing starts disabled and only turns on through ReEnable_Pathfinding, so a creep stays
    /// still until something calls it or Disable_Pathfinding's timer runs out.
    /// </summary>
    public void Awake()
    {

        _rb = GetComponent<Rigidbody>();
        _rb.constraints = RigidbodyConstraints.FreezeRotation;
        // Until it takes an aggro target (Creep.Server_HandleAggroParams), the creep's target is itself.
        _target = transform;

        _currentMovSpeed = _baseMovSpeed;
        _disablePathing = true;
    }

    [ServerCallback]
    public void Update()
    {
        // Dead creeps skip the timers, so _gravityBuffer and the node timer freeze while the creep
        // is dead.
        if (_creep._isDead)
        {
            return;
        }

        _currentTimeBetweenNodes += Time.deltaTime;
        _gravityBuffer += Time.deltaTime;

        Handle_GravityBuffer();

    }

    [ServerCallback]
    public void FixedUpdate()
    {
        if (_creep._isDead)
        {
            return;
        }

        // Handle Pathfinding code
        Handle_FollowTarget();

        // Handle Gravity if applicable
        Handle_Gravity();
    }

    [ServerCallback]
    public void Handle_FollowTarget()
    {
        // The point followed: the navigator's destination while it has a path there, else the target.
        Vector3 _followPoint = _navigator.hasPath ? _navigator.destination : _target.position;
        _distanceToTarget = Vector3.Distance(transform.position, _followPoint);

        // While pathing is disabled the creep reports itself as stopped near the target whatever
        // the real distance is.
        if (_disablePathing)
        {
            _isStoppedAndNearTarget = true;
            return;
        }

        // If we are close to thy target, we do not need to proceed forth with the following calculations.
        if (_distanceToTarget > (_navigator.hasPath ? _navigator._stopDistance : _targetStoppingDistance))
        {
            _isStoppedAndNearTarget = false;

            // What do we do when our target is blocked? A: Falsify displacement vector till free raycast.
            Vector3 _blockTest = RayPath(_blockRayCaster, _followPoint);

            // Raycast hit SOMETHING //
            if (!_blocked)
            {
                // Since we didn't hit a block target, we want to go forth towards our target.
                if (_blockTest != blockDirection)
                {
                    blockDirection = _blockTest;
                }

                _currentMovSpeed = _baseMovSpeed;
            }
            else if (_blocked)
            {
                // it's blocked, so target just that direction
                // First we obtain a new directinon, instead of just heading for the target, automatically.
                Vector3 rand = Vector3.one;
                // Each Random.Range picks a value between the target's coordinate and the current
                // block coordinate; the second pair of draws replaces the first.
                rand.x = Random.Range(_followPoint.x, blockDirection.x);
                rand.z = Random.Range(_followPoint.z, blockDirection.z);

                rand.x = Random.Range(_followPoint.x, blockDirection.x);
                rand.z = Random.Range(_followPoint.z, blockDirection.z);

                if (_blockTest != blockDirection)
                {
                    // _blockedTime is the lerp factor and is reset to 0 on each collision, so the
                    // heading eases from the old direction toward the random point as time passes.
                    blockDirection = Vector3.Lerp(blockDirection, rand, _blockedTime);
                }

                // Blocked creeps move at half speed, e.g. a base speed of 4 gives 2.
                _currentMovSpeed = _baseMovSpeed * 0.5f;
            }

            // Transition between blocking and moving freely.
            _blockedTime += Time.deltaTime * 1 / marginCollision;

            // Value is whatever our blockRayCaster hit at the _hit.point, attacked onto our mob's.
            // localPosition value, or it's transform.position.
            blockDirection = Vector3.Scale(blockDirection, XZ);
            escapeDirection = blockDirection - transform.position;
            escapeDirection = Vector3.Scale(escapeDirection, XZ);

            // Stop looking at target
            if (_dontLookAtTarget)
            {
                // With look rotation off the creep keeps moving along its current facing at the
                // current speed, without the dash bonus.
                _rb.velocity = transform.forward * _currentMovSpeed;
                return;
            }

            // Get our targeted vector
            Vector3 targetVelocity = blockDirection - Vector3.Scale(transform.position, XZ);

            // only look lookrotation if our target direction doesn't equal zero.
            if (blockDirection != Vector3.zero)
            {
                // Get our targeted vector's rotation
                Quaternion newRot = Quaternion.LookRotation(targetVelocity);

                // Slerp towards it. This would fuck up if we're looking at our path block target and it's distance is zero.
                newRot = Quaternion.Slerp(transform.rotation, newRot, _turnSpeed * Time.deltaTime);
                _rb.MoveRotation(newRot);
            }

            if (_currentMovSpeed != 0)
            {
                // Velocity is set, not added, so it replaces gravity and any push from physics
                // each physics step.
                _rb.velocity = (transform.forward * (_currentMovSpeed + _dashVelocity));
            }

            return;
        }

        _isStoppedAndNearTarget = true;
    }

    [ServerCallback]
    public Vector3 RayPath(Transform target, Vector3 _followPoint)
    {
        Vector3 forwardDir = transform.forward;
        // The cast starts one unit ahead of the caster so it does not begin inside the creep's own
        // collider.
        Vector3 spherePos = target.position + forwardDir;
        // Sphere radius is half the creep's X scale, so larger creeps test a wider path.
        float sphereWidth = transform.localScale.x / 2;

        // Our normal raycast line color.
        Debug.DrawRay(spherePos, forwardDir * 2.5f, Color.white);

        // The cast has no distance limit, so any object on _layer straight ahead counts as a
        // block, however far away.
        if (Physics.SphereCast(spherePos, sphereWidth, forwardDir, out _hit, Mathf.Infinity, _layer))
        {
            Vector3 _newForward = forwardDir;
            Vector3 _altHitPosition = -transform.localPosition + _hit.transform.localPosition;
            Vector3 _rightAngleForward = _hit.transform.forward;

            blockDirection = _altHitPosition;

            // Height
            blockDirection.y = 0;

            // Our raycast hit it's target
            Debug.DrawRay(spherePos, _newForward * 2.5f, Color.red);

            return _destination(_hit, _rightAngleForward, target);

        }

        // Nothing is blocking thy path, retrieve default value.
        Debug.DrawRay(spherePos, forwardDir * 2.5f, Color.white);
        // An unobstructed path returns the followed point, which becomes the heading point in
        // Handle_FollowTarget.
        return _followPoint;
    }

    [ServerCallback]
    public void OnCollisionStay(Collision _collision)
    {
        // Only layer 12 contacts set the blocked state; _blocked is never cleared in this file.
        if (_collision.gameObject.layer == 12)
        {
            _blocked = true;
            _blockedTime = 0;
        }
    }

    [ServerCallback]
    public void Refresh_Dash()
    {
        VelocityDash_Forward(0);
    }

    [ServerCallback]
    public void VelocityDash_Forward(float _velocityAmount)
    {
        _dashVelocity = _velocityAmount;
    }

    [ServerCallback]
    public void ReEnable_Pathfinding()
    {
        _disablePathing = false;
    }

    [ServerCallback]
    public void ReEnable_LookRotation()
    {
        _dontLookAtTarget = false;
    }

    [ServerCallback]
    public void Disable_Pathfinding(float _timer)
    {
        _disablePathing = true;
        // Calling this again before the timer ends queues a second Invoke, so the earliest timer
        // re-enables pathing.
        Invoke(nameof(ReEnable_Pathfinding), _timer);
    }

    [ServerCallback]
    public void Disable_LookRotation(float _timer)
    {
        _dontLookAtTarget = true;
        Invoke(nameof(ReEnable_LookRotation), _timer);
    }

    [ServerCallback]
    public void Handle_Gravity()
    {
        // The ground ray is measured from the local position, so it only matches the world
        // position for unparented creeps.
        _isGrounded = Physics.Raycast(transform.localPosition, -Vector3.up, _groundDetection);

        if (_disableGravity)
        {
            return;
        }

        if (!_isGrounded)
        {
            // In the air the scale grows by 0.5 per second from its grounded value of -50, so
            // _gravity starts out pointing upward.
            gravityScale += Time.deltaTime * 0.5f;
            _gravityBuffer = 0;

        }
        else
        {
            // Being grounded resets the scale to -50 and clears gravity each physics step.
            gravityScale = -50f;
            _gravity = Vector3.zero;
            return;
        }

        _gravity = Vector3.zero;
        _gravity -= Vector3.up * gravityScale;
    }

    /// <summary>
    /// Unlike Handle_Gravity this runs every frame and resets the scale to -50 until _gravityBuffer
    /// reaches 1.25 seconds, which Handle_Gravity zeroes whenever airborne.
    /// </summary>
    public void Handle_GravityBuffer()
    {
        if (_gravityBuffer >= 1.25f)
        {
            gravityScale += Time.deltaTime * 0.5f;
            _gravityBuffer = 0;
        }
        else
        {
            gravityScale = -50f;
            _gravity = Vector3.zero;

            return;
        }

        _gravity = Vector3.zero;

        _gravity -= Vector3.up * gravityScale;
    }
}
