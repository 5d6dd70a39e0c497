/*
 * Runs the host's text console: each frame it watches the input field, submits typed text when
 * Return is pressed and clears the field, while toggling the output view's interactability and a
 * small countdown. Command handling either clears the ban list or logs the stored output of every
 * complete entry in the console's command table, then scrolls to the bottom. Ban and kick both
 * disconnect a connection by id, and a ban also records the peer's Steam ID first. A shutdown
 * coroutine closes the server to newcomers, waits, destroys the session objects, disconnects
 * everyone and quits.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ConsoleCommandManager : MonoBehaviour
{
    public HostConsole _hostConsole;

    public bool _isEmittingShutdown = false;

    public void Awake() {
        _hostConsole?.Init_HostConsole();
    }

    public void Update() {
        // The `?? false` makes a missing console or an unfocused field skip the whole frame, so
        // the later dereferences never run with a null `_hostConsole`.
        if (_hostConsole?._consoleInputField.isFocused ?? false) {
            if (_hostConsole?._consoleInputField.text != null && _hostConsole?._consoleInputField.text != string.Empty) {
                // While text is present, the countdown is held at 3. Once the field empties, it
                // drops by one per frame and is clamped to 0..3, so it goes 3 → 2 → 1 → 0 over
                // three frames.
                _hostConsole._acceptCountdown = 3;
                _hostConsole._consoleOuput.interactable = false;
                if (Input.GetKeyDown(KeyCode.Return)) {
                    // Submission must happen before the field is cleared; otherwise an empty
                    // string would be passed on.
                    _hostConsole.Init_HostConsoleInput(_hostConsole._consoleInputField.text);

                    // Clear the console.
                    _hostConsole._consoleInputField.text = "";
                }
            } else {
                _hostConsole._consoleOuput.interactable = true;
                _hostConsole._acceptCountdown = Mathf.Clamp(((_hostConsole._acceptCountdown > 0) ? _hostConsole._acceptCountdown - 1 : 0), 0, 3);
            }
        }
    }

    public void Init_ConsoleCommand(string _name, string _output) {
        // Only an empty `_output` is rejected, not a null one. The name is rejected when empty or
        // null.
        if (_name == "" || _name == null || _output == "")
            return;

        if (_name == "_P_clrlist") {
            Init_ClearBanList();
            return;
        }

        #region Find Output.

        // Each key is stored with -1 once its output is logged, so a key is logged at most once
        // per call.
        Dictionary<GameObject, int> _overload = new Dictionary<GameObject, int>();

        foreach (var _pair in _hostConsole._availableCommands) {
            if (!(_hostConsole._availableCommands[_pair.Key] == null ||
                _hostConsole._availableCommands[_pair.Key]._buttonName == "" ||
                _hostConsole._availableCommands[_pair.Key]._description == "" ||
                _hostConsole._availableCommands[_pair.Key]._consoleOutput == "")) {

                if (!_overload.Any(p => p.Key == _pair.Key && p.Value == -1)) {
                    // Inserts a space before every '>' in the stored output.
                    _hostConsole.New_LogMessage(_hostConsole._availableCommands[_pair.Key]._consoleOutput.Replace(">", " >"));
                    _overload[_pair.Key] = -1;
                }
            }
        }

        if (_hostConsole != null) {
            // The flag is true only for the duration of the scroll call and is reset right after.
            _hostConsole.sending_PlayerInventory = true;
            _hostConsole.ScrollToBottom();
            _hostConsole.sending_PlayerInventory = false;
        }

        #endregion
    }

    public void Init_ClearBanList() {
        // An empty list only logs a notice; nothing is cleared and no scroll happens.
        if (AtlyssNetworkManager._current._bannedClientList.Count <= 0) {
            _hostConsole.New_LogMessage("Ban List is already empty! Can not clear it further!");
            return;
        }

        AtlyssNetworkManager._current._bannedClientList.Clear();

        if (_hostConsole != null) {
            _hostConsole.sending_PlayerInventory = true;
            _hostConsole.ScrollToBottom();
            _hostConsole.sending_PlayerInventory = false;
        }

        _hostConsole.New_LogMessage("Ban List has been cleared! Anyone can join now.");
    }

    public void Init_BanClient(int _peerEntryIndex, int _conID) {
        // `_peerEntryIndex` must be a valid index into `_peerListEntries`. The entry is read and
        // banned before the disconnect.
        HC_PeerListEntry _entry = _hostConsole._peerListEntries[_peerEntryIndex];
        BanManager._current.Ban_SteamID(_entry._playerSteamID, _entry.Call_PeerName());
        AtlyssNetworkManager._current.Server_DisconnectPeer(_conID);
    }

    public void Init_KickClient(int _peerEntryIndex, int _conID) {
        // A kick only disconnects; nothing is recorded, so the peer may rejoin.
        AtlyssNetworkManager._current.Server_DisconnectPeer(_conID);
    }

    #region Server-Side Commands < ◅▬┅╍═❪ Server Console  ❫══════┅▬▻️

    /// <summary>
    /// Must be started as a coroutine. With `_timer` = 10, the quit comes about 10 + 1 + 0.2 = 11.2
    /// seconds after the start.
    /// </summary>
    public IEnumerator ShutDown_Countdown(int _timer) {
        _isEmittingShutdown = true;

        _hostConsole.New_LogMessage("Global server shutdown initiated... Commencing shutdown sequence in " + _timer + " seconds.");
        // These flags are set before the wait, so the server is closed to newcomers for the whole
        // countdown.
        AtlyssNetworkManager._current._noMoreClients = true;
        AtlyssNetworkManager._current._noMorePeers = true;

        yield return new WaitForSeconds(_timer);

        _hostConsole.New_LogMessage("Global server shutdown commencing... Removing _Session_Controller, for we do not need it anymore!");
        // Requires an object with this exact name that carries both manager components.
        GameObject _controlsHolder = GameObject.Find("---RuntimeSceneControls---");
        _controlsHolder.GetComponent<GroupInfoNetManager>().Network_activeGroupSessionDataRefs.sessionData.Clear();
        _controlsHolder.GetComponent<GroupInfoNetManager>().Network_activeGroupSessionNames.sessionNameData.Clear();
        List<GameObject> _ctrlItems = new List<GameObject> { _controlsHolder.GetComponent<GroupInfoNetManager>()._nativeContext, _controlsHolder.GetComponent<PartyControllerManager>()._nativeContext };
        foreach (GameObject _item in _ctrlItems) {
            if (_item != null)
                NetworkServer.Destroy(_item);
        }

        yield return new WaitForSeconds(1);

        _hostConsole.New_LogMessage("Global server shutdown commencing... Ejecting players.");
        if (NetworkServer.connections.Count() > 0) {
            foreach (var item in NetworkServer.connections) {
                AtlyssNetworkManager._current.Server_DisconnectPeer(item.Key);
            }
        }

        yield return new WaitForSeconds(.2f);

        _hostConsole.New_LogMessage("Global server shutdown commencing... Shutting down.");
        _hostConsole.Init_ServerDisconnect();
        // Ends the process with exit code 0. In the Unity editor this call has no effect.
        Application.Quit(0);
    }
    #endregion
}
