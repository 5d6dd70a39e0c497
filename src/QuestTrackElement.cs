/*
 * Holds one quest tracker entry's quest, its name and progress text fields and its list index;
 * QuestTrackerManager sets and rewrites these, and both methods here are empty.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

public class QuestTrackElement : MonoBehaviour
{
    
    [Header("Quest Track Element")]
    public ScriptableQuest  _scriptQuest;
    public Text             _trackQuestNameText;
	public Text             _trackElementText;
    public int              _questIndex;

    public void Update () {
        
    }

    // Use: Handles quest track element's hookup status
    public void Handle_QuestTrackInfo () {
       
    }
}
