using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// Per-instance dungeon state. Picks one pattern, caches its arenas and spawners, and picks a boss
/// and loot tables by _mapInstance difficulty.
/// </summary>
public class PatternInstanceManager : NetworkBehaviour
{
	public MapInstance _mapInstance; // the base zone manager

	[Header("Pattern Parameters")]
	[SyncVar] public PartyObjectBehavior _instanceParty; // set the party leader of this client
	[SyncVar] public int _instancePatternID; // the pattern id for this instance
	[SyncVar] public ZoneDifficulty _setDungeonDifficulty;  // the set difficulty
	[SyncVar] public bool _allArenasBeaten; // all arenas are beaten, for boss key mechanic
	[SyncVar] public bool _isBossEngaged; // if the boss is engaged
	[SyncVar] public bool _isBossDefeated; // if the boss is defeated
	[Space] public InstancePattern _setInstancePattern; // the current pattern for this instance
	public InstancePattern[] _instancePatterns; // the pattern for this instance
	public ScriptableLootTable[] _difficultyChestLootTables; // the loot table based on difficulty
	public ScriptableLootTable[] _difficultyBreakableLootTables; // the loot table based on difficulty
	[Space]
	[SyncVar] public bool _generatingPattern; // if the pattern is still being generated
	public bool _isSettingPattern; // this check so we dont mess pattern iteration
	public bool _hostIterateObjects; // to iterate

	[Header("Instance Boss")]
	public GameObject _normalBossLightOverride;
	public GameObject _hardBossLightOverride;
	public BossRoomTeleporter _bossRoomTeleporter;
	[Space] public CreepSpawner _bossSpawner; // the current boss for this instance after cache
	public CreepSpawner _normalBossSpawner; // the current boss for this instance
	public CreepSpawner _hardBossSpawner; // the current boss for this instance
	[Space() ] public ItemDropEntity_Chest _bossLootChest; // the current loot chest boss for this instance
	public ScriptableLootTable _normalBossLootTable; // the loot table based on difficulty
	public ScriptableLootTable _hardBossLootTable; // the loot table based on difficulty

	[Space]
	public List<CreepArena> _setInstanceCreepArenas; // the current arena for this instance

	[Header("Interface")]
	[SerializeField] public GameObject _minimapDeathSpotIcon;

	[Header("Dungeon Parameters")]
	[SyncVar(hook = nameof(On_DungeonKeyChange))] public int _dungeonKeysAquired;

    [Header("Instance Progress")]
    [SyncVar] public int _instanceLevel; // arenas won in this instance
    public bool _canLevelUpInstance; // raised when an arena is won, held down while the boss room is shut
    [SerializeField] public InstanceTraitObject _traitObject; // the instance's trait editor

    [Header("Instance Quest")]
    public QuestTrigger _instanceFinishQuest; // quest trigger completed once the instance's missions are done
    public PatternInstanceManager _zone => this; // key of this instance in a player's pattern progression
    public int maxMissionCount => _setInstanceCreepArenas != null ? _setInstanceCreepArenas.Count : 0; // missions: the set pattern's arenas

    [Header("Terrain Render Range")]
    public bool _boostTerrainRenderRange; // draw terrain detail far while the party is in the instance
    [SerializeField] public InstanceTerrainParams _pManager = new InstanceTerrainParams();

    // Creeps to spawn when the encounters are populated; _enemyRando, when set, picks them from random databases instead.
    [System.Serializable] public class EncounterTable { public ScriptableCreep[] _creeps = new ScriptableCreep[0]; public int _creepCount = 1; public float _spawnRadius = 4f; }
    [Header("Encounters")] public EncounterTable[] _encounterTable = new EncounterTable[0];
    public AtlyssEnemyDatabase[] _enemyRando = new AtlyssEnemyDatabase[0];
    public bool _positionRand = true; // scatter the creeps around this object, else spawn them on it

