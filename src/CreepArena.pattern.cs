using System.Collections.Generic;
using Mirror;

public partial class CreepArena : NetworkBehaviour
{
    // The spawners of this arena, gathered by the pattern manager when the pattern is set.
    public List<CreepSpawner> _setSpawners = new List<CreepSpawner>();

    /// <summary>
    /// Keeps the arena shut until its session starts: the gathered spawners stop spawning.
    /// </summary>
    [ServerCallback]
    public void Disable_Arena()
    {
        foreach (CreepSpawner _spawner in _setSpawners)
        {
            if (_spawner != null)
                _spawner.Disable_Spawner();
        }
        _arenaEnabled = false;
    }
}
