/*
 * Keeps the game's settings profile, the settings menu controls and the running engine state in
 * step, and stores the profile as JSON in the persistent data folder. Awake records each binding
 * button's scene key and builds the resolution list. Load_SettingsData then reads or creates the
 * file, pushes the saved values into the controls, and runs the Handle_ methods that copy the
 * controls back into the profile and apply them. While the menu is in use, Update runs only the
 * selected tab's Handle_ method, so the controls are the source of the profile's values. Key
 * binding works as a small state machine: a clicked button waits, Handle_InputParameters or OnGUI
 * picks the next mouse button or key, and Apply_KeyToProfile turns the key text into a KeyCode,
 * writes it to the profile and the input manager, and saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;

public class SettingsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Other components read settings through it, as MainMenuManager does when it
    /// fills the host name from the profile.
    /// </summary>
    public static SettingsManager _current; 
    public MainMenuManager        _mainMenuManager;

    // Settings Canvas
    [SerializeField] public Canvas              _settingsMenuCanvas;
    [SerializeField] public MenuElement         _settingsMenuElement;
    /// <summary>
    /// Folder prefix ending in a slash. Load_SettingsData sets it to the persistent data folder,
    /// and Save_SettingsData writes the profile file under the same prefix.
    /// </summary>
    [SerializeField] public string              _dataPath;
    /// <summary>
    /// Picks which tab's Handle_ method Update runs each frame. It is set by index through
    /// Set_SettingMenuSelectionIndex.
    /// </summary>
    [SerializeField] public SettingsMenuSelection _currentSettingsMenuSelection;
    
    public bool _isOpen;

    // ===== S e t t i n g s    P r o f i l e =====
    [Header("Save Profile")]
    public SettingsProfile _settingsProfile;

    // ======= V i d e o    S e t t i n g s =======
    [Header("Video Settings Elements")]
    [SerializeField] public RectTransform   _videoTabContent;
    [SerializeField] public MenuElement     _videoTabElement;
    [SerializeField] public Toggle          _fullScreenToggle;
    [SerializeField] public Dropdown        _fullScreenResolutionDropdown;
    [SerializeField] public Dropdown        _antiAliasingDropdown;
    [SerializeField] public Dropdown        _textureFilterDropdown;
    [SerializeField] public Dropdown        _textureQualityDropdown;
    [SerializeField] public Toggle          _anisoTropicTexturingToggle;
    [SerializeField] public Toggle          _vSyncToggle;
    [SerializeField] public Slider          _cameraFieldOfViewSlider;
    [SerializeField] public Text            _cameraFieldOfViewText;
    [SerializeField] public Slider          _cameraSmoothingSlider;
    [SerializeField] public Slider          _cameraHorizPosSlider;
    [SerializeField] public Slider          _cameraVertPosSlider;
    [SerializeField] public Dropdown        _cameraRenderDistanceDropdown;
    [SerializeField] public Text            _cameraSmoothingText;
    [SerializeField] public Text            _cameraHorizText;
    [SerializeField] public Text            _cameraVertText;    
    [SerializeField] public Toggle          _cameraBitCrushShaderToggle;
    [SerializeField] public Toggle          _cameraUnderwaterShaderToggle;
    [SerializeField] public Toggle          _cameraShakeToggle;
    public Toggle   _disableWeaponGlowToggle;
    public Toggle   _jiggleBonesToggle;
    public Toggle   _limitProportionsToggle;
    public Toggle   _clearUnderClothesToggle;
    public Resolution[] _resolutions;
    /// <summary>
    /// Holds the resolutions of 60 Hz or more, in the same order as the resolution dropdown's
    /// options, so a dropdown value indexes straight into it.
    /// </summary>
    public List<Resolution> _filteredResolutions;
    public Scr_QualityCrush[]      _camCrushes;
    public MilkShake.Shaker[]      _camShakes;
    public float           _currentRefreshRate;
    /// <summary>
    /// Position, in the filtered list, of the entry matching the screen's current size. It is used
    /// as the starting resolution only when no profile file exists yet.
    /// </summary>
    public int             _currentResolutionIndex = 0;

    // ===== A u d i o      S e t t i n g s =====
    [Header("Audio Settings Elements")]
    [SerializeField] public RectTransform   _audioTabContent;
    [SerializeField] public MenuElement     _audioTabElement;
    [SerializeField] public AudioMixer      _masterMixer;
    [SerializeField] public Slider          _masterVolumeSlider;
    [SerializeField] public Slider          _gameVolumeSlider;
    [SerializeField] public Slider          _guiVolumeSlider;
    [SerializeField] public Slider          _ambienceVolumeSlider;
    [SerializeField] public Slider          _musicVolumeSlider;
    [SerializeField] public Slider          _voiceVolumeSlider;
    [SerializeField] public Toggle          _muteAllSoundToggle;
    [SerializeField] public Toggle          _muteMusicToggle;

    // ======= I n p u t     S e t t i n g s =======
    [Header("Input Settings Elements")]
    public Dropdown  _inputAxisTypeDropdown;
    [SerializeField] public RectTransform   _inputTabContent;
    [SerializeField] public MenuElement     _inputTabElement;
    [SerializeField] public Slider          _cameraSensitivitySlider;
    [SerializeField] public Text            _cameraSensitivityText;
    public Toggle   _invertXAxisToggle;
    public Toggle   _invertYCameraAxisToggle;
    public Dropdown _inputStrafeMode;
    public Toggle   _inputStrafeWhileHoldingWeapon;
    public Toggle   _inputStrafeWhileCastingOffensiveSkill;
    /// <summary>
    /// Seconds spent waiting for a key, capped at 0.25. Mouse presses count for a binding only once
    /// it reaches 0.15.
    /// </summary>
    public float _bindKeyBuffer;

    [Space]
    [SerializeField] public KeyBindButton[] keyBindButtons;
    public KeyBindButton    _currentKeyBindButton;
    public string[]         _defaultButtonKeys;   // each binding button's key as the scene sets it (what Reset restores)
    public Event            _keyEvent;
    /// <summary>
    /// True from a binding button's click until a key or mouse button is taken for it.
    /// </summary>
    public bool             _waitingForKey;
    /// <summary>
    /// The key picked for the waiting button; KeyCode.None means nothing has been picked yet. OnGUI
    /// sets it for keyboard keys and Handle_InputParameters for the two mouse buttons.
    /// </summary>
    public KeyCode          _pressedKey;

    // ===== N e t w o r k   /   U I   S e t t i n g s =======
    [Header("Network / UI Settings Elements")]
    [SerializeField] public RectTransform   _networkTabContent;
    [SerializeField] public MenuElement     _networkTabElement;
    public Toggle           _displayEnemyNameTags;
    public Toggle           _networkDisplayHostTag;
    public Toggle           _networkDisplayLocalNameTag;
    public Toggle           _hideDungeonMinimap;
    public Toggle           _networkFlagPvPOnMapEnter;
    public Toggle           _hideFPSCounter;
    public Toggle           _hidePingCounter;

    [Header("Audio")]
    [SerializeField] public AudioSource _keyBindPressAsrc;

    // C O M M A N D   L I N E   P A R A M
    [ContextMenu("Save Settings Profile")]
    public void Save_SettingsData()
    {
        // Apply_KeyToProfile calls this as well, so every binding that gets applied rewrites the
        // whole file, including one write per button during Load_SettingsData.
        SelectSounds.PlayClickSound();

        // Write Data
        File.WriteAllText(_dataPath + "UserSettingProfile.txt", JsonUtility.ToJson(_settingsProfile));
    }
    
    [ContextMenu("Load Settings Profile")]
    public void Load_SettingsData()
    {
        // The path is fixed here, before any read or write, and Save_SettingsData reuses it.
        _dataPath = Application.persistentDataPath + "/";

        // If data exists, import
        if(File.Exists(_dataPath + "UserSettingProfile.txt"))
        {
            // The read profile replaces the one set in the scene, so every later step in this
            // method works on the saved values.
            _settingsProfile = JsonUtility.FromJson<SettingsProfile>(File.ReadAllText(_dataPath + "UserSettingProfile.txt"));

            // Show and apply the saved resolution
            _fullScreenResolutionDropdown.value = _settingsProfile._resolutionIndex;
            // Set_Resolution indexes the filtered list that Awake builds first, so the saved index
            // must still fall within that list on this machine.
            Set_Resolution(_settingsProfile._resolutionIndex);

            // Each binding button takes back the key saved for it
            foreach(KeyBindButton _button in keyBindButtons)
                _button._referenceButtonKey = Get_SavedKeyBind(_button);
        }
        else
        {
            // With no file, the profile keeps the values the scene gives it plus the screen's
            // resolution, and it is written out at once so the next start takes the other branch.
            // The binding buttons keep their scene keys in this case.
            Debug.Log("Data not found...");

            // The new profile takes the screen's resolution, and the list shows it
            _settingsProfile._resolutionIndex = _currentResolutionIndex;
            _fullScreenResolutionDropdown.value = _currentResolutionIndex;

            // Create Data File from last process....
            File.WriteAllText(_dataPath + "UserSettingProfile.txt", JsonUtility.ToJson(_settingsProfile));
        }

        // The controls take the loaded values first, as the Handle_ calls copy the controls back into the profile.
        SettingsProfile _p = _settingsProfile;
        // Volume fields are ints, so a slider saved at -12.6 comes back here as -12, since
        // Handle_AudioParameters truncates toward zero.
        _masterVolumeSlider.value = _p._masterVolume; _gameVolumeSlider.value = _p._gameVolume; _guiVolumeSlider.value = _p._effects;
        _voiceVolumeSlider.value = _p._voiceVolume; _musicVolumeSlider.value = _p._musicVolume; _ambienceVolumeSlider.value = _p._ambience;
        _muteAllSoundToggle.isOn = _p._mute; _muteMusicToggle.isOn = _p._muteMusic;
        _cameraFieldOfViewSlider.value = _p._cameraFieldOfViewSize; _cameraSmoothingSlider.value = _p._cameraSmoothingAmount;
        _cameraHorizPosSlider.value = _p._cameraHPosChange; _cameraVertPosSlider.value = _p._cameraVPosChange;
        // Anisotropic filtering is saved as 1 or 0, so only 1 turns the toggle on.
        _antiAliasingDropdown.value = _p._AAIndex; _vSyncToggle.isOn = _p._vSyncToggle; _anisoTropicTexturingToggle.isOn = _p._anisotropicTexturingIndex == 1;
        _invertXAxisToggle.isOn = _p._cameraFlipHorizontal; _invertYCameraAxisToggle.isOn = _p._cameraFlipVertical;
        _cameraUnderwaterShaderToggle.isOn = _p._underWaterEffectToggle; _cameraShakeToggle.isOn = _p._cameraShakeToggle;
        _cameraRenderDistanceDropdown.value = _p._cameraRenderDistanceIndex; _textureFilterDropdown.value = _p._textureFilterSettingIndex;
        _textureQualityDropdown.value = _p._textureQualitySettingIndex; _cameraSensitivitySlider.value = _p._cameraSensitivity;
        _inputStrafeMode.value = _p._inputStrafeSettingIndex; _inputStrafeWhileHoldingWeapon.isOn = _p._inputStrafeWhileHoldingWeapon;
        _inputStrafeWhileCastingOffensiveSkill.isOn = _p._inputStrafeWhileCastingOffensiveSkill;
        // Set_FullScreenToggle both records and applies the toggle, so the window mode changes
        // here rather than at a later Handle_ call.
        _fullScreenToggle.isOn = _p._fullScreenToggle; Set_FullScreenToggle();

        // Handle Parameters
        Handle_AudioParameters();
        // This also copies the profile's jiggle and proportion flags into their toggles and sets
        // every camera's far clip plane.
        Handle_VideoParameters();
        // No binding is waiting during a load, so this call also sets the key wait buffer back to
        // 0.
        Handle_InputParameters();

        // Each button's reference key, restored from the profile above when a file exists, is
        // parsed back into a KeyCode and handed to the input manager. Each call also saves the
        // file.
        foreach(KeyBindButton _button in keyBindButtons)
        {
            // Key found, set default!
            Apply_KeyToProfile(_button, _button._referenceButtonKey);
        }

        // Bind Style Axis
        _inputAxisTypeDropdown.value = _settingsProfile._inputAxisTypeIndex;

        // Load Strafe
        _inputStrafeMode.value = _settingsProfile._inputStrafeSettingIndex;
        _inputStrafeWhileHoldingWeapon.isOn = _settingsProfile._inputStrafeWhileHoldingWeapon;
        _inputStrafeWhileCastingOffensiveSkill.isOn = _settingsProfile._inputStrafeWhileCastingOffensiveSkill;

        // This runs after the keys are applied, so the button texts and the profile's input
        // strings are rebuilt from the KeyCodes the input manager now holds.
        Init_InputBindingButtons();

        // The animation handler's static strafe settings are set straight from the profile, as
        // Handle_InputParameters later sets them from the controls.
        Player_AnimationProfileHandler._inputStrafeMode  = (StrafeMode)_settingsProfile._inputStrafeSettingIndex;
        Player_AnimationProfileHandler._inputHoldStrafeMode = _settingsProfile._inputStrafeWhileHoldingWeapon;

        // Network Profile
        _displayEnemyNameTags.isOn          = _settingsProfile._networkEnemyNameTagDisplay;
        _networkDisplayHostTag.isOn         = _settingsProfile._networkDisplayHostTag;
        _networkDisplayLocalNameTag.isOn    = _settingsProfile._networkDisplayLocalNameTag;
        _networkFlagPvPOnMapEnter.isOn      = _settingsProfile._networkFlaggingOnEnter;
        _hideDungeonMinimap.isOn            = _settingsProfile._hideDungeonMinimap;

        // The minimap is shown or hidden once, from the saved flag. InGameUI must already exist by
        // the time settings load.
        if(_hideDungeonMinimap.isOn)
        {
            // Hide Map
            InGameUI._current._minimapImage.SetActive(false);
        }
        else
        {
            InGameUI._current._minimapImage.SetActive(true);

        }

        _hideFPSCounter.isOn                = _settingsProfile._hideFPSCounter;
        _hidePingCounter.isOn               = _settingsProfile._hidePingCounter;

        // Personal Profile
        _clearUnderClothesToggle.isOn       = _settingsProfile._createUnderClothes;
    }

    /// <summary>
    /// Order matters here. The scene's binding keys are copied before the load overwrites them, and
    /// the resolution list is built before Load_SettingsData picks a resolution from it. The
    /// key-press sound is taken from the fourth child, so that child order must hold.
    /// </summary>
    public void Awake()
    {
        _current = this;

        // SFX
        _keyBindPressAsrc   = transform.GetChild(3).GetComponent<AudioSource>();

        // Default bindings, before any load
        _defaultButtonKeys  = Array.ConvertAll(keyBindButtons, _button => _button._referenceButtonKey);

        // Handle Resolution Load (the list a loaded resolution is picked from)
        Init_ResolutionCache();

        // Load Data if detected
        Load_SettingsData();
    }
    
    /// <summary>
    /// Turns each button's cached KeyCode into its display text, then refills every input string in
    /// the profile from the input manager's current keys and stores the axis dropdown's value. The
    /// button texts and profile strings therefore follow the input manager, whatever was saved
    /// before.
    /// </summary>
    public void Init_InputBindingButtons()
    {
        // Get Set Input
        foreach(KeyBindButton kb in keyBindButtons)
        {
            // Define Key String Format Closure
            string _buttonString = InputControlManager.current.ProcessKeyCode(kb._cachedKeyCode);

            // Process Input Identifiers
            kb._referenceButtonKey = _buttonString;
        }

        // Process Key
        _settingsProfile._inputForward   = InputControlManager.current.ProcessKeyCode(InputControlManager.current._up);
        _settingsProfile._inputRotateLeft   = InputControlManager.current.ProcessKeyCode(InputControlManager.current._rotateLeft);
        _settingsProfile._inputRotateRight = InputControlManager.current.ProcessKeyCode(InputControlManager.current._rotateRight);
        _settingsProfile._inputStrafeLeft   = InputControlManager.current.ProcessKeyCode(InputControlManager.current._left);
        _settingsProfile._inputStrafeRight = InputControlManager.current.ProcessKeyCode(InputControlManager.current._right);
        _settingsProfile._inputBackward  = InputControlManager.current.ProcessKeyCode(InputControlManager.current._down);
        _settingsProfile._inputRun       = InputControlManager.current.ProcessKeyCode(InputControlManager.current._dash);
        _settingsProfile._inputJump      = InputControlManager.current.ProcessKeyCode(InputControlManager.current._jump);
        // Action1 holds the attack key and Action2 the charge attack, matching the RightAction and
        // LeftAction buttons in Apply_KeyToProfile.
        _settingsProfile._inputAction1   = InputControlManager.current.ProcessKeyCode(InputControlManager.current._attack);
        _settingsProfile._inputAction2   = InputControlManager.current.ProcessKeyCode(InputControlManager.current._chargeAttack);
        _settingsProfile._inputFocus     = InputControlManager.current.ProcessKeyCode(InputControlManager.current._target);
        _settingsProfile._inputFlagPvP   = InputControlManager.current.ProcessKeyCode(InputControlManager.current._flagPvp);
        _settingsProfile._inputCrouch    = InputControlManager.current.ProcessKeyCode(InputControlManager.current._sit);
        _settingsProfile._inputInteract  = InputControlManager.current.ProcessKeyCode(InputControlManager.current._interact);
        _settingsProfile._inputMenu      = InputControlManager.current.ProcessKeyCode(InputControlManager.current._tabMenu);
        _settingsProfile._inputMap       = InputControlManager.current.ProcessKeyCode(InputControlManager.current._targetDisplay);
        _settingsProfile._inputPersona   = InputControlManager.current.ProcessKeyCode(InputControlManager.current._statMenuHotkey);
        _settingsProfile._inputParty     = InputControlManager.current.ProcessKeyCode(InputControlManager.current._whoMenuHotkey);
        _settingsProfile._inputInventory = InputControlManager.current.ProcessKeyCode(InputControlManager.current._itemMenuHotkey);
        _settingsProfile._inputSkills    = InputControlManager.current.ProcessKeyCode(InputControlManager.current._skillMenuHotkey);
        _settingsProfile._inputPartner   = InputControlManager.current.ProcessKeyCode(InputControlManager.current._partnerDisplay);
        _settingsProfile._inputChat      = InputControlManager.current.ProcessKeyCode(InputControlManager.current._chatScreenToggle);

        // Bind Style Control
        _settingsProfile._inputAxisTypeIndex = _inputAxisTypeDropdown.value;
    }

    /// <summary>
    /// The index is cast directly. Values outside 0 to 3 match no case in Update, so no tab is
    /// processed.
    /// </summary>
    public void Set_SettingMenuSelectionIndex(int _index)
    {
        // Set Enum State
        _currentSettingsMenuSelection = (SettingsMenuSelection)_index;
    }

    /// <summary>
    /// Opens only while no main player exists, and then puts the main menu back on the host screen.
    /// With a player present, the same call closes the canvas instead.
    /// </summary>
    public void Open_SettingsMenu()
    {
        // Open Main Menu UI
        if(Player._mainPlayer == null)
        {
             _mainMenuManager._mainMenuCondition = MainMenuCondition.HostGame;
            _settingsMenuCanvas.gameObject.SetActive(true);
            _isOpen = true;

            // Play Sound
            SelectSounds.PlayClickSound();
        }
        else
        {
            Close_SettingsMenu();
        }
    }

    public void Close_SettingsMenu()
    {
        _settingsMenuCanvas.gameObject.SetActive(false);
        _isOpen = false;
    }

    /// <summary>
    /// The resolution list is rebuilt if it is null. Then, once per frame, only the selected tab's
    /// controls are copied into the profile and applied; the Network tab has no case here.
    /// </summary>
    public void Update()
    {
        // Resolutions 
        if(_filteredResolutions == null)
        {
            // Recache Resolutions
            Init_ResolutionCache();
        }

        // Process Profile Data
        switch (_currentSettingsMenuSelection)
        {
            // Video
            case(SettingsMenuSelection.Video):

                // Process Profile
                Handle_VideoParameters();

            break;

            // Audio
            case(SettingsMenuSelection.Audio):

                // Process Profile
                Handle_AudioParameters();

            break;

            // Input
            case(SettingsMenuSelection.Input):

                // Process Profile
                Handle_InputParameters();

            break;
        }
    }

    /// <summary>
    /// Builds the dropdown and _filteredResolutions together, so option n is resolution n. For
    /// example, with 1280x720 at 30 Hz, 1280x720 at 60 Hz and 1920x1080 at 60 Hz, the list keeps
    /// the last two, the dropdown shows 1280x720 and 1920x1080, and on a 1920x1080 screen
    /// _currentResolutionIndex becomes 1.
    /// </summary>
    public void Init_ResolutionCache()
    {
        // Remove Options
        _fullScreenResolutionDropdown.options.Clear();


        // Set Cache
        _resolutions = Screen.resolutions;
         _filteredResolutions = new List<Resolution>();

        // New Filter Addition 
        _fullScreenResolutionDropdown.ClearOptions();

        // check for 60 and higher refresh rates
        foreach(Resolution res in Screen.resolutions)
        {
            // Modes under 60 Hz are left out of both the list and the dropdown.
            if(res.refreshRate >= 60)
            _filteredResolutions.Add(res);
        }
        
        // Add Options to menu
        List<string> options =  new List<string>();

        foreach(Resolution resolution in _filteredResolutions)
        {
            // Labels show size only, so the same size at several refresh rates gives repeated
            // labels, and the screen match below keeps the last of them.
            string resOption = resolution.width + "x" + resolution.height;
            options.Add(resOption);

            // The screen's resolution is the current entry
            if(resolution.width == Screen.width && resolution.height == Screen.height)
                _currentResolutionIndex = options.Count - 1;
        }

        _fullScreenResolutionDropdown.AddOptions(options);
    }

    public void Set_FullScreenToggle()
    {
        // Base toggle
        _settingsProfile._fullScreenToggle = _fullScreenToggle.isOn;

        // Apply
        Screen.fullScreen = _fullScreenToggle.isOn;
    }

    /// <summary>
    /// Records the index, then applies that filtered mode's size and refresh rate together with the
    /// full-screen toggle's current state. The index must lie within the filtered list.
    /// </summary>
    public void Set_Resolution(int _index)
    {
        // Set Profile 
        _settingsProfile._resolutionIndex = _index;

        Resolution resolution = _filteredResolutions[_index];
        Screen.SetResolution(resolution.width, resolution.height, System.Convert.ToBoolean(_fullScreenToggle.isOn), resolution.refreshRate);
    }

    /// <summary>
    /// Index 0 and index 2 set the same filtering limits and amount. Index 1 lowers the forced
    /// anisotropic minimum to 1 and the amount to 1.18. Any other value changes nothing, and each
    /// case saves the index before applying.
    /// </summary>
    public void Set_TextureFilterToggle()
    {
        if(_textureFilterDropdown.value == 0)
        {
            _settingsProfile._textureFilterSettingIndex = _textureFilterDropdown.value;

            Texture.SetGlobalAnisotropicFilteringLimits(16, 32);
            Rs_Lod_Controller._amount = 1.8f;
        }

        if (_textureFilterDropdown.value == 1)
        {
            _settingsProfile._textureFilterSettingIndex = _textureFilterDropdown.value;

            Texture.SetGlobalAnisotropicFilteringLimits(1, 32);
            Rs_Lod_Controller._amount = 1.18f;
        }

        if (_textureFilterDropdown.value == 2)
        {
            _settingsProfile._textureFilterSettingIndex = _textureFilterDropdown.value;

            Texture.SetGlobalAnisotropicFilteringLimits(16, 32);
            Rs_Lod_Controller._amount = 1.8f;
        }
    }
    
    /// <summary>
    /// Copies the video controls into the profile and applies anti-aliasing, v-sync and anisotropic
    /// filtering through QualitySettings, then the camera values. The jiggle and proportion toggles
    /// go the other way, from the profile to the control.
    /// </summary>
    public void Handle_VideoParameters()
    {
        // ====== V i d e o   I n p u t ======

        // Profile Data (MUST BE KEPT IN TOP POSITION!)
        _settingsProfile._cameraFieldOfViewSize  = _cameraFieldOfViewSlider.value;
        _settingsProfile._cameraSmoothingAmount  = _cameraSmoothingSlider.value;
        _settingsProfile._cameraHPosChange       = _cameraHorizPosSlider.value;
        _settingsProfile._cameraVPosChange       = _cameraVertPosSlider.value;

        // These two toggles are overwritten from the profile every time this runs.
        _jiggleBonesToggle.isOn         = _settingsProfile._jiggleBones;
        _limitProportionsToggle.isOn    = _settingsProfile._limitProportions;    

        _cameraFieldOfViewText.text = _settingsProfile._cameraFieldOfViewSize.ToString();

        // ====== A n t i a l i a s i n g   M o d e ======
        _settingsProfile._AAIndex = _antiAliasingDropdown.value;

        // Indexes 1 to 4 give 2 to the power n samples (index 3 gives 8), and index 0 turns
        // anti-aliasing off. Values outside 0 to 4 leave the setting unchanged.
        if(_antiAliasingDropdown.value == 0)
        {
            QualitySettings.antiAliasing = 0; // off
        }

        if(_antiAliasingDropdown.value == 1)
        {
            QualitySettings.antiAliasing = 2; // 2x
        }

        if(_antiAliasingDropdown.value == 2)
        {
            QualitySettings.antiAliasing = 4; // 4x
        }

        if(_antiAliasingDropdown.value == 3)
        {
            QualitySettings.antiAliasing = 8; // 8x
        }

        if(_antiAliasingDropdown.value == 4)
        {
            QualitySettings.antiAliasing = 16; // 16x
        }

        // ====== V-Sync Toggle ======
        _settingsProfile._vSyncToggle    = _vSyncToggle.isOn;
        // A count of 1 waits for each vertical blank; 0 turns syncing off.
        QualitySettings.vSyncCount       = _vSyncToggle.isOn ? 1 : 0;

        // ====== A n i s o t r o p i c    T e x t u r e s ======
        _settingsProfile._anisotropicTexturingIndex = _anisoTropicTexturingToggle.isOn ? 1 : 0;
        QualitySettings.anisotropicFiltering = _anisoTropicTexturingToggle.isOn ? AnisotropicFiltering.Enable : AnisotropicFiltering.Disable;

        // ====== C a m e r a    p r o p e r t i e s ======
        _settingsProfile._cameraFlipHorizontal = _invertXAxisToggle.isOn;
        _settingsProfile._cameraFlipVertical   = _invertYCameraAxisToggle.isOn;

        // [May always be active]
        _settingsProfile._underWaterEffectToggle = _cameraUnderwaterShaderToggle.isOn;
        
        // Camera Shake toggle
        _settingsProfile._cameraShakeToggle = _cameraShakeToggle.isOn;

        // Set Cached Drop Downs
        _settingsProfile._cameraRenderDistanceIndex = _cameraRenderDistanceDropdown.value;
        // The texture filter and quality indexes are only recorded here; Set_TextureFilterToggle
        // is what applies the filter.
        _settingsProfile._textureFilterSettingIndex = _textureFilterDropdown.value;
        _settingsProfile._textureQualitySettingIndex = _textureQualityDropdown.value;

        // any camera chances, apply to Camera
        Apply_CameraParams();
    }

    /// <summary>
    /// Index 0 to 3 sets the far clip plane to 280, 320, 400 or 600 on every camera found at that
    /// moment. Cameras created later keep their own value until this runs again, and any other
    /// index changes no camera.
    /// </summary>
    public void Apply_CameraParams()
    {
        // Apply Depth Effects
        if(_cameraRenderDistanceDropdown.value == 0)
        {
            foreach(Camera _camComponent in FindObjectsOfType<Camera>())
            {
                _camComponent.farClipPlane = 280.0f;
            }
        }

        if(_cameraRenderDistanceDropdown.value == 1)
        {
            foreach(Camera _camComponent in FindObjectsOfType<Camera>())
            {
                _camComponent.farClipPlane = 320.0f;
            }
        }

        if(_cameraRenderDistanceDropdown.value == 2)
        {
            foreach(Camera _camComponent in FindObjectsOfType<Camera>())
            {
                _camComponent.farClipPlane = 400.0f;
            }
        }

        if(_cameraRenderDistanceDropdown.value == 3)
        {
            foreach(Camera _camComponent in FindObjectsOfType<Camera>())
            {
                _camComponent.farClipPlane = 600.0f;
            }
        }

        // Set Screen Values
        _cameraSmoothingText.text = _cameraSmoothingSlider.value.ToString();
        _cameraHorizText.text     = _cameraHorizPosSlider.value.ToString();
        _cameraVertText.text      = _cameraVertPosSlider.value.ToString();
    }

    /// <summary>
    /// Pushes the under-clothes toggle into the profile and the character select model, then
    /// reapplies the networked display of every object tagged Player. The flag itself is set only
    /// on human race models.
    /// </summary>
    public void Recache_PlayerDisplayRaceModels()
    {
        // Check if null (RESOURCE FIX)
        if(_mainMenuManager._characterSelectManager._setRaceModelED != null)
        {
            _settingsProfile._createUnderClothes = _clearUnderClothesToggle.isOn;
            _mainMenuManager._characterSelectManager._setRaceModelED.Refresh_PlayerRace();
        }

        // Refresh All Cached Network Game Objects RACES
        GameObject[] _gameObjects = GameObject.FindGameObjectsWithTag("Player");

        foreach(GameObject _go in _gameObjects)
        {
            // Cache Component
            Player _fPlayer = _go.GetComponent<Player>();

            // if species is Human, Check for Clear Under Clothes
            if(_fPlayer._pVisual._playerRaceModel._raceSpecies == PlayerRaceSpecies.Human)
            {
                _settingsProfile._createUnderClothes = _clearUnderClothesToggle.isOn;
                _fPlayer._pVisual._playerRaceModel._createUnderClothes = _clearUnderClothesToggle.isOn;
            }

            // Refresh
            if(_fPlayer._pVisual != null)
            {
                _fPlayer._pVisual.Apply_NetworkedCharacterDisplay();
            }
        }
    }

    /// <summary>
    /// The mixer gets the raw slider floats through its exposed parameters, while the profile keeps
    /// them truncated to ints. A slider at -7.8 sends -7.8 to the mixer and stores -7. The two mute
    /// toggles are only recorded here.
    /// </summary>
    public void Handle_AudioParameters()
    {
        // ======= A u d i o =======
        _masterMixer.SetFloat("MasterVolume", _masterVolumeSlider.value);
        _masterMixer.SetFloat("GameVolume",    _gameVolumeSlider.value);
        _masterMixer.SetFloat("Effects",    _guiVolumeSlider.value);
        _masterMixer.SetFloat("VoiceVolume",    _voiceVolumeSlider.value);
        _masterMixer.SetFloat("MusicVolume",    _musicVolumeSlider.value);
        _masterMixer.SetFloat("AmbienceVolume",    _ambienceVolumeSlider.value);

        // Apply User Settings
        _settingsProfile._masterVolume = (int)_masterVolumeSlider.value;
        _settingsProfile._gameVolume   = (int)_gameVolumeSlider.value;
        _settingsProfile._effects      = (int)_guiVolumeSlider.value;
        _settingsProfile._voiceVolume  = (int)_voiceVolumeSlider.value;
        _settingsProfile._musicVolume  = (int)_musicVolumeSlider.value;
        _settingsProfile._mute         = _muteAllSoundToggle.isOn;
        _settingsProfile._ambience     = (int)_ambienceVolumeSlider.value;
        
        _settingsProfile._muteMusic    = _muteMusicToggle.isOn;
    }

    /// <summary>
    /// Applies camera sensitivity and strafe settings from the controls, and runs the timer that
    /// lets a waiting binding take a mouse button.
    /// </summary>
    public void Handle_InputParameters()
    {
        // ====== Camera Sensitivity Parameters ======
        InputControlManager.current.altAxis_Sensitivity = _cameraSensitivitySlider.value;

        // Update Settings File
        _cameraSensitivityText.text           = InputControlManager.current.altAxis_Sensitivity.ToString();
        // Sensitivity is applied live as a float but saved truncated to an int, so 2.6 runs at 2.6
        // now and loads as 2 next time.
        _settingsProfile._cameraSensitivity  = (int)_cameraSensitivitySlider.value;

        // Strafe Mode
        Player_AnimationProfileHandler._inputStrafeMode = (StrafeMode)_inputStrafeMode.value;
        _settingsProfile._inputStrafeSettingIndex = _inputStrafeMode.value;

        // Strafe While Holding Non-Peace Weapon Mode
        Player_AnimationProfileHandler._inputHoldStrafeMode = _inputStrafeWhileHoldingWeapon.isOn;
        _settingsProfile._inputStrafeWhileHoldingWeapon = _inputStrafeWhileHoldingWeapon.isOn;

        // Strafe While Casting Offensive Spells
        _settingsProfile._inputStrafeWhileCastingOffensiveSkill = _inputStrafeWhileCastingOffensiveSkill.isOn;

        // Keybind Processing
        if(_waitingForKey)
        {
            // The buffer grows only while a binding waits and stops at 0.25, however long the wait
            // lasts.
            _bindKeyBuffer = Mathf.Clamp(_bindKeyBuffer + Time.deltaTime, 0, 0.25f);
        }
        else
        {
            _bindKeyBuffer = 0;
        }

        // ==== M O U S E   K E Y S ====
        if (_bindKeyBuffer >= 0.15f)
        {
            // Left Mouse Button
            if (Input.GetMouseButtonDown(0))
            {
                // A mouse press in the first 0.15 s of waiting is ignored, so the click on the
                // binding button cannot bind itself. At 60 frames a second that is about nine
                // frames. OnGUI then applies the picked button.
                _pressedKey = KeyCode.Mouse0;
            }

            // Right Mouse Button
            if (Input.GetMouseButtonDown(1))
            {
                // When both buttons go down in the same frame, the right button wins because it is
                // checked last.
                _pressedKey = KeyCode.Mouse1;
            }
        }
    }

    /// <summary>
    /// The index must be a valid position in keyBindButtons.
    /// </summary>
    public void OnClick_KeybindButton(int index)
    {
        KeyBindButton_SearchReference(keyBindButtons[index]);
    }

    /// <summary>
    /// Every key goes back to the input manager's defaults, and every binding button to the key the
    /// scene gives it; shown and saved.
    /// </summary>
    public void ResetAllInputs()
    {
        // The input manager's profile is reset first. Each button then takes back, by position,
        // the key captured in Awake, so keyBindButtons and _defaultButtonKeys must keep the same
        // length and order.
        InputControlManager.current.InputProfile_NewProfile();

        for (int i = 0; i < keyBindButtons.Length; i++)
        {
            keyBindButtons[i]._referenceButtonKey = _defaultButtonKeys[i];
            Apply_KeyToProfile(keyBindButtons[i], _defaultButtonKeys[i]);
        }

        // Rebuilds the button texts and profile strings from the KeyCodes just applied, before
        // both saves.
        Init_InputBindingButtons();
        Save_SettingsData();
        InputControlManager.current.SaveInputData();
    }

    /// <summary>
    /// The clicked binding button waits for the next key (OnGUI) or mouse button (Handle_InputParameters).
    /// </summary>
    public void KeyBindButton_SearchReference(KeyBindButton _keybindButton)
    {
        // Only one button waits at a time. Clicking another button replaces it, and the first
        // keeps its "..." text until its text is set again.
        _currentKeyBindButton = _keybindButton;
        _currentKeyBindButton._buttonText.text = "...";
        // Cleared so that a key left over from the last binding cannot end this wait at once.
        _pressedKey = KeyCode.None;
        _waitingForKey = true;
    }

    /// <summary>
    /// While a binding button waits, the pressed key becomes its binding: shown, set and saved.
    /// </summary>
    public void OnGUI()
    {
        // OnGUI can run several times per frame. The first key event, or a mouse button already
        // set by Handle_InputParameters, ends the wait.
        _keyEvent = Event.current;
        if (!_waitingForKey)
            return;

        if (_keyEvent.isKey && _keyEvent.keyCode != KeyCode.None)
            _pressedKey = _keyEvent.keyCode;

        // Runs once per binding, because the waiting flag is cleared before the key is applied.
        if (_pressedKey != KeyCode.None)
        {
            _waitingForKey = false;
            // The input manager turns the KeyCode into text, and Apply_KeyToProfile parses that
            // text back, so the two must agree on the Key and Mouse text forms.
            _currentKeyBindButton._referenceButtonKey = InputControlManager.current.ProcessKeyCode(_pressedKey);
            Apply_KeyToProfile(_currentKeyBindButton, _currentKeyBindButton._referenceButtonKey);
            InputControlManager.current.SaveInputData();
            _keyBindPressAsrc.Play();
        }
    }

    /// <summary>
    /// Parses the key text into the button's KeyCode and shows the text on the button. It then
    /// stores the text in the profile field and the KeyCode in the input manager field picked by
    /// the button's GameObject name, and saves. The callers shown pass the button's own reference
    /// key as _inputRef.
    /// </summary>
    public void Apply_KeyToProfile(KeyBindButton _keybindButton, string _inputRef)
    {
        // Cache Code from saved interpretation
        if(_inputRef.Contains("Key"))
        {
            // Text containing Key drops its first three characters before parsing, so KeyW would
            // give KeyCode.W.
            _keybindButton._cachedKeyCode = (KeyCode)Enum.Parse(typeof(KeyCode), _keybindButton._referenceButtonKey.Substring(3));
        }
        else if(_inputRef.Contains("Mouse"))
        {
            // Text containing Mouse uses the digits after its first five characters as an index
            // into the input manager's mouse register, so Mouse1 reads entry 1.
            _keybindButton._cachedKeyCode = InputControlManager.current._mbuttonRegister[Convert.ToInt32(_keybindButton._referenceButtonKey.Substring(5))];
        }
        else
        {
            // Any other text must already be a KeyCode name, or Enum.Parse throws.
            _keybindButton._cachedKeyCode = (KeyCode)Enum.Parse(typeof(KeyCode), _inputRef);
        }

        // Set Button Refresh for key response refresh
        _keybindButton._buttonText.text = _keybindButton._referenceButtonKey;

        // Append Key to Profile
        switch (_keybindButton.name)
        {
            // A name not listed in this switch still gets its parsed KeyCode and text, but no
            // profile field or input key changes.
            case "MoveForward_KeyBind":
                _settingsProfile._inputForward  = _inputRef;
                InputControlManager.current._up = _keybindButton._cachedKeyCode;
                break;
            
            case "MoveBackward_KeyBind":
                _settingsProfile._inputBackward  = _inputRef;
                InputControlManager.current._down = _keybindButton._cachedKeyCode;
                break;

            case "MoveStrafeLeft_KeyBind":
                _settingsProfile._inputStrafeLeft  = _inputRef;
                InputControlManager.current._left = _keybindButton._cachedKeyCode;
                break;

            case "MoveStrafeRight_KeyBind":
                _settingsProfile._inputStrafeRight  = _inputRef;
                InputControlManager.current._right = _keybindButton._cachedKeyCode;
                break;

            case "CameraRotateLeft_KeyBind":
                _settingsProfile._inputRotateLeft  = _inputRef;
                InputControlManager.current._rotateLeft = _keybindButton._cachedKeyCode;
                break;

            case "CameraRotateRight_KeyBind":
                _settingsProfile._inputRotateRight  = _inputRef;
                InputControlManager.current._rotateRight = _keybindButton._cachedKeyCode;
                break;

            case "Jump_KeyBind":
                _settingsProfile._inputJump  = _inputRef;
                InputControlManager.current._jump = _keybindButton._cachedKeyCode;
                break;

            case "Crouch_KeyBind":
                _settingsProfile._inputCrouch  = _inputRef;
                InputControlManager.current._sit = _keybindButton._cachedKeyCode;
                break;

            case "Run_KeyBind":
                _settingsProfile._inputRun  = _inputRef;
                InputControlManager.current._dash = _keybindButton._cachedKeyCode;
                break;

            // The right action binds the attack key, and the left action the charge attack.
            case "RightAction_KeyBind":
                _settingsProfile._inputAction1  = _inputRef;
                InputControlManager.current._attack = _keybindButton._cachedKeyCode;
                break;

             case "LeftAction_KeyBind":
                _settingsProfile._inputAction2  = _inputRef;
                InputControlManager.current._chargeAttack = _keybindButton._cachedKeyCode;
                break;

            case "Focus_KeyBind":
                _settingsProfile._inputFocus  = _inputRef;
                InputControlManager.current._target = _keybindButton._cachedKeyCode;
                break;

            case "TogglePvP_KeyBind":
                _settingsProfile._inputFlagPvP  = _inputRef;
                InputControlManager.current._flagPvp = _keybindButton._cachedKeyCode;
                break;

            case "Interact_KeyBind":
                _settingsProfile._inputInteract  = _inputRef;
                InputControlManager.current._interact = _keybindButton._cachedKeyCode;
                break;

            case "Menu_KeyBind":
                _settingsProfile._inputMenu  = _inputRef;
                InputControlManager.current._tabMenu = _keybindButton._cachedKeyCode;
                break;

            case "Map_KeyBind":
                _settingsProfile._inputMap  = _inputRef;
                InputControlManager.current._targetDisplay = _keybindButton._cachedKeyCode;
                break;

            case "Persona_KeyBind":
                _settingsProfile._inputPersona  = _inputRef;
                InputControlManager.current._statMenuHotkey = _keybindButton._cachedKeyCode;
                break;

            case "Party_KeyBind":
                _settingsProfile._inputParty  = _inputRef;
                InputControlManager.current._whoMenuHotkey = _keybindButton._cachedKeyCode;
                break;

            case "Inventory_KeyBind":
                _settingsProfile._inputInventory  = _inputRef;
                InputControlManager.current._itemMenuHotkey = _keybindButton._cachedKeyCode;
                break;

            case "Skills_KeyBind":
                _settingsProfile._inputSkills  = _inputRef;
                InputControlManager.current._skillMenuHotkey = _keybindButton._cachedKeyCode;
                break;

            case "Partner_KeyBind":
                _settingsProfile._inputPartner  = _inputRef;
                InputControlManager.current._partnerDisplay = _keybindButton._cachedKeyCode;
                break;

            case "Chat_KeyBind":
                _settingsProfile._inputChat  = _inputRef;
                InputControlManager.current._chatScreenToggle = _keybindButton._cachedKeyCode;
                break;
        }

        // Record
        Save_SettingsData();
    }

    /// <summary>
    /// The key saved for a binding button: the profile's field Apply_KeyToProfile keeps it in.
    /// </summary>
    public string Get_SavedKeyBind(KeyBindButton _keybindButton)
    {
        // Mirrors the name switch in Apply_KeyToProfile field for field, so a new button needs the
        // same case in both. Unknown names keep the button's current key.
        switch (_keybindButton.name)
        {
            case "MoveForward_KeyBind":      return _settingsProfile._inputForward;
            case "MoveBackward_KeyBind":     return _settingsProfile._inputBackward;
            case "MoveStrafeLeft_KeyBind":   return _settingsProfile._inputStrafeLeft;
            case "MoveStrafeRight_KeyBind":  return _settingsProfile._inputStrafeRight;
            case "CameraRotateLeft_KeyBind": return _settingsProfile._inputRotateLeft;
            case "CameraRotateRight_KeyBind":return _settingsProfile._inputRotateRight;
            case "Jump_KeyBind":             return _settingsProfile._inputJump;
            case "Crouch_KeyBind":           return _settingsProfile._inputCrouch;
            case "Run_KeyBind":              return _settingsProfile._inputRun;
            case "RightAction_KeyBind":      return _settingsProfile._inputAction1;
            case "LeftAction_KeyBind":       return _settingsProfile._inputAction2;
            case "Focus_KeyBind":            return _settingsProfile._inputFocus;
            case "TogglePvP_KeyBind":        return _settingsProfile._inputFlagPvP;
            case "Interact_KeyBind":         return _settingsProfile._inputInteract;
            case "Menu_KeyBind":             return _settingsProfile._inputMenu;
            case "Map_KeyBind":              return _settingsProfile._inputMap;
            case "Persona_KeyBind":          return _settingsProfile._inputPersona;
            case "Party_KeyBind":            return _settingsProfile._inputParty;
            case "Inventory_KeyBind":        return _settingsProfile._inputInventory;
            case "Skills_KeyBind":           return _settingsProfile._inputSkills;
            case "Partner_KeyBind":          return _settingsProfile._inputPartner;
            case "Chat_KeyBind":             return _settingsProfile._inputChat;
            default:                         return _keybindButton._referenceButtonKey;
        }
    }

    /// <summary>
    /// Values follow the order in which Set_SettingMenuSelectionIndex casts them, from 0 for Video
    /// up to 3 for Network.
    /// </summary>
    public enum SettingsMenuSelection : byte
    {
        Video,
        Audio,
        Input,
        Network
    }
}
