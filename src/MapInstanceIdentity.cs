using UnityEngine;

/// <summary>
/// Per-map identity data set in the scene: the world time (weather and clock) the map instance
/// starts with and reads its weather change interval from.
/// </summary>
public class MapInstanceIdentity : MonoBehaviour
{
    [Header("Map Instance Identity")]
    [SerializeField] public WorldTime _mapInstanceWorldTime;
}
