/*
 * Holds the game's key bindings as KeyCode fields and stores them as InputControlSettings.json
 * under StreamingAssets/InputControl_Data. It also samples the movement axes each frame. Start
 * loads and then saves, so the file is created on first run and rewritten with the current
 * bindings at every launch. Process_Bindings pairs each KeyCode field with a string in the
 * profile: saving writes text such as Mouse0 or KeyW, and loading parses it back through
 * Convert_KeyCodeName and Enum.Parse. The static current, set in Awake, is read by other code such
 * as CameraFunction's reset key.
 */
using UnityEngine;
using System.IO;
using System.Runtime.CompilerServices;

public class InputControlManager : MonoBehaviour
{
    /// <summary>
    /// Static handle; the last instance to run Awake wins.
    /// </summary>
    public static InputControlManager current;

    [Header("Input Control Management")]
    [SerializeField] public string dataPath;
    public GamepadType _setGamepadType = GamepadType.Xbox;
    public GamepadInfo _setGamepadInfo;
    [Space]
    public ControlInputProfile _inputProfile;

    [Header("Movement Inputs")]
    public KeyCode _up;
    public KeyCode _down;
    public KeyCode _left;
    public KeyCode _right;
    public KeyCode _jump;
    public KeyCode _dash;
    public KeyCode _lockDirection;
    public bool isLockDirectionToggled = false;

    [Header("Action Inputs")]
    public KeyCode _attack;
    public KeyCode _chargeAttack;
    public KeyCode _block;
    public KeyCode _target;
    public KeyCode _interact;
    public KeyCode _flagPvp;
    public KeyCode _resetCamera;
    public KeyCode actionBar_0;
    public KeyCode actionBar_1;
    public KeyCode actionBar_2;
    public KeyCode actionBar_3;
    public KeyCode actionBar_4;
    public KeyCode actionBar_5;
    public KeyCode _recall;
    public KeyCode _quickSwapWeapon;
    public KeyCode _sheatheWeapon;
    public KeyCode _sit;
    public KeyCode gamepad_InitActionbar;
    public bool isGamePad_Actionbar = false;

    [Header("Items")]
    public KeyCode _consumableSlot_0;
    public KeyCode _consumableSlot_1;
    public KeyCode _consumableSlot_2;
    public KeyCode _consumableSlot_3;
    public KeyCode _consumableSlot_4;

    [Header("UI")]
    public KeyCode _tabMenu;
    public KeyCode _lexiconHotkey;
    public KeyCode _itemMenuHotkey;
    public KeyCode _statMenuHotkey;
    public KeyCode _skillMenuHotkey;
    public KeyCode _questMenuHotkey;
    public KeyCode _whoMenuHotkey;
    public KeyCode _hideUI;
    public KeyCode _hostConsole;
    public KeyCode _targetDisplay;
    public KeyCode _partnerDisplay;
    public KeyCode _chatScreenToggle;

    [Header("Camera Inputs")]
    public KeyCode _rotateLeft;
    public KeyCode _rotateRight;
    // Mouse buttons by number, for saved bindings named "Mouse" + number.
    public readonly KeyCode[] _mbuttonRegister = { KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.Mouse2, KeyCode.Mouse3, KeyCode.Mouse4, KeyCode.Mouse5, KeyCode.Mouse6 };
    
    [Header("Input Axis")]
    public float horiz_input;
    public float vert_input;
    public bool _invert_HorizInput;
    public bool _invert_VertInput;
    [Space]
    public float altAxis_Sensitivity = 0;
    public float _analogAltAxisModifier = 50; // target strafe
    public float altHoriz_input;
    public float altVert_input;   

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        current = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // In the editor Application.dataPath is the Assets folder, so the file then lands in
        // Assets/StreamingAssets.
        dataPath = Application.dataPath + "/StreamingAssets/InputControl_Data/";

        // --- load preferences
        LoadInputData();

