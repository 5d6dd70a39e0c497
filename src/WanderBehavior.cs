/*
 * Server-side wandering for an entity with a RaycastPathFinder. Once the path finder reports the
 * destination reached and a random wait has run out, it moves _wanderPositionTarget to a random
 * NavMesh point within _wanderingRadius of the entity and draws a new wait between
 * _wanderResetFloor and _wanderResetCeiling. Update counts the wait down and checks every frame,
 * and clients do nothing. The target transform belongs to this behaviour and is destroyed with it.
 */
using UnityEngine;
using Mirror;
using UnityEngine.AI;

/// <summary>Whether a wanderer is resting or walking to its next wander point.</summary>
public enum WanderCycle { Idle, Wander }

[RequireComponent(typeof(RaycastPathFinder))]
public class WanderBehavior : NetworkBehaviour
{
    /// <summary>
    /// RequireComponent adds the finder to the object but does not fill this field, so it must be
    /// assigned.
    /// </summary>
    public RaycastPathFinder _pathFindCtrl;

    [Header("Wandering Behavior")]
    public float _wanderingRadius;
    public float _wanderResetFloor;
    public float _wanderResetCeiling;
    public Transform _wanderPositionTarget;
    public float _wanderResetTimer;
    public float _currentWanderResetTimer;

    public bool _disableWanderBehavior;
    public WanderCycle _wanderCycle;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        // _disableWanderBehavior stops both the countdown and the checks.
        if (!isServer || _disableWanderBehavior)
        {
            return;
        }

        if (_wanderResetTimer > 0)
        {
            _wanderResetTimer -= Time.deltaTime;
        }

        Handle_WanderingBehavior();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStartClient()
    {
        // A null connectionToClient means no client owns this object; wandering stays on.
        if (connectionToClient == null)
        {
            _disableWanderBehavior = false;
        }
        else
        {
            // Both branches clear the flag, and the call runs only on a server because
            // Handle_WanderingBehavior is a ServerCallback.
            _disableWanderBehavior = false;
            Handle_WanderingBehavior();
        }

        
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Handle_WanderingBehavior()
    {
        if (_wanderResetTimer <= 0 && _pathFindCtrl.Return_ReachedDestination() == true)
        {
            New_WanderPosition();
            // The next wait is random within [_wanderResetFloor, _wanderResetCeiling); Update
            // counts it down.
            _wanderResetTimer = Random.Range(_wanderResetFloor, _wanderResetCeiling);

        }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void New_WanderPosition()
    {
        Vector3 wanderPoint = RandomNavSphere(transform.position, _wanderingRadius, -1);
        _wanderPositionTarget.position = wanderPoint;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [ServerCallback]
    public Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
    {
        // Picks a random point inside a sphere of radius dist around origin, then takes the
        // closest NavMesh point within dist of it; a layermask of -1 accepts all areas.
        Vector3 randDirection = Random.insideUnitSphere * dist;

        randDirection += origin;

        NavMesh.SamplePosition(randDirection, out NavMeshHit navHit, dist, layermask);

        return navHit.position;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        Destroy(_wanderPositionTarget.gameObject);
    }
}
