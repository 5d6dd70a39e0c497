using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which stat an attribute formula feeds (ScriptableStatAttribute picks the formula by it).
/// </summary>
public enum StatEnum
{
    HealthRegen, TotalMana, ManaRegen, Stamina, TotalCoolDownReduction, TotalArmor,
    TotalMagicResist, TotalElementalResist, TotalArcaneResist, TotalDamageBuff, TotalMagicDamageBuff
}

/// <summary>
/// How a calculated attribute value is turned into the stored stat amount.
/// </summary>
public enum StatCalcMethod { Flat, Rounded, Percentage, MasteryScaled }

/// <summary>
/// Element tags a character attacks with.
/// </summary>
public static class Element_Database
{
    public enum Type { NULL, Neutral, Fire, Ice, Lightning, Earth, Wind, Holy, Darkness, Silver }
}

/// <summary>
/// Percentage adjustments layered on top of the flat stats.
/// </summary>
[System.Serializable]
public struct StatPercentAdjust
{
    public float _atkAdjust;
    public float _critChanceAdjust;
}

/// <summary>
/// One gear slot counted into the stats: slot index and the item in it.
/// </summary>
[System.Serializable]
public struct StatGearSlot
{
    public int index;
    public ItemData item;
}

/// <summary>
/// Value bundle of an entity's stats, copied around by value (synced, projected, modified).
/// </summary>
[System.Serializable]
public struct StatStruct
{
    [Header("Combat")]
    public int _level;
    public int _atk;
    public int _matk;
    public int _def;
    public int _magdef;
    public int _stacc;
    public int creepAttack;
    public StatPercentAdjust _percAdjust;

    [Header("Totals")]
    public int _maxHealth;
    public int _maxMana;
    public int _maxStamina;
    public int _mana;
    public int _attack;
    public int _rangeP;
    public int _magicP;
    public int _critical;
    public int _magicCritical;
    public int _defense;
    public int _magicDefense;
    public int _evasion;
    public int _movespeed;
    public int _pointsInUse;

    [Header("Base (equipment)")]
    public int _baseAttackPower;
    public int _baseDexterityPower;
    public int _baseMagicPower;
    public float _baseCriticalRate;
    public float _baseMagicCriticalRate;
    public int _baseMaxHealth;
    public int _baseMaxMana;
    public int _baseMaxStamina;
    public float _baseEvasionRate;
    public int _baseDefensePower;
    public int _baseMagicDefensePower;

    [Header("Attribute Calculation")]
    public StatEnum _statEnum;
    public StatCalcMethod _statCalcMethod;
    public float _currentStatAmount;

    [Header("Character Sheet")]
    public string classTag;
    public int classTier;
    public int level;
    public int intellect;
    public int strength;
    public int dexterity;
    public int fervorMultiplier;
    public int maxHP;
    public int maxMP;
    public int currentHP;
    public int currentMP;
    public int currentEXP;
    public int currentEXPToNextLevel;
    public int maxEXPToNextLevel;
    public float attackRange;
    public float attackSpeed;
    public int defense;
    public float magicAffinity;
    public float physicalAffinity;
    public Element_Database.Type attackElement;
    public Element_Database.Type attackMagic;
    public string weaponEffect;
    public string weaponSc1;
    public string weaponSc2;
    public string skillEffect;
    public string skillSc1;
    public string skillSc2;
    public List<StatGearSlot> gearSlots;

    /// <summary>
    /// Copy of another struct; the gear slot list is copied too so the copy can be changed freely.
    /// </summary>
    public StatStruct(StatStruct _copy)
    {
        this = _copy;
        gearSlots = _copy.gearSlots != null ? new List<StatGearSlot>(_copy.gearSlots) : null;
    }
}
