using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//#############################
// MANAGES BEHAVIOR OF THE QUEST SELECTION WINDOW
//#############################

public class QuestSelectionManager : MonoBehaviour{
    /// <summary>
    /// Static handle to one manager instance; nothing here assigns it, so it holds whichever
    /// instance sets it and a second manager in a scene would replace it.
    /// </summary>
    public static QuestSelectionManager _current;                                // The current instance of the Quest selection manager properties
    public Player _mainPlayer;                                                   // reference to the player instance
    public PlayerQuesting _pQuest;                                               // player referece to all questing activities and methods
    public PlayerStats _pStats;                                                  // reference to the player stats

#region Quest Selection Variables
//#############################
// Declares properties related to quest selection management
//#############################
    [Header("Quest Selection Management")]
    public MenuElement _questSelectionElement;                                   // the attached menu element (selection window panel)
    
    /// <summary>
    /// Header and Space only lay out the Inspector; reordering or removing them does not change
    /// serialized data.
    /// </summary>
    [Space]
    [SerializeField] GameObject _questSelectionPrefab;                           // the prefab object for listing quests in the player UI
    /// <summary>
    /// Readonly fixes the list reference, not its contents; callers can still add and remove
    /// entries, so clear it instead of replacing it. Unity does not serialize this entry type list
    /// from the Inspector because the field is readonly.
    /// </summary>
    public readonly List<QuestListDataEntry> _questEntries = new List<QuestListDataEntry>();  // externally referrable anchor container for all created quest list data entries
    /// <summary>
    /// Sorted order is kept by whoever fills this array; _selectedIndex indexes into the matching
    /// listing, so both must change together.
    /// </summary>
    public ScriptableQuest[] _scriptableQuests;                                  // array holding all sorted quests available for player selection
    public ScriptableQuest _scriptableQuest;                                     // reference to a quest
    [SerializeField] Transform _questSelectionContainer;                         // the transform container anchoring all quest entries     
    [SerializeField] Transform _repeatableQuestContainer;                        // the transform anchoring all repeatable quests called upon when the two tabbed quest slots are available
    [SerializeField] Transform _hiddenQuestSelectionContainer;                   // the transform container anchoring all other quest listings
    /// <summary>
    /// Time value used to throttle button input; it is private and unserialized, so it starts at
    /// zero on every instance.
    /// </summary>
    float _commandBuffer;                                                        // command buffer for delay on button input
    /// <summary>
    /// Index into the current quest listing; stays valid only while that listing is not rebuilt or
    /// shortened.
    /// </summary>
    public int _selectedIndex;                                                   // the index value of the current QuestSelection list data entry 

    
#endregion

#region Acceptance Button Elements
//##############################
// Properties and behaviour on Quest Accept Button
//##############################
    [Space]
    [SerializeField] Button _questAcceptButton;                  // the accept button
    /// <summary>
    /// Legacy Unity UI Text rather than TextMeshPro; swapping the component type breaks the scene
    /// reference.
    /// </summary>
    [SerializeField] Text _questAcceptButtonText;                // the text component of the quest accept buttons
#endregion

#region XP Bar Variables
//################################
// declare properties for quest
//################################
    [Header("Experience Display")]
    [SerializeField] Text _text_currentLevel;                    // player level (player UI element)
    /// <summary>
    /// Shows current experience over the level cap, e.g. 350 of 1000 reads as a fraction.
    /// </summary>
    [SerializeField] Text _text_experienceCounter;               // fraction display of the current xp to the current level cap
	/// <summary>
	/// An Image fill amount runs from 0 to 1, so experience must be divided by the level cap first,
	/// e.g. 350 / 1000 gives 0.35.
	/// </summary>
	[SerializeField] Image _barFill_experience;                  // fillable progress image behind quest tooltip indicating how much current xp the player has 
    /// <summary>
    /// Cached fill ratio; keep it in the 0 to 1 range used by Image.fillAmount.
    /// </summary>
    float _expFillAmount;                                        // associated float storing the current exp in quantitative form over the fill amounts
	#endregion
    /// <summary>
    /// Private and unserialized, so the 0.15 second initializer is the value in use; an Inspector
    /// edit cannot change it.
    /// </summary>
    float _bufferToOpenWindow = 0.15f;                   // value of time in seconds before this menu element can be opened again, avoiding frame rate opening/close bugs

