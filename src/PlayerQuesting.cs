using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.UI;
using protoMMO_AccountApi;
using TMPro;

// This script manages Quests and QuestProgress for the attached Player.

public class PlayerQuesting : NetworkBehaviour
{
	//Referenced Components, sources and controllers
	public Player _player;
	public PlayerInventory _pInventory;
	public PlayerStats _pStats;
	public PlayerSound _pSound;
	public ChatBehaviour _cB;

	[HeaderAttribute("Player Questing")]
	public List<QuestProgressStruct> _questProgressData;
	public List<ScriptableQuest> _scriptableQuests;
	public Dictionary<string, ScriptableQuest> _finishedQuests;

	public int _questLogLimit;

	public bool _isAutoCompletingQuest;

	public AccountClient _account = new AccountClient(); // this player's record on the account service

	[HeaderAttribute("Saved Profile")]
	[SyncVar] public int[] _questsCompletedIDs = new int[0];        // quest table indices (GameManager) of finished quests
	[SyncVar] public int[] _questsInProgressIDs = new int[0];       // ... of quests held
	[SyncVar] public int[] _monstersCompletedIDs = new int[0];      // creep bounties finished
	[SyncVar] public int[] _monsterBountyProgressIDs = new int[0];  // kills counted per bounty held

	// weaver-style setters of the synced id lists
	public int[] Network_questsCompletedIDs { get => _questsCompletedIDs; set => _questsCompletedIDs = value; }
	public int[] Network_questsInProgressIDs { get => _questsInProgressIDs; set => _questsInProgressIDs = value; }
	public int[] Network_monstersCompletedIDs { get => _monstersCompletedIDs; set => _monstersCompletedIDs = value; }
	public int[] Network_monsterBountyProgressIDs { get => _monsterBountyProgressIDs; set => _monsterBountyProgressIDs = value; }

	[HeaderAttribute("Objectives")]
	public ScriptableObjective _scriptObjective;             // objective the player is working on
	public List<HeldObjective> _activelyHeldObjectives = new List<HeldObjective>();
	public int _questLootBonus;                              // percent added to quest loot (cooking objectives raise it)
	public string _spillText;                                // last objective note

	[HeaderAttribute("Shops")]
	public List<PlayerShopInfo> _playerShops = new List<PlayerShopInfo>(); // what this player sold to each shopkeeper

	public bool _isParty => _player && _player._partyObject; // quests are shared with a party

    /// <summary>
    /// When Player is initialized, a QuestProgress profile is loaded to instantiate Player's quests for progression.
    /// </summary>
	public void Awake()
    {
		_finishedQuests = new Dictionary<string, ScriptableQuest>();
	}

    /// <summary>
    /// All QuestProgress created should be stored in a File that arrives to the player's client through this method. Not called at this time.
    /// </summary>
    [TargetRpc]
	public void Target_LoadQuestProgressProfile()
    {

	}

	/// <summary>
	/// All Quest progress data is submitted to the server from the player's client if not already submitted at this time (By a previous login).
	/// </summary>
	[ClientCallback]
	public void Init_QueryQuestProgressDataToServer ()
	{
		string[] _acquiredQuestTagArray = new string[_scriptableQuests.Count];
		string[] _completedQuestArray = new string[_finishedQuests.Count];

		for (int i = 0; i < _scriptableQuests.Count; i++)
        {
			_acquiredQuestTagArray[i] = _scriptableQuests[i]._questName;
		}

		int j = 0;

		foreach (var questScript in _finishedQuests.Values)
        {
			if (questScript != null)
			{
				_completedQuestArray[j] = questScript._questName;
			}
			j++;
		}

		Cmd_QueryServerQuestData(_acquiredQuestTagArray, _completedQuestArray);
	}

	/// <summary>
	/// Updates playerQuestLog on server. Quests that are active will already be on the list.
	/// </summary>
	[Command]
	public void Cmd_QueryServerQuestData(string[] _aquiredQuestTags, string[] _completedQuests)
	{
		_account.Account.QuestInstance = string.Empty;
		_account.Account.FinishedQuests.repeatedField.Clear();

		for (int i = 0; i < _aquiredQuestTags.Length; i++)
        {
			if (_aquiredQuestTags[i] != null)
            {
				QuestInstance _questInstance = new QuestInstance();
				_questInstance.QuestTag = _aquiredQuestTags[i];
				_account.Account.QuestInstance = _account.Account.QuestInstance + _questInstance;
			}
		}

		for (int i = 0; i < _completedQuests.Length; i++)
        {
			if (_completedQuests[i] != null)
            {
				QuestInstance _finQuest = new QuestInstance();
				_finQuest.QuestTag = _completedQuests[i];
				_account.Account.FinishedQuests.Add(_finQuest);

			}
		}

	}

