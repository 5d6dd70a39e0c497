using Mirror;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The server's system message: shown on the host's own banner and on every player's screen as a
/// trigger message. Active while a banner is set.
/// </summary>
public class ServerSystemMessage : MonoBehaviour
{
    public static ServerSystemMessage current;

    [Header("System Message")]
    [SerializeField] public Text _currentSysMsg;

    public void Awake()
    {
        current = this;
    }

    [ServerCallback]
    public void Init_SendSystemMessage(string _message)
    {
        _currentSysMsg.text = _message;
        foreach (NetworkConnectionToClient _conn in NetworkServer.connections.Values)
        {
            Player _p = _conn.identity != null ? _conn.identity.GetComponent<Player>() : null;
            if (_p != null && _p._cB != null)
                _p._cB.Target_RecieveTriggerMessage(_message);
        }
    }
}
