/*
 * Drives the quest tracker panel. Each frame it runs down the quest note timer, toggles the
 * tracker on Tab, rewrites every entry's progress text from the player's quest progress, then
 * fades the panel toward hidden or shown. Init_QuestNote sets the note text, starts a three-second
 * display and rebuilds the entry list. The rebuild is a coroutine that clears old entries and adds
 * one prefab per held quest. Entries are matched to progress records by quest name, and _current
 * points at the last instance woken.
 */
using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
public class QuestTrackerManager : MonoBehaviour
{
    // General Reference
    public static QuestTrackerManager _current;
    public Player _mainPlayer;
    public PlayerQuesting _pQuest;
    public PlayerSound _pSound;

    [Header("Quest Tracker Manager")]
    [SerializeField]
    public CanvasGroup      _canvasGroup;
    [SerializeField]
    public CanvasGroup      _questNote;
    [SerializeField]
    public Text             _questNoteText;

	[SerializeField]
    public GameObject       _questTrackPrefab;
    [SerializeField]
    public Transform        _questTrackContainer;
    public List<QuestTrackElement> _questTrackElements;

    public bool             _hideTracker;
    public bool             _refreshingElements = false;
    /// <summary>
    /// Seconds left to show the quest note; Init_QuestNote sets it to 3 and
    /// Handle_QuestNoteMessageBuffer counts it down.
    /// </summary>
    public float            _questNoteBuffer;

    public void Awake () {
        _current = this;
    }

    public void Update () {

        Handle_QuestNoteMessageBuffer();
        Handle_TrackerVisibility();

        Refresh_ProgressElements();

        var _setAlpha = _hideTracker ? 0f : 1f;

        // At 12.4 alpha per second, a full fade from 1 to 0 or back takes about 0.08 seconds.
        _canvasGroup.alpha = Mathf.MoveTowards(_canvasGroup.alpha, _setAlpha, 12.4f * Time.deltaTime);
    }

    public void Handle_QuestNoteMessageBuffer(){
        
        // Clear - Quest Note Message (Buffer)
        if (_questNoteBuffer > 0f)
        {
            // The timer drops by real elapsed time, so a value of 3 keeps the note at full alpha
            // and 1.08 scale for three seconds.
            _questNoteBuffer -= 1f * Time.deltaTime;

            // Ends
            _questNote.alpha = 1f;
            _questNote.transform.localScale = new Vector3(1.08f, 1.08f, 1.08f);
            return;
        }

        // Display/Hide with default handler since no message is present on the buffer.
        _questNote.alpha = 0f;
        // Once the timer is at or below zero, the note stays hidden and shrunk every frame until a
        // new note resets it.
        _questNote.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
    }


    // Use: Assigns tracker's visibility value
    public void Handle_TrackerVisibility () {
        // Input | Toggle Tracker
        if (Player._mainPlayer != null && Player._mainPlayer._inUI == false && Player._mainPlayer._inChat == false && Player._mainPlayer._pCombat._canMove && Input.GetKeyDown(KeyCode.Tab) && !(TabMenu._current != null && TabMenu._current._isOpen)) {
            // The toggle needs a main player who is outside UI and chat, able to move, and without
            // an open tab menu. The sound comes from the PlayerSound on this same object, not from
            // the _pSound field.
            _hideTracker = !_hideTracker;
            GetComponent<PlayerSound>().Play_2DSound(GetComponent<PlayerSound>()._systemMenuGlideIn);
        }
    }

    // Each entry shows its quest's objectives as far as they are done.
    public void Refresh_ProgressElements(){
        foreach (QuestTrackElement _element in _questTrackElements) {
            // Progress is found by comparing each record's tag with the element's quest name. An
            // entry with no matching record keeps its previous text.
            int _i = _pQuest._questProgressData.FindIndex(_p => _p._questTag == _element._scriptQuest._questName);
            if (_i < 0) continue;
            QuestProgressStruct _progress = _pQuest._questProgressData[_i];
            ScriptableQuest _quest = _element._scriptQuest;
            string _text = "";
            // The loops run over the progress arrays and index the quest's arrays by the same
            // position, so each quest array must be at least as long. A kill goal of 5 with 2
            // kills prints "Name 2/5". Items and triggers print 1/1 once their progress string is
            // non-empty and 0/1 otherwise.
            for (int j = 0; j < _progress._creepKillProgression.Length; j++)
                _text += _quest._creepKillProgression[j]._creepBase._creepName + " " + _progress._creepKillProgression[j] + "/" + _quest._creepKillProgression[j]._quantityForCompletion + "\n";
            for (int j = 0; j < _progress._itemProgression.Length; j++)
                _text += _quest._questItemProgression[j]._itemGained._itemName + (string.IsNullOrEmpty(_progress._itemProgression[j]) ? " 0/1" : " 1/1") + "\n";
            for (int j = 0; j < _progress._triggerQueryProgression.Length; j++)
                _text += _quest._triggerQueryProgression[j]._questTrigger._questTriggerTag + (string.IsNullOrEmpty(_progress._triggerQueryProgression[j]) ? " 0/1" : " 1/1") + "\n";
            // TrimEnd drops the newline left after the last line.
            _element._trackElementText.text = _text.TrimEnd();
        }
    }

    public void Create_QuestTrackElements () {
        StartCoroutine(Create_Elements());
    }

    public IEnumerator Create_Elements () {

        // Fetch new package and clear last cache
        if(_pQuest._scriptableQuests.Count > 0){
            // Old entries are cleared first so repeated rebuilds do not stack duplicates; an empty
            // quest list only clears.
            ClearAll_QuestTrackElements();

            for (int i = 0; i < _pQuest._scriptableQuests.Count; i++){
                
                var _scriptableQuest = _pQuest._scriptableQuests[i];

                var _instance = Instantiate(_questTrackPrefab);
                _instance.transform.SetParent(_questTrackContainer);

                // Quest Name
                _instance.GetComponent<QuestTrackElement>()._questIndex = i;
                _instance.GetComponent<QuestTrackElement>()._scriptQuest = _scriptableQuest;
                _instance.GetComponent<QuestTrackElement>()._trackQuestNameText.text = _scriptableQuest._questName;
                _questTrackElements.Add(_instance.GetComponent<QuestTrackElement>());
                // One entry is added per frame end, so four held quests take four frames to list
                // fully.
                yield return new WaitForEndOfFrame();
            }
        }else{
            ClearAll_QuestTrackElements();
            yield break;
        }
    }

    public void ClearAll_QuestTrackElements(){

        // Destroy is deferred to the end of the frame, so childCount and GetChild(e) stay stable
        // while this loop runs.
        _questTrackElements.Clear();
        var _getQuestTrackContainer = _questTrackContainer.childCount;

        for (int e = 0; e < _getQuestTrackContainer; e++)
        {
            Destroy(_questTrackContainer.GetChild(e).gameObject);
        }
    }

    // Shows a quest note (accepted, progressed, turned in) for a while, and lists the quests held now.
    public void Init_QuestNote(string _questNoteString){
        _questNoteText.text = _questNoteString;
        // Keeps the note visible for three seconds.
        _questNoteBuffer = 3f;
        // The held quest list may have changed, so the entries are rebuilt from it.
        Create_QuestTrackElements();
    }
}
