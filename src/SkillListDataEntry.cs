using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mirror;

/// <summary>
/// Skill cell with its stats, casting and tier data; its update, tooltip and rank methods have no
/// body.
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
	[SerializeField] Text _skillRankText;
	[SerializeField] Button _skillRankUpButton;
	public float _skillRankUpButtonBuffer = 0f;

	// Skill ToolTip Config
	[Header ("Tooltip Config")]
	[SerializeField] Vector3 _skillToolTipAnchor = new Vector3 (-425f, 300f, 0f);

	// Update Skill List Data Entry
	public void Update () {
	}

	// Handle Skill Data Setup, Icon Visuals
	public void Handle_SkillData () {
	}

	public void Init_UpgradeSkillRank () {
	}

	// Highlight Skill Based On Tier
	public void Init_SkillIconIndicationScale () {
	}

	// Display Skill ToolTip
	public void Init_SkillToolTipInfo () {
	}

	// Disable Skill ToolTip
	public void Disable_SkillToolTip () {
	}

	// Skill Icon OnClick Event
	public void OnClick_SkillIcon () {
	}
}
