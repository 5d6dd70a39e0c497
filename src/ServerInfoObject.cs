/*
 * Holds the server's name, message of the day and connection limit as SyncVars, so values set on
 * the server reach every client. The last instance to wake is exposed through _current.
 */
using UnityEngine;
using Mirror;

public class ServerInfoObject : NetworkBehaviour
{
    public static ServerInfoObject _current;

    /////////////////////////////////////////////
    #region Server Information

    [Header("Server Info Object")]
    [SyncVar] public string _serverName = "ATLYSSRogue";

    [SyncVar] public string _serverMOTD = "Welcome to the world of ATLYSS Rogue. The RPG game returns in a medieval fantasy, reimagined on unity versions of the past.";

    [SyncVar] public int _maxConnections = 6;


    /////////////////////////////////////////////

    #endregion
    #region Awake Setup Instance Variable

    public void Awake() => _current = this;


    #endregion
}