        // --- write preferences back to file
        SaveInputData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ContextMenu("Reset Input Profile")]
    public void InputProfile_NewProfile()
    {
        // The fresh profile's strings stay as created until the next SaveInputData copies the
        // KeyCode fields into them.
        _inputProfile = new ControlInputProfile();

        InputProfile_SetDefaults();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InputProfile_SetDefaults()
    {
        // --- Movement
        _up = KeyCode.W;
        _down = KeyCode.S;
        _left = KeyCode.A;
        _right = KeyCode.D;
        _jump = KeyCode.Space;
        _dash = KeyCode.LeftShift;
        _lockDirection = KeyCode.BackQuote;

        // --- Action
        _attack = KeyCode.Mouse0;
        _chargeAttack = KeyCode.Mouse1;
        // Block shares BackQuote with _lockDirection and _hideUI, and _resetCamera shares Mouse2
        // with _target; nothing here checks for duplicate bindings.
        _block = KeyCode.BackQuote;
        _target = KeyCode.Mouse2;
        _interact = KeyCode.F;
        _flagPvp = KeyCode.C;
        _resetCamera = KeyCode.Mouse2;
        actionBar_0 = KeyCode.Alpha1;
        actionBar_1 = KeyCode.Alpha2;
        actionBar_2 = KeyCode.Alpha3;
        actionBar_3 = KeyCode.Alpha4;
        actionBar_4 = KeyCode.Alpha5;
        actionBar_5 = KeyCode.Alpha6;
        _recall = KeyCode.R;
        _quickSwapWeapon = KeyCode.B;
        _sheatheWeapon = KeyCode.N;
        _sit = KeyCode.T;
        gamepad_InitActionbar = KeyCode.JoystickButton9; // L3
        isGamePad_Actionbar = false;

        // --- Item
        _consumableSlot_0 = KeyCode.Y;
        _consumableSlot_1 = KeyCode.X;
        _consumableSlot_2 = KeyCode.Z;
        _consumableSlot_3 = KeyCode.H;
        _consumableSlot_4 = KeyCode.J;

        // --- UI
        _tabMenu = KeyCode.Tab;
        _lexiconHotkey = KeyCode.U;
        _itemMenuHotkey = KeyCode.I;
        _statMenuHotkey = KeyCode.O;
        _skillMenuHotkey = KeyCode.K;
        _questMenuHotkey = KeyCode.L;
        _whoMenuHotkey = KeyCode.P;
        _hideUI = KeyCode.BackQuote;
        // _targetDisplay, _partnerDisplay, _chatScreenToggle and the two camera rotate keys are
        // not set here and not handled by Process_Bindings, so they keep their inspector values.
        _hostConsole = KeyCode.F4;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveInputData()
    {
        Convert_KeyCodeName("0");

        // create path to port Json files / if folder does not exist 
        if (!Directory.Exists(dataPath))
        {
            Directory.CreateDirectory(dataPath);
            Debug.Log("data directory created...");
        }

        // --- each binding as its saved text
        Process_Bindings(false);

        // --- create json object
        string _inputData_json = JsonUtility.ToJson(_inputProfile);

        // --- open settings file / overwrite existing settings
        StreamWriter saveFile = new StreamWriter(dataPath + "InputControlSettings.json");

        // --- write code
        saveFile.WriteLine(_inputData_json);

        // --- close file connection to JsonFile
        saveFile.Close();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadInputData()
    {
        // The same file SaveInputData writes, built from the same folder string.
        string filePath = Application.dataPath + "/StreamingAssets/InputControl_Data/InputControlSettings.json";

        // --- confirm file exist and extract latest game data
        if (File.Exists(filePath))
        {
            string myLoadedData = File.ReadAllText(filePath);

            // --- convert .json file data back to main data struct format
            ControlInputProfile _loadedInputProfile = JsonUtility.FromJson<ControlInputProfile>(myLoadedData);
            // The loaded profile replaces the current one wholesale; its bindings set the KeyCode fields.
            _inputProfile = _loadedInputProfile;
            // Overwrites each KeyCode field from its saved string, skipping empty ones. Bindings
            // not covered by Process_Bindings are unaffected.
            Process_Bindings(true);
        }
        else
            Debug.Log("Input File does not exist");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // --- set axis / 2d
        horiz_input = Input.GetAxis("Horizontal");
        vert_input = Input.GetAxis("Vertical");
       
        // locking camera (alt axis) to targeted target
        if (_invert_HorizInput)
            altHoriz_input = horiz_input * altAxis_Sensitivity;
        else
            altHoriz_input = horiz_input * -1 * altAxis_Sensitivity;

        // The alternate horizontal value is sign-flipped unless _invert_HorizInput is set, then
        // scaled. With the default altAxis_Sensitivity of 0 it is always 0. Example: horizontal 1
        // and sensitivity 50 give -50. Vertical inversion happens after that and only affects
        // vert_input.
        if (_invert_VertInput) vert_input *= -1;
    }

    /// The saved text of a binding: "Mouse" + button number for mouse buttons, else "Key" + key name.
    public string ProcessKeyCode(KeyCode _keyCode)
    {
        // IndexOf returns -1 for anything outside the mouse button table. Example: Mouse1 becomes
        // "Mouse1", and W becomes "KeyW".
        int _mouse = System.Array.IndexOf(_mbuttonRegister, _keyCode);
        return _mouse >= 0 ? "Mouse" + _mouse : "Key" + _keyCode;
    }

    /// <summary>
    /// Reverses ProcessKeyCode: "Mouse2" becomes "Mouse2" through the table, and "KeyLeftShift"
    /// becomes "LeftShift". Text without either prefix, such as "Space", passes through unchanged.
    /// A mouse number outside 0–6 indexes past the table and throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string Convert_KeyCodeName(string _string)
    {
        // The KeyCode name of a saved binding ("Mouse" + number, or "Key" + key name).
        if (_string.StartsWith("Mouse") && int.TryParse(_string.Substring(5), out int _mouse))
            return _mbuttonRegister[_mouse].ToString();

        return _string.StartsWith("Key") ? _string.Substring(3) : _string;
    }

    /// The profile's saved text of each binding, written from its KeyCode field or read back into it.
    public void Process_Bindings(bool _load)
    {
        ControlInputProfile _p = _inputProfile;
        Process_Binding(ref _p._forwardInput, ref _up, _load);
        Process_Binding(ref _p._backwardInput, ref _down, _load);
        Process_Binding(ref _p._leftInput, ref _left, _load);
        Process_Binding(ref _p._rightInput, ref _right, _load);
        Process_Binding(ref _p._jumpInput, ref _jump, _load);
        Process_Binding(ref _p._dashInput, ref _dash, _load);
        Process_Binding(ref _p._lockDirection, ref _lockDirection, _load);
        Process_Binding(ref _p._attackInput, ref _attack, _load);
        Process_Binding(ref _p._chargeAttackInput, ref _chargeAttack, _load);
        Process_Binding(ref _p._blockInput, ref _block, _load);
        Process_Binding(ref _p._targetInput, ref _target, _load);
        Process_Binding(ref _p._interactInput, ref _interact, _load);
        Process_Binding(ref _p._resetCameraInput, ref _resetCamera, _load);
        Process_Binding(ref _p._flagPvpInput, ref _flagPvp, _load);
        Process_Binding(ref _p.gamepad_actionBarInitializeInput, ref gamepad_InitActionbar, _load);
        Process_Binding(ref _p.actionBarInput_0, ref actionBar_0, _load);
        Process_Binding(ref _p.actionBarInput_1, ref actionBar_1, _load);
        Process_Binding(ref _p.actionBarInput_2, ref actionBar_2, _load);
        Process_Binding(ref _p.actionBarInput_3, ref actionBar_3, _load);
        Process_Binding(ref _p.actionBarInput_4, ref actionBar_4, _load);
        Process_Binding(ref _p.actionBarInput_5, ref actionBar_5, _load);
        Process_Binding(ref _p._recallInput, ref _recall, _load);
        Process_Binding(ref _p._quickSwapWeaponInput, ref _quickSwapWeapon, _load);
        Process_Binding(ref _p._sheatheWeaponInput, ref _sheatheWeapon, _load);
        Process_Binding(ref _p._sitInput, ref _sit, _load);
        Process_Binding(ref _p._consumableSlot_0, ref _consumableSlot_0, _load);
        Process_Binding(ref _p._consumableSlot_1, ref _consumableSlot_1, _load);
        Process_Binding(ref _p._consumableSlot_2, ref _consumableSlot_2, _load);
        Process_Binding(ref _p._consumableSlot_3, ref _consumableSlot_3, _load);
        Process_Binding(ref _p._consumableSlot_4, ref _consumableSlot_4, _load);
        Process_Binding(ref _p._tabMenuInput, ref _tabMenu, _load);
        Process_Binding(ref _p._lexiconHotkeyInput, ref _lexiconHotkey, _load);
        Process_Binding(ref _p._itemMenuHotkeyInput, ref _itemMenuHotkey, _load);
        Process_Binding(ref _p._skillMenuHotkeyInput, ref _skillMenuHotkey, _load);
        Process_Binding(ref _p._statMenuHotkeyInput, ref _statMenuHotkey, _load);
        Process_Binding(ref _p._questMenuHotkeyInput, ref _questMenuHotkey, _load);
        Process_Binding(ref _p._whoMenuHotkeyInput, ref _whoMenuHotkey, _load);
        Process_Binding(ref _p._hideUIInput, ref _hideUI, _load);
        // Thirty-nine field pairs; adding a binding to saved data means adding a line here as well
        // as a string field in the profile.
        Process_Binding(ref _p._hostConsoleInput, ref _hostConsole, _load);
    }

    void Process_Binding(ref string _saved, ref KeyCode _keyCode, bool _load)
    {
        // When saving, the key is always written as text.
        if (!_load)
            _saved = ProcessKeyCode(_keyCode);
        else if (!string.IsNullOrEmpty(_saved)) // a binding the file lacks keeps its key
            _keyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), Convert_KeyCodeName(_saved));
    }
}

/// <summary>
/// Backed by a byte, with Xbox as its only member.
/// </summary>
public enum GamepadType : byte { Xbox }

/// The gamepad in use: its kind and the name the system reports for it.
[System.Serializable]
public class GamepadInfo
{
    public GamepadType _gamepadType;
    public string _gamepadName;
}
