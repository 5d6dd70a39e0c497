using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// The server's arena sides, by player netId, refreshed each frame from the players' versus
/// conditions: challengers are flagged for arena PvP, the dark side for full PvP, spectators
/// (silver) are the players locked to PvE.
/// </summary>
public class ArenaSessionManager : MonoBehaviour
{
    public static ArenaSessionManager _current;

    public List<uint> _challengerIDs = new List<uint>();
    public List<uint> _silverIDs = new List<uint>();
    public List<uint> _darkIDs = new List<uint>();

    public void Awake()
    {
        _current = this;
    }

    public void Update()
    {
        if (!NetworkServer.active)
            return;
        _challengerIDs.Clear();
        _silverIDs.Clear();
        _darkIDs.Clear();
        foreach (NetworkConnectionToClient _conn in NetworkServer.connections.Values)
        {
            Player _p = _conn.identity != null ? _conn.identity.GetComponent<Player>() : null;
            if (_p == null || _p._pPvp == null)
                continue;
            switch (_p._pPvp._currentVersusCondition)
            {
                case VersusCondition.Arena_PvP_Ready: _challengerIDs.Add(_p.netId); break;
                case VersusCondition.Full_PvP_Ready: _darkIDs.Add(_p.netId); break;
                default: _silverIDs.Add(_p.netId); break;
            }
        }
    }
}
