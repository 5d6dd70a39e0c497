/*
 * Fills one row of the host console's instance list from a networked map or pattern instance. The
 * row shows the name, the dungeon pattern's entity count when there is one, and a line saying
 * whether it is a scene or a controller.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class HC_InstanceListEntry : ListDataEntry
{
    [Header("Host Console Instance List Entry")]
    public NetworkIdentity _netId = null;
    public MapInstance _mapInstance = null;
    public PatternInstanceManager _patternInstance = null;

    public void Init_InstanceListEntry(NetworkIdentity _identity) {
        _netId = _identity;
        _mapInstance = _identity.GetComponent<MapInstance>();
        _patternInstance = _identity.GetComponent<PatternInstanceManager>();
        Apply_MapInstanceData();
    }

    public void Destroy_InstanceEntry() => Destroy(gameObject);

    public void Apply_MapInstanceData() {
        // The first DungeonPattern found below the object supplies the count; without one the
        // count is 0.
        int _instancesOpen = (_netId.gameObject.GetComponentInChildren<DungeonPattern>() != null) ? _netId.gameObject.GetComponentInChildren<DungeonPattern>()._entityCount : 0;

        _entryLiteral.text = (_mapInstance != null) ? _mapInstance._mapName : _patternInstance.name;
        // A count of 0 leaves the number column blank.
        _entryIntegerValue.text = (_instancesOpen >= 1) ? _instancesOpen.ToString() : "";
        // A map instance shows its scene name and a pattern instance shows its object name; a row
        // with neither shows only a line break.
        Apply_EntryExtra(_mapInstance ? $"Scene {_mapInstance._sceneName}" : _patternInstance ? $"Controller {_netId.gameObject.name}" : "\n");
    }
}
