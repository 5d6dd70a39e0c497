using UnityEngine;

/// <summary>
/// Named modifier applied to a creep when it spawns (e.g. "Enraged", "Shielded"): scales its
/// attack and can hide it from targeting.
/// </summary>
[CreateAssetMenu(fileName = "statModifier_", menuName = "ScriptableObjects/Game Logic/Stat Modifier", order = 4)]
public class ScriptableStatModifier : ScriptableObject
{
    public string _gName;

    [Header("Base Stat Modifiers")]
    public float _attackMultiplier = 1f;
    public int _attackBonus;
    public bool _setUntargetable;

    /// <summary>
    /// Applies the modifier to the given attack value and targetable flag of the creep.
    /// </summary>
    public void Apply_BaseStatModifier(ref int _atk, ref bool _isTargetable, Creep _creep)
    {
        _atk = Mathf.RoundToInt(_atk * _attackMultiplier) + _attackBonus;
        if (_setUntargetable)
            _isTargetable = false;
    }
}
