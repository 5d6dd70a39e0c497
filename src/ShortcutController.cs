using UnityEngine;

// The player's menu hotkeys as a list of shortcut entries, taken from InputControlManager's key bindings;
// the HUD finds the entry of a menu by its id to show the key on that menu's notice.
public class ShortcutController
{
    static ShortcutController _instance;
    public static ShortcutController _current => _instance ?? (_instance = new ShortcutController());

    public readonly StructShortcut.ShortcutStruct _shortcutStruct = new StructShortcut.ShortcutStruct {
        _emptyShortcutString = -1, _statShortcutString = 0, _skillShortcutString = 1, _itemShortcutString = 2, _questShortcutString = 3, _whoShortcutString = 4 };

    public StructShortcut.ShortcutEntry[] _playerShortcutStrings = new StructShortcut.ShortcutEntry[5];

    // Refreshes the entries from the current key bindings (no key while there is no input manager).
    public StructShortcut.ShortcutStruct Get_ShortcutStruct()
    {
        InputControlManager _input = InputControlManager.current;
        StructShortcut.ShortcutStruct _s = _shortcutStruct;
        _playerShortcutStrings[0] = new StructShortcut.ShortcutEntry(_s._statShortcutString, _input != null ? _input._statMenuHotkey : KeyCode.None);
        _playerShortcutStrings[1] = new StructShortcut.ShortcutEntry(_s._skillShortcutString, _input != null ? _input._skillMenuHotkey : KeyCode.None);
        _playerShortcutStrings[2] = new StructShortcut.ShortcutEntry(_s._itemShortcutString, _input != null ? _input._itemMenuHotkey : KeyCode.None);
        _playerShortcutStrings[3] = new StructShortcut.ShortcutEntry(_s._questShortcutString, _input != null ? _input._questMenuHotkey : KeyCode.None);
        _playerShortcutStrings[4] = new StructShortcut.ShortcutEntry(_s._whoShortcutString, _input != null ? _input._whoMenuHotkey : KeyCode.None);
        return _s;
    }
}
