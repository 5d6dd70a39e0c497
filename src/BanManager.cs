/*
 * Update runs a server-only sweep once every _banCheckInterval seconds and disconnects each
 * connection whose player's Steam ID is on the ban list. All the other methods read or edit the
 * network manager's two lists through Find_Client, which matches by exact Steam ID. Ban_SteamID
 * and Mute_SteamID do not add a non-empty ID that is already listed. Unban_SteamID and
 * Unmute_SteamID take out the first entry for that ID.
 */
using Mirror;
using UnityEngine;

/// <summary>
/// Bans and mutes of the host's session, kept in the network manager's banned and muted client
/// lists. On the server, connected peers whose Steam ID is banned are disconnected.
/// </summary>
public class BanManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the instance whose Awake ran last is the one held here.
    /// </summary>
    public static BanManager _current;

    [Header("Ban Manager")]
    [SerializeField] public float _banCheckInterval = 1f;
    /// <summary>
    /// Seconds left until the next sweep. Update counts it down and resets it to _banCheckInterval
    /// after each sweep.
    /// </summary>
    public float _banCheckBuffer;

    public void Awake()
    {
        _current = this;
    }

    public void Update()
    {
        // The decrement sits inside the condition, so it runs only while the server is active. It
        // starts at 0, so the first active frame sweeps at once. After that, with an interval of 1
        // at 60 frames per second, about 0.0167 is taken off each frame and a sweep runs roughly
        // every 60 frames.
        if (!NetworkServer.active || (_banCheckBuffer -= Time.deltaTime) > 0f)
            return;
        _banCheckBuffer = _banCheckInterval;
        // The loop walks a copy of the connections, so the collection can change while it runs
        // without breaking enumeration.
        foreach (NetworkConnectionToClient _conn in new System.Collections.Generic.List<NetworkConnectionToClient>(NetworkServer.connections.Values))
        {
            // A connection with no identity yet, or no Player on it, is skipped and checked again
            // at a later sweep.
            Player _p = _conn.identity != null ? _conn.identity.GetComponent<Player>() : null;
            // The host's own player is never turned away.
            if (_p != null && !_p.isLocalPlayer && Is_Banned(_p._steamID))
            {
                ConsoleMessage.Send_ConsoleMessage($"Banned peer {_p._nickname} ({_p._steamID}) refused.", true);
                _conn.Disconnect();
            }
        }
    }

    /// <summary>
    /// A null or empty ID gives null without searching, so it never counts as banned or muted.
    /// Otherwise the first entry whose ID is equal under case-sensitive == is returned.
    /// </summary>
    public static BannedClientParameter Find_Client(System.Collections.Generic.List<BannedClientParameter> _list, string _steamID)
    {
        return string.IsNullOrEmpty(_steamID) ? null : _list.Find(_c => _c._steamID == _steamID);
    }

    public bool Is_Banned(string _steamID) => Find_Client(AtlyssNetworkManager._current._bannedClientList, _steamID) != null;

    public bool Is_Muted(string _steamID) => Find_Client(AtlyssNetworkManager._current._mutedClientList, _steamID) != null;

    public void Ban_SteamID(string _steamID, string _nickname, string _address = "")
    {
        if (Is_Banned(_steamID))
            return;
        AtlyssNetworkManager._current._bannedClientList.Add(new BannedClientParameter { _steamID = _steamID, _characterNickname = _nickname, _address = _address });
        ConsoleMessage.Send_ConsoleMessage($"Banned {_nickname} ({_steamID}).", true);
    }

    public bool Unban_SteamID(string _steamID)
    {
        // Returns true only when an entry was removed, and only the first entry with that ID goes.
        return AtlyssNetworkManager._current._bannedClientList.Remove(Find_Client(AtlyssNetworkManager._current._bannedClientList, _steamID));
    }

    public void Mute_SteamID(string _steamID, string _nickname)
    {
        if (Is_Muted(_steamID))
            return;
        AtlyssNetworkManager._current._mutedClientList.Add(new BannedClientParameter { _steamID = _steamID, _characterNickname = _nickname });
        ConsoleMessage.Send_ConsoleMessage($"Muted {_nickname} ({_steamID}).", true);
    }

    public bool Unmute_SteamID(string _steamID)
    {
        return AtlyssNetworkManager._current._mutedClientList.Remove(Find_Client(AtlyssNetworkManager._current._mutedClientList, _steamID));
    }
}
