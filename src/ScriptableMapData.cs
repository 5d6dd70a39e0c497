using UnityEngine;

/// <summary>
/// A map of the world as the world portal lists it: its code, icon, place in the world's order,
/// and the waypoint a player attunes to there.
/// </summary>
[CreateAssetMenu(fileName = "map_", menuName = "ScriptableObjects/Game Logic/Map Data", order = 0)]
public class ScriptableMapData : ScriptableObject
{
    [Header("Map Data")]
    public string _mapCode;
    public Sprite mapIcon;
    public int _chronologicalOrder; // the world portal lists maps in this order
    public bool _isMultiplayerMap;
    public int _multiplayerRegion; // index of this map among the world portal's slots
    public WorldPortalStruct _worldPortalStruct = new WorldPortalStruct();
    public ScenePortalData _mapPortal = new ScenePortalData(); // the scene and spawn point the world portal sends a player to
}

/// <summary>The world portal's hold on a map: the waypoint whose attunement opens it.</summary>
[System.Serializable]
public class WorldPortalStruct
{
    public WorldPortalWaypoint _worldPortalWaypoint;
}
