using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class AtlyssNetworkManager : NetworkManager
{
	public static AtlyssNetworkManager _current;

	[HideInInspector]
	public MapInstancingManager _mapInstanceManager;

	[HideInInspector]
	public ProfileDataSender _profileDataSender;

	[Header("Server Information")]
	public string _serverName;

	public string _serverPassword;

	public string _sentPassword;

	public string _serverMotd;

	public AtlyssSteamLobbyTag _steamLobbyTag;

	public ServerInfoObject _cachedInfoObject;

	public List<BannedClientParameter> _bannedClientList = new List<BannedClientParameter>();

	public List<BannedClientParameter> _mutedClientList = new List<BannedClientParameter>();

	[Space]
	public bool _soloMode;

	public bool _serverMode;

	public bool _steamworksMode;

	[Header("Main Menu Session")]
	public MultiplayerRoles _multiplayerRole;
	public MultiplayerMode _multiplayerMode;
	public string _networkDisplayName;
	public string _cachedDisplayName;
	public bool _deleteCharacterSelect;

	[Header("Connection Control")]
	public bool _noMoreClients;

	public bool _noMorePeers;

	[Header("Host Console")]
	// The port the host listens on, shown in the host console.
	public ushort networkPort = 7777;

	// Delay before queued sends go out; the host console shortens it while closing.
	public float sendActiveDelay = 0.1f;

	// The server's players with their connection ids (built from the connections on each call).
	public Dictionary<Player, int> _playerTable
	{
		get
		{
			Dictionary<Player, int> _table = new Dictionary<Player, int>();
			foreach (NetworkConnectionToClient _conn in NetworkServer.connections.Values)
			{
				if (_conn.identity != null && _conn.identity.TryGetComponent(out Player _player))
					_table[_player] = _conn.connectionId;
			}
			return _table;
		}
	}

	[Header("Headless Console")]
	public string _consoleInputBuffer;

	public bool _allowConsoleInput;

	[Header("Network Object Registry")]
	public NetworkObjectLibrary _networkObjectLibrary;

	/// <summary>
	/// Work held back until the server has left the offline scene (a peer's profile data that
	/// arrived too early); run once on the next scene load, then cleared.
	/// </summary>
	public UnityAction _onServerSceneChanged;

	/// <summary>
	/// Assigns the static instance without calling base Awake.
	/// </summary>
	public override void Awake()
	{
		_current = this;
		_mapInstanceManager = GetComponent<MapInstancingManager>();
		SceneManager.sceneLoaded -= OnServerSceneLoaded;
		SceneManager.sceneLoaded += OnServerSceneLoaded;
	}

	public void OnServerSceneLoaded(Scene _scene, LoadSceneMode _mode)
	{
		if (!NetworkServer.active || _onServerSceneChanged == null || _scene.name == offlineScene)
		{
			return;
		}
		UnityAction _action = _onServerSceneChanged;
		_onServerSceneChanged = null;
		_action.Invoke();
	}

	/// <summary>
	/// Called once a peer's profile data is applied: the connection is marked ready, the console
	/// logs it and the lobby listing shows the new player count.
	/// </summary>
	public void OnServerReadied(NetworkConnectionToClient _conn)
	{
		if (!_conn.isReady)
		{
			NetworkServer.SetClientReady(_conn);
		}
		if (NetConsoleUI._netConsoleUI != null)
		{
			NetConsoleUI._netConsoleUI.Push_TextToUI($"Client: {_conn.connectionId} is ready!");
		}
		// A closing server no longer advertises itself to new peers.
		if (!_noMorePeers)
		{
			_steamLobbyTag.Init_ServerListing(_serverName, _serverPassword, _sentPassword, _serverMotd, NetworkServer.connections.Count);
		}
	}

	/// <summary>
	/// A client re-registers its character's race and class (RegisterCharacterMessage): the
	/// connection's player takes them over; an empty race or unknown class tag is left as it is.
	/// </summary>
	public void OnServer_RegisterCharacter(NetworkConnectionToClient _conn, RegisterCharacterMessage _msg)
	{
		if (_conn.identity == null || !_conn.identity.TryGetComponent(out Player _player))
			return;
		PlayerAppearanceStruct _appearance = _player._pVisual._playerAppearanceStruct;
		if (!string.IsNullOrEmpty(_msg._selectedRace))
			_appearance._raceName = _msg._selectedRace;
		_player._pVisual._playerAppearanceStruct = _appearance;
		// A character without a class is a novice (as its stats show it); it takes the class as a class request does, which lists its attributes.
		if (GameManager._current._cachedScriptablePlayerClasses.TryGetValue(string.IsNullOrEmpty(_msg._selectedClass) ? _player._pStats._statsInfo._classTag : _msg._selectedClass, out ScriptablePlayerBaseClass _class))
			_player._pStats.Apply_RequestClass(_class._className, _player._pStats._classTier);
	}

	/// <summary>
	/// Replaces base Update; only the key handling below runs each frame.
	/// </summary>
	public override void Update()
	{
		Handle_NetworkManagerControl();
		Handle_ConsoleInput();
	}

	/// <summary>
	/// The headless console, where the scene allows it: Return starts typing a command, the keys
	/// typed go into the buffer, and Return again runs it.
	/// </summary>
	public void Handle_ConsoleInput()
	{
		if (!_allowConsoleInput)
		{
			return;
		}
		if (NetConsoleUI._isTyping)
		{
			_consoleInputBuffer += Input.inputString;
		}
		if (Input.GetKeyDown(KeyCode.Return))
		{
			Console_GetInput();
		}
	}

	public void Handle_NetworkManagerControl()
	{
		// Hotkeys are ignored in solo mode and while typing: F6 hosts, F9 clears the console, F12
		// stops the host.
		if (!_soloMode)
		{
			if (Input.GetKeyDown(KeyCode.F6) && !NetConsoleUI._isTyping)
			{
				StartHost();
				NetConsoleUI._netConsoleUI.Push_TextToUI("You Started a Host Session");
			}
			if (Input.GetKeyDown(KeyCode.F9) && !NetConsoleUI._isTyping)
			{
				Clear_ConsoleInit();
			}
			if (Input.GetKeyDown(KeyCode.F12) && !NetConsoleUI._isTyping)
			{
				StopHost();
				NetConsoleUI._netConsoleUI.Push_TextToUI("You stopped the Host!");
			}
		}
	}

	public void Clear_ConsoleInit()
	{
		// Resets the header, shows the console's current visibility and empties the line history.
		NetConsoleUI._netConsoleUI._netConsoleText.text = "";
		NetConsoleUI._netConsoleUI._netConsoleText.text = "<#8BB6FF>Atlyss Dedicated Server Console</color>... IsActive: " + NetConsoleUI._netConsoleUI._netConsoleGroup.activeSelf;
		NetConsoleUI._netConsoleUI._consoleTextArray.Clear();
	}

	public void ProcessInput()
	{
		// Commands are matched in lower case; unknown input does nothing.
		_consoleInputBuffer = _consoleInputBuffer.ToLower();
		switch (_consoleInputBuffer)
		{
		case "1":
			NetConsoleUI._netConsoleUI.Push_TextToUI("Hello World");
			break;
		case "2":
			NetConsoleUI._netConsoleUI.Push_TextToUI("You have been selected...");
			break;
		case "3":
			NetConsoleUI._netConsoleUI.Push_TextToUI("<#FF77D3>A B A N D O N</color> <#6BD3FF>H O P E</color>");
			break;
		case "4":
			Clear_ConsoleInit();
			break;
		case "5":
			// Toggles console visibility and flips the button label and colour to the opposite
			// action.
			if (!NetConsoleUI._netConsoleUI._netConsoleGroup.activeSelf)
			{
				NetConsoleUI._netConsoleUI._netConsoleGroup.SetActive(value: true);
				NetConsoleUI._netConsoleUI._netConsoleBtnText.text = "Hide";
				NetConsoleUI._netConsoleUI._netConsoleBtnText.color = new Color(1f, 0.459f, 0.459f, 1f);
			}
			else
			{
				NetConsoleUI._netConsoleUI._netConsoleGroup.SetActive(value: false);
				NetConsoleUI._netConsoleUI._netConsoleBtnText.text = "Show";
				NetConsoleUI._netConsoleUI._netConsoleBtnText.color = new Color(0.243f, 1f, 0.61f, 1f);
			}
			break;
		}
	}

	/// <summary>
	/// The first call only enters typing mode; input is processed only on a call made while already
	/// typing, which then leaves typing mode with an empty buffer.
	/// </summary>
	public void Console_GetInput()
	{
		if (!NetConsoleUI._isTyping)
		{
			NetConsoleUI._isTyping = true;
		}
		else
		{
			ProcessInput();
			_consoleInputBuffer = "";
			NetConsoleUI._isTyping = false;
		}
	}

	public override void OnStartServer()
	{
		NetworkServer.ReplaceHandler<RegisterCharacterMessage>(OnServer_RegisterCharacter);
		MasterServerTools._current.Start_MasterServerToolHook();
		// With Steam running, the Steam lobby is started and the headless setup below is skipped.
		if (SteamManager.Initialized)
		{
			SteamLobby._current.Init_SteamLobby();
			return;
		}
		_serverMode = true;
		if (NetConsoleUI._netConsoleUI != null)
		{
			// The transport name is shown only when Steam is initialised.
			if (SteamManager._initialized)
			{
				NetConsoleUI._netConsoleUI._lobbyIDText.text = $"Non-Steamworks Server <color=#6BD3FF>{Transport.active}</color>";
			}
			else
			{
				NetConsoleUI._netConsoleUI._lobbyIDText.text = "Non-Steamworks Server";
			}
		}
		Clear_ConsoleInit();
	}

	public override void OnStopServer()
	{
		MasterServerTools._current.CloseListener_Wrapper();
	}

	/// <summary>
	/// Joined a server (the host's own client too): once the local player is spawned, the profile
	/// data sender sends the chosen character to the server, which assigns it to that player.
	/// </summary>
	public override void OnClientConnect()
	{
		base.OnClientConnect();
		if (_profileDataSender == null)
			_profileDataSender = GetComponent<ProfileDataSender>();
		_profileDataSender.StartCoroutine(_profileDataSender.Init_ClientConnectionToServer());
	}

	public override void OnStopClient()
	{
		HostConsole._current.New_LogMessage("shutting down");
		if (NetConsoleUI._netConsoleUI != null)
		{
			NetConsoleUI._netConsoleUI._lobbyIDText.text = "";
		}
	}

	/// <summary>
	/// True while this process runs the server (the host entering its own lobby must not join it
	/// again as a client).
	/// </summary>
	public bool Call_NetworkServerOnline()
	{
		return NetworkServer.active;
	}

	[ServerCallback]
	public void Server_DisconnectPeer(int _connectionId)
	{
		if (NetworkServer.connections.TryGetValue(_connectionId, out NetworkConnectionToClient _conn))
		{
			_conn.Disconnect();
		}
	}

	/// <summary>
	/// A peer went through a portal: the instancing manager sends it from the map it is in to the
	/// portal's scene and spawn point. Server only; ignored while the peer is already in that scene.
	/// </summary>
	public void Server_ReceivePlayerPortalInteraction(NetworkIdentity _netID, ScenePortalData _portal, ZoneDifficulty _difficulty = ZoneDifficulty.Normal)
	{
		MapInstancingManager _instancing = _mapInstanceManager != null ? _mapInstanceManager : MapInstancingManager._current;
		if (!NetworkServer.active || _instancing == null || _netID == null || _portal == null || string.IsNullOrEmpty(_portal._targetScene) || !_netID.TryGetComponent(out Player _player))
			return;
		string _oldScene = _player._playerMapInstance != null ? _player._playerMapInstance._sceneName : _netID.gameObject.scene.name;
		if (_oldScene != _portal._targetScene)
			_instancing.Init_SendPeer_ToScene(_netID.connectionToClient, _oldScene, _portal._targetScene, _portal._spawnPointTag, _difficulty);
	}

	// The map this session's world region runs, and the map each peer last attuned to at a waypoint
	// (where the world portal sends it).
	[Header("World Portal")]
	public ScriptableMapData _mapData;
	public readonly Dictionary<NetworkConnection, ScriptableMapData> _preferredServerScenes = new Dictionary<NetworkConnection, ScriptableMapData>();

	public void SetPreferredMultiplayerServerScene(NetworkConnection _conn, ScriptableMapData _data)
	{
		if (_conn != null && _data != null)
			_preferredServerScenes[_conn] = _data;
	}

	public override void OnServerConnect(NetworkConnectionToClient _conn)
	{
		// A closing server (shutdown countdown) turns new clients away.
		if (_noMoreClients)
		{
			_conn.Disconnect();
			return;
		}
		NetConsoleUI._netConsoleUI.Push_TextToUI("New Client:" + _conn.connectionId + "...Connected!");
	}

	public override void OnServerDisconnect(NetworkConnectionToClient _conn)
	{
		if (_mapInstanceManager != null)
		{
			_mapInstanceManager.Cancel_MapInstanceCache();
		}
		// When one connection remains, the lobby listing is refreshed with the current connection
		// count.
		if (NetworkServer.connections.Count == 1)
		{
			// The name carries the id of the disconnecting connection as a suffix.
			_steamLobbyTag.Init_ServerListing($"{_serverName}-{_conn.connectionId}", _serverPassword, _sentPassword, _serverMotd, NetworkServer.connections.Count);
		}
		NetConsoleUI._netConsoleUI.Push_TextToUI($"Client: {_conn.connectionId} has disconnected!");
		// As Mirror's own handler does: the peer's player and the objects it owned leave the server.
		base.OnServerDisconnect(_conn);
	}
}
