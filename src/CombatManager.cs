using UnityEngine;

/// <summary>
/// Works out the damage of a hitbox owned by a player or a creep against what it just hit.
/// </summary>
public static class CombatManager
{
    /// <summary>
    /// Attack (magic attack for magical hitboxes) of the owner against the defense, magic defense
    /// and level of the player or creep hit, with the hitbox's base damage scaled by its percent
    /// and the crit chance the hitbox cached (none when it ignores crits).
    /// </summary>
    public static StatLogics ManageCombatCollider(CombatCollider _collider, PlayerStats _playerOwner, Creep _creepOwner, DamageWeight _weight)
    {
        StatLogics _sl = new StatLogics();
        bool _magic = _collider._dmgType == DamageType.MagicalDamage;

        int _attack = 0;
        if (_playerOwner != null) _attack = _magic ? _playerOwner._statStruct._matk : _playerOwner._statStruct._atk;
        else if (_creepOwner != null) _attack = _magic ? _creepOwner._statStruct._matk : _creepOwner._statStruct._atk;

        int _defense = 0, _level = 0;
        if (_collider._hitPlayer != null)
        {
            _defense = _magic ? _collider._hitPlayer._statStruct._magdef : _collider._hitPlayer._statStruct._def;
            _level = _collider._hitPlayer._statStruct._level;
        }
        else if (_collider._hitCreep != null)
        {
            _defense = _magic ? _collider._hitCreep._statStruct._magdef : _collider._hitCreep._statStruct._def;
            _level = _collider._hitCreep._statStruct._level;
        }

        _sl._critChance = _collider._ignoreCriticalChance ? 0f : Mathf.Clamp01(_magic ? _collider._setMagicCritChance : _collider._setPhysCritChance);
        return _sl.CalculateDamagePhysical(_attack, _defense, _level, Mathf.RoundToInt(_collider._damage * _collider._damagePercent));
    }
}
