using UnityEngine;

/// <summary>
/// Marks a child of a CreepSpawner as a spawn position (found by Allocate_SpawnLocations).
/// </summary>
public class CreepSpawn_Location : MonoBehaviour
{
}
