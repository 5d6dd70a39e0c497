using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Mirror;
using System.IO;
using Steamworks;

/// <summary>
/// Drives the character select screen: builds one list entry per character file, keeps the menu
/// buttons in step with the multiplayer role and lobby state, and lets the player orbit the preview
/// camera with the right mouse button.
/// </summary>
public class CharacterSelectManager : MonoBehaviour
{
    public MainMenuManager    _mainMenuManager;

    [Header("Character Select Manager")]
    [SerializeField] public GameObject _characterSelectPrefab;
    [SerializeField] public Transform _characterSelectListContent;
    public bool _isSendingCharacterFile;
    /// <summary>
    /// Both the enter and create buttons here, and a main menu bar button, unlock only while this
    /// list is non-empty, so every entry added or destroyed must also be added to or removed from
    /// it.
    /// </summary>
    public readonly List<CharacterSelectListDataEntry> _characterSelectEntries = new List<CharacterSelectListDataEntry>();
    public bool                        _cachedSteamLobby;

    [Header("Character Select / Creation Camera")]
    [SerializeField] public Transform _baseCamTransform;
    public Transform _mainCamTransform;
    [Space]
    [SerializeField] public Vector3 _defaultCameraRotation;
    public Vector3 _defaultCameraPosition;
    [Space]
    [SerializeField] public float _cameraSensitivity;

    public bool _loadCameraEffect;

    // UI Elements
    [Header("UI")]
    public GameObject _characterSelectCanvasObject;
    [SerializeField]  public Button     _enterGameButton;
    [SerializeField]  public Button     _returnButton;
    [SerializeField]  public Button     _characterCreateButton;
    [SerializeField]  public Button     _characterDeleteButton;
    [SerializeField]  public Text       _gameModeTypeHeader;

    // Delete Menu
    [Header("Character Delete Prompt")]
    [SerializeField] public InputField _characterDeleteConfirmInput;
    [SerializeField] public Button _characterDeleteConfirmButton;

    public bool _deleteCharacterPrompt;

    [Header("Character Files")]
    public bool _newCharacter;
    public int _characterIndex;
    public int currentProfileIndex;
    /// Main menu screen to show (MainMenuCondition index), applied by Change_VisualizeCorPose.
    public int currentIndex;
    [SerializeField] public Color _pressedButtonColor_ON = new Color32(115, 46, 157, 255);

    // Character Components
    [Header("Character Display")]
    [SerializeField] public GameObject _initSelectEffectObject;
    public RaceModelEquipDisplay _setRaceModelED;

    [Header("Audio")]
    [SerializeField] public AudioSource _musicAsrc;

    /// <summary>
    /// The camera's starting position is read here once, so moving the base camera transform after
    /// Awake has no effect on where Reset_CameraRotation returns it.
    /// </summary>
    public void Awake()
    {
        // Set Target UI Objects
        _mainCamTransform      = Camera.main.transform;
        _characterSelectCanvasObject = _mainMenuManager._characterSelectUIObject;

        // Set Default Camera Position
        _defaultCameraPosition = _baseCamTransform.position;

        // Deleting is confirmed only once the selected character's name is typed
        _characterDeleteConfirmInput.onValueChanged.AddListener(_name => _characterDeleteConfirmButton.interactable = _name == ProfileDataManager._current._characterFiles[_characterIndex]?._nickName);
    }

    /// <summary>
    /// Runs every frame with no change checks, so the header, buttons and entry states are
    /// rewritten each frame and any value set on them elsewhere is overwritten on the next frame.
    /// </summary>
    public void Update()
    {
        // Update Elements
        Handle_HeaderText();
        Apply_CharacterSelectDisplay();
        Handle_CameraControl();
        Handle_CharacterSelectControl();
    }

    public void Handle_HeaderText()
    {
        if(_deleteCharacterPrompt == false)
            // Update Header Text
            _gameModeTypeHeader.text = "Character Select";
        else
            // Update Header Text
            _gameModeTypeHeader.text = "Deleting Character";
            
    }

    public void Reset_CameraRotation()
    {
        // Set Camera Transform to base transform
        _mainCamTransform.transform.position = _defaultCameraPosition;
        _mainCamTransform.transform.localRotation = Quaternion.Euler(_defaultCameraRotation);

    }

    /// <summary>
    /// While the right button is held, the position is pinned to the default each frame so the
    /// camera only rotates in place; on release it snaps back unless the load effect has started.
    /// </summary>
    public void Handle_CameraControl()
    {
        // Get Mouse Button 2 Input
        if (Input.GetMouseButton(1))
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;

            // Manipulate Camera's Position
            _mainCamTransform.transform.position = _defaultCameraPosition;
            // Rotation is per frame and scaled by three times the sensitivity; with sensitivity 1
            // and a mouse delta of 0.5 the camera turns 1.5 degrees that frame.
            _mainCamTransform.transform.Rotate(new Vector3 (-Input.GetAxis ("Mouse Y") * (_cameraSensitivity * 3),  // X axis Mouse
                                                      -Input.GetAxis ("Mouse X") * (_cameraSensitivity * 3),  // Y axis Mouse
                                                            0), Space.Self);
        }
        // Reset Button
        else if (Input.GetMouseButton(1) == false && _loadCameraEffect == false)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

