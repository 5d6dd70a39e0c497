using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class CreepSpawner : NetworkBehaviour
{
    #region General

    public MapInstance _mapInstance;
    public CreepArena _creepArena;
    /// <summary>Quest this spawner's creeps count for; an arena takes the spawners named after it.</summary>
    public ScriptableQuest _creepQuest;
    public QuestPrefabGroup _questPrefabGroup;

    [Header("Creep Spawn General Params")]
    [SerializeField] public WorldTime _spawnerWorldTime;
    [SerializeField] public CreepSpawnOrder _spawnOrderType;
    [Space]
    public ScriptableCreep _creepToSpawn;
    [SerializeField] public StatModifierSlot[] _creepModifierSlots;
    public CreepSpawner[] _linkedSpawners;
    [Space]
    [Range(1, 12)] public int _creepCount = 1;
    [Range(0.001f, 1f)] public float _chanceToRespawn;
    public float _originChanceToRespawn;
    [Tooltip("Shuts off respawning for this creep spawner, until otherwise re-activated by a net trigger object.")]
    public bool _preventRespawning;
    [Tooltip("Prevents the spawner from increasing the respawn chance in response to the overall kill count accumulation by players killing creeps.")]
    public bool _preventChanceGrowth;

    [Header("Creep Spawner Behavior")]
    public float _spawnInitializeTime;
    public float _destroyInitializeTime;
    [Space]
    [Tooltip("Resets all aggroed creeps if the spawner radius player count is <= 0. This will teleport them back and reset all their stat values.")]
    public bool _resetAggroedCreepsIfEmptyRadius;
    [Tooltip("Force deletion of aggroed creeps while the spawner deletes the spawned creep pool rather than waiting for them to die.")]
    public bool _forceDeleteAggroedCreeps;
    [Tooltip("Turns off any wandering behavior on creeps, regardless if they are set to wander by their scriptable object data.")]
    public bool _suppressWandererBehavior;
    [Tooltip("Any spawning creep will aggro any player within the spawners radius. Does not affect creeps that have already been spawned. (Always enabled if a creep arena is tied to it.)")]
    public bool _aggroOnSpawn;
    [Tooltip("Any currently spawned creep will aggro any player within the spawners radius. (Always enabled if a creep arena is tied to it.)")]
    public bool _aggroWithinRadius;
    [Tooltip("Any creep who leaves the spawner radius will be re-positioned in the center of the spawner. (Always enabled if a creep arena is tied to it.)")]
    public bool _repositionIfCreepLeavesRadius;

    [Header("Network Trigger")]
    public NetTrigger _deathCounterTrigger;

    [Header("Patrol Nodes")]
    [SerializeField] public Transform[] _pathFindNodes;
    [SerializeField] public float _timeBetweenNodes;
    public bool _ignoreNodesAtStart;

    [Header("Runtime")]
    public int _currentKillCount;
    public bool _disableSpawner;
    [Space]
    public List<Creep> _spawnedCreeps;
    public List<Player> _playersWithinSpawnerRadius;
    public List<Creep> _creepsWithinSpawnerRadius;
    public bool _isSpawningCreeps;
    public bool _isDestroyingCreeps;
    public Coroutine _spawnCreepsRoutine;
    [Space]
    /// <summary>Creeps of this spawner that have aggroed recently; each drops out 10 s after.</summary>
    public List<GameObject> _aggroEntries = new List<GameObject>();
    /// <summary>Dead creeps waiting for their respawn.</summary>
    public List<Creep> _deadCreeps = new List<Creep>();
    /// <summary>Shared point creeps push off from when crowding each other.</summary>
    public GameObject _dropPointObject;
    #endregion

    #region Spawn Generator
    
    ///
    /// Spawn Point Generation
    /// 

    [Header("Spawn Point Generation (Editor Only)")]
    [SerializeField] public int _spawnPositionsToGenerate;
    [SerializeField] [Range(1f, 300f)] public float _spawnGeneratorRadius;
    [SerializeField] public Transform[] _spawnPositions;
    [Tooltip("Allocates all spawn positions for the creep spawner. Detects the positions with the correct component attached to them.")]
    [SerializeField] public bool _allocateOnStart;

    public int _currentSpawnIndex;
    public int CurrentSpawnIndex
    {
        get
        {
            return _currentSpawnIndex;
        }
        set
        {
            _currentSpawnIndex = value;
        }
    }

    public override void OnValidate()
    {
        
    }

    /// <summary>A random player of the spawner's map instance (null when it has none).</summary>
    public Player Select_RandomPlayer()
    {
        if (_mapInstance == null || _mapInstance._peersInInstance.Count == 0) return null;
        NetworkIdentity _peer = _mapInstance._peersInInstance[Random.Range(0, _mapInstance._peersInInstance.Count)];
        return _peer != null ? _peer.GetComponent<Player>() : null;
    }

    [ContextMenu("Generate Spawn Locations")]
    public void Generate_SpawnLocations()
    {
    }

    public IEnumerator Init_SpawnLocations()
    {
        yield return 0;
    }

    [ContextMenu("Allocate Spawn Locations")]
    public void Allocate_SpawnLocations()
    {
        // Allocates all the spawn locations for the current creep spawner.
        // It loops through the children of the current 'CreepSpawner' object and detects the objects that contain the 'CreepSpawn_Location' component on them. Those objects are then added to the 'spawnPositions' array.
#pragma warning disable UnassignedReferenceException
        _spawnPositions = new Transform[(_spawnPositionsToGenerate > 0) ? _spawnPositionsToGenerate : _spawnPositions.Length];

        for (int i = 0; i < _spawnPositions.Length; i++)
        {
            var child = transform.GetChild(i);

            _spawnPositions[i] = child.gameObject.GetComponent<CreepSpawn_Location>() ? child : null;
        }
#pragma warning restore
    }

    [ContextMenu("Randomize Spawn Rotations")]
    public void Randomize_SpawnRotations()
    {
    }

    
    [ContextMenu("Reset Spawn Rotations")]
    public void Reset_SpawnRotations()
    {
    }

#endregion

    public void Awake()
    {
        _originChanceToRespawn = _chanceToRespawn;

        if (_dropPointObject == null)
        {
            _dropPointObject = new GameObject("_dropPoint");
            _dropPointObject.transform.SetParent(transform, false);
        }

#if UNITY_SERVER
        if (_allocateOnStart)
        {
            Allocate_SpawnLocations();
        }

        if (_ignoreNodesAtStart)
        {
            _pathFindNodes = new Transform[0];
        }
#endif
    }

    public void Start()
    {
  
    }

    [ServerCallback]
    public void Start_EnemySpawns()
    {
        if (_mapInstance._peersInInstance.Count == 0)
        {
            return;
        }

        if (HelperFunctions.CheckIfPositionIsOutOfRange(transform.position, 20.0f))
        {
            NetworkServer.Destroy(gameObject);

            return;
        }

        // A spawner whose spawning is switched off (an arena's, until its session starts) waits.
        if (_disableSpawner)
        {
            return;
        }

        // The first spawn fills the pool once; the respawn-chance roll is for creeps coming back (Update).
        if (_spawnerWorldTime != null)
        {
            Server_DayNightSpawnBehavior();
        }
        else
        {
            Init_CreepArenaSpawnPool();
        }
    }

    /// <summary>
    /// Server: each dead creep waits out its respawn time, then it is cleared and, on the
    /// respawn-chance roll, a new creep takes its place (a failed roll waits the time again).
    /// </summary>
    public void Update()
    {
        if (!isServer || _disableSpawner)
        {
            return;
        }

        foreach (Creep _deadCreep in _deadCreeps.ToArray())
        {
            if ((_deadCreep._respawnBuffer -= Time.deltaTime) > 0f)
            {
                continue;
            }

            if (Random.Range(0f, 1f) > _chanceToRespawn)
            {
                _deadCreep._respawnBuffer = _deadCreep._scriptCreep._respawnBuffer;
                continue;
            }

            _deadCreeps.Remove(_deadCreep);
            Destroy_SingleCreep(_deadCreep.gameObject);
            Server_NewCreepObject();
        }
    }

    [ServerCallback]
    public void Server_DayNightSpawnBehavior()
    {
        foreach (var _creepSetToSpawn in new List<Creep>(_spawnedCreeps))
        {
            Destroy_SingleCreep(_creepSetToSpawn.gameObject);
        }

        Init_CreepArenaSpawnPool();
    }

    [ServerCallback]
    public void Server_SpawnChanceRate()
    {
        if (Random.Range(0f, 1f) <= _chanceToRespawn)
        {
            Init_CreepArenaSpawnPool();
        }
    }

    [ServerCallback]
    public void Enable_Spawner()
    {
        _disableSpawner = false;
    }

    [ServerCallback]
    public void Disable_Spawner()
    {
        _disableSpawner = true;

        Init_DestroyAllSpawnedCreeps();
    }

    [ServerCallback]
    public void Init_CreepArenaSpawnPool()
    {
        if (_spawnCreepsRoutine != null) StopCoroutine(_spawnCreepsRoutine);

        if ((_creepArena && _creepArena._arenaCompleted))
        {
            _isSpawningCreeps = false;

            return;
        }

        _spawnCreepsRoutine = StartCoroutine(Init_SpawnedCreeps(_spawnInitializeTime));
    }

    [ServerCallback]
    public IEnumerator Init_SpawnedCreeps(float _timeBeforeSpawnInit)
    {
        _isSpawningCreeps = true;

        yield return new WaitForSeconds(_timeBeforeSpawnInit);

        // Spawn the set number of creeps.
        for (int i = 0; i < _creepCount; i++)
        {
            Server_NewCreepObject();
        }

        _isSpawningCreeps = false;
    }

    [ServerCallback]
    public void Server_NewCreepObject()
    {
        GameObject _newCreepObj = ServerObjectManager.Spawn(_creepToSpawn._creepObject, Vector3.zero);
        _newCreepObj.GetComponent<Creep>()._attachedMapInstance = _mapInstance;

        // Parent the new object.
        HelperFunctions.Server_AlterPos_SetParent(_newCreepObj, transform.gameObject, false);

        // Retrieve the position for the new object to spawn at.
        Set_CreepSpawnPosition(_newCreepObj.transform);

        // Call the creep spawn function for the new object.
        Init_CreepSpawn(_newCreepObj.GetComponent<Creep>());
    }

    [ServerCallback]
    public void Set_CreepSpawnPosition(Transform _baseCreepObj)
    {
        Vector3 _positionToSpawn = new Vector3();

        if (_spawnPositions.Length > 0)
        {
            switch (_spawnOrderType)
            {
                case CreepSpawnOrder.Queue:
                    var _baseIndex = (CurrentSpawnIndex > _spawnPositions.Length - 1) ? CurrentSpawnIndex = 0 : CurrentSpawnIndex;
                    _positionToSpawn = _spawnPositions[_baseIndex].position;

                    CurrentSpawnIndex = _baseIndex + 1;
                    break;

                case CreepSpawnOrder.Random:
                    var index = Random.Range(0, _spawnPositions.Length);
                    _positionToSpawn = _spawnPositions[index].position;

                    break;
            }
        }
        else
        {
            _positionToSpawn = transform.position;
        }

        _baseCreepObj.transform.position = _positionToSpawn;
    }

    [ServerCallback]
    public void Init_CreepSpawn(Creep _baseCreepObj)
    {
        StartCoroutine(CreepSpawn(_baseCreepObj));
    }

    [ServerCallback]
    public IEnumerator CreepSpawn(Creep _baseCreepObj)
    {
        // Pass the current map instance into the creep data.
        _baseCreepObj._attachedMapInstance = _mapInstance;
        _baseCreepObj.CreepUpdate_MapInstance(_mapInstance);

        // Alter the creep stats (ex. stat modifiers, stat changes), before spawning.
        _baseCreepObj.Creep_SetBonusStats(_creepModifierSlots);

        // Randomize it's rotation.
        _baseCreepObj.transform.rotation = Quaternion.Euler(0f, Random.Range(-180f, 180f), 0f);

        // Initialize the custom creep spawning behavior found in the 'CreepBehavior' instance.
        _baseCreepObj.Init_CreepBehavior();
        yield return new WaitForSeconds(_baseCreepObj._creepBehavior._resetBehaviorOnSpawnTime);

        // Activate it once the spawn freeze time has expired, its model shown.
        _baseCreepObj.gameObject.SetActive(true);
        _baseCreepObj.Toggle_ModelRend(true);

        // Add the creep object to the active list for spawner control.
        _spawnedCreeps.Add(_baseCreepObj);

        // Add callback function that resets the spawn chance rate when a creep is killed to the death event.
        _baseCreepObj.SetEvent_OnApply_Death(() => Callback_RespawnCreep(_baseCreepObj));

        // Add callback functionality to the creep once it dies.
        // When we have a reference to the local player's 'Player' component fetched by looking it up on the receiving client...
        _baseCreepObj.OnApply_Death += (OnKilledBase _killedBase) =>
        {
            _killedBase._otherComponentSet.DoIfNotNull<Player>(player =>
            {
                if (player.isLocalPlayer)
                {
                    ServerPlayerManager._instance.Trigger_Player_SetEventContext(EventListEnum.Announce_CreepUpdate, 
                        (_value) =>
                        {
                            _value.GetComponent<UI_Announce_CreepUpdate>()._creepUpdateText.text = $"{_creepToSpawn._creepName}";
                        }
                    );
                }
            });
        };

        #region Kinematic Modifiers
        // When we want to switch back to a rigidbody, revert the kinematic setting changed for the
        // destruction process to normal.
        // Since we already know the server holds the authority over a rigidbody, we can allow them to return back to normal.
        void Revert_Kinematic()
        {
            _baseCreepObj._creepRB.isKinematic = _baseCreepObj._scriptCreep._alwaysKinematic;
            _baseCreepObj._pathFindCtrl.enabled = true;
        }

        if (_baseCreepObj._creepRB && !_baseCreepObj._scriptCreep._alwaysKinematic)
        {
            _baseCreepObj._creepRB.isKinematic = true;
            _baseCreepObj._pathFindCtrl.enabled = false;

            _baseCreepObj.OnApply_Death += (OnKilledBase _kb) => Revert_Kinematic();
        }
        #endregion

        // Allow for a small delay before enabling creep behavior; the body and pathfinder come back then.
        yield return new WaitForSeconds(3f);
        Revert_Kinematic();

        // Apply bonus stats to the creep if scalable.
        if (_baseCreepObj._creepBehavior._reaction != CreepReaction.Neutral)
        {
            _baseCreepObj.Apply_LevelScalingValues(new OnLocalApplyBase());
        }

        _baseCreepObj.CreepBehavior_IsBehavingActive = true;
    }

    [ServerCallback]
    public void Destroy_SingleCreep(GameObject _creepObject)
    {
        bool _creepUniqueInSpawnedList = false;

        HelperFunctions.DetectListVariable_BySpecificValue(_spawnedCreeps, _creepObject.GetComponent<Creep>(), ListFunctionType.RemoveAll);

        foreach (var _spawnedCreep in _spawnedCreeps)
        {
            if (_spawnedCreep.gameObject == _creepObject)
            {
                _creepUniqueInSpawnedList = false;
                break;
            }
            else
            {
                _creepUniqueInSpawnedList = true;
                continue;
            }
        }

        if (_creepUniqueInSpawnedList)
        {
            HelperFunctions.DetectListVariable_BySpecificValue(_spawnedCreeps, _creepObject.GetComponent<Creep>(), ListFunctionType.RemoveAll);
        }

        ServerObjectManager.Destroy(_creepObject);
    }

    [ServerCallback]
    public void Init_DestroyAllSpawnedCreeps()
    {
        StopCoroutine(Destroy_AllSpawnedCreeps());

        if (_spawnOrderType == CreepSpawnOrder.Queue)
        {
            CurrentSpawnIndex = 0;
        }

        if (_isSpawningCreeps || _isDestroyingCreeps)
        {
            return;
        }

        StartCoroutine(Destroy_AllSpawnedCreeps());
    }

    [ServerCallback]
    public IEnumerator Destroy_AllSpawnedCreeps()
    {
        _isDestroyingCreeps = true;

        if (_spawnedCreeps.Count > 0)
        {
            var _creepListLength = _spawnedCreeps.Count;

            for (int i = 0; i < _creepListLength; i++)
            {
                for (int j = 0; j < _spawnedCreeps.Count; j++)
                {
                    if (_spawnedCreeps[j]._aggroedNetObj != null)
                    {
                        if (_forceDeleteAggroedCreeps)
                        {
                            _spawnedCreeps[j].Kill_Creep();
                        }
                        else
                        {
                            // Skip aggro'ed creeps.
                            continue;
                        }
                    }
                    else
                    {
                        _spawnedCreeps[j].Kill_Creep_SilentDeath(false);
                    }

                    var _spawningReference = _spawnedCreeps[j];
                    yield return new WaitForSeconds(_destroyInitializeTime);

                    if (!_spawningReference.hasAuthority)
                    {
                        _spawningReference.connectionToClient.identity.GetComponent<Player>().Command_DestroyGameObject(_spawningReference.gameObject);
                    }
                    else
                    {
                        Destroy_SingleCreep(_spawningReference.gameObject);
                    }
                }

                if (_spawnedCreeps.Count > 0)
                {
                    for (int k = 0; k < _spawnedCreeps.Count; k++)
                    {
                        var _spawningValidateReference = _spawnedCreeps[k];

                        if (!_spawningValidateReference.hasAuthority)
                        {
                            _spawningValidateReference.connectionToClient.identity.GetComponent<Player>().Command_DestroyGameObject(_spawningValidateReference.gameObject);
                        }
                        else
                        {
                            Destroy_SingleCreep(_spawningValidateReference.gameObject);
                        }
                    }
                }
            }

                _spawnedCreeps = new List<Creep>();
        }
        _isDestroyingCreeps = false;
        yield return 0;
    }

    public void OnTriggerStay(Collider other)
    {
        if (_mapInstance._peersInInstance.Count == 0)
        {
            Init_DestroyAllSpawnedCreeps();

            return;
        }

        Player Check_ForPlayer_Mirror = other.GetComponent<Player>();
        Player Check_ForPlayer = other.GetComponentInParent<Player>();

        if (other.tag == "Net_Player")
        {
            if (Check_ForPlayer_Mirror)
            {
                if (!HelperFunctions.DetectListVariable_ForDuplicates(_playersWithinSpawnerRadius, Check_ForPlayer_Mirror))
                {
                    _playersWithinSpawnerRadius.Add(Check_ForPlayer_Mirror);
                }
            }
            else if (Check_ForPlayer)
            {
                if (!HelperFunctions.DetectListVariable_ForDuplicates(_playersWithinSpawnerRadius, Check_ForPlayer))
                {
                    _playersWithinSpawnerRadius.Add(Check_ForPlayer);
                }
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.tag == "Net_Player")
        {
            if (other.GetComponent<Player>())
            {
                HelperFunctions.DetectListVariable_BySpecificValue(_playersWithinSpawnerRadius, other.GetComponent<Player>(), ListFunctionType.RemoveAll);
            }
            else if (other.GetComponentInParent<Player>())
            {
                HelperFunctions.DetectListVariable_BySpecificValue(_playersWithinSpawnerRadius, other.GetComponentInParent<Player>(), ListFunctionType.RemoveAll);
            }
        }
    }

    [ServerCallback]
    public void Iterate_SpawnerRadiusPlayerList()
    {
        if (_playersWithinSpawnerRadius.Count > 0)
        {
            List<Player> _iter_playersWithinSpawnerRadius = _playersWithinSpawnerRadius;

            foreach (Player _player in _iter_playersWithinSpawnerRadius)
            {
                if (Vector3.Distance(transform.position, _player.transform.position) <= 2.5f ||
                    !HelperFunctions.CheckIfPositionIsOutOfRange(_player.transform.position, 15f))
                {
                    _playersWithinSpawnerRadius.Remove(_player);

                    return;
                }
            }
        }
    }

    [ServerCallback]
    public void Callback_RespawnCreep(Creep _creepObject)
    {
        _currentKillCount += 1;

        if (!_preventChanceGrowth)
        {
            _chanceToRespawn += ((1f - _chanceToRespawn) * 0.001f);
        }

        if (ServerPlayerManager._instance._totalPlayersInGame >= 5)
        {
            if (_currentKillCount >= 15)
            {
                // Ten times the growth above: a share of what the chance lacks of 1.
                _chanceToRespawn += ((1f - _chanceToRespawn) * 0.01f);

                if (ServerPlayerManager._instance._totalPlayersInGame < 10)
                {
                    if (_chanceToRespawn < 0.8f)
                    {
                        _chanceToRespawn += Random.Range(0.2f, 0.4f);
                    }
                }
            }
        }

        _spawnedCreeps = HelperFunctions.DetectListVariable_BySpecificValue(_spawnedCreeps, _creepObject, ListFunctionType.RemoveAtIndex);

        // The kill counts toward the current wave of the arena this spawner serves.
        if (_creepArena)
        {
            _creepArena._killedCreepsInWave += 1;
        }

        _deathCounterTrigger.Set_NetTriggerVar(_creepObject.transform.position);
        _deathCounterTrigger.TriggerNetObject_Init();
    }

    #region Creep Spawn Effects
    ///
    /// Creep Spawn / Unspawn Effects
    ///

    [ClientRpc]
    public void Rpc_InitUnspawnEffect(Vector3 _setPosition, float _time, Creep _creepObj)
    {
        StartCoroutine(Init_UnspawnEffect_Timed(_setPosition, _time, _creepObj));
    }

    public IEnumerator Init_UnspawnEffect_Timed(Vector3 _setPosition, float _time, Creep _creepObj)
    {
        float _baseTime = _time;

        while (_time > 0f)
        {
            yield return new WaitForSeconds(_baseTime / 10);

            _time -= 10;

            if (isServer)
            {
                Rpc_InitUnspawnEffect(_setPosition, _baseTime / 10, _creepObj);
            }
            else
            {
                Init_UnspawnEffect(_setPosition);
            }
        }

        _creepObj.OnRemove_Posture = null;
    }

    [ClientCallback]
    public void Init_UnspawnEffect(Vector3 _setPosition)
    {
    }
    #endregion
}
