/*
 * Groups the NetTriggers and CreepSpawners that belong to one quest in a map instance. Awake hands
 * the map instance to each trigger and a reference back to this group to each spawner;
 * Enable_QuestGroup and Disable_QuestGroup then switch all their GameObjects on or off together.
 */
using UnityEngine;
using Mirror;

public enum QuestTriggerCondition { None, Proximity, Interact };
public class QuestPrefabGroup : NetworkBehaviour
{
    [Header("Quest Prefab Group"), SerializeField]
    public MapInstance _mapInstance;

    [SerializeField]
    public ScriptableQuest _scriptableQuest;

    public QuestTriggerCondition _questGroupType;

    public NetTrigger[] _netTriggers;

    public CreepSpawner[] _creepSpawners;

    public void Awake()
    {
        // Null entries are skipped in every loop, so gaps in the inspector arrays are allowed, but
        // the arrays themselves must not be null.
        if (_netTriggers.Length > 0)
        {
            foreach (var _trigger in _netTriggers)
            {
                if (_trigger != null)
                {
                    _trigger._mapInstance = _mapInstance;
                }
            }
        }

        if (_creepSpawners.Length > 0)
        {
            foreach (var _creepSpawner in _creepSpawners)
            {
                if (_creepSpawner != null)
                {
                    _creepSpawner._questPrefabGroup = this;

                }
            }
        }
    }

    public void Update()
    {
        Iterate_PeerlistInMapInstance();
    }

    public void Iterate_PeerlistInMapInstance()
    {
    }

    public void Disable_QuestGroup()
    {
        // Deactivating the triggers and spawners takes them out of play without destroying them,
        // so Enable_QuestGroup can bring the same objects back.
        if (_netTriggers.Length > 0)
        {
            foreach (var _trigger in _netTriggers)
            {
                if (_trigger != null)
                {
                    _trigger.gameObject.SetActive(false);
                }
            }
        }

        if (_creepSpawners.Length > 0)
        {
            foreach (var _spawner in _creepSpawners)
            {
                if (_spawner != null)
                {
                    _spawner.gameObject.SetActive(false);
                }
            }
        }
    }
    public void Enable_QuestGroup()
    {
        if (_netTriggers.Length > 0)
        {
            foreach (var _trigger in _netTriggers)
            {
                if (_trigger != null)
                {
                    _trigger.gameObject.SetActive(true);

                }
            }
        }

        if (_creepSpawners.Length > 0)
        {
            foreach (var _spawner in _creepSpawners)
            {
                if (_spawner != null)
                {
                    _spawner.gameObject.SetActive(true);
                }
            }
        }
    }
}