    /// <summary>
    /// Grants a player an aura that assigns the player to a server-instantiated QuestProgress.
    /// </summary>
    public void Grant_QuestAura(ScriptableQuest _scriptQuest, int _index, ScriptableItem _scriptItem)
    {
		var _auraTag = _scriptQuest._questAura._auraTag;

		_pStats.ServerAdd_Aura(_auraTag, _scriptQuest.name, 1, 0, false, null, 0, 1, null, false);

		//Request that the Player obtain the item
		_pInventory.ServerAdd_Item(_scriptItem._itemName, _scriptItem.name, _scriptQuest._questItemProgression[_index]._quantityForCompletion, 0, 0, false, new int[0], new string[0], null, 0, null, null, false, 0, 0, 0, 0, 0, 1, new float[0], new string[0] , new string[0], new int[0]);
	}

    /// <summary>
    /// Accepts a Quest from an NPC ScriptableQuest.
    /// </summary>
    [ClientCallback]
	public void Accept_Quest (ScriptableQuest _newQuest)
	{
		QuestProgressStruct _progress = new QuestProgressStruct()
		{
			_questTag = _newQuest._questName,

			_creepKillProgression = new int[_newQuest._creepKillProgression.Length],
			_triggerQueryProgression = new string[_newQuest._triggerQueryProgression.Length],
			_itemProgression = new string[_newQuest._questItemProgression.Length],

			_hasAura = _newQuest._questAura != null ? true : false,
			_timesKilled = _newQuest._questCreepKillCount > 0 ? true : false,
			_timesQueried = _newQuest._questTriggerQueryCount > 0 ? true : false,
			_gainedItems = _newQuest._questItemProgression.Length > 0 ? true : false
		};

		_scriptableQuests.Add(_newQuest);
		_questProgressData.Add(_progress);

		Cmd_InitServersideQuestRewards(_newQuest._questName);


		_cB.Send_QuestNoteToClient(_newQuest._questName, 0, 0, _newQuest._questName, _newQuest._questDescription);
	}

	/// <summary>
	/// Applies a quest progress message and sends it to the - client - chat if true.
	/// </summary>
	[ClientCallback]
	public void Apply_QuestProgressNote(string _string)
	{
		_cB.Send_QuestNoteToClient("", 0, 0, _string, "");
	}

    /// <summary>
    /// Applies a QuestNote to the progression of a server-instantiated quest when a QuestItem is acquired.
    /// </summary>
    [ClientCallback]
	public void Apply_QuestItemProgress (ScriptableItem _scriptItem)
	{
		for (int i = 0; i < _scriptableQuests.Count; i++)
		{
			for(int j = 0; j < _scriptableQuests[i]._questItemProgression.Length; j++)
            {
				if (_scriptableQuests[i]._questItemProgression[j]._itemGained == _scriptItem)
				{
					for (int k = 0; k < _questProgressData[i]._itemProgression.Length; k++)
					{
						if (_questProgressData[i]._itemProgression[k] == _scriptItem._itemName)
						{
							return;
						}

						if (_scriptItem != null)
						{
							if (string.IsNullOrEmpty(_questProgressData[i]._itemProgression[k]))
							{
								_questProgressData[i]._itemProgression[k] = _scriptItem._itemName;

								Apply_QuestProgressNote(_scriptableQuests[i]._questItemProgression[j]._itemProgressionMessage);
								break;
							}
						}
					}

					Check_QuestCompletion(i);
				}
			}
		}
	}

