using Mirror;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One row in the quest list. It sets its icon from the local player's quest progress and opens the
/// quest window when clicked, if the quest can be taken.
/// </summary>
public class QuestListDataEntry : ListDataEntry, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public Player _player;
    public PlayerQuesting _pQuest;
    public PlayerStats _pStats;

    [Header("Quest Data Entry")]
    public ScriptableQuest _scriptableQuest;
    public Image _highlightImage;
    public bool _cannotAcceptQuest;

    [Space]
    public Image _questIconImage;
    public Sprite _questIco_oneTime;
    public Sprite _questIco_finished, _questIco_repeatable, _questIco_undergoing;
    public Sprite _questIco_locked;

    public void OnPointerDown(PointerEventData eventData)
    {
        // Status_Accepted also sets the icon, so a click refreshes the icon even when the quest is
        // refused.
        if (Status_Accepted())
        {
            QuestSelectionManager._current.Open_FinalQuestWindow();
            QuestSelectionManager._current.ShowQuestListing(this._scriptableQuest);
        }
    }

    // Called when the mouse hovers over the GameObject.
    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    // Called when the mouse leaves the GameObject.
    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void Start()
    {
    }

    /// <summary>
    /// Runs every frame and needs _pStats and _scriptableQuest assigned. Any match sets the
    /// finished icon, even on a repeatable quest.
    /// </summary>
    public void Update()
    {
        // For icon selection, FIRST...
        // Check if this entry has already checked in quest reward...
        for (int i = 0; i < _pStats._completedQuests.Count; i++)
        {
            // Return out of it, if it matches.
            if (_pStats._completedQuests[i] == _scriptableQuest.name)
            {
                _questIconImage.sprite = this._questIco_finished;
                break;
            }
        }
    }

    /// <summary>
    /// Returns whether the quest can be taken now and sets the icon to match; the local player is
    /// found again through the network connection.
    /// </summary>
    public bool Status_Accepted()
    {
        PlayerStats _pStats = NetworkClient.connection.identity.GetComponent<Player>()._pStats;

        if (_pStats == null)
        {
            print("NO PLAYER FOUND...");
            return false;
        }

        // First, check if the dependencies are met...
        if (_scriptableQuest._preQuestRequirements.Length > 0)
        {
            for (int i = 0; i < _pStats._completedQuests.Count; i++)
            {
                // Return out of it, if it matches.
                if (System.Array.Exists(_scriptableQuest._preQuestRequirements, _q => _q != null && _q.name == _pStats._completedQuests[i]))
                {
                    _questIconImage.sprite = this._questIco_undergoing;
                    return true;
                }
            }

            _questIconImage.sprite = this._questIco_locked;
            return false;
        }
        else
        {
            // Second, check if we've already completed this quest...
            // If so, it can only be repeated.
            for (int i = 0; i < _pStats._completedQuests.Count; i++)
            {
                // Return out of it, if it matches.
                if (_pStats._completedQuests[i] == _scriptableQuest.name)
                {
                    if (_scriptableQuest._isRepeatable) _questIconImage.sprite = this._questIco_repeatable;
                    else _questIconImage.sprite = this._questIco_finished;

                    // A quest that has been completed can be taken again only if it is repeatable.
                    return _scriptableQuest._isRepeatable;
                }
            }

            // Third, check if we've already undergone this quest...
            for (int i = 0; i < _pStats._inProgressQuests.Count; i++)
            {
                // Return out of it, if it matches.
                if (_pStats._inProgressQuests[i].name == _scriptableQuest.name)
                {
                    _questIconImage.sprite = this._questIco_undergoing;
                    return false;
                }
            }

            _questIconImage.sprite = this._questIco_oneTime;
            return true;
        }
    }
}
