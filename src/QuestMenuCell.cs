/*
 * Shows the main player's quest log. Each refresh fills the slot list from the player's held
 * quests. Selecting a slot highlights it, enables abandoning and fills the summary from the
 * quest's progress. Completion is decided by Is_QuestProgressComplete, which the slots also use
 * for their status icons through the static _current set on awake. Abandoning takes two presses
 * within three seconds.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

// Quest Cell - Runtime Building Class, Function Driver
public class QuestMenuCell : TabMenuCell
{
	/// <summary>
	/// Set on awake. Slots reach the cell through this, so the last cell to wake is the one they
	/// use.
	/// </summary>
	public static QuestMenuCell _current;

	[SerializeField] public Color highlightColor = Color.white;   // fill colour of the highlighted quest slot

	public PlayerQuesting _pQuest;
	public PlayerSound _pSound;

	[SerializeField] public string _abandonQuestTooltip = "Abandon Quest";   // abandon button caption
	[SerializeField] public string _questObjectiveTooltip = "Objectives";    // objective header caption

	// Whether every kill count, trigger and item of the quest is met by the progress (as PlayerQuesting.Check_QuestCompletion counts them).
	public bool Is_QuestProgressComplete(QuestProgressStruct _progress, ScriptableQuest _quest)
	{
		if (_quest == null) return false;
		// Kill counts are compared index by index up to the shorter of the two arrays; for
		// example, progress {3} against a required quantity of 5 returns false. Triggers and items
		// count as met when their strings are non-empty. Null progress arrays pass.
		for (int i = 0; _progress._creepKillProgression != null && i < _progress._creepKillProgression.Length && i < _quest._creepKillProgression.Length; i++)
			if (_progress._creepKillProgression[i] < _quest._creepKillProgression[i]._quantityForCompletion) return false;
		for (int i = 0; _progress._triggerQueryProgression != null && i < _progress._triggerQueryProgression.Length; i++)
			if (string.IsNullOrEmpty(_progress._triggerQueryProgression[i])) return false;
		for (int i = 0; _progress._itemProgression != null && i < _progress._itemProgression.Length; i++)
			if (string.IsNullOrEmpty(_progress._itemProgression[i])) return false;
		return true;
	}
	public ScriptableQuest _selectedQuest;

	// Quest Menu Vars 
	[Header("Quest Menu")]
	[SerializeField] public Button _abandonQuestButton;
	[SerializeField] public RectTransform _contentTransform;
	[SerializeField] public Text _abandonQuestButtonText;
	[SerializeField] public Text _questObjectiveHeaderText;
	[SerializeField] public Text _questLogCounterText;
	[SerializeField] public Text _finishedQuestCounterText;
	[SerializeField] public Text _questHeaderText;
	[SerializeField] public Text _questSummaryText;
	[SerializeField] public Text _questErrandsText;

	[SerializeField] public GameObject _questListDollyObject;
	[SerializeField] public QuestMenuCellSlot[] _questMenuCellSlots;
	public int _selectedQuestSlotIndex = 0;
	/// <summary>
	/// Time until which a second abandon press confirms; 0 means no press is pending.
	/// </summary>
	public float _commandBuffer;

	// Quest Objective Item Panel Vars
	[Header("Objective Item Panel")]
	[SerializeField] public GameObject _objectiveItemPanel;
	[SerializeField] public ItemListDataEntry _objectiveItemEntry;

	// Quest Rewards Panel Vars
	[Header("Rewards Panel")]
	[SerializeField] public GameObject _rewardsPanelObject;
	[SerializeField] public Text _rewardsPanelText_experience;
	[SerializeField] public Text _rewardsPanelText_currency;
	[SerializeField] public GameObject _itemRewardsListObject;
	[SerializeField] public ItemListDataEntry[] _itemRewardDataEntries;
		
	public override void Cell_OnAwake()
	{
		_current = this;
	}

	/// <summary>
	/// Pins the content and quest list positions every frame, then runs the base update.
	/// </summary>
	public void Update()
	{
		_contentTransform.anchoredPosition = 
		new Vector2(95.0f, -0.5f);
		_questListDollyObject.transform.localPosition = 
		new Vector2(905.0f, 0);
		base.Update();
	}


	public override void Handle_CellUpdate()
	{	
		// The log shows the quests of the player its tab menu hands it.
		_pQuest = _mainPlayer.GetComponent<PlayerQuesting>();
		_pSound = _mainPlayer._pSound;
		_abandonQuestButtonText.text = _abandonQuestTooltip;
		_questObjectiveHeaderText.text = _questObjectiveTooltip;

		// Held quest i fills slot i; the slots past the held quests hold none and are hidden.
		for(int i = 0; i < _questMenuCellSlots.Length; ++i)
		{
			_questMenuCellSlots[i]._scriptQuest = i < _pQuest._scriptableQuests.Count ? _pQuest._scriptableQuests[i] : null;
			_questMenuCellSlots[i].gameObject.SetActive(_questMenuCellSlots[i]._scriptQuest != null);
			_questMenuCellSlots[i].Handle_Update();
		}
	}

	/// <summary>
	/// Clears the previous display, stores the quest and its index in the held list, then finds its
	/// progress entry by quest name to highlight a slot and fill the text.
	/// </summary>
	public void Select_QuestSlot(ScriptableQuest _scriptQuest)
	{
		Clear_DisplayQuestData();

		_selectedQuest = _scriptQuest;

		_selectedQuestSlotIndex = _pQuest._scriptableQuests.FindIndex(
		String => String == _scriptQuest);
		// A selected quest can be abandoned.
		_abandonQuestButton.gameObject.SetActive(true);

		int _buffer = _pQuest._questProgressData.Count;
		for(int i = 0; i < _buffer; ++i)
		{
			if(_pQuest._questProgressData[i]._questTag == _scriptQuest._questName)
			{
				// The highlight goes to the slot whose index equals the progress entry's index.
				// That is the displayed slot only when the held quests and progress data are in
				// the same order.
				for(int j = 0; j < _questMenuCellSlots.Length; ++j)
				{
					_questMenuCellSlots[j]._isHighlighted = false;
					if(j != i) { continue; }
					_questMenuCellSlots[i]._isHighlighted = true;
				}
			
				// A completed quest plays the UI sound, shows the reward list if it has item
				// rewards, hides the objective panel and shows the return message. An open quest
				// falls through below.
				if(Is_QuestProgressComplete(_pQuest._questProgressData[i], _scriptQuest))
				{
					_pSound._aSrcPlayerUI.Play();
					if(_scriptQuest._questItemRewards != null && _scriptQuest._questItemRewards.Length > 0)
					{
						_itemRewardsListObject.SetActive(true);
					}
					if(_objectiveItemPanel != null)
					{
						_objectiveItemPanel.SetActive(false);
					}
					
					_questSummaryText.text = _scriptQuest._questDescription;
					_questErrandsText.text = _scriptQuest._questCompleteReturnMessage;
					continue;
				}

				// Only open quests reach this line, so the index is always 0 and the description
				// is shown.
				_questSummaryText.text = new string[] { _scriptQuest._questDescription, _scriptQuest._questCompleteReturnMessage }[ 
				Is_QuestProgressComplete(_pQuest._questProgressData[i], _scriptQuest) == false ? 0 : 1];
			}
		}	
	}

	public void Button_onClick_AbandonQuest()
	{
		if(_pQuest._questProgressData == null) { return; }

		// The first press arms a three-second window, and a press inside it abandons. For example,
		// a press at 10.0 s sets 13.0; a second press at 12.0 abandons and resets the window to 0.
		if(_commandBuffer > Time.timeSinceLevelLoad)
		{			
			_commandBuffer = 0f;
			this.Abandon_Quest();
			_pSound.Play_InterfaceCancel();
			return;
		}

		_pSound.Play_InterfaceConfirm();

		_commandBuffer = Time.timeSinceLevelLoad + 3.0f;
	}

	public void Abandon_Quest()
	{
		if(_pQuest._questProgressData == null) { return; }

		// Abandons by the stored index. Clear_DisplayQuestData then sets that index to -1.
		_pQuest.Abandon_Quest(_selectedQuestSlotIndex);
		Clear_DisplayQuestData();
	}

	/// <summary>
	/// Clears the selection (index -1), hides the abandon button and both panels, and clears each
	/// reward entry, skipping null ones.
	/// </summary>
	public void Clear_DisplayQuestData()
	{
		_selectedQuest = null;
		_selectedQuestSlotIndex = -1;

		_abandonQuestButton.gameObject.SetActive(false);

		_objectiveItemPanel.SetActive(false);
		_itemRewardsListObject.SetActive(false);

		for(int i = 0; i < _itemRewardDataEntries.Length; ++i)
		{
			if(_itemRewardDataEntries[i] == null) { continue; }

			_itemRewardDataEntries[i].Clear_ListDataEntry_Variables();
		}
	}

}