	/// <summary>
	/// Ask server to check triggered's quest list against this trigger tag.
	/// </summary>
	[TargetRpc]
	public void Target_Query_CreepKillProgress (string _creepTag)
    {
		for (int i = 0; i < _scriptableQuests.Count; i++)
		{
			for (int j = 0; j < _scriptableQuests[i]._creepKillProgression.Length; j++)
			{
				if (_scriptableQuests[i]._creepKillProgression[j]._creepBase._creepName == _creepTag)
				{
					if (_questProgressData[i]._creepKillProgression[j] < _scriptableQuests[i]._creepKillProgression[j]._quantityForCompletion)
					{
						_questProgressData[i]._creepKillProgression[j] = _questProgressData[i]._creepKillProgression[j] + 1;

						if (_questProgressData[i]._creepKillProgression[j] >= _scriptableQuests[i]._creepKillProgression[j]._quantityForCompletion)
                        {
							Apply_QuestProgressNote(_scriptableQuests[i]._creepKillProgression[j]._killProgressionMessage);

							Check_QuestCompletion(i);
						}
					}

					break;   // one objective of this quest counts the kill; the next quests may count it too
				}
			}
		}
	}

	/// <summary>
	/// Ask server to check triggered's quest list against this trigger tag.
	/// </summary>
	[TargetRpc]
	public void Target_QueryQuestTriggerProgress(string _triggerTag)
    {
		for (int i = 0; i < _scriptableQuests.Count; i++)
		{
			for (int j = 0; j < _scriptableQuests[i]._triggerQueryProgression.Length; j++)
			{
				if (_scriptableQuests[i]._triggerQueryProgression[j]._questTrigger._questTriggerTag == _triggerTag)
				{
					if (_questProgressData[i]._triggerQueryProgression[j] != _scriptableQuests[i]._triggerQueryProgression[j]._questTrigger._questTriggerTag)
					{
						_questProgressData[i]._triggerQueryProgression[j] = _scriptableQuests[i]._triggerQueryProgression[j]._questTrigger._questTriggerTag;
						Apply_QuestProgressNote(_scriptableQuests[i]._triggerQueryProgression[j]._queryProgressionMessage);

						Check_QuestCompletion(i);
					}

					break;   // the next quests may share the trigger
				}
			}
		}
	}

	/// <summary>
	/// Applies a QuestNote to the progression of a server-instantiated quest when a QuestTrigger is entered.
	/// </summary>
	[ClientCallback]
	public void Apply_QuestTriggerProgress (string _triggerTag)
	{
		for (int i = 0; i < _scriptableQuests.Count; i++)
		{
			for (int j = 0; j < _scriptableQuests[i]._triggerQueryProgression.Length; j++)
			{
				if (_scriptableQuests[i]._triggerQueryProgression[j]._questTrigger._questTriggerTag == _triggerTag)
				{
					if (_questProgressData[i]._triggerQueryProgression[j] != _scriptableQuests[i]._triggerQueryProgression[j]._questTrigger._questTriggerTag)
					{
						_questProgressData[i]._triggerQueryProgression[j] = _scriptableQuests[i]._triggerQueryProgression[j]._questTrigger._questTriggerTag;
						Apply_QuestProgressNote(_scriptableQuests[i]._triggerQueryProgression[j]._queryProgressionMessage);

						Check_QuestCompletion(i);
					}
				}
			}
		}
	}

	/// <summary>
	/// Check Player against requirements of one quest, checked against a bool flag that's true if the objective is accomplished.
	/// </summary>
	[ClientCallback]
	public void Check_QuestCompletion (int _index)
	{
		QuestProgressStruct _progress = _questProgressData[_index];

		int _killsProgress = 0;
		int _killsLength = 0;
		int _qTYProgress = 0;
		int _qTYLength = 0;
		int _gainedProgress = 0;
		int _gainedLength = 0;

		for (int i = 0; i < _progress._creepKillProgression.Length; i++)
        {
			_killsLength = _killsLength + 1;
			if (_progress._creepKillProgression[i] >= _scriptableQuests[_index]._creepKillProgression[i]._quantityForCompletion)
            {
				_killsProgress = _killsProgress + 1;
            }
		}

		for (int i = 0; i < _progress._triggerQueryProgression.Length; i++)
        {
			_qTYLength = _qTYLength + 1;
			if (_progress._triggerQueryProgression[i] != "" && _progress._triggerQueryProgression[i] == _scriptableQuests[_index]._triggerQueryProgression[i]._questTrigger._questTriggerTag)
			{
				_qTYProgress = _qTYProgress + 1;
			}
		}

		for (int i = 0; i < _progress._itemProgression.Length; i++)
		{
			_gainedLength = _gainedLength + 1;
			if (!string.IsNullOrEmpty(_progress._itemProgression[i]))
			{
				_gainedProgress = _gainedProgress + 1;
			}
		}

		if (_killsProgress >= _killsLength && _qTYProgress >= _qTYLength && _gainedProgress >= _gainedLength && !_isAutoCompletingQuest)
		{
			StartCoroutine(Buffer_AutoComplete(_index));
		}
	}

