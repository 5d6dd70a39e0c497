using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Mirror;
using Steamworks;

/// <summary>
/// Main menu state machine: switches between hosting, character select and spectating, sets the
/// multiplayer role and mode, and starts client connections.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    public static MainMenuManager  _current; 

    // ====== C o n d i t i o n s =======
    public CharacterSelectManager _characterSelectManager;
    [Header("Main Menu Management")]
    public MainMenuCondition              _mainMenuCondition;
    public NetworkInitCondition           _networkInitCondition;

    // ======= G a m e O b j e c t s ======
    [SerializeField] public Camera       _mainMenuCamera;
    [SerializeField] public Text          _versionDisplayText;

    // UI Canvas Objects 
    [Header("UI Canvas Objects")]
    [SerializeField] public GameObject    _mainMenuParentObject;
    [SerializeField]  public GameObject    _mainMenuCanvasObject;
    [SerializeField]  public GameObject    _mainMenuSelectionBarObject;
    public GameObject    _inGameUIObject;
    public GameObject    _inGameMenuUIObject;
    public GameObject    _characterMenuParentObject;
    public GameObject    _characterSelectUIObject;
    public GameObject    _characterCreationUIObject;

    // Server Window Objects
    [Header("Server Host Window")]
    [SerializeField] public Button                 _hostOptionButton;
    [SerializeField] public InputField             _serverNameInput;
    [SerializeField] public InputField             _serverPasswordInput;
    [SerializeField] public InputField             _serverMaxConnectionsInput;

    // Server Join Window
    [Header("Server Join Prompt")]
    public MenuElement                       _joinServerElement;
    [SerializeField] public InputField             _ipAddressField;
    [SerializeField] public InputField             _passwordField;
    
    public string _inputPassword;

    // ===== E f f e c t s =====
    [Header("Effects")]
    [SerializeField] public Color _mainMenuFogColor;
    [SerializeField] public Color _mainmenuAmbientColor;
    [SerializeField] public float _mainMenuFogDensity;
    [Space]
    [SerializeField] public Color _characterSelectFogColor;
    [SerializeField] public Color _characterSelectAmbientColor;
    [SerializeField] public float _characterselectFogDensity;

    // ==== Audio / Music ====
    [Header("Audio / Music")]
    [SerializeField] public AudioSource _menuFlyByAsrc;
    [SerializeField] public AudioSource _characterSelectAsrc;
    [SerializeField] public AudioSource _characterCreateAsrc;

    /// <summary>
    /// The in-game interface manager must already exist; the character creation and select panels are
    /// taken as the second and third children of the character parent, so reordering those children
    /// breaks this.
    /// </summary>
    public void Awake()
    {
        // Set Target UI Objects
        _inGameUIObject             = InGameUI._current.gameObject;
        _inGameMenuUIObject         = InGameUI._current._escapeMenuElement.gameObject;
        _characterMenuParentObject  = InGameUI._current._character;
        _characterSelectUIObject    = _characterMenuParentObject.transform.GetChild(2).gameObject;
        _characterCreationUIObject  = _characterMenuParentObject.transform.GetChild(1).gameObject;
    }

    // Reset Conditions
    public void Reset_MainMenuConditions()
    {
        // Set Condition Management
        _mainMenuCondition    = MainMenuCondition.HostGame;
        _networkInitCondition = NetworkInitCondition.NO_STATE; 
    }
    
    public void Quit_Game()
    {
        // Exit Application
        Application.Quit();
    }

    /// <summary>
    /// An object named after the network display name is destroyed at once so a stale copy from a
    /// previous session is not found by name later.
    /// </summary>
    public void Start()
    {
        // Init MainMenu
        _mainMenuParentObject.GetComponent<Crt_GlitchThree>().enabled = true;

        // Cache will be needed to load the player into client enviorment!
        GameObject _NetworkGameDisplayCacheObject = GameObject.Find(AtlyssNetworkManager._current._networkDisplayName);

        if(_NetworkGameDisplayCacheObject != null)
            DestroyImmediate(_NetworkGameDisplayCacheObject.gameObject);

        // Set Version Text
        _versionDisplayText.text = Application.version;

        // Cache ServerName
        _serverNameInput.text = SettingsManager._current._settingsProfile._hostName;
    }

    /// <summary>
    /// The int comes from UI events and is cast unchecked; values with no case here only change the
    /// stored condition.
    /// </summary>
    public void Set_MenuCondition(int _index)
    {
        // Set Enum
        _mainMenuCondition = (MainMenuCondition)_index;

        // Process Conditionals
        switch(_mainMenuCondition)
        {
			// Singleplayer Host State
            case(MainMenuCondition.HostGame):
                _mainMenuCanvasObject.SetActive(true);
                _hostOptionButton.interactable = true;
            break;

            // Character Select State
            case(MainMenuCondition.CharacterSelect):
                _mainMenuCanvasObject.SetActive(false);

                // Present the character select parent
                _characterMenuParentObject.SetActive(true);
                _characterSelectUIObject.SetActive(true);
                _characterCreationUIObject.SetActive(false);
            break;

            // Character Creation State (the character select's create button)
            case(MainMenuCondition.CharacterCreation):
                _characterSelectUIObject.SetActive(false);
                _characterCreationUIObject.SetActive(true);
            break;

            // Spectator State
            case(MainMenuCondition.Spectate):
                _mainMenuCanvasObject.SetActive(false);
                // Spectate immediately falls back to the host state, so it hides the canvas only
                // once and Update shows it again on the next frame.
                _mainMenuCondition    = MainMenuCondition.HostGame;
                _networkInitCondition = NetworkInitCondition.NO_STATE; 
            break;
        }
    }

    /// <summary>
    /// NO_STATE never persists past one frame, and in the HostGame state the canvas is re-shown
    /// every frame.
    /// </summary>
    public void Update()
    {
        // Process Menu Screen
        switch(_mainMenuCondition)
        {
            // No State...
            case(MainMenuCondition.NO_STATE):
                _mainMenuCondition    = MainMenuCondition.HostGame;
                _networkInitCondition = NetworkInitCondition.NO_STATE; 
            break;

            // Host Selection State
            case(MainMenuCondition.HostGame):
                _mainMenuCanvasObject.SetActive(true);
            break;
        }

        // Refresh MenuBar actability
        if(_characterSelectManager._characterSelectEntries.Count > 0)
            _mainMenuSelectionBarObject.transform.GetChild(2).GetComponent<Button>().interactable = true;
        else
            _mainMenuSelectionBarObject.transform.GetChild(2).GetComponent<Button>().interactable = false;
    }

    public void Save_HostSettingsToProfile()
    {
        // Write settings, with the typed server name
        SettingsManager._current._settingsProfile._hostName = _serverNameInput.text;
        SettingsManager._current.Save_SettingsData();
    }

    public void Load_HostSettings()
    {
        // Cache mapID
        MainMenusButtonRelay._currentMapId = 100;

        // Cache ServerName
        _serverNameInput.text         = SettingsManager._current._settingsProfile._hostName;
    }

    public void Open_SettingsMenu()
    {
        // In-Game equals to apply screen flag
        SettingsManager._current.Open_SettingsMenu();
    }

    public void Set_HostMode(int _value)
    {
        MultiplayerMode _currentMode = (MultiplayerMode)_value;

        Debug.Log(_currentMode.ToString());
    }

    // Init Singleplayer Host
    public void Init_SingleplayerHost()
    {
        // Set Condition
        _mainMenuCondition = MainMenuCondition.CharacterSelect;
        _networkInitCondition = NetworkInitCondition.Host;

        // Set Mode
        AtlyssNetworkManager._current._multiplayerRole = MultiplayerRoles.HostServer;
        AtlyssNetworkManager._current._multiplayerMode = MultiplayerMode.Singleplayer;

        // Cache ServerName
        AtlyssNetworkManager._current._serverName = _serverNameInput.text;

        // Set Steam Lobby State
        if(SteamLobby._current != null)
        SteamLobby.HostGame(_serverNameInput.text);

        // Save Settings
        Save_HostSettingsToProfile();
    }

    // Init Multiplayer Setup
    public void Init_MultiplayerHost()
    {
        // Set Condition
        _mainMenuCondition = MainMenuCondition.CharacterSelect;
        _networkInitCondition = NetworkInitCondition.Host;

        // Set Mode
        AtlyssNetworkManager._current._multiplayerRole = MultiplayerRoles.HostServer;
        AtlyssNetworkManager._current._multiplayerMode = MultiplayerMode.Multiplayer;
    }

    // Init Multiplayer Setup
    public void Init_MultiplayerServer()
    {
        AtlyssNetworkManager._current._multiplayerRole = MultiplayerRoles.DedicatedServer;
        AtlyssNetworkManager._current._multiplayerMode = MultiplayerMode.Multiplayer;

        // A dedicated server plays no character: it starts serving under the typed name at once
        AtlyssNetworkManager._current._serverName = _serverNameInput.text;
        Save_HostSettingsToProfile();
        AtlyssNetworkManager._current.StartServer();
    }

    public void Connect_ToServer()
    {
        // Condition Process
        if(_networkInitCondition != NetworkInitCondition.Client)
        {
            // Set Condition
            _mainMenuCondition = MainMenuCondition.CharacterSelect;
            _networkInitCondition = NetworkInitCondition.Client;

            // Refresh Server Connection
            AtlyssNetworkManager._current.networkAddress  = _ipAddressField.text;
            AtlyssNetworkManager._current._sentPassword = _passwordField.text;

            // Chached Server Input Params
            NetworkManager.singleton.networkAddress = _ipAddressField.text;

            // Start Server Connection
            StartCoroutine(Connect_TelepathyServer());
        }
    }

    /// <summary>
    /// On Android the client is started straight away; the start at the end of this routine only
    /// runs if no client is active by then.
    /// </summary>
    public IEnumerator Connect_TelepathyServer()
    {
        // Local Network Connection
        if(Application.platform == RuntimePlatform.Android)
        {
            // Use IP
            NetworkManager.singleton.networkAddress = _ipAddressField.text;
            NetworkManager.singleton.StartClient();

            yield return new WaitForSeconds(3);
        }

        // An empty password field is sent as the literal "VOIDCLIENT" rather than as an empty
        // string.
        if(_passwordField.text != "")
        {
            _inputPassword = _passwordField.text;
        }
        else
        {
            _inputPassword = "VOIDCLIENT";
        }

        AtlyssNetworkManager._current.networkAddress  = _ipAddressField.text;
        AtlyssNetworkManager._current._sentPassword = _passwordField.text;

        // Ip
        NetworkManager.singleton.networkAddress = _ipAddressField.text;

        // Package
        yield return new WaitForSeconds(1.25f);

        // go!
        if(!NetworkClient.active)
            NetworkManager.singleton.StartClient();
    }
}

/// Screen the main menu shows; Set_MenuCondition takes these by index from the menu buttons.
public enum MainMenuCondition : byte { NO_STATE, HostGame, CharacterSelect, Spectate, CharacterCreation }

/// How this instance joins the network once a character is chosen.
public enum NetworkInitCondition : byte { NO_STATE, Host, Client }

public enum MultiplayerMode : byte { Singleplayer, Multiplayer }

public enum MultiplayerRoles : byte { HostServer, DedicatedServer, Client }
