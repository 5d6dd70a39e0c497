/*
 * Turns an attribute's points into a combat stat value for a player. Apply_AttributeCalculation
 * and Project_AttributeCalculation both call Calculate_StatStruct, which walks the _statStructs
 * table through GetAttributeValue. It then passes the accumulated value and the stat's calculation
 * method through CC_Modify_StatStructVal together with the player's CombatMastery. Apply writes
 * the result as both the current and the base amount, while Project writes it only as the
 * projected value. Calculate_StatByEnum sends a StatCalcContext to one formula per stat type. Each
 * formula reads a table entry's amount and base multiplier together with the attribute value and
 * fills a StatCalcStep.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "attribute_", menuName = "ScriptableObjects/Game Logic/Stat Attribute", order = 3)]
public partial class ScriptableStatAttribute : ScriptableObject
{
    public string _attributeName;
    public Sprite _attributeIcon;
    public Color _attributeStringColor;
    [TextArea] public string _attributeDescriptor;

    [Header("Combat Stat Modifiers")]
    public AttributeModifierStruct[] _statStructs;

    /// <summary>
    /// The current and base amounts both receive the same computed value, so any earlier base
    /// amount for this stat is replaced.
    /// </summary>
    public void Apply_AttributeCalculation(PlayerStats _pStats, int _atbValue, StatStruct _statStruct)
    {
        // We know our current level, for the starting value.
        StatStruct _getPointStruct = Calculate_StatStruct(_pStats, _atbValue, _statStruct);

        // We want to set the value on the player's STAT struct
        _pStats.Set_CurrentStatAmount(_statStruct, _getPointStruct._currentStatAmount);
        _pStats.Set_BaseStatAmount(_statStruct, _getPointStruct._currentStatAmount);
    }

    /// <summary>
    /// Same calculation as Apply_AttributeCalculation, but only the projected value is written; the
    /// current and base amounts stay as they were.
    /// </summary>
    public void Project_AttributeCalculation(PlayerStats _pStats, int _atbValue, StatStruct _statStruct)
    {
        // We know our current level, for the starting value.
        StatStruct _getPointStruct = Calculate_StatStruct(_pStats, _atbValue, _statStruct);

        // We want to set the value on the THEORETICAL stat points struct
        _pStats.Set_ProjectStatCurrentValue(_statStruct, _getPointStruct._currentStatAmount);
    }

    /// <summary>
    /// _statStruct supplies the stat type and the calculation method. The returned struct sets only
    /// _currentStatAmount and _statCalcMethod, and its other fields keep their defaults.
    /// </summary>
    public StatStruct Calculate_StatStruct(PlayerStats _pStats, int _atbValue, StatStruct _statStruct)
    {
        // We know our current level, for the starting value.
        CombatMastery _mastery = _pStats.GetComponent<CombatMastery>();

        // For example, Arcana starts at 10, we know we have to look for a 10,
        // in the combat modifier lists for a value of 10.

        // I also want to make sure what we DIDN'T get, isn't clamped. I want the code to stop running
        // after it finds a number it can work with.

        bool _calcEnded = false;
        // _calcEnded, _startPointAt and _calculatedStat are handed to GetAttributeValue by
        // reference, so each call sees what earlier iterations left in them.
        int _startPointAt = 0;
        // Starts at zero: with an empty _statStructs the loop never runs, and zero goes to
        // CC_Modify_StatStructVal.
        float _calculatedStat = 0;

        // First we loop through the stat attribute array
        for (int i = 0; i < _statStructs.Length; i++)
        {
            // The walk stops at the first index for which GetAttributeValue returns false.
            // _atbValue, _statStruct and _mastery are also passed by reference, so that call may
            // change them for later iterations and for the final step.
            if (!GetAttributeValue(i, ref _atbValue, ref _statStruct, ref _mastery, ref _calcEnded, ref _startPointAt, ref _calculatedStat)) break;
        }

        // _mastery is null when the player object carries no CombatMastery component, and it is
        // passed on as null in that case.
        return new StatStruct { _currentStatAmount = CC_Modify_StatStructVal(_calculatedStat, _statStruct._statCalcMethod, _mastery), _statCalcMethod = _statStruct._statCalcMethod, };
    }

    /// <summary>
    /// Picks the formula for the context's stat type and returns its step; any other stat type
    /// leaves the step with zero values.
    /// </summary>
    public StatCalcStep Calculate_StatByEnum(int i, ref StatCalcContext _context)
    {
        // i records which table index the step belongs to; _calculatedStat and _multiplier stay
        // zero until a formula fills them.
        StatCalcStep _step = new StatCalcStep { i = i };

        // Only the stat enum picks the formula; the attribute matters only inside the formulas
        // that test its name.
        switch (_context._statStruct._statEnum)
        {
            case StatEnum.HealthRegen:
                Calculate_HealthRegen(ref _context, ref _step);
                break;
            case StatEnum.TotalMana:
                Calculate_TotalMana(ref _context, ref _step);
                break;
            case StatEnum.ManaRegen:
                Calculate_ManaRegen(ref _context, ref _step);
                break;
            case StatEnum.Stamina:
                Calculate_Stamina(ref _context, ref _step);
                break;
            case StatEnum.TotalCoolDownReduction:
                Calculate_CoolDownReduction(ref _context, ref _step);
                break;
            case StatEnum.TotalArmor:
                Calculate_Armor(ref _context, ref _step);
                break;
            case StatEnum.TotalMagicResist:
                Calculate_MagicResist(ref _context, ref _step);
                break;
            case StatEnum.TotalElementalResist:
                Calculate_ElementalResist(ref _context, ref _step);
                break;
            case StatEnum.TotalArcaneResist:
                Calculate_ArcaneResist(ref _context, ref _step);
                break;
            case StatEnum.TotalDamageBuff:
                Calculate_DamageBuff(ref _context, ref _step);
                break;
            case StatEnum.TotalMagicDamageBuff:
                Calculate_MagicDamageBuff(ref _context, ref _step);
                break;
        }
        return _step;
    }

    /// <summary>
    /// From the level onward (i &gt;= _currentLevel), entry i itself is used. Below the level,
    /// entry i+1 is used while that index is still below the level. Value = amount + base
    /// multiplier × attribute value, paired with the endurance regen multiplier: amount 2,
    /// multiplier 1 and attribute 10 give 12. A _currentLevel of 0 sends every i down the first
    /// branch.
    /// </summary>
    public void Calculate_HealthRegen(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            _step._calculatedStat = ((float)_statStructs[_step.i]._statStruct._currentStatAmount + (_statStructs[_step.i]._statBaseMultiplier * _context._atbValue));
            _step._multiplier = GlobalVariables._enduranceRegenMultiplier;
            return;
        }
        else
        {
            // At i = _currentLevel − 1 none of the following index tests passes, so the step
            // returns with zero values.
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = ((float)_statStructs[_step.i + 1]._statStruct._currentStatAmount + (_statStructs[_step.i + 1]._statBaseMultiplier * _context._atbValue));
                _step._multiplier = GlobalVariables._enduranceRegenMultiplier;
                return;
            }
            if (_step.i + 2 < _context._currentLevel)
            {
                _step._calculatedStat = ((float)_statStructs[_step.i + 2]._statStruct._currentStatAmount + (_statStructs[_step.i + 2]._statBaseMultiplier * _context._atbValue));
                _step._multiplier = GlobalVariables._enduranceRegenMultiplier;
                return;
            }
            if (_step.i + 3 < _context._currentLevel)
            {
                _step._calculatedStat = ((float)_statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * _context._atbValue));
                _step._multiplier = GlobalVariables._enduranceRegenMultiplier;
                return;
            }
            return;
        }
    }

    /// <summary>
    /// Same choice of entry as Calculate_HealthRegen, with no _multiplier set. The attribute
    /// asset's name picks a factor: a name containing "Arcana" multiplies the sum, otherwise one
    /// containing "Endurance" doubles it, and any other name leaves it as computed. The Arcana
    /// factor is 3.65 on entry i and on entry i+3, and 3.75 on entries i+1 and i+2.
    /// </summary>
    public void Calculate_TotalMana(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            // Amount 10, multiplier 1 and attribute 8 give 18; an Arcana attribute makes it 18 ×
            // 3.65 = 65.7, an Endurance one makes it 36.
            _step._calculatedStat = ((float)_statStructs[_step.i]._statStruct._currentStatAmount + (_statStructs[_step.i]._statBaseMultiplier * _context._atbValue));
            // Contains is case-sensitive and matches anywhere in the asset name. "Arcana" is
            // tested first, so a name containing both words gets the Arcana factor.
            if (!_context._attribute.name.Contains("Arcana"))
            {
                if (!_context._attribute.name.Contains("Endurance"))
                {
                    return;
                }
                _step._calculatedStat *= 2;
                return;
            }
            else
            {
                _step._calculatedStat *= 3.65f;
                return;
            }
        }
        else
        {
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = ((float)_statStructs[_step.i + 1]._statStruct._currentStatAmount + (_statStructs[_step.i + 1]._statBaseMultiplier * _context._atbValue));
                if (!_context._attribute.name.Contains("Arcana"))
                {
                    if (!_context._attribute.name.Contains("Endurance"))
                    {
                        return;
                    }
                    _step._calculatedStat *= 2;
                    return;
                }
                else
                {
                    _step._calculatedStat *= 3.75f;
                    return;
                }
            }
            else
            {
                if (_step.i + 2 < _context._currentLevel)
                {
                    _step._calculatedStat = ((float)_statStructs[_step.i + 2]._statStruct._currentStatAmount + (_statStructs[_step.i + 2]._statBaseMultiplier * _context._atbValue));
                    if (!_context._attribute.name.Contains("Arcana"))
                    {
                        if (!_context._attribute.name.Contains("Endurance"))
                        {
                            return;
                        }
                        _step._calculatedStat *= 2;
                        return;
                    }
                    else
                    {
                        _step._calculatedStat *= 3.75f;
                        return;
                    }
                }
                else
                {
                    if (_step.i + 3 < _context._currentLevel)
                    {
                        _step._calculatedStat = ((float)_statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * _context._atbValue));
                        if (!_context._attribute.name.Contains("Arcana"))
                        {
                            if (!_context._attribute.name.Contains("Endurance"))
                            {
                                return;
                            }
                            _step._calculatedStat *= 2;
                            return;
                        }
                        else
                        {
                            // Recomputes the entry sum and multiplies it in one expression, which
                            // gives the same value as scaling the sum already stored.
                            _step._calculatedStat = ((float)_statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * _context._atbValue)) * 3.65f;
                            return;
                        }
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Same entry choice and name factors as Calculate_TotalMana (Arcana 3.65 on entries i and i+3,
    /// 3.75 on i+1 and i+2; Endurance 2), with no _multiplier set.
    /// </summary>
    public void Calculate_ManaRegen(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            // Amount 1, multiplier 1 and attribute 4 give 5; with an Arcana attribute this becomes
            // 18.25.
            _step._calculatedStat = _statStructs[_step.i]._statStruct._currentStatAmount + (_statStructs[_step.i]._statBaseMultiplier * _context._atbValue);
            if (!_context._attribute.name.Contains("Arcana"))
            {
                if (!_context._attribute.name.Contains("Endurance"))
                {
                    return;
                }
                _step._calculatedStat *= 2f;
                return;
            }
            else
            {
                _step._calculatedStat *= 3.65f;
                return;
            }
        }
        else
        {
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = _statStructs[_step.i + 1]._statStruct._currentStatAmount + (_statStructs[_step.i + 1]._statBaseMultiplier * _context._atbValue);
                if (!_context._attribute.name.Contains("Arcana"))
                {
                    if (!_context._attribute.name.Contains("Endurance"))
                    {
                        return;
                    }
                    _step._calculatedStat *= 2f;
                    return;
                }
                else
                {
                    _step._calculatedStat *= 3.75f;
                    return;
                }
            }
            else
            {
                if (_step.i + 2 < _context._currentLevel)
                {
                    _step._calculatedStat = _statStructs[_step.i + 2]._statStruct._currentStatAmount + (_statStructs[_step.i + 2]._statBaseMultiplier * _context._atbValue);
                    if (!_context._attribute.name.Contains("Arcana"))
                    {
                        if (!_context._attribute.name.Contains("Endurance"))
                        {
                            return;
                        }
                        _step._calculatedStat *= 2f;
                        return;
                    }
                    else
                    {
                        _step._calculatedStat *= 3.75f;
                        return;
                    }
                }
                else
                {
                    if (_step.i + 3 < _context._currentLevel)
                    {
                        _step._calculatedStat = _statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * _context._atbValue);
                        if (!_context._attribute.name.Contains("Arcana"))
                        {
                            if (!_context._attribute.name.Contains("Endurance"))
                            {
                                return;
                            }
                            _step._calculatedStat *= 2f;
                            return;
                        }
                        else
                        {
                            _step._calculatedStat = (_statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * _context._atbValue)) * 3.65f;
                            return;
                        }
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Only "Endurance" in the attribute name changes the value: ×2.65 on entries i, i+1 and i+2,
    /// and ×2 on entry i+3. No _multiplier is set.
    /// </summary>
    public void Calculate_Stamina(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            // A sum of 10 with an Endurance attribute gives 26.5; any other attribute keeps 10.
            _step._calculatedStat = (float)_statStructs[_step.i]._statStruct._currentStatAmount + (_statStructs[_step.i]._statBaseMultiplier * _context._atbValue);
            if (!_context._attribute.name.Contains("Endurance"))
            {
                return;
            }
            _step._calculatedStat *= 2.65f;
            return;
        }
        else
        {
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 1]._statStruct._currentStatAmount + (_statStructs[_step.i + 1]._statBaseMultiplier * _context._atbValue);
                if (!_context._attribute.name.Contains("Endurance"))
                {
                    return;
                }
                _step._calculatedStat *= 2.65f;
                return;
            }
            else
            {
                if (_step.i + 2 < _context._currentLevel)
                {
                    _step._calculatedStat = (float)_statStructs[_step.i + 2]._statStruct._currentStatAmount + (_statStructs[_step.i + 2]._statBaseMultiplier * _context._atbValue);
                    if (!_context._attribute.name.Contains("Endurance"))
                    {
                        return;
                    }
                    _step._calculatedStat *= 2.65f;
                    return;
                }
                else
                {
                    if (_step.i + 3 < _context._currentLevel)
                    {
                        _step._calculatedStat = (float)_statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * _context._atbValue);
                        if (!_context._attribute.name.Contains("Endurance"))
                        {
                            return;
                        }
                        _step._calculatedStat *= 2;
                        return;
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Same entry choice. The attribute value is halved with integer division before scaling, so
    /// attribute 7 counts as 3: amount 2 and multiplier 1 give 5. No name factor or _multiplier
    /// applies.
    /// </summary>
    public void Calculate_CoolDownReduction(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            _step._calculatedStat = (float)_statStructs[_step.i]._statStruct._currentStatAmount + (_statStructs[_step.i]._statBaseMultiplier * (_context._atbValue / 2));
            return;
        }
        else
        {
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 1]._statStruct._currentStatAmount + (_statStructs[_step.i + 1]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            if (_step.i + 2 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 2]._statStruct._currentStatAmount + (_statStructs[_step.i + 2]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            if (_step.i + 3 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            return;
        }
    }

    /// <summary>
    /// Here the entry amount multiplies instead of adding: amount × (base multiplier × halved
    /// attribute). With amount 4, multiplier 1 and attribute 7 this gives 4 × 3 = 12. An amount of
    /// 0, or an attribute value of 0 or 1, gives 0.
    /// </summary>
    public void Calculate_Armor(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            _step._calculatedStat = (float)_statStructs[_step.i]._statStruct._currentStatAmount * (_statStructs[_step.i]._statBaseMultiplier * (_context._atbValue / 2));
            return;
        }
        else
        {
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 1]._statStruct._currentStatAmount * (_statStructs[_step.i + 1]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            if (_step.i + 2 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 2]._statStruct._currentStatAmount * (_statStructs[_step.i + 2]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            if (_step.i + 3 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 3]._statStruct._currentStatAmount * (_statStructs[_step.i + 3]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            return;
        }
    }

    /// <summary>
    /// Same additive, halved-attribute formula as Calculate_CoolDownReduction, with no name factor
    /// or _multiplier.
    /// </summary>
    public void Calculate_MagicResist(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            _step._calculatedStat = (float)_statStructs[_step.i]._statStruct._currentStatAmount + (_statStructs[_step.i]._statBaseMultiplier * (_context._atbValue / 2));
            return;
        }
        else
        {
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 1]._statStruct._currentStatAmount + (_statStructs[_step.i + 1]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            if (_step.i + 2 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 2]._statStruct._currentStatAmount + (_statStructs[_step.i + 2]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            if (_step.i + 3 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            return;
        }
    }

    /// <summary>
    /// Same formula as Calculate_MagicResist, applied to this stat's table.
    /// </summary>
    public void Calculate_ElementalResist(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            _step._calculatedStat = (float)_statStructs[_step.i]._statStruct._currentStatAmount + (_statStructs[_step.i]._statBaseMultiplier * (_context._atbValue / 2));
            return;
        }
        else
        {
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 1]._statStruct._currentStatAmount + (_statStructs[_step.i + 1]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            if (_step.i + 2 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 2]._statStruct._currentStatAmount + (_statStructs[_step.i + 2]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            if (_step.i + 3 < _context._currentLevel)
            {
                _step._calculatedStat = (float)_statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            return;
        }
    }

    /// <summary>
    /// Same formula as Calculate_MagicResist, applied to this stat's table.
    /// </summary>
    public void Calculate_ArcaneResist(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            _step._calculatedStat = _statStructs[_step.i]._statStruct._currentStatAmount + (_statStructs[_step.i]._statBaseMultiplier * (_context._atbValue / 2));
            return;
        }
        else
        {
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = _statStructs[_step.i + 1]._statStruct._currentStatAmount + (_statStructs[_step.i + 1]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            if (_step.i + 2 < _context._currentLevel)
            {
                _step._calculatedStat = _statStructs[_step.i + 2]._statStruct._currentStatAmount + (_statStructs[_step.i + 2]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            if (_step.i + 3 < _context._currentLevel)
            {
                _step._calculatedStat = _statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * (_context._atbValue / 2));
                return;
            }
            return;
        }
    }

    /// <summary>
    /// (amount + base multiplier × halved attribute) × 0.025, paired with the damage increase
    /// percentage multiplier. Amount 10, multiplier 1 and attribute 10 give (10 + 5) × 0.025 =
    /// 0.375.
    /// </summary>
    public void Calculate_DamageBuff(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            _step._calculatedStat = ((float)_statStructs[_step.i]._statStruct._currentStatAmount + (_statStructs[_step.i]._statBaseMultiplier * (_context._atbValue / 2))) * 0.025f;
            _step._multiplier = GlobalVariables._damageIncreasePercentageMultiplier;
            return;
        }
        else
        {
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = ((float)_statStructs[_step.i + 1]._statStruct._currentStatAmount + (_statStructs[_step.i + 1]._statBaseMultiplier * (_context._atbValue / 2))) * 0.025f;
                _step._multiplier = GlobalVariables._damageIncreasePercentageMultiplier;
                return;
            }
            if (_step.i + 2 < _context._currentLevel)
            {
                _step._calculatedStat = ((float)_statStructs[_step.i + 2]._statStruct._currentStatAmount + (_statStructs[_step.i + 2]._statBaseMultiplier * (_context._atbValue / 2))) * 0.025f;
                _step._multiplier = GlobalVariables._damageIncreasePercentageMultiplier;
                return;
            }
            if (_step.i + 3 < _context._currentLevel)
            {
                _step._calculatedStat = ((float)_statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * (_context._atbValue / 2))) * 0.025f;
                _step._multiplier = GlobalVariables._damageIncreasePercentageMultiplier;
                return;
            }
            return;
        }
    }

    /// <summary>
    /// Same as Calculate_DamageBuff but scaled by 0.01 and paired with the magic damage multiplier;
    /// the same inputs give 0.15.
    /// </summary>
    public void Calculate_MagicDamageBuff(ref StatCalcContext _context, ref StatCalcStep _step)
    {
        if (_step.i >= _context._currentLevel)
        {
            _step._calculatedStat = ((float)_statStructs[_step.i]._statStruct._currentStatAmount + (_statStructs[_step.i]._statBaseMultiplier * (_context._atbValue / 2))) * 0.01f;
            _step._multiplier = GlobalVariables._magicDamageIncreasePercentageMultiplier;
            return;
        }
        else
        {
            if (_step.i + 1 < _context._currentLevel)
            {
                _step._calculatedStat = ((float)_statStructs[_step.i + 1]._statStruct._currentStatAmount + (_statStructs[_step.i + 1]._statBaseMultiplier * (_context._atbValue / 2))) * 0.01f;
                _step._multiplier = GlobalVariables._magicDamageIncreasePercentageMultiplier;
                return;
            }
            if (_step.i + 2 < _context._currentLevel)
            {
                _step._calculatedStat = ((float)_statStructs[_step.i + 2]._statStruct._currentStatAmount + (_statStructs[_step.i + 2]._statBaseMultiplier * (_context._atbValue / 2))) * 0.01f;
                _step._multiplier = GlobalVariables._magicDamageIncreasePercentageMultiplier;
                return;
            }
            if (_step.i + 3 < _context._currentLevel)
            {
                _step._calculatedStat = ((float)_statStructs[_step.i + 3]._statStruct._currentStatAmount + (_statStructs[_step.i + 3]._statBaseMultiplier * (_context._atbValue / 2))) * 0.01f;
                _step._multiplier = GlobalVariables._magicDamageIncreasePercentageMultiplier;
                return;
            }
            return;
        }
    }

    /// <summary>
    /// The inputs one formula reads: the attribute asset (its name picks the name-based factors),
    /// the attribute value, the level that decides between direct and shifted entries, and the stat
    /// being computed (its _statEnum picks the formula).
    /// </summary>
    public struct StatCalcContext
    {
        public ScriptableStatAttribute _attribute;
        public int _atbValue;
        public int _currentLevel;
        public StatStruct _statStruct;
    }

    /// <summary>
    /// The output of one formula: i is the table index it ran for, _calculatedStat is the value,
    /// and _multiplier is the global multiplier paired with it, zero for formulas that set none.
    /// </summary>
    public struct StatCalcStep
    {
        public int i;
        public float _calculatedStat;
        public float _multiplier;
    }
}