    [ServerCallback]
    public void On_PopulateEncounters()
    {
        foreach (EncounterTable _table in _encounterTable)
        {
            for (int i = 0; i < _table._creepCount; i++)
            {
                ScriptableCreep[] _pool = _enemyRando.Length > 0 ? _enemyRando[Random.Range(0, _enemyRando.Length)]._creeps : _table._creeps;
                if (_pool == null || _pool.Length == 0) break;
                ScriptableCreep _creep = _pool[Random.Range(0, _pool.Length)];
                float _r = _positionRand ? _table._spawnRadius : 0f;
                GameObject _obj = ServerObjectManager.Spawn(_creep._creepObject, transform.position + new Vector3(Random.Range(-_r, _r), 0f, Random.Range(-_r, _r)));
                if (_obj != null && _obj.TryGetComponent(out Creep _c)) _c._attachedMapInstance = _mapInstance;
            }
        }
    }

    // 0 on normal difficulties, 1 on the hard ones (Advance, Expert).
    public int _patternDifficulty => _setDungeonDifficulty == ZoneDifficulty.Advance || _setDungeonDifficulty == ZoneDifficulty.Expert ? 1 : 0;

    // The players whose peers are in this map instance.
    public List<Player> _instanceList
    {
        get
        {
            List<Player> _players = new List<Player>();
            if (_mapInstance != null)
            {
                foreach (NetworkIdentity _peer in _mapInstance._peersInInstance)
                {
                    if (_peer != null && _peer.TryGetComponent(out Player _player) && !_players.Contains(_player))
                        _players.Add(_player);
                }
            }
            return _players;
        }
    }

    // The party's level is that of its lowest member in the instance (0 while empty).
    public int _partyLevel
    {
        get
        {
            int _level = 0;
            foreach (Player _player in _instanceList)
            {
                if (_level == 0 || _player._pStats._currentLevel < _level)
                    _level = _player._pStats._currentLevel;
            }
            return _level;
        }
    }

    [Header("Instance Music")]
    public AudioSource _muAmbienceSrc;
    public AudioSource _muActionSrc;
    public AudioSource _muBossSrc;
    public AudioClip _clearMusic;

    public void Awake()
    {
    }

    public override void OnValidate()
    {
        // automatically get the minimap death spot icon
        if (_minimapDeathSpotIcon == null)
        {
            foreach (Transform _iteratedTransform in this.GetComponentsInChildren<Transform>(true))
            {
                if (_iteratedTransform.name == "Death List")
                {
                    _minimapDeathSpotIcon = _iteratedTransform.gameObject;
                }
            }
        }
    }

    // Tester
    [ContextMenu("Allocate Pattern Data")]
    public void Allocate_PatternData()
    {
        // Find dungeon pattern dealer
        InstancePatternDealer dealer = null;
        // Needs a scene object named map_events. When several dealers exist, the last child found
        // wins.
        foreach (Transform _subObject in GameObject.Find("map_events").transform)
        {
            if (_subObject.GetComponent<InstancePatternDealer>())
            {
                dealer = _subObject.GetComponent<InstancePatternDealer>();
            }
        }

        // get generated pattern
        InstancePattern _genPatDealer = null;
        foreach (InstancePattern _indPattern in dealer._instancePatterns)
        {
            if (_setInstancePattern._patternID == _indPattern._patternID)
            {
                _genPatDealer = _indPattern;
                break;
            }
        }

        // clear present pool
        _instancePatterns = new InstancePattern[0] { };

        // add the generated
        _instancePatterns = new InstancePattern[1] { _genPatDealer };
    }

    public void On_DungeonKeyChange(int _old, int _new)
    {
    }

