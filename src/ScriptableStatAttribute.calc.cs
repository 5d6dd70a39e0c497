using UnityEngine;

public partial class ScriptableStatAttribute
{
    /// <summary>
    /// Turns a calculated attribute value into the stored stat amount by the stat's method.
    /// </summary>
    public float CC_Modify_StatStructVal(float _calculatedStat, StatCalcMethod _method, CombatMastery _mastery)
    {
        switch (_method)
        {
            case StatCalcMethod.Rounded: return Mathf.Round(_calculatedStat);
            case StatCalcMethod.Percentage: return _calculatedStat * 0.01f;
            case StatCalcMethod.MasteryScaled: return _calculatedStat * (_mastery != null ? _mastery.Get_MasteryMultiplier() : 1f);
            default: return _calculatedStat;
        }
    }

    /// <summary>
    /// One pass of Calculate_StatStruct over table entry i: works the entry out by the stat's formula
    /// (the level comes from the combat mastery, else the struct). An entry giving a value ends the
    /// search (returns false); an entry giving nothing lets it go on.
    /// </summary>
    public bool GetAttributeValue(int i, ref int _atbValue, ref StatStruct _statStruct, ref CombatMastery _mastery, ref bool _calcEnded, ref int _startPointAt, ref float _calculatedStat)
    {
        if (_calcEnded) return false;
        StatCalcContext _context = new StatCalcContext { _attribute = this, _atbValue = _atbValue, _currentLevel = _mastery != null ? _mastery._masteryLevel : _statStruct._level, _statStruct = _statStruct };
        StatCalcStep _step = new StatCalcStep { i = i };
        switch (_statStruct._statEnum)
        {
            case StatEnum.HealthRegen: Calculate_HealthRegen(ref _context, ref _step); break;
            case StatEnum.TotalMana: Calculate_TotalMana(ref _context, ref _step); break;
            case StatEnum.ManaRegen: Calculate_ManaRegen(ref _context, ref _step); break;
            case StatEnum.Stamina: Calculate_Stamina(ref _context, ref _step); break;
            case StatEnum.TotalCoolDownReduction: Calculate_CoolDownReduction(ref _context, ref _step); break;
            case StatEnum.TotalArmor: Calculate_Armor(ref _context, ref _step); break;
            case StatEnum.TotalMagicResist: Calculate_MagicResist(ref _context, ref _step); break;
            case StatEnum.TotalElementalResist: Calculate_ElementalResist(ref _context, ref _step); break;
            case StatEnum.TotalArcaneResist: Calculate_ArcaneResist(ref _context, ref _step); break;
            case StatEnum.TotalDamageBuff: Calculate_DamageBuff(ref _context, ref _step); break;
            case StatEnum.TotalMagicDamageBuff: Calculate_MagicDamageBuff(ref _context, ref _step); break;
        }
        if (_step._calculatedStat == 0f) return true;
        _calculatedStat = _step._multiplier != 0f ? _step._calculatedStat * _step._multiplier : _step._calculatedStat;
        _startPointAt = i;
        _calcEnded = true;
        return false;
    }
}
