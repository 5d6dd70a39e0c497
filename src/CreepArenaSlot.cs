using UnityEngine;

/// <summary>
/// One wave area of a creep arena; it holds the wall (LerpPosition) and join teleport of its wave
/// among its children, and stays disabled until a player starts the arena.
/// </summary>
public class CreepArenaSlot : MonoBehaviour
{
    [HideInInspector] public CreepArena _parentCreepArena;
}