    public void Awake()
    {
        _current = this;
    }

    public void Update()
    {
        if (_commandBuffer > 0f) _commandBuffer -= Time.deltaTime;
        if (_bufferToOpenWindow > 0f) _bufferToOpenWindow -= Time.deltaTime;
    }

    /// <summary>
    /// Opens the quest board with the quests of the NPC being talked to (its dialog data), for the
    /// local player.
    /// </summary>
    public void Open_QuestBoard()
    {
        _mainPlayer = Player._mainPlayer;
        if (_mainPlayer == null) return;
        _pQuest = _mainPlayer.GetComponent<PlayerQuesting>();
        _pStats = _mainPlayer._pStats;

        ScriptableDialogData _dialogData = DialogManager._current != null ? DialogManager._current._scriptableDialog : null;
        _scriptableQuests = _dialogData != null && _dialogData._scriptableQuests != null ? _dialogData._scriptableQuests : new ScriptableQuest[0];

        Clear_QuestEntries();
        for (int i = 0; i < _scriptableQuests.Length; i++)
        {
            QuestListDataEntry _entry = Instantiate(_questSelectionPrefab, _questSelectionContainer).GetComponent<QuestListDataEntry>();
            _entry._player = _mainPlayer;
            _entry._pQuest = _pQuest;
            _entry._pStats = _pStats;
            _entry._scriptableQuest = _scriptableQuests[i];
            _entry._entrySlotIndex = i;
            _entry._cannotAcceptQuest = !Can_AcceptQuest(_scriptableQuests[i]);
            _questEntries.Add(_entry);
        }

        _questSelectionElement.EnableElement(true);
        Select_QuestEntry(_scriptableQuests.Length > 0 ? _scriptableQuests[0] : null);
    }

    public void Close_QuestBoard()
    {
        _questSelectionElement.EnableElement(false);
        Clear_QuestEntries();
        _scriptableQuest = null;
    }

    public void Clear_QuestEntries()
    {
        foreach (QuestListDataEntry _entry in _questEntries)
            if (_entry != null) Destroy(_entry.gameObject);
        _questEntries.Clear();
    }

    // A quest can be taken when the player does not hold it, has not finished it and meets its level.
    public bool Can_AcceptQuest(ScriptableQuest _quest)
    {
        return _quest != null && _pQuest != null && !_pQuest._scriptableQuests.Contains(_quest)
            && (_pQuest._finishedQuests == null || !_pQuest._finishedQuests.ContainsKey(_quest._questName))
            && (_pStats == null || _pStats._currentLevel >= _quest._questLevel);
    }

    public void Select_QuestEntry(ScriptableQuest _quest)
    {
        _scriptableQuest = _quest;
        _selectedIndex = System.Array.IndexOf(_scriptableQuests, _quest);
        bool _canAccept = Can_AcceptQuest(_quest);

        if (_questAcceptButton != null) _questAcceptButton.interactable = _canAccept;
        if (_questAcceptButtonText != null)
            _questAcceptButtonText.text = _quest == null ? "" : _canAccept ? "ACCEPT" : _pQuest._scriptableQuests.Contains(_quest) ? "IN PROGRESS" : "UNAVAILABLE";
    }

    /// <summary>
    /// The accept button: the selected quest is taken on by the player.
    /// </summary>
    public void Accept_SelectedQuest()
    {
        if (_commandBuffer > 0f || !Can_AcceptQuest(_scriptableQuest)) return;
        _commandBuffer = 0.25f;

        _pQuest.Accept_Quest(_scriptableQuest);
        Select_QuestEntry(_scriptableQuest);
    }

    // Callers that name the quest board QuestManager: the final window is the board's accept part.
    public void Open_FinalQuestWindow() => _questSelectionElement.EnableElement(true);
    public void ShowQuestListing(ScriptableQuest _quest) => Select_QuestEntry(_quest);
}
