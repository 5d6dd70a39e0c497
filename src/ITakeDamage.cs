using UnityEngine;

/// <summary>
/// Anything a CombatCollider can hurt. The hitbox hands over its owner, the level it was worked
/// out for, the damage kind and source, the damage, the element, a condition to apply, the hit
/// point, whether it was a critical hit, and the threat it adds.
/// </summary>
public interface ITakeDamage
{
    void DamageEntity(GameObject _attacker, int _level, DamageType _damageType, CombatColliderType _colliderType, int _damageValue,
        ScriptableCombatElement _combatElement, ConditionSlot _conditionSlot, Vector3 _hitPoint, bool _isCriticalHit, int _threatAmount);
}
