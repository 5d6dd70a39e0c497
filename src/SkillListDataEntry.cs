using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mirror;

/// <summary>
/// Skill cell of the skills menu: its skill's icon and rank, the rank-up button that learns it with
/// a skill point, and the icon that puts it in the loadout.
/// </summary>
public class SkillListDataEntry : ListDataEntry {

	public PlayerStats _pStats = null;
	public PlayerCasting _pCasting = null; 

	//Skill ListData
	[Header ("Skill List Data Entry")]
	public ScriptableSkill _scriptSkill;
	public SkillTier _skillTier = SkillTier.Tier1_Skill;
	public int _skillStructIndex;
	public bool _emptySkillStruct = true, _isBonusSkillStruct = false;
	public SkillStruct _skillStruct;

	// Skill Cell Components
	[Space]
	[SerializeField] RectTransform _skillIconTransform;
	[SerializeField] Image _bonusSkillBackdrop;
	[SerializeField] Image _skillIcon;
	[SerializeField] Image _skillIconOverlay;
	[SerializeField] Sprite _skillOverlaySprite;
	[SerializeField] Sprite _passiveOverlaySprite;

	[Space]
	[SerializeField] Text _skillNameText;
	[SerializeField] public Text _skillRankText;
	[SerializeField] Button _skillRankUpButton;
	public float _skillRankUpButtonBuffer = 0f;

	// Skill ToolTip Config
	[Header ("Tooltip Config")]
	[SerializeField] Vector3 _skillToolTipAnchor = new Vector3 (-425f, 300f, 0f);

	// Update Skill List Data Entry
	public void Update () {
		if (_skillRankUpButtonBuffer > 0f) _skillRankUpButtonBuffer -= Time.deltaTime;
		Handle_SkillData ();
	}

	// The player's library slot of this skill: its struct holds the learned rank.
	SkillLibrarySlot LibrarySlot => _pCasting._skillLibrary.Find (_slot => _slot._scriptSkill == _scriptSkill);

	// Handle Skill Data Setup, Icon Visuals
	public void Handle_SkillData () {
		_skillStruct = LibrarySlot._skillStruct;
		_emptySkillStruct = _skillStruct._skillRank <= 0;
		_skillIcon.sprite = _scriptSkill._skillIcon;
		_skillIconOverlay.sprite = _scriptSkill._isPassive ? _passiveOverlaySprite : _skillOverlaySprite;
		_skillNameText.text = _scriptSkill._skillName;
		_skillRankText.text = _skillStruct._skillRank + "/" + _scriptSkill._maxRank;
		_skillRankUpButton.interactable = _pStats._currentSkillPoints > 0 && _skillStruct._skillRank < _scriptSkill._maxRank;
	}

	// The rank-up button: a skill point learns the skill or raises its rank, and the loadout slot holding it.
	public void Init_UpgradeSkillRank () {
		SkillLibrarySlot _slot = LibrarySlot;
		if (_skillRankUpButtonBuffer > 0f || _pStats._currentSkillPoints <= 0 || _slot._skillStruct._skillRank >= _slot._maxRank) return;
		_skillRankUpButtonBuffer = 0.25f;
		_pStats._currentSkillPoints--;
		_slot._skillStruct._skillRank++;
		int _loadoutIndex = System.Array.FindIndex (_pCasting._skillLoadoutSlots, _loadout => _loadout._scriptSkill == _scriptSkill);
		if (_loadoutIndex >= 0) _pCasting.Upgrade_SkillRank (_loadoutIndex + 1);
		_pCasting.Init_QuerySkillStructs ();
		Handle_SkillData ();
	}

	// Highlight Skill Based On Tier
	public void Init_SkillIconIndicationScale () {
	}

	// Display Skill ToolTip
	public void Init_SkillToolTipInfo () {
		ToolTipManager._current.Apply_SkillDataToolTip (_scriptSkill, _skillStruct);
	}

	// Disable Skill ToolTip
	public void Disable_SkillToolTip () {
		ToolTipManager._current.Disable_AllTooltips ();
	}

	// Skill Icon OnClick Event: a learned skill not yet slotted goes into the first empty loadout slot, at its rank.
	public void OnClick_SkillIcon () {
		if (_emptySkillStruct || System.Array.Exists (_pCasting._skillLoadoutSlots, _loadout => _loadout._scriptSkill == _scriptSkill)) return;
		int _free = System.Array.FindIndex (_pCasting._skillLoadoutSlots, _loadout => _loadout._scriptSkill == null);
		if (_free >= 0) _pCasting.Set_LoadoutSlot (_free, _scriptSkill, _skillStruct._skillRank);
	}
}
