/*
 * Defines a consumable that teaches its skill. The use check refuses it when the skill can't be
 * learned now; otherwise use adds the skill to the entity's slots, syncs them and assigns a
 * hotkey.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SKILLSCROLL_", menuName = "ScriptableObjects/Item/Consumables/Skill Scroll", order = 0)]
public class ScriptableSkillScroll : ScriptableConsumable
{
	[Header("Skill Scroll Consumable")]
	public ScriptableSkill _scriptableSkill;

	public override bool CanUseConsumable(StatusEntity _statusEntity, bool _isButtonPrompt)
	{
		if (!base.CanUseConsumable(_statusEntity, _isButtonPrompt))
		{
			return false;
		}
		// Refused when a skill with this asset's name is already known, or while another skill is
		// readied.
		if (_statusEntity._Skills.Skill_NameExist(_scriptableSkill.name))
		{
			return false;
		}
		if (!string.IsNullOrEmpty(_statusEntity._Skills._readySkill._skillName))
		{
			return false;
		}
		return true;
	}

	public override void Use_Consumable(StatusEntity _statusEntity)
	{
		base.Use_Consumable(_statusEntity);
		Apply_SkillScroll(_statusEntity);
	}

	public void Apply_SkillScroll(StatusEntity _statusEntity)
	{
		_statusEntity._statBuff = string.Concat(_statusEntity._statBuff, " | Learned ", _scriptableSkill._skillName, " ");
		_statusEntity._Skills._skillSlots.Add(new SkillParams
		{
			_scriptableSkill = _scriptableSkill,
			_skillName = _scriptableSkill.name,
			_keyHandle = _scriptableSkill._keyHandle
		});
		_statusEntity._Skills.Net_UpdateSkillSlots(_statusEntity._Skills._skillSlots);
		// The slot count after the Add is passed, so with two slots before, 3 goes along with the
		// skill's key handle.
		_statusEntity._Skills.Cmd_AllocateSkillToHotkey(_scriptableSkill._keyHandle.ToString(), _statusEntity._Skills._skillSlots.Count, "UNASSIGNED");
	}
}
