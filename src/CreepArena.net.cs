using UnityEngine;
using Mirror;

public partial class CreepArena
{
    /// <summary>
    /// Readies the slots for a session: each slot's join teleport point is placed on its slot, the
    /// arena's spawners are switched on, and the kill target becomes the creeps they spawn.
    /// </summary>
    [ServerCallback]
    public void Server_EnableArenaTransformSlots()
    {
        for (int i = 0; i < _creepArenaSlots.Length && i < _arenaJoinTeleports.Length; i++)
        {
            if (_arenaJoinTeleports[i] == null) continue;
            _arenaJoinTeleports[i]._teleportPoint.position = _creepArenaSlots[i].transform.position;
        }

        _maxCreepsToKill = 0;
        foreach (CreepSpawner _spawner in _setSpawners)
        {
            if (_spawner == null) continue;
            _spawner._creepArena = this;
            _spawner.Enable_Spawner();
            _spawner.Start_EnemySpawns();
            _maxCreepsToKill += _spawner._creepCount;
        }
        _arenaReady = true;
    }
}
