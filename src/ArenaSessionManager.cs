using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// The server's arena sides, by player netId, worked out from the players' versus
/// conditions when asked: challengers are flagged for arena PvP, the dark side for full PvP, spectators
/// (silver) are the players locked to PvE.
/// </summary>
public class ArenaSessionManager : MonoBehaviour
{
    public static ArenaSessionManager _current;

    public List<uint> _challengerIDs => Side(VersusCondition.Arena_PvP_Ready);
    public List<uint> _silverIDs => Side(VersusCondition.PvE_Locked);
    public List<uint> _darkIDs => Side(VersusCondition.Full_PvP_Ready);

    public void Awake()
    {
        _current = this;
    }

    // The netIds of the server's connected players on one side (any condition other than the two
    // PvP ones counts as silver).
    List<uint> Side(VersusCondition _side)
    {
        List<uint> _ids = new List<uint>();
        foreach (NetworkConnectionToClient _conn in NetworkServer.connections.Values)
        {
            Player _p = _conn.identity != null ? _conn.identity.GetComponent<Player>() : null;
            if (_p == null || _p._pPvp == null)
                continue;
            VersusCondition _c = _p._pPvp._currentVersusCondition;
            if (_c != VersusCondition.Arena_PvP_Ready && _c != VersusCondition.Full_PvP_Ready)
                _c = VersusCondition.PvE_Locked;
            if (_c == _side)
                _ids.Add(_p.netId);
        }
        return _ids;
    }
}
