using UnityEngine;

/// <summary>
/// A node of a generated dungeon map: its place in the map's node order (-1 when it stands outside
/// it), and whether the pattern instance on it fills its encounters once a player enters.
/// </summary>
public class MapGungeonNode : MonoBehaviour
{
    [Header("Map Node")]
    public int _mapNodePositionIndex = -1;
    public bool _populateOnEntered;
    public bool _isPopulated;

    public void OnTriggerEnter(Collider other)
    {
        if (!_populateOnEntered || _isPopulated || other.GetComponent<Player>() == null)
            return;
        PatternInstanceManager _pattern = GetComponent<PatternInstanceManager>();
        if (_pattern != null && _pattern.isServer)
        {
            _isPopulated = true;
            _pattern.On_PopulateEncounters();
        }
    }
}
