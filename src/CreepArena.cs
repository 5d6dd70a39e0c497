/*
 * Runs a wave-based creep arena on a Mirror server. A player staying inside the trigger activates
 * every child slot, starts a session and sends the pattern trait message. While the arena is
 * enabled, Update drives a per-client timer that raises the current slot's wall and a server check
 * that advances the wave once the kill count reaches the wave's target. Waves are 1-based and
 * index the slot arrays built in OnStartServer, so wave N uses slot N-1. Ending a session lowers
 * the walls, hands chests back, restores teleport points, notifies the pattern manager and can
 * disable the arena for good.
 */
using UnityEngine;
using Mirror;

public partial class CreepArena : NetworkBehaviour
{
    [HideInInspector]
    public CreepSpawner _creepSpawnerObject;
    [HideInInspector]
    public PatternInstanceManager _patternInstanceManager;

    [Header("Creep Arena Elements")]
    public ZoneDifficulty _setDifficulty;

    [SerializeField]
    public CreepArenaSlot[] _creepArenaSlots;

    [HideInInspector]
    public CreepArenaSlot _setArenaSlot;

    [Space]
    public bool _oneTimeArena;

    [SyncVar]
    public bool _arenaReady;
    [SyncVar(hook = "OnArenaEnabled")]
    public bool _arenaEnabled;

    public bool _arenaCompleted;

    [Header("Net Trigger Events")]
    [SerializeField]
    public TriggerMessage _triggerMessage;
    [SerializeField]
    public NetTrigger[] _triggersToActivate;

    [Header("Runtime")]
    [SyncVar]
    public int _currentWave;
    [SerializeField]
    public float _arenaResetTime;
    [HideInInspector]
    public int _killedCreepsInWave;
    public float _currentResetBuffer;
    public int _maxCreepsToKill;

    [Header("Chests")]
    [SerializeField]
    public ItemDropEntity_Chest[] _creepArenaChests;
    [SerializeField]
    public bool _randomize_activateChests;

    [Header("Colliders")]
    [SerializeField]
    public LerpPosition[] _wallDisplayLerpPositions;
    [SerializeField]
    public Teleporter[] _arenaJoinTeleports;
    public float _colliderBuffer;

    [Header("Visuals / Audio")]
    [SerializeField]
    public AudioSource _arenaInitAsrc;
    [SerializeField]
    public ParticleSystem _creepArenaActiveEffect;
    [SerializeField]
    public ParticleSystem _initCreepArenaEffect;

    public override void OnValidate()
    {
        base.OnValidate();
    }

    public void Awake()
    {
        // GetComponentInParent also searches this object itself. Either result can be null when no
        // such component exists, and the pattern manager is null-checked at every use below.
        _creepSpawnerObject = GetComponentInParent<CreepSpawner>();
        _patternInstanceManager = GetComponentInParent<PatternInstanceManager>();
    }

    public override void OnStartServer()
    {
        // Passing true includes inactive slots, which matters because slots are only activated
        // when a player enters. This replaces any inspector-assigned array.
        _creepArenaSlots = GetComponentsInChildren<CreepArenaSlot>(true);

        foreach (CreepArenaSlot _arenaSlot in _creepArenaSlots)
        {
            _arenaSlot._parentCreepArena = this;
        }

        // Both arrays run parallel to the slot array, so index i always belongs to slot i. Each
        // entry is the first matching child of its slot, inactive ones included.
        _wallDisplayLerpPositions = new LerpPosition[_creepArenaSlots.Length];
        _arenaJoinTeleports = new Teleporter[_creepArenaSlots.Length];

        for (int i = 0; i < _creepArenaSlots.Length; i++)
        {
            _wallDisplayLerpPositions[i] = _creepArenaSlots[i].GetComponentInChildren<LerpPosition>(true);
            _arenaJoinTeleports[i] = _creepArenaSlots[i].GetComponentInChildren<Teleporter>(true);
        }
    }

    /// <summary>
    /// Mirror calls this hook on clients when the server changes the synced _arenaEnabled value.
    /// </summary>
    public void OnArenaEnabled(bool _oldBool, bool _newBool)
    {
        _arenaEnabled = _newBool;
    }

