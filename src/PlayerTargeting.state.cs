public partial class PlayerTargeting
{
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
}
