using System.Collections.Generic;
using UnityEngine;
using Mirror;

/// <summary>
/// The player's side of quest triggers, on the server: the tag the player interacts under, progress
/// through pattern instances, and the quest steps a trigger completes (sent to the owning client's
/// PlayerQuesting).
/// </summary>
public class QuestPlayerController : NetworkBehaviour
{
    public Player _player;
    public PlayerQuesting _pQuest;

    public string _questInteractTag; // reward or objective tag of the quest trigger being interacted with
    public bool _arenaSweepCallback; // the last completed trigger was an arena sweep quest
    public Dictionary<PatternInstanceManager, int> _zoneProgression = new Dictionary<PatternInstanceManager, int>();

    public string questId => _player != null ? _player._nickname : name;
    public ZoneDifficulty currentDifficulty => _player != null ? _player._zoneDifficulty : ZoneDifficulty.Normal;

    public void Awake()
    {
        _player = GetComponent<Player>();
        _pQuest = GetComponent<PlayerQuesting>();
    }

    /// <summary>Client: asks the server to process the quest trigger under the given interact tag.</summary>
    [ClientCallback]
    public void Init_ServerRequest_QuestArguments(NetworkIdentity _triggerID, QuestTrigger _trigger, string _interactTag)
    {
        if (_triggerID == null || _trigger == null) return;
        Cmd_RequestQuestArguments(_trigger, _interactTag);
    }

    [Command]
    public void Cmd_RequestQuestArguments(QuestTrigger _trigger, string _interactTag)
    {
        _questInteractTag = _interactTag;
        _trigger._mapInstance = _trigger._mapInstance ?? (_player != null ? _player._playerMapInstance : null);
        _trigger.Init_PickupItem(netIdentity);
    }

    // Shows the trigger's instructions to this player.
    [Server]
    public void Init_EnableInteractiveMessage(TriggerMessage _message)
    {
        _message._interactingPlayer = _player;
        if (!string.IsNullOrEmpty(_message._message) && _player != null && _player._cB != null)
            _player._cB.Target_RecieveTriggerMessage(_message._message);
    }

    // The trigger's tag counts as reached in the quests of the owning client.
    [Server]
    public void Server_CompleteQuest(QuestTrigger _trigger)
    {
        if (_trigger != null && _pQuest != null && connectionToClient != null)
            _pQuest.Target_QueryQuestTriggerProgress(_trigger._questTriggerTag);
    }

    // Advances the quest step this player interacted under.
    [Server]
    public void Server_AdvanceQuest()
    {
        if (_pQuest != null && connectionToClient != null && !string.IsNullOrEmpty(_questInteractTag))
            _pQuest.Target_QueryQuestTriggerProgress(_questInteractTag);
    }

    // One more mission done in the named pattern instance.
    [Server]
    public void Server_UpdatePatternProgression(string _patternName)
    {
        foreach (PatternInstanceManager _pattern in FindObjectsOfType<PatternInstanceManager>())
        {
            if (_pattern.name != _patternName) continue;
            _zoneProgression.TryGetValue(_pattern, out int _count);
            _zoneProgression[_pattern] = _count + 1;
            return;
        }
    }
}
