using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One layout a dungeon instance can take: its arenas, the normal and hard boss spawners, the boss
/// chest and loot tables, and the objects (chests, breakables) clipped into the layout.
/// </summary>
[System.Serializable]
public class InstancePattern
{
    [Header("Instance Pattern")]
    public int _patternID;
    public List<CreepArena> _creepArenas = new List<CreepArena>();
    public List<Transform> _clippedObjects = new List<Transform>();

    [Header("Boss")]
    public CreepSpawner _bossSpawner;
    public CreepSpawner _hardBossSpawner;
    public ItemDropEntity_Chest _bossLootChest;
    public ScriptableLootTable _normalBossLootTable;
    public ScriptableLootTable _hardBossLootTable;
}
