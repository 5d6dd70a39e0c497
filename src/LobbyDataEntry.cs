/*
 * Represents one Steam lobby as a row in the lobby browser. LobbyListManager creates the row and
 * sets lobbyID, then SetLobbyData reads the lobby's metadata from Steam into fields and text. The
 * join button either joins directly through SteamLobby or, for a password lobby, hands the lobby
 * ID to LobbyListManager and opens its password window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class LobbyDataEntry : MonoBehaviour
{
    [Header("Lobby Data")]
    public CSteamID lobbyID;
    public AtlyssSteamLobbyTag _atlyssSteamLobbyTag;
    [Space]public string _lobbyName;
    public string _lobbyGame;
    public string _lobbyVersion;
    public string _lobbyPlayerCount;
    public string _lobbyMaxPlayers;
    public int _lobbyPing;
    public bool passwordLobby;

    [Header("Lobby UI Elements")]
    public Image _lobbyTagIcon;
    public Sprite[] _lobbyTagSprites;
    [Space]public Button _joinLobbyButton;
    public Text _lobbyNameText;
    public Text _lobbyPlayerCountText;
    public Text _lobbyPingText;

    public void Awake()
    {
        this._joinLobbyButton.onClick.AddListener(delegate { this.Init_JoinLobby();});
    }

    // Assign SteamLobby Data to entry
    public void SetLobbyData()
    {
        this._lobbyName = SteamMatchmaking.GetLobbyData(this.lobbyID, "name");

        UnityEngine.Debug.LogWarning("Recieved Lobby: " + this._lobbyName);

        this._lobbyGame = SteamMatchmaking.GetLobbyData(this.lobbyID, "gameName");
        this._lobbyVersion = SteamMatchmaking.GetLobbyData(this.lobbyID, "gameVer");
        this._lobbyPlayerCount = SteamMatchmaking.GetNumLobbyMembers(this.lobbyID).ToString();
        // The maximum comes from the local network manager's setting, not from the lobby itself.
        this._lobbyMaxPlayers = AtlyssNetworkManager.singleton.maxConnections.ToString();
        this.passwordLobby = Boolean.Parse(SteamMatchmaking.GetLobbyData(this.lobbyID, "Password"));


        this._atlyssSteamLobbyTag = (AtlyssSteamLobbyTag)Int32.Parse(SteamMatchmaking.GetLobbyData(this.lobbyID, "Focus"));

        // The tag's numeric value indexes the sprite array, so the array needs a sprite for every
        // tag value a lobby can carry.
        this._lobbyTagIcon.sprite = this._lobbyTagSprites[(int)this._atlyssSteamLobbyTag];

        this._lobbyNameText.text = this._lobbyName;
        this._lobbyPlayerCountText.text = this._lobbyPlayerCount + "/" + this._lobbyMaxPlayers;
    }

    // Init join lobby
    public void Init_JoinLobby()
    {
        if(this.passwordLobby == true)
        {
            // The held ID is what Join_PasswordLobby joins once the password window is confirmed.
            LobbyListManager._current._heldCSteamID = this.lobbyID;
            LobbyListManager._current.lobbyListWindow_element.EnableElement(true);
            LobbyListManager._current.passwordWindow_element.EnableElement(true);
            LobbyListManager._current._isPasswordInput = true;
        }
        else
        {
            SteamLobby._current.JoinLobby(this.lobbyID);
            LobbyListManager._current.Disable_LobbyListFinder();
        }
    }
}