    //Any spawning, dynamic changes, spawning creeps, anything dependent on triggers, that could or should be randomized, should start in here.
    public void Update()
    {
        // Nothing runs until a session starts; the wall handler runs on each client (the host's
        // too), the wave handler only on the server instance.
        if (!_arenaEnabled) return;

        Client_HandleCreepArenaParams();

        if (isServer)
        {
            Server_HandleCreepArenaParams();
        }
    }

    //Handle arena client-side functions
    [ClientCallback]
    public void Client_HandleCreepArenaParams()
    {
        // Accumulates seconds while enabled. Once it passes _arenaResetTime, the wall of the
        // current wave's slot gets Init_Rise and the timer restarts, so with a reset time of 3 the
        // rise is repeated about every 3 seconds.
        if (_currentResetBuffer < _arenaResetTime)
        {
            _currentResetBuffer += 1 * Time.deltaTime;
        }
        else
        {
            _wallDisplayLerpPositions[_currentWave - 1].Init_Rise();

            _currentResetBuffer = 0.0f;
        }
    }

    //Handle arena server-side functions
    [ServerCallback]
    public void Server_HandleCreepArenaParams()
    {
        if (!_arenaEnabled)
        {
            _arenaEnabled = true;

            Server_EndCreepArenaSession();
        }

        // Both counters are maintained elsewhere. With 3 slots, clearing wave 1 or 2 moves to the
        // next wave, and clearing wave 3 ends the session.
        if (_killedCreepsInWave >= _maxCreepsToKill)
        {
            // Clearing the last wave ends the session (walls, chests, teleports and the pattern end step).
            if (_currentWave == _creepArenaSlots.Length)
            {
                Server_EndCreepArenaSession();
            }
            else
            {
                // Both counters return to 0, so the next wave's target must be set again before
                // this check runs on the following frame.
                _maxCreepsToKill = 0;
                _killedCreepsInWave = 0;

                _currentWave++;
            }
        }
    }

    //EnableArena
    [ServerCallback]
    public void Server_InitArenaSession()
    {
        // _arenaCompleted is set by the end step and never cleared here, so a finished arena
        // cannot start again.
        if (_arenaCompleted) return;

        Debug.Log($"Creep Arena ({this}) has started.");

        // Detaching each teleport point keeps its world position independent of the slot hierarchy
        // for the session; the end step reattaches it to its default parent.
        for (int i = 0; i < _arenaJoinTeleports.Length; i++)
        {
            _arenaJoinTeleports[i]._teleportPoint.parent = null;
        }

        // These are SyncVars, so assigning them on the server sends them to clients and fires
        // OnArenaEnabled there.
        _arenaEnabled = true;
        _currentWave = 1;

        Init_SendTriggerMessage();

        _arenaInitAsrc.Play();

        _initCreepArenaEffect.gameObject.SetActive(true);
        _creepArenaActiveEffect.gameObject.SetActive(true);
    }

