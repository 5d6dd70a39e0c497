using System.Collections;
using System.Collections.Generic;
using Mirror;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Steam lobby wrapper; lobby creation starts the Mirror host and entering a lobby starts the
/// client.
/// </summary>
public class SteamLobby : MonoBehaviour
{
	public static SteamLobby _current;

	public Callback<LobbyCreated_t> 				_lobbyCreated;
	public Callback<GameLobbyJoinRequested_t> 		_gameLobbyJoinRequested;
	public Callback<GameRichPresenceJoinRequested_t>_gameRichLobbyJoinQuested;
	public Callback<LobbyEnter_t> 					_lobbyEntered;
	public Callback<LobbyKicked_t>					_lobbyKicked;

	public Callback<LobbyMatchList_t>				_LobbyList;
	public Callback<LobbyDataUpdate_t>				_LobbyDataUpdated;

	public List<CSteamID> 							_lobbyIds = new List<CSteamID>();


	public ulong			_currentLobbyID;
	public const string		_hostAddressKey = "HostAddress";

	public CSteamID			_cachedSteamID;

	[Header("Lobby Display")]
	public Text				_steamLobbyTitle;
	public Image			_steamLobbyFaceIcon;

	// Address of the host whose lobby this client is in (read from the lobby data on entering it).
	public string			_hostAddress;

	// Hosts a game session: under Steam the lobby's creation starts the host, and a multiplayer
	// session takes the given name (a single-player one keeps the name typed for it); without Steam
	// the host starts at once, under the given name. A host already running (under Steam, since
	// launch) takes the chosen character for its player, as a client sends it on connecting.
	public static void HostGame(string _gameName)
	{
		if (SteamManager.Initialized && _current != null)
		{
			if (AtlyssNetworkManager._current._multiplayerMode == MultiplayerMode.Multiplayer)
				AtlyssNetworkManager._current._serverName = _gameName;
			_current.Init_SteamLobby();
		}
		else if (!NetworkServer.active)
		{
			AtlyssNetworkManager._current._serverName = _gameName;
			AtlyssNetworkManager.singleton.StartHost();
			return;
		}
		AtlyssNetworkManager._current.GetComponent<ProfileDataSender>().Client_SendCharacterFileData();
	}

	// Joins the game hosted at the given address as a client.
	public static void EnterLobby(string _address)
	{
		if (!string.IsNullOrEmpty(_address))
			AtlyssNetworkManager.singleton.networkAddress = _address;
		if (!NetworkClient.active)
			AtlyssNetworkManager.singleton.StartClient();
	}

    public void Awake()
    {
	    _current = this;
    }

	public void Start () 
	{
		if (!SteamManager.Initialized)
			return;

		Init_LobbyCallbacks();

		// Every session with Steam ready hosts an invisible lobby at startup.
		HostLobby(ELobbyType.k_ELobbyTypeInvisible);
	}

	public void Init_LobbyCallbacks()
	{
		// Callback handles are kept in fields so they live as long as this component.
		this._lobbyCreated = Callback<LobbyCreated_t>.Create(OnLobbyCreated);
		this._gameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create(OnJoinRequest);
		this._lobbyEntered = Callback<LobbyEnter_t>.Create(OnLobbyEntered);
		this._lobbyKicked = Callback<LobbyKicked_t>.Create(OnLobbyKicked);

		this._gameRichLobbyJoinQuested = Callback<GameRichPresenceJoinRequested_t>.Create(OnJoinRichRequest);

		this._LobbyList = Callback<LobbyMatchList_t>.Create(OnGetLobbyList);
		this._LobbyDataUpdated = Callback<LobbyDataUpdate_t>.Create(OnGetLobbyData);

	}

	public void HostLobby(ELobbyType lobbyType)
	{
		if (!SteamManager.Initialized)
			return;

		// Requests a steam lobby
		SteamMatchmaking.CreateLobby(lobbyType, AtlyssNetworkManager.singleton.maxConnections);
	}

	// Starts the Steam lobby of a server that has just come up: hosts a public lobby when none is
	// open yet, otherwise republishes this host's address in the open one.
	public void Init_SteamLobby()
	{
		if (!SteamManager.Initialized)
			return;

		if (this._currentLobbyID == 0)
			HostLobby(ELobbyType.k_ELobbyTypePublic);
		else
			Set_HostLocation(new CSteamID(this._currentLobbyID));
	}

	public void OnLobbyCreated(LobbyCreated_t _callback)
	{
		if (_callback.m_eResult != EResult.k_EResultOK)
			return;

		Debug.Log("On Steam lobby created");
		Set_HostLocation(new CSteamID(_callback.m_ulSteamIDLobby));
		// The host starts only after Steam confirms the lobby, so HostAddress is already set for
		// joiners.
		AtlyssNetworkManager.singleton.StartHost ();
	}

