/*
 * Marks a spot where the local player earns a Steam stat and can set off an encounter. In the
 * editor, OnValidate finds a child PatternInstanceManager or builds one with a map node and one
 * empty encounter table. On entry by the main player, the stat is raised through
 * SteamAchievementManager, and when an encounter manager exists it gets this trigger's difficulty,
 * populates, and the trigger deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

[RequireComponent(typeof(SphereCollider))]
public class SteamAchievementTrigger : MonoBehaviour
{
    [Header("Achievement Trigger")]
    [SerializeField] public string _triggerTag;

    [Space]
    [SerializeField] public PatternInstanceManager _patternInstance;
    [SerializeField] public ZoneDifficulty _setDifficulty;

    // Automatically generate pattern instances fpr trigger
    public void OnValidate()
    {
        this._patternInstance = this.GetComponentInChildren<PatternInstanceManager>();

        if(this._patternInstance != null)
            return;

        // Creating pattern instance if there is not one
        var _patt = new GameObject();
        _patt.transform.SetParent(this.transform, false);
        _patt.name = "[patternInstance]";

        PatternInstanceManager _pattMGR = _patt.AddComponent<PatternInstanceManager>();

        MapGungeonNode _node = _patt.AddComponent<MapGungeonNode>();
        _node._mapNodePositionIndex = -1;
        _node._populateOnEntered = true;

        _pattMGR._positionRand = false;

        _pattMGR._enemyRando = new AtlyssEnemyDatabase[0]; // We dont wanna randomize anything here
        _pattMGR._encounterTable = new PatternInstanceManager.EncounterTable[1]{
            new PatternInstanceManager.EncounterTable()
        };
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only objects tagged "Player" that are the local main player count, so other players
        // passing through change nothing.
        if(other.gameObject.tag == "Player")
        {
            Player _player = other.gameObject.GetComponent<Player>();

            if(_player == Player._mainPlayer)
            {
                SteamAchievementManager.current?.AddStatValue(this._triggerTag);

                if(this._patternInstance != null)
                {
                    this._patternInstance._setDungeonDifficulty = this._setDifficulty;
                    this._patternInstance.On_PopulateEncounters();

                    // Deactivating stops further encounters; without a pattern instance the
                    // trigger stays active and raises the stat on every entry.
                    this.gameObject.SetActive(false);
                }
            }
        }
    }
}
