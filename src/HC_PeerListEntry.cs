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

    public void Awake() {
        _entryButton.onClick.AddListener(Select_Entry);
    }

    public void Select_Entry() {
        _hostConsole._peerSelectedButton = (_netId.netId != _hostConsole._peerSelectedButton) ? _netId.netId : 0;
    }

    public void Update() {
        _highLightSelect.enabled = _netId.netId == _hostConsole._peerSelectedButton;
    }

    public void Apply_PeerDataEntry() {
        if (_peerPlayer == null && _netId != null)
            _peerPlayer = _netId.GetComponent<Player>();
        if (_peerPlayer == null) {
            Debug.Log("We are failing to find the netIdentifier (NUll).");
            return;
        }

        _entryLiteral.text = $"<mark=#070A33><color=#0070FF>Entry < <color=#AADDFF>{_peerPlayer._connectionToClient.connectionId}.</color>\t<color=#11FF11>{_peerPlayer._playerIdentification}{_peerPlayer._playerName}\n<color=grey>{_peerPlayer.name} :: area <color=yellow>{_peerPlayer._sceneName}</color> ;<size=0>S</size> <color=#FF00FF>[</color> <color=lime>{_peerPlayer._mapInstanceData._sceneName} <color=#FF00FF>] ; <color=#00FF00>[</color> <color=red>Dung: {_peerPlayer._mapInstanceData._persistant}</color> ; <color=yellow>Plyrs: {_peerPlayer._mapInstanceData._playersInInstance}</color> <color=#00FF00>]</color>\n<color=#11FF11>Challengers <color=#FFF142>[ <color=red>{ArenaSessionManager._current._challengerIDs.Count}</color> <color=#FFF142>]\t<color=silver>Spectators <color=#FFF142>[ <color=#FFF1FF><color=purple>{ArenaSessionManager._current._silverIDs.Count}</color> <color=#FFF142>]\t<color=grey>PlayerDark <color=#FFF142>[ <color=#070D00>{ArenaSessionManager._current._darkIDs.Count}</color> <color=#FFF142>]\n<color=#0070FF>Peer < <color=#11FF11>Arena Self Data:</color> {_entryMetaTag} </color></mark>";
    }
}
