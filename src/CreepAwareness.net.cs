using UnityEngine;
using Mirror;

public partial class CreepAwareness
{
    /// <summary>Awareness runs on the server only; a pure client just shows the creep.</summary>
    public bool _isClient => !NetworkServer.active;

    /// <summary>Binds the awareness to its creep when the server starts it.</summary>
    public void OnGameStart(Creep _creep)
    {
        _baseCreep = _creep;
        if (_creep._scriptCreep != null) _awarenessChance = _creep._scriptCreep._awarenessChance;

        _isInterested = false;
        _generalInterestBuffer = 0f;
        _interestToAggroBuffer = 0f;
        _pointOfInterestSpot = transform.position;
    }

    /// <summary>
    /// A living player in the awareness sphere: close enough and passing the awareness roll, it
    /// gains threat and becomes the target; otherwise the creep only turns its interest to it.
    /// </summary>
    public void Init_Interest_OnPlayer(Player _player)
    {
        if (_isClient || _baseCreep == null || _baseCreep._disableAggro || _baseCreep._creepBehavior == null) return;

        _interestToAggroBuffer += Time.deltaTime;
        Init_InterestPoint(_player.transform.position);

        if (!_baseCreep.CanDetectAggroTarget(_player.gameObject))
        {
            _baseCreep._creepBehavior._currentCreepBehaviorState = CreepBehavior.CreepBehaviorState.respond;
            return;
        }

        // The roll is taken once per second of interest, so a low chance still aggroes eventually.
        if (_interestToAggroBuffer < 1f) return;
        _interestToAggroBuffer = 0f;

        if (Random.Range(0, 100) >= _awarenessChance) return;

        Engage(_player.netIdentity);
    }

    /// <summary>An engaged creep nearby: this creep joins in on the same target.</summary>
    public void Handle_CreepAssistAggro(CreepBehavior _otherBehavior)
    {
        if (_isClient || _baseCreep == null || _baseCreep._disableAggro || _baseCreep._creepBehavior == null) return;
        if (_otherBehavior._baseCreep == null || _otherBehavior._baseCreep == _baseCreep) return;

        NetworkIdentity _target = _otherBehavior._baseCreep._aggroedNetObj;
        if (_target == null) return;

        _assistAggroBuffer = 0f;
        Engage(_target);
    }

    /// <summary>A projectile flying through the sphere draws the creep's interest to it.</summary>
    public void Init_Interest_OnProjectile(ProjectileObject _projectile)
    {
        if (_isClient || _baseCreep == null || _baseCreep._creepBehavior == null) return;
        if (_baseCreep._creepBehavior._currentCreepBehaviorState == CreepBehavior.CreepBehaviorState.engage) return;

        Init_InterestPoint(_projectile.transform.position);
        _generalInterestBuffer = 2.0f;
        _baseCreep._creepBehavior._currentCreepBehaviorState = CreepBehavior.CreepBehaviorState.respond;
    }

    public void Engage(NetworkIdentity _target)
    {
        _baseCreep.Server_AddThreat(_target, 1f);
        _baseCreep.Server_HandleAggroParams();
        _baseCreep.Server_AggroIcon(1);
        _baseCreep._creepBehavior._currentCreepBehaviorState = CreepBehavior.CreepBehaviorState.engage;
        _isInterested = false;
    }
}
