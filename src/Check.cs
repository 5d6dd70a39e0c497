/// <summary>
/// Small lookups of the local game state used by the UI.
/// </summary>
public static class Check
{
    // A stat grown by level: the base at level 1 plus the amount per level after it.
    public static float Check_Stat(int _level, int _base, int _perLevel) => _base + _perLevel * (float)(_level - 1);

    /// <summary>
    /// The chat component the local player is currently typing into (modifying), or null while no
    /// chat input is focused.
    /// </summary>
    public static ChatBehaviour Get_CurrentModifierChatComponent()
    {
        ChatBehaviour _chat = ChatBehaviour._current;
        return _chat != null && _chat._focusedInChat ? _chat : null;
    }
}
