using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry asset of the networked prefabs the network manager can spawn.
/// </summary>
[CreateAssetMenu(fileName = "NetworkObjectLibrary", menuName = "Network/Network Object Library")]
public class NetworkObjectLibrary : ScriptableObject
{
}
