/*
 * Defines a consumable that, when used, adds its set health, mana, stamina and experience to the
 * entity. It can also reset skill or attribute points and applies its self conditions. Each effect
 * is reported as combat text on the entity's connection. Its use check adds nothing to the base
 * check.
 */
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

	public override void Use_Consumable(StatusEntity _statusEntity)
	{
		// The effects are applied before the base consumable handling runs.
		Apply_ConsumableCalculation(_statusEntity);
		base.Use_Consumable(_statusEntity);
	}

	public void Apply_ConsumableCalculation(StatusEntity _statusEntity)
	{
		PlayerStats _pStats = _statusEntity.GetComponent<PlayerStats>();
		// Each amount acts only when nonzero; a negative value lowers the stat by that much, and
		// its combat text shows the negative number.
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
			// With no skills learned only a message is shown. Otherwise, points are recomputed
			// from the level by Check.Check_Stat and written to both the current and boost fields
			// before the slots are cleared.
			if (_statusEntity.Check_SkillSlotsEmpty())
			{
				CombatText._current.New_ChatText(_statusEntity._pInfo._connID, "I dont have anything learned", CombatText.CombatTextType.COMBAT_DEFAULT);
			}
			else
			{
				_pStats._currentSkillPoints = (_pStats._boostSkillPoints = (int)Check.Check_Stat(_statusEntity._pInfo._level, _pStats._baseSkillPoints, _pStats._skillPointAmtStat));
				_statusEntity.Reset_SkillSlots();
				CombatText._current.New_ChatText(_statusEntity._pInfo._connID, "Reset Skill Points!", CombatText.CombatTextType.COMBAT_DEFAULT);
			}
		}
		if (_resetAttributePoints)
		{
			if (_pStats.Check_AttributesEmpty())
			{
				CombatText._current.New_ChatText(_statusEntity._pInfo._connID, "I dont have any attributes", CombatText.CombatTextType.COMBAT_DEFAULT);
			}
			else
			{
				// Same for attributes: the point pool is rebuilt from the level, and all five
				// attributes and their boosts go to 0.
				_pStats._statPoints = (_pStats._boostStatPoints = (int)Check.Check_Stat(_statusEntity._pInfo._level, _pStats._baseStatPoints, _pStats._statPointAmtStat));
				_pStats._strength = (_pStats._boostStrength = 0);
				_pStats._intelligence = (_pStats._boostIntelligence = 0);
				_pStats._vitality = (_pStats._boostVitality = 0);
				_pStats._wisdom = (_pStats._boostWisdom = 0);
				_pStats._dexterity = (_pStats._boostDexterity = 0);
				CombatText._current.New_ChatText(_statusEntity._pInfo._connID, "Reset Attribute Points!", CombatText.CombatTextType.COMBAT_DEFAULT);
			}
		}
		if (_selfConditions.Length == 0)
		{
			return;
		}
		// Null entries are skipped; each condition is applied to the entity itself by its asset
		// name.
		foreach (ScriptableCondition scriptableCondition in _selfConditions)
		{
			if (scriptableCondition != null)
			{
				_statusEntity.Net_ApplySelfStatusCondition(scriptableCondition.name, _statusEntity.gameObject);
			}
		}
	}
}
