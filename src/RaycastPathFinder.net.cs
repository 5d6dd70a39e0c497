using UnityEngine;

/// <summary>Whether a pathfinder is standing still or moving toward its destination.</summary>
public enum MoveState { Idle, Moving }

public partial class RaycastPathFinder
{
    public enum OrientationMethod { None, Velocity, Target }
    public enum StopDistanceType { Center, Edge }

    /// <summary>
    /// Navigation agent of a creep: its movement settings, the destination it heads for and
    /// whether it still has a path there.
    /// </summary>
    [System.Serializable]
    public class Navigator
    {
        public Collider _collider;
        public Rigidbody _body;
        public int _agentType;
        public OrientationMethod _orientationMethod;
        public bool _orientationOnVelocity, _orientationOnAcceleration;
        public float _orientationSpeed;
        public bool _soundOnVelocity, _soundOnAcceleration;
        public float _maxVelocity, _acceleration, _deceleration;
        public int _framePeriod;
        public StopDistanceType _stopDistanceType;
        public float _stopDistance;

        public Vector3 destination;
        public bool hasPath;

        public Vector3 velocity => _body != null ? _body.velocity : Vector3.zero;

        public void Initialize(Collider _agentCollider, int _setAgentType, OrientationMethod _setOrientation, bool _orientOnVelocity, bool _orientOnAcceleration,
            float _setOrientationSpeed, bool _setSoundOnVelocity, bool _setSoundOnAcceleration, float _setVelocity, float _setAcceleration, float _setDeceleration,
            int _setFramePeriod, int _agentTypeCheck, StopDistanceType _setStopDistanceType, float _setStopDistance)
        {
            _collider = _agentCollider;
            _body = _agentCollider != null ? _agentCollider.GetComponentInParent<Rigidbody>() : null;
            _agentType = _setAgentType;
            _orientationMethod = _setOrientation;
            _orientationOnVelocity = _orientOnVelocity;
            _orientationOnAcceleration = _orientOnAcceleration;
            _orientationSpeed = _setOrientationSpeed;
            _soundOnVelocity = _setSoundOnVelocity;
            _soundOnAcceleration = _setSoundOnAcceleration;
            _maxVelocity = _setVelocity;
            _acceleration = _setAcceleration;
            _deceleration = _setDeceleration;
            _framePeriod = _setFramePeriod;
            _stopDistanceType = _setStopDistanceType;
            _stopDistance = _setStopDistance;
            hasPath = false;
        }

        public void SetDestination(Vector3 _point)
        {
            destination = _point;
            hasPath = true;
        }

        /// <summary>Distance still to go; the Edge type measures from the collider's edge.</summary>
        public float RemainingDistance(Vector3 _from)
        {
            float _distance = Vector3.Distance(Vector3.Scale(_from, XZ), Vector3.Scale(destination, XZ));
            if (_stopDistanceType == StopDistanceType.Edge && _collider != null)
                _distance -= _collider.bounds.size.x * 0.5f;
            return _distance;
        }
    }

    [Header("Navigator")]
    public Navigator _navigator = new Navigator();
    public int _navigatorAgentType;
    public int _navigatorFramePeriod = 10;
    public OrientationMethod _orientationMethod = OrientationMethod.Velocity;
    public bool _orientationOnVelocity = true;
    public bool _orientationOnAcceleration;
    public float _orientationSpeed = 5f;
    public bool _soundOnVelocity;
    public bool _soundOnAcceleration;
    public float _velocity;
    public float _acceleration;
    public float _deceleration;
    public StopDistanceType _stopDistanceType;
    public float _stopDistance = 1f;
    public MoveState _moveState;
    /// <summary>While set, the creep brakes instead of accelerating toward its destination.</summary>
    public bool _moveBreak;
    public float _randomNavRadius = 8f;

    /// <summary>Sends the creep to a random point around it (used when it loses its target).</summary>
    public void Set_RandomNav()
    {
        float _radius = _creep != null && _creep._wanderBehavior != null ? _creep._wanderBehavior._wanderingRadius : _randomNavRadius;
        Vector3 _offset = Vector3.Scale(Random.insideUnitSphere, XZ) * _radius;

        _navigator.SetDestination(transform.position + _offset);
        _moveState = MoveState.Moving;
        _moveBreak = false;
    }

    /// <summary>True once the creep is within its stop distance of the destination (or has none).</summary>
    public bool Return_ReachedDestination()
    {
        if (!_navigator.hasPath) return true;

        if (_navigator.RemainingDistance(transform.position) <= Mathf.Max(_stopDistance, _navigator._stopDistance))
        {
            _navigator.hasPath = false;
            _moveState = MoveState.Idle;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The point to head for around an obstacle the path cast hit: beside the hit, along the
    /// obstacle's right axis, on the side the creep is already facing, kept at ground height.
    /// </summary>
    public Vector3 _destination(RaycastHit _pathHit, Vector3 _obstacleRight, Transform _caster)
    {
        Vector3 _side = Vector3.Scale(_obstacleRight, XZ).normalized;
        if (Vector3.Dot(_side, _caster.forward) < 0) _side = -_side;

        float _clearance = Mathf.Max(marginCollision, transform.localScale.x);
        return Vector3.Scale(_pathHit.point + _side * _clearance, XZ);
    }
}
