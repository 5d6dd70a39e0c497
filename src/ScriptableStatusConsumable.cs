using UnityEngine;

[CreateAssetMenu(fileName = "STATUSCONSUMABLE_", menuName = "ScriptableObjects/Item/Consumables/Status Consumable", order = 0)]
public class ScriptableStatusConsumable : ScriptableConsumable
{
	[Header("Status Consumable")]
	public int _healthApply;

	public int _manaApply;

	public int _staminaApply;

	public int _expGain;

	[Space]
	public bool _resetSkillPoints;

	public bool _resetAttributePoints;

	[Space]
	public ScriptableCondition[] _selfConditions;

	public override bool CanUseConsumable(StatusEntity _statusEntity, bool _isButtonPrompt)
	{
		if (!base.CanUseConsumable(_statusEntity, _isButtonPrompt))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The effect is applied before the base consumption, the reverse of the skill scroll's order.
	/// </summary>
	public override void Use_Consumable(StatusEntity _statusEntity)
	{
		Apply_ConsumableCalculation(_statusEntity);
		base.Use_Consumable(_statusEntity);
	}

	public void Apply_ConsumableCalculation(StatusEntity _statusEntity)
	{
		StatusEntity component = _statusEntity;
		PlayerStats component2 = _statusEntity.GetComponent<PlayerStats>();
		// Each amount is applied only when nonzero, so negative values drain the stat and still
		// show a combat number.
		if (_healthApply != 0)
		{
			_statusEntity.Add_Health(_healthApply);
			CombatText._current.New_ChatText(_statusEntity._pInfo._connID, _healthApply.ToString(), CombatText.CombatTextType.COMBAT_NUMBERS);
		}
		if (_manaApply != 0)
		{
			_statusEntity._currentMana += _manaApply;
			CombatText._current.New_ChatText(_statusEntity._pInfo._connID, _manaApply.ToString(), CombatText.CombatTextType.COMBAT_MANA);
		}
		if (_staminaApply != 0)
		{
			_statusEntity._currentStamina += _staminaApply;
			CombatText._current.New_ChatText(_statusEntity._pInfo._connID, _staminaApply.ToString(), CombatText.CombatTextType.COMBAT_STAMINA);
		}
		if (_expGain != 0)
		{
			_statusEntity._pStats._currentExp += _expGain;
			CombatText._current.New_ChatText(_statusEntity._pInfo._connID, $"+{_expGain} XP.", CombatText.CombatTextType.COMBAT_DEFAULT);
		}
		if (_resetSkillPoints)
		{
			if (component.Check_SkillSlotsEmpty())
			{
				CombatText._current.New_ChatText(_statusEntity._pInfo._connID, "I dont have anything learned", CombatText.CombatTextType.COMBAT_DEFAULT);
			}
			else
			{
				// Skill points are recomputed from level through Check_Stat, and the current and boost
				// values are set equal.
				component2._currentSkillPoints = (component2._boostSkillPoints = (int)Check.Check_Stat(_statusEntity._pInfo._level, component2._baseSkillPoints, component2._skillPointAmtStat));
				component.Reset_SkillSlots();
				CombatText._current.New_ChatText(_statusEntity._pInfo._connID, "Reset Skill Points!", CombatText.CombatTextType.COMBAT_DEFAULT);
			}
		}
		if (_resetAttributePoints)
		{
			if (component2.Check_AttributesEmpty())
			{
				CombatText._current.New_ChatText(_statusEntity._pInfo._connID, "I dont have any attributes", CombatText.CombatTextType.COMBAT_DEFAULT);
			}
			else
			{
				component2._statPoints = (component2._boostStatPoints = (int)Check.Check_Stat(_statusEntity._pInfo._level, component2._baseStatPoints, component2._statPointAmtStat));
				component2._strength = (component2._boostStrength = 0);
				component2._intelligence = (component2._boostIntelligence = 0);
				component2._vitality = (component2._boostVitality = 0);
				component2._wisdom = (component2._boostWisdom = 0);
				component2._dexterity = (component2._boostDexterity = 0);
				CombatText._current.New_ChatText(_statusEntity._pInfo._connID, "Reset Attribute Points!", CombatText.CombatTextType.COMBAT_DEFAULT);
			}
		}
		// A null array throws here; an empty one skips the loop.
		if (_selfConditions.Length == 0)
		{
			return;
		}
		ScriptableCondition[] selfConditions = _selfConditions;
		foreach (ScriptableCondition scriptableCondition in selfConditions)
		{
			// Null entries in the list are skipped, and conditions are applied by asset name.
			if (scriptableCondition != null)
			{
				component.Net_ApplySelfStatusCondition(scriptableCondition.name, _statusEntity.gameObject);
			}
		}
	}
}
