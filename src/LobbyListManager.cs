/*
 * Runs the lobby browser and the host-lobby window. A refresh clears the rows and asks SteamLobby
 * for a lobby list; SteamLobby then calls Init_SteamLobbyIteration once per lobby data update, and
 * Iterate_SteamLobbies adds a LobbyDataEntry row for the matching lobby. Hosting copies the
 * window's fields into the network manager before SteamLobby.HostLobby requests the Steam lobby,
 * so the server details are already set when lobby creation starts the host. Password joins use
 * _heldCSteamID and _isPasswordInput, which LobbyDataEntry sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using System.Security.Cryptography;

public class LobbyListManager : MonoBehaviour
{
    public static LobbyListManager _current;
    [SerializeField] public CanvasGroup _lobbyListCanvasGroup;
    [SerializeField] public CanvasGroup _lobbyHostCanvasGroup;
    [SerializeField] public CanvasGroup _lobbyPasswordCanvasGroup;

    public CSteamID _heldCSteamID;

    [Header("Disclaimer Popup")]
    [SerializeField] public MenuElement _disclaimerElement;
    public bool _wasDisclaimed;

    [Header("Lobby List Entries")]
    [SerializeField] public GameObject _lobbyListContent;
    [SerializeField] public GameObject _lobbyListEntryPrefab;
    /// <summary>
    /// Every row created here is kept so Clear_Lobbylist can destroy them all on the next refresh.
    /// </summary>
    public List<GameObject> _lobbyListEntries;

    // LobbyList Window UI
    [Header("Lobby List Window UI")]
    public MenuElement lobbyListWindow_element;
    [SerializeField] public Text _lobbySearchText;
    [SerializeField] public Dropdown dropDown_lobbyListFilter;
    [SerializeField] public Button _refreshButton;
    [SerializeField] public Button _cancelButton;
    [SerializeField] public InputField _input_lobbyNameSearch;

    // Join password lobby options
    [Header("Lobby Password Window")]
    public MenuElement passwordWindow_element;
    public InputField _joinLobbyPasswordInput;
    [Space][SerializeField] public Button _joinPasswordLobbyButton;
    [SerializeField] public Button _cancelPasswordLobbyButton;
    /// <summary>
    /// Join_PasswordLobby joins only while this is true; cancelling the password window clears it.
    /// </summary>
    public bool _isPasswordInput;

    // LobbyListWindow UI
    [Header("Lobby Hosting Window UI")]
    [SerializeField] public Text _hostLobbyHeaderText;
    [SerializeField] public Text _lobbyTypeTooltipText;

    public MenuElement _lobbyHostWindow_element;
    public Button _cancelHostButton;
    public Button _hostLobbyButton;

    // Host lobby window options
    [Space]public InputField _lobbyNameInput;
    public InputField _lobbyPasswordInput;     
    public InputField _lobbyMotdInput; 
    public Dropdown _lobbyFocusDropdown;
    public Dropdown _lobbyTypeDropdown;
    public Slider _lobbyMaxConnectionSlider;
    public Text _lobbyMaxConnectionCounter;
    public Toggle _streamModeToggle;

    public void Awake()
    {
        _current = this;

        this._refreshButton.onClick.AddListener(delegate { this.Init_RefreshLobbyList();});
        this._cancelButton.onClick.AddListener(delegate { this.Disable_LobbyListFinder(); });
        this._cancelHostButton.onClick.AddListener(delegate { this.Disable_LobbyHostWindow(); }); 
        this._hostLobbyButton.onClick.AddListener(delegate {this.Init_HostSteamLobby();});
        this._joinPasswordLobbyButton.onClick.AddListener(delegate{this.Join_PasswordLobby();});
        this._cancelPasswordLobbyButton.onClick.AddListener(delegate { this.Cancel_JoinPasswordLobby(); });
    }

    // Window Control Keyboard Binds
    public void Update()
    {
        // Opening lobby menu binding
        if(Input.GetKeyDown(KeyCode.F3))
        {
            this.Enable_LobbyHostWindow();
        }
        else if(Input.GetKeyDown(KeyCode.F4))
        {
            this.Init_RefreshLobbyList();
        }
    }

    public void Init_RefreshLobbyList()
    {
        this.StartCoroutine(this.RefreshButtonBuffer());
    }

    // Buffer button so it doesnt just request an instant list refresh
    public IEnumerator RefreshButtonBuffer()
    {
        // The button stays disabled for five seconds after each request, limiting how often the
        // list can be requested from the button.
        this._refreshButton.enabled = false;

        this.Clear_Lobbylist();

        // Requst list
        SteamLobby._current.GetLobbiesList();

        yield return new WaitForSeconds(5f);
        this._refreshButton.enabled = true;
    }

    // Clear Lobby List
    public void Clear_Lobbylist()
    {
        foreach(GameObject _entry in this._lobbyListEntries)
        {
            GameObject.Destroy(_entry);
        }

        this._lobbyListEntries.Clear();
    }

    // Instantiate and initalize lobby list data entries
    public void Init_SteamLobbyIteration(List<CSteamID> lobbyIDs, LobbyDataUpdate_t result)
    {
        Iterate_SteamLobbies(lobbyIDs, result);
    }

    // Iterate through lobby id list and display lobby data
    public void Iterate_SteamLobbies(List<CSteamID> lobbyIDs, LobbyDataUpdate_t result)
    {
        for(int i = 0; i < lobbyIDs.Count; i++)
        {
            // Only lobbies whose ID matches the updated lobby get a row, so each update adds the
            // row for that one lobby.
            if(lobbyIDs[i].m_SteamID == result.m_ulSteamIDLobby)
            {
                // Debug logging
                UnityEngine.Debug.LogWarning("Lobby Info: " + SteamMatchmaking.GetLobbyData(lobbyIDs[i], "gameName"));

                LobbyDataEntry _lobbyEntry = GameObject.Instantiate(this._lobbyListEntryPrefab, this._lobbyListContent.transform).GetComponent<LobbyDataEntry>();
                _lobbyEntry.lobbyID = lobbyIDs[i];
                _lobbyEntry.SetLobbyData();


                // Store entries in list for destruction
                this._lobbyListEntries.Add(_lobbyEntry.gameObject);
            }

        }
    }

    // Close Lobby List Window Function
    public void Disable_LobbyListFinder()
    {
        _current.lobbyListWindow_element.EnableElement(false);
    }

    // Open Lobby Host Window
    public void Enable_LobbyHostWindow()
    {
        this._lobbyHostWindow_element.EnableElement(true);
    }

    public void Disable_LobbyHostWindow()
    {
        this._lobbyHostWindow_element.EnableElement(false);
    }

    public void Init_HostSteamLobby()
    {
        // The server takes the window's name, password, MOTD, focus and size; the new lobby lists them.
        AtlyssNetworkManager _nM = AtlyssNetworkManager._current;
        _nM._serverName = this._lobbyNameInput.text;
        _nM._serverPassword = this._lobbyPasswordInput.text;
        _nM._serverMotd = this._lobbyMotdInput.text;
        _nM._steamLobbyTag = (AtlyssSteamLobbyTag)this._lobbyFocusDropdown.value;
        // The slider value is truncated to a whole number: 7.9 becomes 7 connections.
        _nM.maxConnections = (int)this._lobbyMaxConnectionSlider.value;

        // Dropdown value 2 hosts a private lobby; any other value, such as 0 or 1, hosts a public
        // one.
        if(this._lobbyTypeDropdown.value == 2)
        {
            SteamLobby._current.HostLobby(ELobbyType.k_ELobbyTypePrivate);
        }else{
            SteamLobby._current.HostLobby(ELobbyType.k_ELobbyTypePublic);
        }
    }

    public void Join_PasswordLobby()
    {
        if(this._isPasswordInput)
        {
            SteamLobby._current.JoinLobby(this._heldCSteamID);
        }
    }

    public void Cancel_JoinPasswordLobby()
    {
        this.passwordWindow_element.EnableElement(false);

        this._isPasswordInput = false;
    }
}