    //Complete Arena
    [ServerCallback]
    public void Server_EndCreepArenaSession()
    {
        Debug.Log($"Creep Arena ({this}) has ended.");

        // Setting this first makes both OnTriggerStay and Server_InitArenaSession refuse any new
        // session.
        _arenaCompleted = true;
        _arenaEnabled = false;
        _currentWave = 0;

        //Fade out creep arena particle effect.
        _initCreepArenaEffect.gameObject.SetActive(false);
        _creepArenaActiveEffect.gameObject.SetActive(false);

        //Activate Any Single-Use Chests
        if (_randomize_activateChests)
        {
            // Four chests (all of them, when there are fewer) are taken from the front of the
            // shuffled array.
            ItemDropEntity_Chest[] _chestsToActivate = new ItemDropEntity_Chest[4];
            System.Random _random = new System.Random();
            int _randomChestCount = 6;
            int _randomChestMax = 12;
            int m = 0;

            // With more than _randomChestMax chests, the array is cleared and the method returns
            // here. The wall, teleport, pattern and one-time steps below then do not run.
            if (_creepArenaChests.Length > _randomChestMax) { _creepArenaChests = null; return; }
            else if (_creepArenaChests.Length < _randomChestMax)
            {
                string _logStupidity = $"There are not enough Creep Arena chests to properly custom randomize. " +
                                         $"This Creep Arena ({name}) requires {_randomChestMax} chests.";

                Debug.Log(_logStupidity);
                Debug.Log("The game will then select from the chests in the scene for you. You are welcome.");

                // FindObjectsOfType returns only active chests, taken from the whole scene rather
                // than from this arena.
                ItemDropEntity_Chest[] _arraySort = FindObjectsOfType<ItemDropEntity_Chest>();
                _creepArenaChests = _arraySort;
            }

            // The shuffle runs once per chest. Each pass swaps the first min(6, count) positions
            // with random indices, so 12 chests get 12 passes of 6 swaps each.
            for (int i = 0; i < _creepArenaChests.Length; i++)
            {
                for (int j = 0; j < Mathf.Min(_randomChestCount, _creepArenaChests.Length); j++)
                {
                    int _randIndex = _random.Next(_creepArenaChests.Length);
                    ItemDropEntity_Chest index = _creepArenaChests[_randIndex];
                    _creepArenaChests[_randIndex] = _creepArenaChests[j];
                    _creepArenaChests[j] = index;
                }
            }

            // Client authority is removed from the first min(4, count) shuffled chests. m advances
            // together with l, so both read the same index.
            for (int l = 0; l < Mathf.Min(_chestsToActivate.Length, _creepArenaChests.Length); l++)
            {
                _chestsToActivate[l] = _creepArenaChests[m++];
                NetworkIdentity _chestIdentity = _chestsToActivate[l].GetComponent<NetworkIdentity>();
                _chestIdentity.RemoveClientAuthority();
            }
        }
        else
        {
            // Every chest is handed back, and its coroutine is started on this arena. Unity stops
            // coroutines when their owner is deactivated, which the one-time step below does.
            for (int i = 0; i < _creepArenaChests.Length; i++)
            {
                NetworkIdentity _nb = _creepArenaChests[i].GetComponent<NetworkIdentity>();
                _nb.RemoveClientAuthority();

                StartCoroutine(_creepArenaChests[i].Filter_GoldenChanceTypes());
            }
        }

        bool _successCondition = true;

        //End Arena and return collider heights to default positions.
        for (int i = 0; i < _wallDisplayLerpPositions.Length; i++)
        {
            _wallDisplayLerpPositions[i].Init_Lower();
        }

        //Set all arena teleports to initial transform heirarchy.
        for (int i = 0; i < _arenaJoinTeleports.Length; i++)
        {
            // Reattaching with a zero local position snaps each point back onto its default
            // parent.
            _arenaJoinTeleports[i]._teleportPoint.parent = _arenaJoinTeleports[i]._pointTransformDefParent;
            _arenaJoinTeleports[i]._teleportPoint.localPosition = Vector3.zero;
        }

        //Conclusive arena solution.
        if (_patternInstanceManager != null && _successCondition) _patternInstanceManager.Server_InitPatternInstanceEnd();

        //This keeps arena one-time set only.
        if (_oneTimeArena)
        {
            // Deactivating also stops this component's Update, so the arena does nothing more.
            if (_patternInstanceManager != null) _patternInstanceManager.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }

    //Init arena trigger message.
    public void OnTriggerStay(Collider other)
    {
        // This fires on every physics step while a collider overlaps. Because of the enabled and
        // completed checks, only the first qualifying step on the server starts a session.
        if (!other.CompareTag("Player") || !isServer || _arenaEnabled || _arenaCompleted) return;

        foreach (CreepArenaSlot _arenaSlot in _creepArenaSlots)
        {
            _arenaSlot.gameObject.SetActive(true);
        }

        Server_EnableArenaTransformSlots();

        Server_InitArenaSession();
    }

    //Send trigger message.
    [ServerCallback]
    public void Init_SendTriggerMessage()
    {
        // Server_InitArenaSession calls this once it has set _arenaEnabled, so the condition holds there.
        if (_patternInstanceManager != null && _arenaEnabled)
        {
            // The manager passes its own GameObject and false to its trait object.
            _patternInstanceManager._traitObject.Server_InitTraitEditor(_patternInstanceManager.gameObject, false);
        }
    }
}