	/// <summary>
	/// Buffers autocompletion on Quest to give time for items to give to (for removal).
	/// </summary>
	public IEnumerator Buffer_AutoComplete(int _index)
    {
		_isAutoCompletingQuest = true;
		int _questCount = _scriptableQuests.Count;

		yield return new WaitForSeconds(0.1f);
		Client_CompleteQuest(_index);

		_isAutoCompletingQuest = false;

		// A quest completed on the same step was skipped while this one completed: with this one turned in, it is checked again.
		for (int i = 0; i < _scriptableQuests.Count && _scriptableQuests.Count < _questCount; i++) Check_QuestCompletion(i);
	}

    /// <summary>
    /// Server has acquired Quest rewards with correct item stat variability.
    /// </summary>
    [ClientCallback]
	public void Client_CompleteQuest (int _index)
	{
		var acc = _account.Account;

		if (acc.QuestRewardItems == null)
        {
			return;
        }

		if (!_pInventory || !_scriptableQuests[_index])
		{
			return;
		}

		int[] _moneyRewards;
		var _newMoneyRewards = new int[0];

		//Gain coin for turning in quest
		_pInventory.Refresh_MoneyLog();
		_moneyRewards = _scriptableQuests[_index]._moneyRewards;

		for (int i = 0; i < _moneyRewards.Length; i++)
		{
			_newMoneyRewards = _newMoneyRewards.AddItem(_moneyRewards[i]);
		}

		_player._pStats.Refresh_PlayerData();

		_pInventory.Gain_MoneyLog("copper", _newMoneyRewards[0], _account.Account.CoinIndex[0]);
		_pInventory.Gain_MoneyLog("silver", _newMoneyRewards[1], _account.Account.CoinIndex[1]);
		_pInventory.Gain_MoneyLog("gold", _newMoneyRewards[2], _account.Account.CoinIndex[2]);
		_pInventory.Gain_MoneyLog("platinum", _newMoneyRewards[3], _account.Account.CoinIndex[3]);


		//Give items in itemProgression to Keys
		for (int i = 0; i < _scriptableQuests[_index]._questItemProgression.Length; i++)
        {
			for (int j = 0; j < _scriptableQuests[_index]._questItemProgression.Length; j++)
            {
				if (_questProgressData[_index]._itemProgression[j] == _scriptableQuests[_index]._questItemProgression[i]._itemGained._itemName)
                {
					_pInventory.Equip_ItemProgressionKey(_questProgressData[_index]._itemProgression[j], _scriptableQuests[_index], i);
				}
			}
		}

		bool _newEquip = false;

		if (_pInventory == null)
        {
			return;
        }

		//Each item reward is paid from one rolled instance of its tag, which leaves the pending rewards (another quest's stay)
		for (int j = 0; j < _scriptableQuests[_index]._questItemRewards.Length; j++)
        {
			for (int i = 0; i < acc.ItemInstances.ItemClasses.Count; i++)
            {
				if (acc.ItemInstances.ItemClasses[i].ItemTag == _scriptableQuests[_index]._questItemRewards[j]._itemTag)
                {
					if (_pInventory.Gain_ItemLog(_scriptableQuests[_index]._questItemRewards[j]._itemTag, _scriptableQuests[_index]._questItemRewards[j]._quantity, new int[0], i, new string[0], new string[0], true))
					{
						_newEquip = true;
					}
					acc.QuestRewardItems.Remove(acc.ItemInstances.ItemClasses[i]);
					break;
				}
			}
		}

		//Clear the quest instance
		acc.QuestInstance = string.Empty;

		if (_newEquip)
        {
			_pInventory.Equip_GainEquipment();
		}

		//Gain the quest's share of the level's experience; the quest moves from the quest log to the finished quests
		ScriptableQuest _turnedIn = _scriptableQuests[_index];
		if (_pStats._statStruct.currentEXPToNextLevel <= 0) _pStats.Server_Calculate_NextLevelEXP();
		int _next = _pStats._statStruct.currentEXPToNextLevel;
		int _exp = Mathf.RoundToInt(_turnedIn._questExperiencePercentage * _next);
		if (_exp > 0) _pStats.GainExp(_exp, _pStats._currentExp + _exp >= _next ? 1 : 0);
		_finishedQuests[_turnedIn._questName] = _turnedIn;
		_scriptableQuests.RemoveAt(_index);
		_questProgressData.RemoveAt(_index);
		_cB.Send_QuestNoteToClient(_turnedIn._questName, 0, 0, _turnedIn._questName, _turnedIn._questCompleteReturnMessage);
	}