	// Setting host location (Steam ID)
	public void Set_HostLocation(CSteamID _setSteamID)
	{
		// Joiners read this key in OnLobbyEntered and use it as the network address.
		SteamMatchmaking.SetLobbyData(_setSteamID, _hostAddressKey, SteamUser.GetSteamID().ToString());

		// Update Lobby Data: the newest lobby is this server's, and carries its listing
		this._currentLobbyID = _setSteamID.m_SteamID;
		AtlyssNetworkManager _nM = AtlyssNetworkManager._current;
		_nM._steamLobbyTag.Init_ServerListing(_nM._serverName, _nM._serverPassword, _nM._sentPassword, _nM._serverMotd, NetworkServer.connections.Count);
	}

	// Joining the lobby (SteamID)
	public void JoinLobby(CSteamID _lobbyID)
	{
		if (!SteamManager.Initialized)
			return;

		SteamMatchmaking.JoinLobby(_lobbyID);
	}

	// Quest to join the lobby
	public void OnJoinRequest(GameLobbyJoinRequested_t _callback)
	{
		Init_LobbyJoinQuest(_callback.m_steamIDLobby);
	}

	public void OnJoinRichRequest(GameRichPresenceJoinRequested_t _callback)
	{
		// Looks up the lobby the friend is in and joins it.
		FriendGameInfo_t _gameInfo;
		if (SteamFriends.GetFriendGamePlayed(_callback.m_steamIDFriend, out _gameInfo))
			Init_LobbyJoinQuest(_gameInfo.m_steamIDLobby);
	}

	// Init Lobby Join
	public void Init_LobbyJoinQuest(CSteamID _steamID)
	{
		SteamMatchmaking.JoinLobby(_steamID);
	}

	public IEnumerator Connect_ToLobby(CSteamID _lobbyID)
	{
		yield break;
	}

	// Entered lobby function + init steam rich presence
	public void OnLobbyEntered(LobbyEnter_t _callback)
	{
		// The host enters its own lobby too; it returns here so it does not start a client against
		// itself.
		if(AtlyssNetworkManager._current.Call_NetworkServerOnline())return;
		{
			// Enabling stream mode info display
			InGameUI._current?.Enable_StreamingModDevInfo();
			
			_hostAddress = SteamMatchmaking.GetLobbyData(new CSteamID(_callback.m_ulSteamIDLobby), _hostAddressKey);
			AtlyssNetworkManager.singleton.networkAddress = _hostAddress;

			// Set rich presence data
			SteamFriends.SetRichPresence("connect", _hostAddress);

			AtlyssNetworkManager.singleton.StartClient();
		}
	}

	// Shows the lobby's face icon while this user is in a lobby.
	public void Init_SteamLobbyFaceIcon()
	{
		if (_steamLobbyFaceIcon != null)
			_steamLobbyFaceIcon.enabled = _currentLobbyID != 0;
	}

	// Kicked from the lobby: the player is told so by the error prompt
	public void OnLobbyKicked(LobbyKicked_t _callback)
	{
		ErrorPromptTextManager.current.Init_ErrorPrompt("You were kicked from the lobby.");
	}

	// Populate GetLobby list
	public void GetLobbiesList()
	{
		// The count filter applies only to the next request, so it must be set right before
		// RequestLobbyList.
		if(!NetworkClient.active)
		SteamMatchmaking.AddRequestLobbyListResultCountFilter(25);

		SteamMatchmaking.RequestLobbyList();
	}

	// Receives lobby data updates
	public void OnGetLobbyData(LobbyDataUpdate_t _result)
	{
		// A lobby of the last list whose data arrived gets its row in the lobby browser.
		if(LobbyListManager._current != null && _lobbyIds.Exists(_id => _id.m_SteamID == _result.m_ulSteamIDLobby))
			LobbyListManager._current.Init_SteamLobbyIteration(_lobbyIds, _result);
	}

	public void OnGetLobbyList(LobbyMatchList_t _result)
	{
		// We perform no operations if we're connected to another host
		if(NetworkClient.active && !NetworkServer.active)return;

		// We perform no operations if a dev doesn't want us to
		Debug.Log("Streaming mode :: " + LobbyListManager._current._streamModeToggle.isOn);
		// The list is processed only when stream mode is on.
		if(!LobbyListManager._current._streamModeToggle.isOn)return;

		// Lobbylist debugging
		Debug.Log("LobbyIDs Found: " + _lobbyIds.Count.ToString());

		LobbyListManager._current.Clear_Lobbylist();

		// The matching lobbies are kept, and their data requested; each answer adds a row.
		_lobbyIds.Clear();
		for (int i = 0; i < _result.m_nLobbiesMatching; i++)
		{
			CSteamID _lobbyID = SteamMatchmaking.GetLobbyByIndex(i);
			_lobbyIds.Add(_lobbyID);
			SteamMatchmaking.RequestLobbyData(_lobbyID);
		}

        // Logs the game name each listed lobby carries.
        for (int i = 0; i < _lobbyIds.Count; i++)
        {
			CSteamID _lobbyID = _lobbyIds[i];
            var _lobbyPointer = SteamMatchmaking.GetLobbyData(_lobbyID, "gameName");

            UnityEngine.Debug.Log("LOBBY DATA FOR LOBBY (" + _lobbyID.m_SteamID + "): " + _lobbyPointer);
        }
	}
}
