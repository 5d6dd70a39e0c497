using UnityEngine;

// The data of the player's shortcut list (ShortcutController): the ids entries are tagged with, and one entry.
public static class StructShortcut
{
    public struct ShortcutStruct
    {
        public int _emptyShortcutString;   // "no entry found" marker
        public int _statShortcutString;
        public int _skillShortcutString;
        public int _itemShortcutString;
        public int _questShortcutString;
        public int _whoShortcutString;
    }

    [System.Serializable]
    public struct ShortcutEntry
    {
        public int _commonStringId;
        public KeyCode _shortcutKey;

        public ShortcutEntry(int _id, KeyCode _key) { _commonStringId = _id; _shortcutKey = _key; }

        // The key as shown on a hotkey label ("Alpha1" shows as "1").
        public override string ToString() => _shortcutKey.ToString().Replace("Alpha", "");
    }
}
