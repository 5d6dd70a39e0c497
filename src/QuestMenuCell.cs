using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

// Quest Cell - Runtime Building Class, Function Driver
public class QuestMenuCell : TabMenuCell
{
	/// <summary>
	/// The last awoken instance; QuestMenuCellSlot reaches the cell through it.
	/// </summary>
	public static QuestMenuCell _current;

	public PlayerQuesting _pQuest;
	public PlayerSound _pSound;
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
	/// Pins the content and dolly positions every frame, overriding any scroll or layout movement.
	/// </summary>
	public void Update()
	{
		_contentTransform.anchoredPosition = 
		new Vector2(95.0f, -0.5f);
		_questListDollyObject.transform.localPosition = 
		new Vector2(905.0f, 0);
	}


	public override void Handle_CellUpdate()
	{	
		_abandonQuestButtonText.text = _abandonQuestTooltip;
		_questObjectiveHeaderText.text = _questObjectiveTooltip;

		// Runtime objective i fills slot i, so the slots array must be as long as the objectives.
		for(int i = 0; i < _pQuest._runtimeQuestObjectives.Length; ++i)
		{
			if(_pQuest._runtimeQuestObjectives[i]._checkProgress == QuestProgressType.InProgress)
			{
				_questMenuCellSlots[i]._scriptQuest = _pQuest._runtimeQuestObjectives[i];
				_questMenuCellSlots[i].Handle_Update();
			}
		}
	}

	public void Select_QuestSlot(ScriptableQuest _scriptQuest)
	{
		Clear_DisplayQuestData();

		_selectedQuest = _scriptQuest;

		// Index is -1 when no runtime objective has this quest's ID.
		_selectedQuestSlotIndex = Array.FindIndex(_pQuest._runtimeQuestObjectives, 
		String => String._questID == _scriptQuest._questID);

		int _buffer = _pQuest._runtimeQuestProgress.Length;
		for(int i = 0; i < _buffer; ++i)
		{
			if(_pQuest._runtimeQuestProgress[i]._questID == _scriptQuest._questID)
			{
				// Highlights the slot whose index equals the matching progress index i, which
				// assumes progress and slots share the same order.
				for(int j = 0; j < _questMenuCellSlots.Length; ++j)
				{
					_questMenuCellSlots[j]._isHighlighted = false;
					if(j != i) { continue; }
					_questMenuCellSlots[i]._isHighlighted = true;
				}
			
				if(_pQuest._runtimeQuestProgress[i]._questProgress == QuestProgressType.Completed)
				{
					_pSound.SFX_AOS.Play();
					if(_scriptQuest._itemRewards.Length > 0)
					{
						_itemRewardsListObject.SetActive(true);
					}
					if(_objectiveItemPanel != null)
					{
						_objectiveItemPanel.SetActive(false);
					}
					
					_questSummaryText.text = _scriptQuest._questSummary;
					_questErrandsText.text = _scriptQuest._questErrands;
					continue;
				}

				// The status text picks index 0 while in progress and 1 for any other state, so
				// _questObjectiveStatus needs two entries.
				_questSummaryText.text = _scriptQuest._questObjectiveStatus[ 
				_pQuest._runtimeQuestProgress[i]._questProgress == QuestProgressType.InProgress ? 0 : 1];
			}
		}	
	}

	public void Button_onClick_AbandonQuest()
	{
		if(_pQuest._runtimeQuestProgress == null) { return; }

		// A second click within 3 seconds of the first confirms the abandon; a click after that
		// only re-arms the timer.
		if(_commandBuffer > Time.timeSinceLevelLoad)
		{			
			this.Abandon_Quest();
			_pSound.Play_InterfaceCancel();
			return;
		}

		_pSound.Play_InterfaceConfirm();

		_commandBuffer = Time.timeSinceLevelLoad + 3.0f;
	}

	public void Abandon_Quest()
	{
		if(_pQuest._runtimeQuestProgress == null) { return; }
	}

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
