using Mirror;
using UnityEngine;

/// <summary>
/// Lists the running server with the master server: the hook opens the listing when the server
/// starts, a heartbeat refreshes the listed connection count, and the wrapper closes it again when
/// the server stops.
/// </summary>
public class MasterServerTools : MonoBehaviour
{
    public static MasterServerTools _current;

    [Header("Master Server Listing")]
    [SerializeField] public float _heartbeatInterval = 30f;
    public bool _isListening;
    public string _listedServerName;
    public string _listedMotd;
    public int _listedConnections;
    public float _heartbeatBuffer;

    public void Awake()
    {
        _current = this;
    }

    public void Update()
    {
        if (!_isListening)
            return;
        _heartbeatBuffer -= Time.deltaTime;
        if (_heartbeatBuffer <= 0f)
            Send_Heartbeat();
    }

    public void Start_MasterServerToolHook()
    {
        AtlyssNetworkManager _manager = AtlyssNetworkManager._current;
        _listedServerName = _manager != null ? _manager._serverName : "";
        _listedMotd = _manager != null ? _manager._serverMotd : "";
        _isListening = true;
        Send_Heartbeat();
    }

    public void Send_Heartbeat()
    {
        _heartbeatBuffer = _heartbeatInterval;
        _listedConnections = NetworkServer.connections.Count;
    }

    public void CloseListener_Wrapper()
    {
        if (!_isListening)
            return;
        _isListening = false;
        _listedConnections = 0;
        _heartbeatBuffer = 0f;
    }
}
