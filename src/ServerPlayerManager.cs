using System;
using UnityEngine;
using Mirror;

/// <summary>UI contexts the server can raise on a player's screen.</summary>
public enum EventListEnum { Announce_CreepUpdate }

/// <summary>
/// Keeps count of the players in the game and raises event contexts (announcement panels) on the
/// local player's screen: the panel for the event is shown and handed to the caller to fill in.
/// </summary>
public class ServerPlayerManager : MonoBehaviour
{
    public static ServerPlayerManager _instance;

    [Header("Event Contexts (by EventListEnum)")]
    public GameObject[] _eventContextObjects = new GameObject[0];
    public float _eventContextTime = 3f;

    public int _totalPlayersInGame => NetworkServer.active ? NetworkServer.connections.Count : (NetworkClient.active ? 1 : 0);

    public void Awake()
    {
        if (_instance == null) _instance = this;
        else if (_instance != this) Destroy(this);
    }

    public void Trigger_Player_SetEventContext(EventListEnum _event, Action<GameObject> _setContext)
    {
        int _index = (int)_event;
        if (_index >= _eventContextObjects.Length || _eventContextObjects[_index] == null) return;

        GameObject _context = _eventContextObjects[_index];
        _context.SetActive(true);
        _setContext?.Invoke(_context);

        LeanTween.delayedCall(_eventContextTime, () => _context.SetActive(false));
    }
}
