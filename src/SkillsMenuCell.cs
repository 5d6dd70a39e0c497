/*
 * Shows the skills page. Each refresh takes the main player's stats, casting and chat components,
 * builds the skill list once into novice, class or tier 2 content according to each skill's
 * minimum tier, and updates the class header, skill points, class icons and the drag icon. A
 * prompt window for a chosen entry offers unassigning, which clears the skill's loadout slot and
 * sends the loadout, and an unlearn button. Each tab shows one canvas group and hides the other
 * two.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SkillsMenuCell : TabMenuCell
{
	public PlayerStats _pStats;
	public PlayerCasting _pCasting;
	public ChatBehaviour _cB;

	// Skill Cell Vars
	[Header("Skills Cell")]
	[SerializeField] public Text _skillsCell_classHeader;
	[SerializeField] public Text _skillsCell_skillPointCounter;

  [Space]
	[SerializeField] public Image _skillsCell_noviceIcon;

  [Space]
	[SerializeField] public Button _skillsCell_baseClassTab;
	[SerializeField] public Image _skillsCell_classIcon;

  [Space]
	[SerializeField] public Button _skillsCell_subClassTab;
	[SerializeField] public Image _skillsCell_subClassIcon;

	// Skill Tab Vars
	[Header("Skill Tabs")]
	[SerializeField] public CanvasGroup _noviceSkillGroup;
	[SerializeField] public CanvasGroup _classSkillGroup;
	[SerializeField] public CanvasGroup _tier2SkillGroup;
	public SkillTier _currentSkillTab = SkillTier.Novice;
	
	[Space]
	[SerializeField] public Transform _noviceSkillContent;
	[SerializeField] public Transform _classSkillContent;
	[SerializeField] public Transform _tier2SkillContent;

	// Skill Icon Control
	[Header("Skill Drag Icon")]
	public GameObject _skillDragIconObject;
	public RectTransform _skillDragIconRect;
	public Image _skillDragIconSprite;
	public bool _isDraggingSkillIcon;
	/// <summary>
	/// Null when nothing is dragged. The drag icon follows the mouse only while this is set and
	/// dragging is on.
	/// </summary>
	public SkillStruct? _skillStructDrag;
	
	// Skill Audio Vars
	[Header("Audio")]
	[SerializeField] public AudioSource _aSrc_pageFlip;
	[SerializeField] public AudioSource _aSrc_clearSkills;
	[SerializeField] public AudioSource _aSrc_setSkill;

	// Skill Prompt Vars
	[Header("Prompt Window")]
	public MenuElement _itemPromptWindowElement;
	[SerializeField] public Button _unassignSkillButton;
	[SerializeField] public Button _unlearnSkillButton;
	[SerializeField] public Button _cancelButton;
	[SerializeField] public Vector3 _promptOffsetPosition;
	public SkillListDataEntry _selectedListEntry;
	
	public override void Cell_OnAwake()
	{
	}
	  
	/// <summary>
	/// Closing the prompt also clears the chat behaviour's selected skill and preview.
	/// </summary>
	public void Cancel_SkillPromptWindow()
	{
		_itemPromptWindowElement.EnableElement(false);

		_cB._selectedSkill = null;	
		_cB.Set_Preview(null);
	}

	// Prompt Window Commands
	public void Init_SkillPromptWindow(SkillListDataEntry _skillListEntry)
	{
		if(_itemPromptWindowElement.isEnabled)
		{
			_itemPromptWindowElement.EnableElement(false);
		} else 
    {
      _itemPromptWindowElement.Toggle_Element();
		  _selectedListEntry = _skillListEntry;
    }

		_unassignSkillButton.onClick.RemoveAllListeners();
		_unlearnSkillButton.onClick.RemoveAllListeners();
		
		// After the checks below, the unassign button is visible exactly when the skill is
		// assigned.
		bool _isSkillAssigned = _skillListEntry._scriptSkill._skillAssigned;
		
		_unassignSkillButton.gameObject.SetActive(_isSkillAssigned);
		
		if(_skillListEntry._scriptSkill != null)
		{
			_unassignSkillButton.gameObject.SetActive(_isSkillAssigned);
		}
		
		if(_skillListEntry._scriptSkill._skillAssigned == true)
		{
			_unassignSkillButton.gameObject.SetActive(true);
		}
		
		// Unlearn is hidden for list indices of 7 or less and shown from 8 up; for example, index
		// 5 hides it and index 9 shows it.
		if(_skillListEntry._skillStructIndex == 7 || _skillListEntry._skillStructIndex <= 6)
		{
			_unlearnSkillButton.gameObject.SetActive(false);
		} else { _unlearnSkillButton.gameObject.SetActive(true); }
	
		
		_unassignSkillButton.onClick.AddListener(new UnityEngine.Events.UnityAction(PromptButton_UnassignSkill));
		_unlearnSkillButton.onClick.AddListener(new UnityEngine.Events.UnityAction(PromptButton_RemoveSkill));
	
	}

	public void PromptButton_UnassignSkill()
	{
		SkillListDataEntry _listEntry = _selectedListEntry;

		// Only an assigned skill changes state, and the prompt closes either way.
		if(_listEntry._scriptSkill._skillAssigned == true)
		{
			_listEntry._scriptSkill._skillAssigned = false;
			_aSrc_setSkill.Play();

      // Unassigning takes the skill's first loadout occurrence out and sends the update.
      for (int i = 0; i < _pStats._skill_loadout_active.Length; i++)
      {
        var SKILL_INDEX = _pStats._skill_loadout_active[i];
        
        // Matches when the loadout value equals the entry's position in the bundle. Only the first
        // match is cleared.
        if (SKILL_INDEX == _listEntry._skillStructIndex) {
          _pStats._skill_loadout_active[i] = (int)SkillIndex.None;
          break;
        }
      }
      _pStats.Cmd_UpdateClassSkills(_pStats._skill_loadout_active);
		}
		Cancel_SkillPromptWindow();
	}
	
	/// <summary>
	/// Plays the clear sound and closes the prompt.
	/// </summary>
	public void PromptButton_RemoveSkill()
	{
		_aSrc_clearSkills.Play();
		Cancel_SkillPromptWindow();
	}
	
	public override void Handle_CellUpdate()
	{
    // The page shows the player its tab menu hands it.
    _pStats = _mainPlayer._pStats;
    _cB = _mainPlayer._cB;
    _pCasting = _mainPlayer._pCasting;
    // The list is built only while _listDataEntries is empty, so it is created once per cell.
    if (_listDataEntries.Count == 0) Create_SkillListData();
    _skillsCell_classHeader.text = _pStats._class?._className;
		
    _skillsCell_skillPointCounter.text = _pStats._currentSkillPoints.ToString();
		
		_skillsCell_classIcon.sprite = _pStats._class?.baseIcon;
		_skillsCell_subClassIcon.sprite = _pStats._playerSubClass?.baseIcon;

		Handle_DragSkillIconControl();
  }

  // Skill Tab Functions
	public void Select_SkillTab(int _value)
	{
		SkillTier _newTab = (SkillTier)_value;
		_currentSkillTab = _newTab;
		
		// Only the group matching the tab is visible, interactive and takes raycasts. A value
		// outside the three tiers hides all three groups.
		_noviceSkillGroup.alpha = _currentSkillTab == SkillTier.Novice ? 1 : 0;
		_noviceSkillGroup.interactable = _currentSkillTab == SkillTier.Novice;
		_noviceSkillGroup.blocksRaycasts = _currentSkillTab == SkillTier.Novice;
		
		_classSkillGroup.alpha = _currentSkillTab == SkillTier.Tier1 ? 1 : 0;
		_classSkillGroup.interactable = _currentSkillTab == SkillTier.Tier1;
		_classSkillGroup.blocksRaycasts = _currentSkillTab == SkillTier.Tier1;
		
		_tier2SkillGroup.alpha = _currentSkillTab == SkillTier.Tier2 ? 1 : 0;
		_tier2SkillGroup.interactable = _currentSkillTab == SkillTier.Tier2;
		_tier2SkillGroup.blocksRaycasts = _currentSkillTab == SkillTier.Tier2;
		
		_aSrc_pageFlip.Play();
	}
	
  // Skill Drag and Drop
	public void Handle_DragSkillIconControl()
	{
		_skillDragIconObject.SetActive(_isDraggingSkillIcon);
		
		if(_isDraggingSkillIcon == true && _skillStructDrag != null)
		{
			_skillDragIconRect.anchoredPosition = Input.mousePosition;
		}
	}
	
	/// <summary>
	/// A null skill ends dragging. Otherwise dragging starts with that skill's struct and icon.
	/// </summary>
	public void Set_DragIconInfo(ScriptableSkill _scriptSkill)
	{
		if(_scriptSkill == null)
		{
			_isDraggingSkillIcon = false;
			_skillStructDrag = null;
			return;
		}

		_isDraggingSkillIcon = true;
		_skillStructDrag = _scriptSkill._skillStruct;
		_skillDragIconSprite.sprite = _scriptSkill._skillIcon;
	}

  // Skill Functions
	public void Clear_SkillLoadout()
	{
    for (int i = 0; i < _pStats._skill_loadout_active.Length; i++)
    {
      var SKILL_INDEX = _pStats._skill_loadout_active[i];
      
      // Only the eight hand-slot kinds are reset to None; all other loadout values stay. The whole
      // loadout is then sent.
      if (
        SKILL_INDEX == (int)SkillIndex.MainHand1 ||
        SKILL_INDEX == (int)SkillIndex.MainHand2 ||    
        SKILL_INDEX == (int)SkillIndex.OffHand1 ||
        SKILL_INDEX == (int)SkillIndex.OffHand2 ||
        SKILL_INDEX == (int)SkillIndex.OffHand3 ||  
        SKILL_INDEX == (int)SkillIndex.MTwo1 ||
        SKILL_INDEX == (int)SkillIndex.MTwo2 ||
        SKILL_INDEX == (int)SkillIndex.MTwo3
      ) {
        _pStats._skill_loadout_active[i] = (int)SkillIndex.None;
      }
    }
    _pStats.Cmd_UpdateClassSkills(_pStats._skill_loadout_active);
	}
	
	public void Create_SkillListData()
	{
		Debug.Log("> Create Skill Cell --=--");
		// The bundle is built from the current skill bundle. A null result creates no entries.
		ScriptableSkill[] _customSkillBundle = _pCasting.ConstructCustomSkillBundle(_pCasting.GetCurrentSkillBundle());
		if (_customSkillBundle == null)
		{	
			return;
		}

		Debug.Log("> Create Skill Cell --=--");
		int _buffer = _customSkillBundle.Length;
		for(int i = 0; i < _buffer; ++i)
		{
			SkillListDataEntry _listEntry;

			switch (_customSkillBundle[i]._minSkillTierRequired)
			{
				case SkillTier.Novice:
					_listEntry = Instantiate(_customSkillBundle[i]._skillListDataEntry, _noviceSkillContent);
					break;
				case SkillTier.Tier1:
					_listEntry = Instantiate(_customSkillBundle[i]._skillListDataEntry, _classSkillContent);
					break;
				case SkillTier.Tier2:
					_listEntry = Instantiate(_customSkillBundle[i]._skillListDataEntry, _tier2SkillContent);
					break;
				default:
					_listEntry = Instantiate(_customSkillBundle[i]._skillListDataEntry, _noviceSkillContent);
					break;
			}
			// The entry shows its skill of the player's library.
			(_listEntry._pStats, _listEntry._pCasting, _listEntry._scriptSkill, _listEntry._skillTier, _listEntry._skillStructIndex) = (_pStats, _pCasting, _customSkillBundle[i], _customSkillBundle[i]._minSkillTierRequired, i);
			_listDataEntries.Add(_listEntry);
		}
	}
	
	public void Clear_SkillListData()
	{
		Debug.Log("Clearing Skill List Data");
		// Only class content is destroyed; the novice and tier 2 entries and _listDataEntries are
		// left as they are. Destroy is deferred, so indexing by child i stays valid throughout the
		// loop.
		int _childCount = _classSkillContent.childCount;
		for(int i = 0; i < _childCount; ++i)
		{
			Destroy(_classSkillContent.GetChild(i).gameObject);
		}
	}

	// Tooltip Calls
	public void Init_ClassTabTooltip(int _tabValue)
	{
		// Tab 0 uses the base class and any other value uses the subclass. The key is that
		// object's ToString in upper case.
		if(_tabValue == 0)
		{
			_toolTipKey = _pStats._class.ToString().ToUpperInvariant();
		} else { 
			_toolTipKey = _pStats._playerSubClass.ToString().ToUpperInvariant();
		}

    ToolTipManager._current.Apply_GenericToolTip(_toolTipKey);
	}
	
	public void Disable_ClassTabToolTip()
	{
		ToolTipManager._current.Disable_AllTooltips();
	}
}

/// <summary>Skill slots of the loadout (PlayerStats._skill_loadout_active holds these as ints); None is an empty slot.</summary>
public enum SkillIndex { None, MainHand1, MainHand2, OffHand1, OffHand2, OffHand3, MTwo1, MTwo2, MTwo3 }