    /// <summary>
    /// An arena of the pattern was won: the instance gains a level and checks whether every arena
    /// of the pattern is now beaten (the boss key condition).
    /// </summary>
    [ServerCallback]
    public void Server_InitPatternInstanceEnd()
    {
        _instanceLevel++;
        _canLevelUpInstance = true;
        _allArenasBeaten = _setInstanceCreepArenas != null && _setInstanceCreepArenas.TrueForAll(_arena => _arena == null || _arena._arenaCompleted);
        if (_allArenasBeaten)
            _bossRoomTeleporter.Server_BossTeleporter(); // the pattern is cleared: the way to the boss opens
    }

    public override void OnStartServer()
	{
        // Check server pattern in instance parent
        if(_mapInstance != null)
		{
			// Difficulty is copied once when the server starts. Later changes on _mapInstance are
			// not read here.
			_setDungeonDifficulty = _mapInstance._dungeonDifficulty;
		}
	}

	public override void OnStartClient()
	{
	}

	public void Update()
	{
		// Runs every frame while set. Server_IterateHostObjects only starts work while no pattern
		// is set and none is generating or being set.
		if (_hostIterateObjects == true)
		{
			// Tell server to iterate its SET pattern
            Server_IterateHostObjects();

        }
    }

    [ServerCallback]
	public void Server_IterateHostObjects()
	{
        // quit if pattern is null and check for generate pattern;
		if(_setInstancePattern == null && _generatingPattern == false && _isSettingPattern == false && _mapInstance._instanceConstructed == true)
		{
			// Init Pattern setup
			StartCoroutine(Server_InitPatterns());
		}
    }

	[ServerCallback]
	public IEnumerator Server_InitPatterns()
	{
		// Run if all conditions are met
		// A party's instance waits for its party; a solo player's starts once the player is in it.
		if (_instancePatterns.Length > 0 && (_instanceParty != null || _instanceList.Count > 0) && _setInstancePattern == null)
		{
			// Set bool first to prevent double methods
			_generatingPattern = false;
			// Clears the generating flag so Init_SetPattern's own check lets it through.
			_isSettingPattern = true;

			// Wait until Party has initialized
			while (_instanceParty != null && _instanceParty._partyLeaderPlayer == null)
			{
				yield return null;
			}

            // Wait until Zone party manager has initialized
            while (_mapInstance._mapZoneNetID == null)
            {
                yield return null;
            }

            // Iterate the pattern
            Iterate_InstancePattern(_setInstancePattern);
        }
		
		yield return null;
    }

    [ServerCallback]
    public void Iterate_InstancePattern(InstancePattern _setPattern)
    {
        StartCoroutine(Init_SetPattern());
    }

