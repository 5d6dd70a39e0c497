/*
 * Runs the host's in-game console: it lists connected peers and map instances, runs typed slash
 * commands, kicks, bans and mutes peers, and shows server details and a timed status banner. Typed
 * lines go through Init_HostConsoleInput, which picks a peer with Select_Peer and then acts on
 * _selectedPeerEntry, or passes the line to ConsoleCommandManager or BanManager. Rows are rebuilt,
 * not patched: Clear_DataEntryLists destroys every row, then Iterate_DataListEntries recreates
 * them from the player table and instance list. Init_HostConsole should run before commands, since
 * it finds the network manager, ensures a BanManager and maps the command list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using Mirror;

public class HostConsole : MonoBehaviour
{
    /// <summary>
    /// Set by both Awake and Init_HostConsole, so the instance that ran either of them last is the
    /// one other code reaches.
    /// </summary>
    public static HostConsole _current;
    public ConsoleCommandManager _cmdManager;
    public AtlyssNetworkManager _nM;
    [Header("Host Console")]
    public MenuElement _hostConsoleElement;
    [SerializeField] public Text _serverNameText;
    [SerializeField] public Text _serverPasswordText;
    [SerializeField] public Text _serverPortText;
    [SerializeField] public Text _serverConnectionsText;
    [SerializeField] public Camera _hostConsoleCamera;
    public bool _isOpen;
    public bool _focusedInInput;

    // Network status message (shows received message and timer to close new window)
    [Header("Network Status Message")]
    [SerializeField] public CanvasGroup _networkStatusGroup;
    [SerializeField] public Text _networkStatusMessage;
    [SerializeField] public float _networkStatusTimer;
    /// <summary>
    /// Seconds the status banner has left; Update counts it down each frame and hides the banner
    /// once it reaches zero or below.
    /// </summary>
    public float _currentNetworkStatusTimer;

    // Console log field
    [Header("Console Log")]
    [SerializeField] public Text _consoleTextField;
    [SerializeField] public InputField _consoleInputField;
    [SerializeField] public ScrollRect _consoleLogContent;
    [SerializeField] public Button _shutdownHostButton;
    [SerializeField] public Button _consoleClearFieldButton;
    [SerializeField] public Button _closeConsoleButton;
    [SerializeField] public Button _banPeerButton;
    [SerializeField] public Button _kickPeerButton;
    public string _dataPath;

    // Lists for client and instances
    [Header("Data Entry Lists")]
    [SerializeField] public GameObject _peerListDataEntryPrefab;
    [SerializeField] public GameObject _instanceListDataEntryPrefab;
    [SerializeField] public Transform _peerListContent;
    [SerializeField] public Transform _instanceListContent;
    /// <summary>
    /// The row Kick_Peer and Ban_Peer act on; Select_Peer and the _peerSelectedButton setter set
    /// it, and it becomes null when a lookup finds nothing.
    /// </summary>
    public HC_PeerListEntry _selectedPeerEntry;
    public List<HC_PeerListEntry> _peerListEntries;
    public List<HC_InstanceListEntry> _instanceListEntries;

    // Typed commands (ConsoleCommandManager reads the input field and hands the line over)
    [Header("Console Commands")]
    [SerializeField] public CanvasGroup _consoleOuput;
    public int _acceptCountdown;
    public bool sending_PlayerInventory;
    [SerializeField] public List<HostConsoleCommand> _commandList = new List<HostConsoleCommand> {
        new HostConsoleCommand { _buttonName = "help", _description = "List the commands", _consoleOutput = "/help> lists the commands" },
        new HostConsoleCommand { _buttonName = "kick", _description = "Disconnect a peer", _consoleOutput = "/kick [connection id | name]> disconnects a peer" },
        new HostConsoleCommand { _buttonName = "ban", _description = "Ban and disconnect a peer", _consoleOutput = "/ban [connection id | name]> bans the peer's Steam ID and disconnects it" },
        new HostConsoleCommand { _buttonName = "unban", _description = "Lift a ban", _consoleOutput = "/unban [steam id]> lifts a ban" },
        new HostConsoleCommand { _buttonName = "clearbans", _description = "Empty the ban list", _consoleOutput = "/clearbans> empties the ban list" },
        new HostConsoleCommand { _buttonName = "mute", _description = "Mute a peer's chat", _consoleOutput = "/mute [connection id | name]> mutes the peer's chat" },
        new HostConsoleCommand { _buttonName = "unmute", _description = "Unmute a peer's chat", _consoleOutput = "/unmute [connection id | name | steam id]> unmutes the peer's chat" },
        new HostConsoleCommand { _buttonName = "peers", _description = "List the peers", _consoleOutput = "/peers> lists the connected peers" },
        new HostConsoleCommand { _buttonName = "say", _description = "Message every player", _consoleOutput = "/say [text]> sends a server message (plain text does the same)" },
        new HostConsoleCommand { _buttonName = "clear", _description = "Clear the log", _consoleOutput = "/clear> clears the console log" },
        new HostConsoleCommand { _buttonName = "shutdown", _description = "Shut the server down", _consoleOutput = "/shutdown [seconds]> ejects every player and closes the server" },
    };
    // Each command keyed by its entry object in the console's command list.
    public Dictionary<GameObject, HostConsoleCommand> _availableCommands = new Dictionary<GameObject, HostConsoleCommand>();

    // netId of the selected peer row (0 for none); setting it selects that row.
    public uint _peerSelectedButton
    {
        // Reads 0 when no row is selected or the row has no network identity, so 0 always means
        // "nothing selected".
        get { return this._selectedPeerEntry != null && this._selectedPeerEntry._netId != null ? this._selectedPeerEntry._netId.netId : 0; }
        // 0 clears the selection; any other value picks the first row whose identity has that
        // netId, or null when no row has it.
        set { this._selectedPeerEntry = value == 0 ? null : this._peerListEntries.Find(_e => _e != null && _e._netId != null && _e._netId.netId == value); }
    }

    /// <summary>
    /// Kick and ban buttons are wired here, while the shutdown, clear and close buttons wait for
    /// Init_HostConsole.
    /// </summary>
    public void Awake()
    {
        _current = this;

        this._cmdManager = base.gameObject.GetComponent<ConsoleCommandManager>();

        this._banPeerButton.onClick.AddListener(delegate{this.Ban_Peer();});
        this._kickPeerButton.onClick.AddListener(delegate{this.Kick_Peer();});
    }

    // Sets the console up: the network manager, the ban manager, the log buttons and the command list.
    public void Init_HostConsole()
    {
        _current = this;
        // Falls back to the network manager's static instance only when none was assigned in the
        // inspector.
        if(this._nM == null)
            this._nM = AtlyssNetworkManager._current;
        // Commands call BanManager._current directly, so one is added to this object when none
        // exists yet.
        if(BanManager._current == null)
            base.gameObject.AddComponent<BanManager>();

        this._shutdownHostButton.onClick.AddListener(delegate{this.Init_Shutdown();});
        this._consoleClearFieldButton.onClick.AddListener(delegate{this.Clear_Log();});
        this._closeConsoleButton.onClick.AddListener(delegate{this.Close_HostConsole();});

        // The map is rebuilt from _commandList on every call, so removed commands drop out of it.
        this._availableCommands.Clear();
        foreach(HostConsoleCommand _command in this._commandList)
        {
            // Each command object is created once, under this transform, and reused on later
            // calls, so repeated setup adds no duplicates.
            if(_command._commandObject == null)
            {
                _command._commandObject = new GameObject("_command_" + _command._buttonName);
                _command._commandObject.transform.SetParent(base.transform, false);
            }
            this._availableCommands[_command._commandObject] = _command;
        }
    }

    // Runs a line typed into the console: "/name args" runs a command, other text goes to every
    // player as a server message.
    public void Init_HostConsoleInput(string _input)
    {
        // Blank or whitespace-only input is ignored; anything else is echoed to the log first,
        // prefixed with "> ".
        string _line = _input.Trim();
        if(_line == "")
            return;
        this.New_LogMessage("> " + _line);
        if(!_line.StartsWith("/"))
        {
            this.Send_ServerMessage(_line);
            return;
        }
        // Splits into at most two parts, command name and the rest: "/Kick 3" gives name "kick"
        // and argument "3", and "/say hello all" keeps "hello all" whole.
        string[] _parts = _line.Substring(1).Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string _name = _parts.Length > 0 ? _parts[0].ToLower() : "";
        string _arg = _parts.Length > 1 ? _parts[1].Trim() : "";
        switch(_name)
        {
            case "help": this._cmdManager.Init_ConsoleCommand(_name, _line); break;
            case "kick": if(this.Select_Peer(_arg)) this.Kick_Peer(); break;
            case "ban": if(this.Select_Peer(_arg)) this.Ban_Peer(); break;
            // Unban takes a Steam ID as it stands, with no peer lookup, because a banned player is
            // no longer in the peer list.
            case "unban": this.New_LogMessage(BanManager._current.Unban_SteamID(_arg) ? "Unbanned " + _arg + "." : "No ban for " + _arg + "."); break;
            // The clear-bans request reaches the command manager under its own internal command
            // name rather than "clearbans".
            case "clearbans": this._cmdManager.Init_ConsoleCommand("_P_clrlist", _line); break;
            case "mute":
                if(this.Select_Peer(_arg))
                    BanManager._current.Mute_SteamID(this._selectedPeerEntry._playerSteamID, this._selectedPeerEntry.Call_PeerName());
                break;
            case "unmute":
                // Looks the peer up quietly; when none matches, the argument itself is treated as
                // the Steam ID, so a player who has already left can still be unmuted.
                string _steamID = this.Select_Peer(_arg, false) ? this._selectedPeerEntry._playerSteamID : _arg;
                this.New_LogMessage(BanManager._current.Unmute_SteamID(_steamID) ? "Unmuted " + _steamID + "." : _steamID + " is not muted.");
                break;
            case "peers":
                // Refreshes the rows first so the listing shows the current connections, one line
                // per peer as "id: name (steam id)".
                this.Clear_DataEntryLists();
                this.Iterate_DataListEntries();
                foreach(HC_PeerListEntry _entry in this._peerListEntries)
                    this.New_LogMessage($"{_entry._peerEntryID?.connectionId}: {_entry.Call_PeerName()} ({_entry._playerSteamID})");
                break;
            case "say": this.Send_ServerMessage(_arg); break;
            case "clear": this.Clear_Log(); break;
            case "shutdown":
                if(!this._cmdManager._isEmittingShutdown)
                    this._cmdManager.StartCoroutine(this._cmdManager.ShutDown_Countdown(int.TryParse(_arg, out int _seconds) ? _seconds : 10));
                break;
            // A lone "/" leaves the name empty and lands here, logging "Unknown command /.".
            default: this.New_LogMessage("Unknown command /" + _name + ". Type /help for the list."); break;
        }
    }

    // Selects the peer row named by a connection id, a character name or a Steam ID, after
    // refreshing the lists; false (logged when asked) when no connected peer matches.
    public bool Select_Peer(string _arg, bool _logMissing = true)
    {
        // The rows are rebuilt first, so a match always reflects the current player table.
        this.Clear_DataEntryLists();
        this.Iterate_DataListEntries();
        bool _isID = int.TryParse(_arg, out int _connID);
        // The first row in list order wins. A numeric argument matches a connection id, and any
        // argument also matches an exact Steam ID or a name ignoring case; rows without a
        // connection are skipped.
        this._selectedPeerEntry = this._peerListEntries.Find(_e => _e._peerEntryID != null && ((_isID && _e._peerEntryID.connectionId == _connID) || _e._playerSteamID == _arg || string.Equals(_e.Call_PeerName(), _arg, StringComparison.OrdinalIgnoreCase)));
        if(this._selectedPeerEntry == null && _logMissing)
            this.New_LogMessage("No connected peer matches \"" + _arg + "\".");
        return this._selectedPeerEntry != null;
    }

    // Sends a chat line from the server to every player
    public void Init_ServerMessage(string _message)
    {
        foreach(NetworkConnectionToClient _conn in NetworkServer.connections.Values)
        {
            // Connections that have no identity or no Player component receive nothing.
            Player _p = _conn.identity != null ? _conn.identity.GetComponent<Player>() : null;
            if(_p != null && _p._cB != null)
                _p._cB.Target_RecieveMessage("<color=yellow>[SERVER]</color> " + _message);
        }
    }

    // Scroll the console log to its newest line
    public void ScrollToBottom()
    {
        // Compares the log's rendered line count with the input field's; when the log has more
        // lines the view jumps to the bottom (0), otherwise to the top (1).
        if(this._consoleTextField.cachedTextGenerator.lines.Count > this._consoleInputField.textComponent.cachedTextGenerator.lineCount)
        {
            this._consoleLogContent.verticalNormalizedPosition = 0f;
        }else{
            this._consoleLogContent.verticalNormalizedPosition = 1f;
        }
    }

    public void Update()
    {
        // Counter for network status indication
        if (this._currentNetworkStatusTimer > 0)
        {
            this._currentNetworkStatusTimer -= Time.deltaTime;
        }else{
            this._networkStatusGroup.alpha = 0f;
            this._networkStatusGroup.blocksRaycasts = false;
        }

        // F1 opens the console and frees the cursor; pressing F1 again closes it and relocks the
        // cursor.
        if (Input.GetKeyDown(KeyCode.F1)) // Open console shortcut
        {
            if(!this._isOpen)
            {
                this.Handle_HostConsoleControl();
                this.ScrollToBottom();

                if(!this._focusedInInput)
                {
                    this._focusedInInput = true;
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;
                }

            }
            else if(this._isOpen && this._consoleTextField.text == "")
            {
                this.Handle_HostConsoleControl();

                if(this._focusedInInput)
                {
                    this._focusedInInput = false;
                    Cursor.visible = false;
                    Cursor.lockState = CursorLockMode.Locked;
                }
            }
        }
    }

    // Initalize Network Status Message
    public void Init_NetworkStatusMessage(string _msg)
    {
        // Restarts the countdown at full length, so a new message shown before the old one expires
        // keeps the banner up for the whole duration again.
        this._currentNetworkStatusTimer = this._networkStatusTimer;

        this._networkStatusGroup.alpha = 1f;
        this._networkStatusGroup.blocksRaycasts = true;

        _networkStatusMessage.text = _msg;
    }

    public void Kick_Peer()
    {
        if(this._selectedPeerEntry == null)
        return;

        ConsoleMessage.Send_ConsoleMessage("Disconnecting Peer: " + this._selectedPeerEntry.Call_PeerName(), true);

        // The connection is captured before the row is destroyed, because the row is the only
        // place it is held.
        var conn = this._selectedPeerEntry._peerEntryID;
        this._selectedPeerEntry.Destroy_PeerEntry(); // Disposing of entry
        conn.Disconnect(); // Killing peers connection to host

    }

    public void Ban_Peer()
    {
        if(this._selectedPeerEntry == null)
        return;

        // Steam ID and name are read before Kick_Peer runs, since Kick_Peer destroys the selected
        // row they come from.
        string _steamID = this._selectedPeerEntry._playerSteamID;
        string _peerName = this._selectedPeerEntry.Call_PeerName();

        ConsoleMessage.Send_ConsoleMessage("Banning Peer: " + _peerName + "(" + _steamID + ")", true);

        this.Kick_Peer();

        BanManager._current.Ban_SteamID(_steamID, _peerName); // Handling Banning function in host's current session
    }

    // Handle console open and close
    public void Handle_HostConsoleControl()
    {
        if(this._isOpen)
        {
            this._hostConsoleElement.EnableElement(false);
            this._isOpen = false;
        }
        else
        {
            // Opening needs an active server, so on a plain client F1 leaves the console closed.
            if(NetworkServer.active)
            {
                this._hostConsoleElement.EnableElement(true);
                this._isOpen = true; 
                this.Handle_ServerInfo();   
            }
        }
    }

    // Get serverinfo for host console launch
    public void Handle_ServerInfo()
    {
        this._serverNameText.text = AtlyssNetworkManager._current._serverName;
        this._serverPortText.text = this._nM.networkPort.ToString();
        // The password itself is never shown: "None" when it is empty, "****" otherwise.
        if(string.IsNullOrEmpty(AtlyssNetworkManager._current._serverPassword))
        {
            this._serverPasswordText.text = "None";
        }
        else
        {
            this._serverPasswordText.text = "****";   
        }

        // Rows are refreshed on every opening, so the lists match the connections at that moment.
        this.Clear_DataEntryLists();
        this.Iterate_DataListEntries();
    }

    // Simple shut down function
    public void Init_Shutdown()
    {
        ConsoleMessage.Send_ConsoleMessage("CLOSING SERVER", true);

        this._nM.sendActiveDelay = 0.001f;
    }

    // Same as MP pause menu function that handles host disconnecting
    public void Init_ServerDisconnect()
    {
        ConsoleMessage.Send_ConsoleMessage("DISCONNECTING SERVER", true);

        this._nM.sendActiveDelay = 0.001f; // Just another delay function. Found it useful to ensure host properly disconnects from game world
    }

    public void Clear_Log()
    {
        this._consoleTextField.text = "";
        // The log is replaced by one welcome line with the network address and the local player's
        // nickname.
        this._consoleTextField.text = "Welcome to " + this._nM.networkAddress + ", " + Player._mainPlayer._nickname + "\n";

        // Automatically Clears any null data entries
        this.Clear_DataEntryLists();
        this.Iterate_DataListEntries();

        this.New_LogMessage("Console Log Cleared.");
    }

    // Initalize server message for new host + new message
    public void New_InitalizeServerMessage()
    {
        this._consoleTextField.text = "Welcome to " + this._nM.networkAddress + ", " + Player._mainPlayer._nickname + "\n";
    }

    // Append a message to the console log
    public void New_LogMessage(string _message)
    {
        // Each line is also forwarded to ConsoleMessage, so the log and that output stay in step.
        this._consoleTextField.text +=  _message + "\n";
        ConsoleMessage.Send_ConsoleMessage(_message);
    }

    // Close host console
    public void Close_HostConsole()
    {
        this._hostConsoleElement.EnableElement(false);
        this._isOpen = false;
    }

    // Send message to all players. Using system message option in-game if its active. If not, use chat message
    public void Send_ServerMessage(string _message)
    {
        // Uses the system message when one is currently set up; otherwise falls back to a chat
        // line sent to each player.
        if(ServerSystemMessage.current != null && ServerSystemMessage.current._currentSysMsg != null) 
        {
            ServerSystemMessage.current.Init_SendSystemMessage(_message);
        }
        else
        {
            this.Init_ServerMessage(_message);
        }
    }

    // Basic Clear Function
    public void Clear_DataEntryLists()
    {
        // Clearing Peer Entries List
        foreach(HC_PeerListEntry _pEntry in this._peerListEntries)
        {
            _pEntry.Destroy_PeerEntry();
        }
        // Emptied after destroying so no list keeps references to destroyed rows.
        this._peerListEntries.Clear();

        // Clearing Instance Entries List
        foreach(HC_InstanceListEntry _iEntry in this._instanceListEntries)
        {
            _iEntry.Destroy_InstanceEntry();
        }
        this._instanceListEntries.Clear();

    }

    // Fill the peer and instance lists from current server data
    public void Iterate_DataListEntries()
    {
        // Init atlyss connection list ids ordering.
        Dictionary<int, Player> _playerList = new Dictionary<int, Player>(); // Setting structure for connionId/player table
        
        if(AtlyssNetworkManager._current != null && AtlyssNetworkManager._current._playerTable != null)
        {
            // Binding Structures so its easier to work with server data
            _playerList = AtlyssNetworkManager._current._playerTable.ToDictionary(((KeyValuePair<Player, int> _kvp) => _kvp.Value), ((KeyValuePair<Player, int> _kvp) => _kvp.Key));

            foreach(KeyValuePair<int, Player> _entry in _playerList)
            {
                // A failing row is skipped silently so the remaining peers are still listed.
                try
                {
                this.Create_PeerListEntry(_entry.Key, _entry.Value); 
                }catch{}
            }
        }

        // Counts only rows created successfully, so the logged number is how many instances were
        // listed before the failing one: if the third instance fails after two succeed, the log
        // shows 2.
        int _entryCount = 0;

        // Cycles through every network instance
        foreach(NetworkIdentity _instanceID in MapInstancingManager._current._instanceIDs)
        {
            try 
            {
                this.Create_InstanceListEntry(_instanceID);
                _entryCount ++;
            }catch
            {Debug.LogError("Cannot create Instance Entry (" + _entryCount + ")");}
        }

    }

    // Create PeerListEntry's for Peer List
    public void Create_PeerListEntry(int _connID, Player _playerObject)
    {
        var _peerEntry = GameObject.Instantiate(this._peerListDataEntryPrefab, this._peerListContent).GetComponent<HC_PeerListEntry>(); // Instantiating entry

        // The row is initialised and tracked only when the prefab carries an HC_PeerListEntry.
        if(_peerEntry != null)
        {
            _peerEntry.Init_PeerListEntry(_connID, _playerObject);
            this._peerListEntries.Add(_peerEntry);
        }

    }

    // Destroy PeerListEntry's for Peer List
    public void Destroy_PeerListEntry(int _connID)
    {
        foreach(HC_PeerListEntry _pEntry in this._peerListEntries)
        {
            if(_pEntry._peerEntryID != null && _pEntry._peerEntryID.connectionId == _connID)
            {    
                // The loop stops right after the removal, so it never keeps iterating over the
                // changed list; only the first matching row is removed.
                this._peerListEntries.Remove(_pEntry);
                _pEntry.Destroy_PeerEntry();

                break;   
            }
        }

    }

    // Create InstanceListEntry's for Instance List
    public void Create_InstanceListEntry(NetworkIdentity _netId)
    {
        // Like peer rows, an instance row is tracked only when the prefab carries an
        // HC_InstanceListEntry.
        var _instanceEntry = GameObject.Instantiate(this._instanceListDataEntryPrefab, this._instanceListContent).GetComponent<HC_InstanceListEntry>(); //Instantiating entry

        if(_instanceEntry != null)
        {
            _instanceEntry.Init_InstanceListEntry(_netId);
            this._instanceListEntries.Add(_instanceEntry); 
        }
    }
}

/// <summary>
/// One command of the host console: its name, what it does, and the usage line /help prints
/// (the '>' splits usage from meaning); _commandObject is its entry in the console's list.
/// </summary>
[Serializable]
public class HostConsoleCommand
{
    public string _buttonName;
    public string _description;
    public string _consoleOutput;
    public GameObject _commandObject;
}
