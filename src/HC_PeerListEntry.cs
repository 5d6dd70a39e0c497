/*
 * Shows one connected player as a row in the host console's peer list and lets the host select it.
 * Init_PeerListEntry binds the row to a player and its connection. Select_Entry toggles the net id
 * that the console stores as selected, and Update lights the row whose id matches it, so at most
 * one row is lit at a time.
 */
using Mirror;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HC_PeerListEntry : ListDataEntry
{
    [Header("Host Console Peer List Entry")]
    public NetworkIdentity _netId = null;
    public Player _peerPlayer = null;

    public Button _entryButton = null;
    public Image _highLightSelect = null;

    public HostConsole _hostConsole = null;
    public NetworkConnectionToClient _peerEntryID = null;
    public string _playerSteamID;

    public void Init_PeerListEntry(int _connID, Player _player) {
        _hostConsole = HostConsole._current;
        _peerPlayer = _player;
        _netId = _player.netIdentity;
        // The connection is looked up by id among the server's connections; if it is missing, the
        // player's own connectionToClient is used.
        _peerEntryID = NetworkServer.connections.TryGetValue(_connID, out NetworkConnectionToClient _conn) ? _conn : _player.connectionToClient;
        _playerSteamID = _player._steamID;
        Apply_PeerDataEntry();
    }

    public string Call_PeerName() => _peerPlayer != null ? _peerPlayer._nickname : "";

    public void Destroy_PeerEntry() {
        // The console's selection is cleared first, so it never points at a destroyed row.
        if (_hostConsole != null && _hostConsole._selectedPeerEntry == this)
            _hostConsole._selectedPeerEntry = null;
        Destroy(gameObject);
    }

    public void Awake() {
        _entryButton.onClick.AddListener(Select_Entry);
    }

    public void Select_Entry() {
        // Toggles the selection: with netId 5 and 3 selected, 5 becomes selected; clicking row 5
        // again sets the selection back to 0.
        _hostConsole._peerSelectedButton = (_netId.netId != _hostConsole._peerSelectedButton) ? _netId.netId : 0;
    }

    public void Update() {
        // Runs every frame, so the highlight follows a selection change made by any row.
        _highLightSelect.enabled = _netId.netId == _hostConsole._peerSelectedButton;
    }

    public void Apply_PeerDataEntry() {
        // A row bound only to an identity recovers its player from that identity.
        if (_peerPlayer == null && _netId != null)
            _peerPlayer = _netId.GetComponent<Player>();
        if (_peerPlayer == null) {
            Debug.Log("We are failing to find the netIdentifier (NUll).");
            return;
        }

        // Missing map instance data prints as empty text. The Dung value is the negation of
        // _unloadMapIfEmpty. Without an arena manager, the arena counts fall back to 0.
        _entryLiteral.text = $"<mark=#070A33><color=#0070FF>Entry < <color=#AADDFF>{_peerPlayer.connectionToClient.connectionId}.</color>\t<color=#11FF11>{_peerPlayer._steamID} {_peerPlayer._nickname}\n<color=grey>{_peerPlayer.name} :: area <color=yellow>{_peerPlayer._mapName}</color> ;<size=0>S</size> <color=#FF00FF>[</color> <color=lime>{_peerPlayer._playerMapInstance?._sceneName} <color=#FF00FF>] ; <color=#00FF00>[</color> <color=red>Dung: {!_peerPlayer._playerMapInstance?._unloadMapIfEmpty}</color> ; <color=yellow>Plyrs: {_peerPlayer._playerMapInstance?._playersInInstance}</color> <color=#00FF00>]</color>\n<color=#11FF11>Challengers <color=#FFF142>[ <color=red>{ArenaSessionManager._current?._challengerIDs.Count ?? 0}</color> <color=#FFF142>]\t<color=silver>Spectators <color=#FFF142>[ <color=#FFF1FF><color=purple>{ArenaSessionManager._current?._silverIDs.Count ?? 0}</color> <color=#FFF142>]\t<color=grey>PlayerDark <color=#FFF142>[ <color=#070D00>{ArenaSessionManager._current?._darkIDs.Count ?? 0}</color> <color=#FFF142>]\n<color=#0070FF>Peer < <color=#11FF11>Arena Self Data:</color> {_entryMetaTag} </color></mark>";
    }
}
