using Mirror;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
using System.Linq;
public partial class TutorialManager : MonoBehaviour
{
    // General Reference
    public static TutorialManager _current;

    // Local
    public CanvasGroup _tutorialCanvasGroup;
    public Text _tutorialText;
    public float _displayBuffer = 0f;
    public bool _disableWhenOpenTabMenu;

    public List<string> _finishedTutorialTags = new List<string>(); // Avoid repeats
    public string _cachedMessage;
    public Dictionary<string, string> _tutorialInputDict = new Dictionary<string, string>(); // tutorial tag -> message of the triggers still to show

    /// <summary>
    /// Publishes this instance as the shared reference; a later Awake on another instance replaces
    /// it.
    /// </summary>
    public void Awake () {
        _current = this;
    }

    public void Start () {
        Init_ChatMessageRelay();
    }

    public void Update () {
        // Clear buffer
        if(_displayBuffer > 0f){

            _displayBuffer -= Time.deltaTime;

            GlobalHelper.DeleteAllChildren(_tutorialText.transform);
        }

        // Shows the panel only while a message is cached; an empty cached message hides it.
        _tutorialCanvasGroup.alpha = (_cachedMessage != "").ToInt();

        // Disable When Opening Menu
        if(_disableWhenOpenTabMenu){
            // When set, this overrides the cached-message rule: the panel is visible whenever no
            // menu is open, hidden otherwise.
            _tutorialCanvasGroup.alpha = InGameUI._current.GetOpenMenuCount() == 0 ? 1f : 0f;
        }
    }

    public void Init_TutorialMessage(string _message, string _tutorialTag){

        // While the 15 second buffer runs, new tutorial messages are dropped, not queued.
        if(_displayBuffer > 0f) return;
        
        if(IsSelectUITag(_tutorialTag) && GetComponent<MainGUI>().GetSelectUIVal() == 0){

            // Each tag is shown at most once per session; the tag is recorded only after the
            // message is relayed.
            if(_finishedTutorialTags.Contains(_tutorialTag)) return;

            _displayBuffer = 15f;

            var _newString = _message;

            _cachedMessage = _newString;
            _tutorialText.text = _cachedMessage;

            if (Player._mainPlayer != null) Player._mainPlayer._cB.New_ChatMessage(_cachedMessage);

            _finishedTutorialTags.Add(_tutorialTag);
            _tutorialInputDict.Remove(_tutorialTag);
        }

        // An empty tag bypasses the buffer-once rule and relays the message straight to chat every
        // time.
        if(_tutorialTag == ""){
            
            if (Player._mainPlayer != null) Player._mainPlayer._cB.New_ChatMessage(_message);
            
            return;
        }
    }

    // Use: Initializes chat messages relay to main chat in the situation the visual UI was undeployed previously. Once toggled back, it will refresh its last state to the main chat.
    public void Init_ChatMessageRelay(){
        // Replays the last cached message to chat, so a hint shown earlier reappears after the UI
        // is redeployed.
        if (Player._mainPlayer != null && !string.IsNullOrEmpty(_cachedMessage)) Player._mainPlayer._cB.New_ChatMessage(_cachedMessage);
    }
}
