using UnityEngine;

public partial class StatusEntity
{
    /// <summary>Set while a hit or a parry has staggered this entity.</summary>
    public bool _isStaggered;
    /// <summary>What this entity is; projectiles hitting it are worked out by it.</summary>
    public EntityType _entityType;
    /// <summary>The breakable prop behind an Object entity.</summary>
    public BreakableObject _breakableObject;

    /// <summary>
    /// ITakeDamage: a hitbox's hit, turned into the DamageStruct that Take_Damage works on (a
    /// critical hit shows as Crit, anything else as Normal). Damage is dealt on the server only.
    /// </summary>
    public void DamageEntity(GameObject _attacker, int _level, DamageType _damageType, CombatColliderType _colliderType, int _damageValue,
        ScriptableCombatElement _combatElement, ConditionSlot _conditionSlot, Vector3 _hitPoint, bool _isCriticalHit, int _threatAmount)
    {
        if (!isServer) return;
        if (_isCreep != null) { Server_CreepTakeDamage(_attacker, _damageValue, _isCriticalHit, _threatAmount); return; }
        // A creep's (or a projectile's) hit has no player side for Take_Damage to read: the hit entity
        // then stands for the sender, as in Cmd_TakeDamage. The hit entity is the target that loses health.
        StatusEntity _attackerStatus = _attacker != null && _attacker.GetComponent<Player>() != null ? _attacker.GetComponent<StatusEntity>() : this;
        DamageStruct _dmgStruct = new DamageStruct(_damageValue, 0f, DamageWeight.Punchable, _attackerStatus, _attackerStatus, this,
            _isCriticalHit ? DamageType.Crit : DamageType.Normal, false, true, FloatTextColor.White, _hitPoint);
        Take_Damage(_dmgStruct);
    }

    /// <summary>
    /// A creep's side of a hit (Take_Damage works on a player's stats): its health drops by the damage
    /// the hitbox worked out (a critical hit times the attacking player's crit power, as Take_Damage's
    /// Crit case; not below 0), the attacking player gains threat and becomes its target and is shown
    /// the damage (red for a critical hit), and the creep's hurt reaction plays. At 0 health the creep dies (Creep.LateUpdate).
    /// </summary>
    [Mirror.ServerCallback]
    public void Server_CreepTakeDamage(GameObject _attacker, int _damageValue, bool _isCriticalHit, int _threatAmount)
    {
        if (_isCreep._isDead) return;
        Player _player = _attacker != null ? _attacker.GetComponent<Player>() : null;
        if (_isCriticalHit && _player != null) _damageValue = (int)((float)_damageValue * _player._pStats.Stat_CritPowerModifier);
        _currentHealth = Mathf.Max(0, _currentHealth - _damageValue);
        if (_player != null)
        {
            _isCreep.Server_AddThreat(_player.netIdentity, Mathf.Max(1, _threatAmount));
            _isCreep.Server_HandleAggroParams();
            // The attacking player sees the damage as a number over the creep.
            _player._statusEntity._statusEntityGUI.Target_Display_FloatingNumber(netIdentity, _isCriticalHit ? FloatTextColor.Red : FloatTextColor.White, _damageValue);
        }
        _isCreep.Server_BaseCreep_OnHurt();
    }
}
