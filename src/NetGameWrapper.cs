using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// Keeps each player's saved data (inventory and game state) for the session, keyed by the
/// player's network id; loot drops load it, add to it and save it back here.
/// </summary>
public class NetGameWrapper : NetworkBehaviour
{
    public static NetGameWrapper _NetGame;

    public readonly Dictionary<uint, PersistantData> _playerData = new Dictionary<uint, PersistantData>();
    public readonly Dictionary<uint, GameState> _gameStates = new Dictionary<uint, GameState>();

    public void Awake()
    {
        _NetGame = this;
    }

    //returns the player's saved data, made empty when there is none and _createIfMissing is set
    public (PersistantData, GameState) Load_PlayerData(NetworkIdentity _netID, bool _createIfMissing)
    {
        if (_netID == null)
            return (null, null);

        _playerData.TryGetValue(_netID.netId, out PersistantData _data);
        _gameStates.TryGetValue(_netID.netId, out GameState _state);

        if (_createIfMissing)
        {
            if (_data == null) _playerData[_netID.netId] = _data = new PersistantData();
            if (_state == null) _gameStates[_netID.netId] = _state = new GameState();
        }
        return (_data, _state);
    }

    [Command(requiresAuthority = false)]
    public void Cmd_SavePlayerDataLocal(GameObject _player, PersistantData _data, GameState _state)
    {
        if (_player == null || !_player.TryGetComponent(out NetworkIdentity _netID))
            return;

        _playerData[_netID.netId] = _data;
        _gameStates[_netID.netId] = _state;
    }
}
