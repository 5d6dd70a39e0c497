using Mirror;
using UnityEngine;

/// <summary>
/// Where a portal leads: the map scene a peer is sent to and the spawn point it arrives at.
/// </summary>
[System.Serializable]
public class ScenePortalData
{
    [Scene] public string _targetScene; // name of the map scene to enter
    public string _spawnPointTag; // SpawnPoint._spawnPointTag in that scene
}
