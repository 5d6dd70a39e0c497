using UnityEngine;
using Mirror;

public partial class PlayerTargeting
{
    /// <summary>Ground marker of an aimed skill; shown while aiming, its forward is the aim.</summary>
    [Header("Skill Aim")]
    public GameObject _indicatorTerrain;
    /// <summary>Facing the player last sent with an aim point (skills turn the model to it).</summary>
    public Quaternion _myMeFacingDirection = Quaternion.identity;

    /// <summary>The selected entity is a player (friendly target for support skills).</summary>
    public bool _targetingPlayer => _targetedEntity != null && _targetedEntity.GetComponent<Player>() != null;
    /// <summary>The selected entity is not a player (a creep or object).</summary>
    public bool _targetingEnemy => _targetedEntity != null && _targetedEntity.GetComponent<Player>() == null;
    /// <summary>The local targeting flag agrees with the selection, so a cast may go ahead.</summary>
    public bool _targetingReconciler => _isTargetingEntity == (_targetedEntity != null);

    /// <summary>Forces the tab targeting back to no target (after spawning) and hides the lock-on.</summary>
    public void ForcedOverride_Tab()
    {
        _isTargetingEntity = false;
        _targetedEntity = null;
        _foundEntity = null;
        tabTargetBuffer = false;
        if (_pCombat != null && _pCombat._lockonTargetIndicator != null) Client_EndTarget();
    }

    /// <summary>Selects a player locally as the only target (e.g. the one being revived).</summary>
    [ClientCallback]
    public void Event_SetPlayerTargetOnly(Player _target)
    {
        _foundEntity = _targetedEntity = _target != null ? _target._statusEntity : null;
        _isTargetingEntity = _targetedEntity != null;
        if (!_isTargetingEntity) Client_EndTarget();
    }

    /// <summary>Aim point and facing sent to the server (a charged attack aims straight ahead).</summary>
    [Command]
    public void CmdSetTargetPosition(Vector3 _position, Vector3 _eulerAngles)
    {
        _hitPoint = _position;
        _myMeFacingDirection = Quaternion.Euler(_eulerAngles);
    }
}
