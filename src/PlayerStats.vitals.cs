using UnityEngine;

public partial class PlayerStats
{
    [Header("Vitals / Defense")]
    [Tooltip("Next hit is absorbed entirely (set by a shield effect, cleared when used).")]
    public bool _forceAbsorbHit;
    public float _critPowerModifier = 1.5f;
    [Range(0f, 100f)]
    public float _shieldChance = 25f;

    /// <summary>Maximum health from the stats (at least 1).</summary>
    public int Stat_Health => Mathf.Max(1, _statStruct.maxHP);
    public int Stat_Mana => Mathf.Max(0, _statStruct.maxMP);
    public int Stat_Stamina => Mathf.Max(0, _statStruct._maxStamina);
    /// <summary>Damage multiplier of critical hits.</summary>
    public float Stat_CritPowerModifier => _critPowerModifier;

    /// <summary>Defensive stats the receiver of a hit rolls its block against.</summary>
    public DefensePackage Return_DefensePackage()
    {
        return new DefensePackage
        {
            _shieldChanceStat = _shieldChance,
            _defense = _statStruct.defense + _statStruct._def,
            _magicDefense = _statStruct._magdef,
            _evasion = _statStruct._evasion
        };
    }
}