    /// <summary>
    /// Tasks the server in finding quest item rewards. Quest rewards must instantiate on server for correct stat variance across characters.
    /// </summary>
    [Command]
    public void Cmd_InitServersideQuestRewards (string _questTag)
	{
		_account.Account.QuestInstance = _questTag;

		for (int i = 0; i < ProtoMmo_Schema.Quests_Schema._ScriptableQuests.Count; i++)
        {
			var _ii = ProtoMmo_Schema.Quests_Schema._ScriptableQuests[i].Tag;
			if (_ii != _questTag) continue;

			//Quest reward items
			for (int j = 0; j < ProtoMmo_Schema.Quests_Schema._ScriptableQuests[i].ItemRewards.Count; j++)
			{
				var _ir = ProtoMmo_Schema.Quests_Schema._ScriptableQuests[i].ItemRewards[j];

				ProtoMmo_Schema.Items_Schema._ExtendedItemData = null;

				if (ProtoMmo_Schema.Items_Schema._ScriptableItems.ContainsKey(_ir.ItemTag))
				{
					if (ProtoMmo_Schema.Items_Schema._ScriptableItems[_ir.ItemTag] != null)
					{
						var _newItem = new ItemInstance();
						_newItem.ItemTag = _ir.ItemTag;
						_newItem.Quantity = _ir.Quantity;
						_newItem.Durability = 0;
						_newItem.Padlock = 0;
						_newItem.Enchant = 0;
						_newItem.Exalt = 0;

						_account.Account.QuestRewardItems.Add(_newItem);
					}

				}
			}

            if (_account.Account.QuestRewardItems == null)
            {
				Debug.Log("Failed to add Quest Rewards. ");
			}
		}
	}

    /// <summary>
    /// Abandons QuestProgress and properties for Quest indexed in QuestLogs.
    /// </summary>
    [ClientCallback]
	public void Abandon_Quest (int _index)
	{
		Instantiate(_pSound._questAbandonSfx, new Vector3(0f, 0f, 0f), Quaternion.identity);

		_questProgressData.RemoveAt(_index);
		_scriptableQuests.RemoveAt(_index);
		// The tracker lists the quests held now.
		GetComponent<QuestTrackerManager>().Create_QuestTrackElements();
	}

	/// <summary>
	/// Removes the Quest's auras from the player when the Quest is abandoned.
	/// </summary>
	public void Remove_QuestAura (ScriptableQuest _scriptQuest)
    {
		for (int i = 0; i < _pStats._auraLog.Length; i++)
		{
			if (_pStats._auraLog[i]._scriptAura)
            {
				if (_pStats._auraLog[i]._auraTag == _scriptQuest._questAura._auraTag)
                {
					if (_scriptQuest._questAura._auraRemoveType[0])
					{
						_pStats.Rpc_CmdRemoveAura(_pStats._auraLog[i]._auraTag, _pStats._auraLog[i]._auraNiceName, 0, false);
					}
				}
			}
		}
	}
}

//progress of one accepted quest, kept beside it in _questProgressData
[System.Serializable]
public struct QuestProgressStruct
{
	public string _questTag;

	public int[] _creepKillProgression;
	public string[] _triggerQueryProgression;
	public string[] _itemProgression;

	public bool _hasAura;
	public bool _timesKilled;
	public bool _timesQueried;
	public bool _gainedItems;
}

//an objective the player holds, with what is left to do
[System.Serializable]
public class HeldObjective
{
	public ScriptableObjective _scriptableObjective;
	public int _quantity;
	public string _spillText;
}
