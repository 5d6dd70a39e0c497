using Mirror;

/// <summary>
/// Text the server sends to a client's chat.
/// </summary>
public struct ServerMessage : NetworkMessage
{
    public string message;
}
