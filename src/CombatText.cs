using Mirror;

/// <summary>
/// Short texts about a player's own stats (healing, mana, stamina, experience, resets), shown in
/// the game log of the player of the given connection, coloured by kind.
/// </summary>
public class CombatText
{
    public static readonly CombatText _current = new CombatText();

    public enum CombatTextType { COMBAT_DEFAULT, COMBAT_NUMBERS, COMBAT_MANA, COMBAT_STAMINA }
    static readonly string[] _typeColors = { "white", "lime", "#4FA8FF", "yellow" };

    public void New_ChatText(int _connID, string _text, CombatTextType _type)
    {
        if (!NetworkServer.active || !NetworkServer.connections.TryGetValue(_connID, out NetworkConnectionToClient _conn) || _conn.identity == null) return;
        if (_conn.identity.TryGetComponent(out ChatBehaviour _cb))
            _cb.Target_GameLogicMessage($"<color={_typeColors[(int)_type]}>{_text}</color>");
    }
}