	public IEnumerator Init_SetPattern()
	{
        // wait for a sec before running pattern generation
        yield return new WaitForSecondsRealtime(1);

        // Check pattern to see if it exists and is generating
        if (_generatingPattern == false)
        {
            // Set bool first to prevent double methods
            _generatingPattern = true;
            // Set before the pattern work so an overlapping call of this coroutine skips its body.
            _isSettingPattern = false;

            // Iterate Instance Pattern
            {
                // Choose a pattern based on diffuculty
                var _selectPatternArray = _instancePatterns[Random.Range(0, _instancePatterns.Length)];

                // Check array pool for same geneated pattern
                foreach (InstancePattern _isPattern in _instancePatterns)
                {
                    // Random.Range with ints excludes the top, so 3 patterns give an index of 0 to
                    // 2. Matching by ID takes the first pattern in the pool with that ID.
                    if (_isPattern._patternID == _selectPatternArray._patternID)
                    {
                        // Set the pattern ID
                        _instancePatternID = _isPattern._patternID;

                        // Set the Instance based on the pool item
                        _setInstancePattern = _isPattern;

                        // Setup All Arenas
                        _setInstanceCreepArenas = _setInstancePattern._creepArenas;

                        // Init Creep Spawner Cache
                        foreach (CreepArena _indArena in _setInstancePattern._creepArenas) // iterate
                        {
                            // Find and cache all spawners
                            foreach (CreepSpawner _spawner in GameObject.FindObjectsOfType<CreepSpawner>(true))
                            {
                                // Spawners join an arena when their quest ID equals the arena's
                                // name. The scene-wide search includes inactive objects.
                                if (_spawner._creepQuest._questName == _indArena.name)
                                {
                                    // add the finished spawner
                                    _indArena._setSpawners.Add(_spawner);
                                }
                            }

                            // Ensure all spawner is off
                            _indArena.Disable_Arena();
                        }

                        // Init Boss Spawner
                        if (_setInstancePattern._bossSpawner != null && _mapInstance._dungeonDifficulty == ZoneDifficulty.Basic) // Default
                        {
                            // use the default boss
                            _bossSpawner = _setInstancePattern._bossSpawner;
                        }
                        else if (_setInstancePattern._hardBossSpawner != null && _mapInstance._dungeonDifficulty == ZoneDifficulty.Advance)
                        {
                            // use the hard mode boss
                            _bossSpawner = _setInstancePattern._hardBossSpawner; // overriten

                            // Enable Normal Boss Light
                            _normalBossLightOverride.SetActive(true);
                        }
                        else if (_setInstancePattern._hardBossSpawner != null && _mapInstance._dungeonDifficulty == ZoneDifficulty.Expert)
                        {
                            // use the UNREAL mode boss
                            _bossSpawner = _setInstancePattern._hardBossSpawner;

                            // Enable Hard Boss Light
                            _hardBossLightOverride.SetActive(true);
                        }
                        else
                        {
                            // no boss, use default
                           _bossSpawner = _setInstancePattern._bossSpawner; // overriten
                        }

                        // Init Boss Loot
                        if (_setInstancePattern._bossLootChest != null)
                        {
                            // Left at its previous value when the pattern has no boss chest.
                            _bossLootChest = _setInstancePattern._bossLootChest;
                        }


                        // Init Boss Loot Table
                        if (_setInstancePattern._normalBossLootTable != null && _mapInstance._dungeonDifficulty == ZoneDifficulty.Basic) // Default
                        {
                            // use the default boss
                            _normalBossLootTable = _setInstancePattern._normalBossLootTable;
                        }
                        else  if (_setInstancePattern._hardBossLootTable != null)
                        {
                            // use the hard mode boss
                            _normalBossLootTable = _setInstancePattern._hardBossLootTable; // overriten
                        }

                        // Init Loot Table based on difficulty
                        {
                            // Cache List
                            List<ScriptableLootTable> _lootTables = new List<ScriptableLootTable>();

                            // Cache chest pool
                            foreach (Transform _obj in _setInstancePattern._clippedObjects)
                            {
                                // found all container lootables (chest, barrels, skyrends)
                                if (_obj.GetComponentInChildren<ItemDropEntity_Chest>(true) != null)
                                {
                                    // Indexed by the difficulty's enum value, so both loot table
                                    // arrays need an entry for every difficulty.
                                    _lootTables.Add(_obj.GetComponentInChildren<ItemDropEntity_Chest>(true)._lootTableOverride = _difficultyChestLootTables[(int)_mapInstance._dungeonDifficulty]);
                                }

                                // Assign Breakable Loot
                                if (_obj.GetComponentInChildren<BreakableObject>(true) != null)
                                {
                                    _lootTables.Add(_obj.GetComponentInChildren<BreakableObject>(true)._scriptLootTable = _difficultyBreakableLootTables[(int)_mapInstance._dungeonDifficulty]);
                                }
                            }

                            // Assign loot pool
                            for (int i = 0; i < _lootTables.Count; i++)
                            {
                                _lootTables[i] = _difficultyBreakableLootTables[(int)_mapInstance._dungeonDifficulty];
                            }
                        }

                        // Stops after the first match, so duplicate IDs later in the pool are
                        // ignored.
                        break;
                    }
                }
            }

            // End
            _isSettingPattern = false;
			// Both flags clear at the end. Regeneration is then held back only by
			// _setInstancePattern being set.
			_generatingPattern = false;
		}
	}
}
