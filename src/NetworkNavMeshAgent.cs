using Mirror;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Server-driven navmesh agent: the server sets destinations and warps; the moving flag is synced
/// so clients can animate.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class NetworkNavMeshAgent : NetworkBehaviour
{
    public NavMeshAgent _agent;
    [SyncVar] public bool _isMoving;

    public float speed
    {
        get => Agent.speed;
        set => Agent.speed = value;
    }

    NavMeshAgent Agent => _agent != null ? _agent : (_agent = GetComponent<NavMeshAgent>());

    public void Awake()
    {
        _agent = GetComponent<NavMeshAgent>();
    }

    [ServerCallback]
    public bool SetDestination(Vector3 _target)
    {
        Agent.isStopped = false;
        return Agent.SetDestination(_target);
    }

    /// <summary>
    /// Places the agent at a position at once. _stopAgent halts it there; _keepRotation leaves the
    /// facing as it was instead of turning toward the warp.
    /// </summary>
    [ServerCallback]
    public void Server_Warp(Vector3 _position, bool _stopAgent, bool _keepRotation)
    {
        Vector3 _direction = _position - transform.position;
        _direction.y = 0f;
        transform.position = _position;
        Agent.destination = _position;
        if (!_keepRotation && _direction.sqrMagnitude > 0.0001f)
            transform.rotation = Quaternion.LookRotation(_direction);
        if (_stopAgent)
        {
            Agent.isStopped = true;
            Agent.velocity = Vector3.zero;
            _isMoving = false;
        }
    }
}