            // Reset Rotation
            Reset_CameraRotation();
        }
    }

    /// <summary>
    /// With no character files, entering the game is disabled; creating a character stays open (the
    /// way to the first one).
    /// </summary>
    public void Handle_CharacterSelectControl()
    {
        // Check for available character files
        if(_characterSelectEntries.Count > 0)
        {
            // Character Files are found...
            _enterGameButton.interactable = true;
            _characterCreateButton.interactable = true;
        }
        else
        {
            // Reset Buttons (if applicable)
            _enterGameButton.interactable = false;
            _characterCreateButton.interactable = true;
        }

        // Set Enter Game Button
        if(AtlyssNetworkManager._current._multiplayerRole == MultiplayerRoles.HostServer)
        {
            _enterGameButton.GetComponentInChildren<Text>().text = "Host Server";
            _returnButton.GetComponentInChildren<Text>().text = "Stop Server";
            // Hosting always clears the cached lobby flag, so the "Leave Lobby" label and the name
            // filter on entries apply only to non-host roles.
            _cachedSteamLobby = false;
        }
        else
        {

            // Set Return Button Text
            if(Input.GetKey(InputControlManager.current._attack))
            {
                _returnButton.GetComponentInChildren<Text>().text = "Escape To Menu";
            }
            else
            {
                _returnButton.GetComponentInChildren<Text>().text = "Back To Menu";
            }
        }

        // Check for steam lobby to disable text entry
        if(_cachedSteamLobby == true)
        {
            _returnButton.GetComponentInChildren<Text>().text = "Leave Lobby";
        }
    }

    /// <summary>
    /// Every entry is re-enabled first, then, inside a cached lobby, any character whose first name
    /// differs from the network display name is disabled, so only matching characters can be
    /// chosen.
    /// </summary>
    public void Apply_CharacterSelectDisplay()
    {
        foreach(CharacterSelectListDataEntry _entry in _characterSelectEntries)
        {
            _entry._characterFileSelectButton.interactable = true;

            // Check if selected character file option is invalid
            if(_cachedSteamLobby == true && AtlyssNetworkManager._current._networkDisplayName != _entry._characterFileData._nickName)
            _entry._characterFileSelectButton.interactable = false;
        }
    }

    /// <summary>
    /// Clearing the input and disabling the confirm button on both open and close means a
    /// half-typed confirmation is never carried into the next prompt.
    /// </summary>
    public void Init_DeleteCharacterPrompt(bool isTrue)
    {
        // Set Object State
        _deleteCharacterPrompt = isTrue;

        // Reset Confirm Input
        _characterDeleteConfirmInput.text = "";
        _characterDeleteConfirmButton.interactable = false;

        // Refresh Element State
        if(isTrue == true)
        {
            // Send a Notify
            ChatBehaviour._current?.Init_GameLogicMessage("Prompting Type To Confirm Deletion");
        }
    }

    /// <summary>
    /// Deletes the selected character (its file and its entry) and closes the prompt.
    /// </summary>
    public void Init_DeleteCharacter()
    {
        ProfileDataManager._current.Delete_ProfileData();
        Init_DeleteCharacterPrompt(false);

        AtlyssNetworkManager._current._deleteCharacterSelect = true;

        // Send a Notify
        ChatBehaviour._current?.Init_GameLogicMessage("Deleting Character...");
    }

    /// <summary>
    /// Appends to the existing entries without clearing them, so call Clear_SelectEntries first or
    /// characters are listed twice.
    /// </summary>
    public void Initalize_CharacterFiles(CharacterFile[] _characterFiles)
    {
        for(int index = 0; index < _characterFiles.Length; index++)
        {
            // Create a Character Select Option
            GameObject _newSelect = Instantiate(_characterSelectPrefab, _characterSelectListContent);

            // Configure Character Data Entry
            CharacterSelectListDataEntry _selectEntry = _newSelect.GetComponent<CharacterSelectListDataEntry>();

            // Refresh Name Text
            _selectEntry.Refresh_CharacterName(_characterFiles[index]._nickName); // Character Name
            _selectEntry.Refresh_CharacterLevel(_characterFiles[index]); // Character Level
            _selectEntry.Refresh_CharacterAdditionalData(_characterFiles[index]); // Character Map / Race / Creation Date

            // Append Player File to Loader
            _selectEntry._characterFileData = _characterFiles[index];

            // Set Parent Menu to communicate
            _selectEntry._characterSelectManager = this;

            // Add to Selection Entries
            _characterSelectEntries.Add(_selectEntry);
        }
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, but the list is cleared at once so
    /// nothing reads the doomed entries.
    /// </summary>
    public void Clear_SelectEntries()
    {
        // Process Clear
        foreach(CharacterSelectListDataEntry _selectEntry in _characterSelectEntries)
        {
            // Destroy
            Destroy(_selectEntry.gameObject);
        }

        // Reset Cache
        _characterSelectEntries.Clear();
    }

    /// <summary>
    /// Setting _loadCameraEffect before sending stops the camera from snapping back while the
    /// session starts.
    /// </summary>
    public void Select_CharacterFile()
    {
        // Return if there isnt any more characters
        if(_characterSelectEntries.Count <= 0)
            return;

        // Set Object State
        _loadCameraEffect = true;

        Send_CharacterFile();

        if(_cachedSteamLobby == true)
        {
            // In a lobby, a check after a delay reports a character that never arrived.
            StartCoroutine(Refresh_EnterGameButton());
        }

    }

    public void Send_CharacterFile()
    {
        StartCoroutine(Process_SendCharacterFile());
    }

    /// <summary>
    /// The fixed waits of six seconds when joining and four when hosting stand in for a connection
    /// callback; the chat notice is sent only after the wait.
    /// </summary>
    public IEnumerator Process_SendCharacterFile()
    {
        // Notifiy others sending character file
        _isSendingCharacterFile = true;

        // Connect to server host if this instance is not the host...
        if(AtlyssNetworkManager._current._multiplayerRole != MultiplayerRoles.HostServer)
        {
            // Not the base host...
            SteamLobby.EnterLobby(SteamLobby._current._hostAddress);

            yield return new WaitForSeconds(6);

            // Send a Notify
            ChatBehaviour._current?.Init_GameLogicMessage("Connecting to host...");
        }
        else
        {
            // Start Host Instead
            SteamLobby.HostGame(SteamFriends.GetPersonaName() + "'s Game Session");

            yield return new WaitForSeconds(4);
        }

        // Completion...
        _mainMenuManager._characterSelectAsrc.Stop();

        // Cleanup
        _isSendingCharacterFile = false;

        yield break;
    }

    public IEnumerator Refresh_EnterGameButton()
    {
        // After eight seconds, a game manager object whose name still differs from the cached
        // display name is taken to mean the character was not found.
        yield return new WaitForSeconds(8);

        if(AtlyssNetworkManager._current.gameObject.name != AtlyssNetworkManager._current._cachedDisplayName)
            ChatBehaviour._current?.Init_GameLogicMessage("Character Not Found.");
    }


    /// <summary>
    /// Unlike Initalize_CharacterFiles, this leaves _characterSelectManager unset on the entry and
    /// returns it so the caller can finish setting it up.
    /// </summary>
    public CharacterSelectListDataEntry Configure_Entries(CharacterFile _characterFile)
    {
        // Create a Character Select Option
        GameObject _newSelect = Instantiate(_characterSelectPrefab, _characterSelectListContent);

        // Configure Character Data Entry
        CharacterSelectListDataEntry _selectEntry = _newSelect.GetComponent<CharacterSelectListDataEntry>();

        // Refresh Name Text
        _selectEntry.Refresh_CharacterName(_characterFile._nickName); // Character Name
        _selectEntry.Refresh_CharacterLevel(_characterFile); // Character Level
        _selectEntry.Refresh_CharacterAdditionalData(_characterFile); // Character Map / Race / Creation Date

        // Append Player File to Loader
        _selectEntry._characterFileData = _characterFile;

        // Add to Selection Entries
        _characterSelectEntries.Add(_selectEntry);

        return _selectEntry;
    }

    /// Selects the character in the given slot (its listed file, so that saving writes back to that
    /// slot), or with _clearSlot empties that slot, drops it if it was the selected one (a later save
    /// would write it back) and lists the remaining characters again.
    public void Set_Character(int _index, bool _clearSlot)
    {
        _characterIndex = _index;
        ProfileDataManager _pdm = ProfileDataManager._current;
        if (_clearSlot)
        {
            if (_pdm._characterFile == _pdm._characterFiles[_index])
                _pdm._characterFile = null;
            _pdm._characterFiles[_index] = null;
            _pdm.Refresh_CharacterSelectList();
        }
        else
        {
            _pdm._characterFile = _pdm._characterFiles[_index];
            _pdm._selectedFileIndex = _index;
        }
    }

    /// Shows the main menu screen currentIndex names and puts the camera back on the character.
    public void Change_VisualizeCorPose()
    {
        _mainMenuManager.Set_MenuCondition(currentIndex);
        _loadCameraEffect = false;
        Reset_CameraRotation();
    }
}
