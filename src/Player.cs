using Mirror;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Player : NetworkBehaviour
{
    public static Player _mainPlayer;

    // COMPONENT REFERENCES

    [HideInInspector] public PlayerMove _pMove;
    [HideInInspector] public PlayerStats _pStats;
    [HideInInspector] public PlayerPvp _pPvp;
    [HideInInspector] public PlayerCombat _pCombat;
    [HideInInspector] public PlayerCasting _pCasting;
    [HideInInspector] public PlayerInventory _pInventory;
    [HideInInspector] public PlayerEquipment _pEquipment;
    [HideInInspector] public PlayerVisual _pVisual;
    [HideInInspector] public PlayerTargeting _pTargeting;
    [HideInInspector] public PlayerSound _pSound;
    [HideInInspector] public StatusEntity _statusEntity;
    [HideInInspector] public PlayerWater _pWater;
    [HideInInspector] public bool _initComponents;  // set once the component references above are gathered

    [HideInInspector] public ChatBehaviour _cB;
    public NetworkTransformUnreliable _netTransform;

    // Components that cannonball needs for the local player, but needs to have removed for other players connected to the server.
    [SerializeField] public GameObject[] _NonLocalPlayerDisableObjects;
    public GameObject _interactColliderObject;

    // DEBUG
    [Header("Debug")]
    [Scene] [SerializeField] public string _debugMapTeleport;
    [SerializeField] public ZoneDifficulty _debugDifficulty;

    // GENERALS 
    [Header("Player General Params")]
    // we need to store nickname in a syncvar because other player instances need to know it
    [SyncVar(hook = nameof(OnNicknameChange))] public string _nickname;
    // The nickname's generated setter: on the host its hook runs at once.
    public string Network_nickname { get => _nickname; set => GeneratedSyncVarSetter(value, ref _nickname, 1UL, OnNicknameChange); }
    [SyncVar] public int _latency;
    [SyncVar] public string _steamID;
    [SyncVar] public bool _isHostPlayer;

    // only way to set afk status is with theam afk skill
    [SyncVar(hook = nameof(OnPlayerAfkChange))] public bool _isAfk;

    public float _knockbackBuffer;
    public float _steamIDCheckBuffer;
    public float _afkBufferTimer;

    public float _highLatencyCheckBuffer;
    public float _noLatencyCheckBuffer;

    [Space]

    [SyncVar(hook = nameof(OnGameConditionChange))] public GameCondition _currentGameCondition;
    [SyncVar(hook = nameof(OnPlayerConditionChange))] public PlayerCondition _currentPlayerCondition;

    public PlayerAction _currentPlayerAction;

    // Every side names the player's status entity by its nickname, as the target display shows it.
    public void OnNicknameChange(string _old, string _new)
    {
        _statusEntity.masterEntityName = _new;
    }

    public void OnPlayerAfkChange(bool _oldBool, bool _newBool)
    {
    }

    // PLAYER IFRAMES AND HURT BUFFERING AND SPAWN CONTROLS
    [Header("Hurt / Iframe Buffering")]
    public float _currentHurtBuffer;

    public float _spawnBuffer;
    public float _currentIFrameBuffer;

    [SyncVar(hook = nameof(OnPlayerHurt))] public bool _isHurt;
    [SyncVar(hook = nameof(OnPlayerIFrame))] public bool _inIFrame;

    public bool _isHidden;
    public bool _isInSaveLoop;

    public void OnPlayerHurt(bool _oldBool, bool _newBool)
    {

        if(_newBool)
        {
            _pSound._hurtAsrc.pitch = Random.Range(0.8f, 1.2f);
            _pSound._hurtAsrc.Play();
        }
    }

    public void OnPlayerIFrame(bool _oldBool, bool _newBool)
    {
    }

    public void OnGameConditionChange(GameCondition _oldCondition, GameCondition _newCondition)
    {
    }

    public void OnPlayerConditionChange(PlayerCondition _oldCondition, PlayerCondition _newCondition)
    {
    }

    // LOCAL CONDITIONS FOR INPUT
    [Header("Local Conditions")]
    [Tooltip("This is set to true when the player is loading into a map or connecting to the server.")]
    public bool _bufferingStatus;
    [Tooltip("This is set to true when the player is looking in the Tab menu or on the general game menu.")]
    public bool _inUI;
    [Tooltip("This is set to true when the player is currently in the chat input field box.")]
    public bool _inChat;

    // PARTY PARAMS
    [Header("Player Party Params")]

    [SyncVar] public PartyInviteStatus _partyInviteStatus;

    [SyncVar(hook = nameof(OnPartyObjectChange))] public PartyObjectBehavior _partyObject;
    [SyncVar] public Player _invitedByPlayer;
    // outline colour this player is drawn with for party members, and the colour it is reset to.
    public Color _memberOutlineColor = Color.white, _resetOutlineColor = Color.white;
    // AI-driven class body that follows the party leader (none unless one is assigned).
    public GameObject _charClassForm;
    // set on the player shown in the loadout / character screen (its camera is offset).
    public bool isLoadOut;

    [SerializeField] public SpriteRenderer _partyIndicatorIcon;
    public Player _cachedInvitedPlayer;
    public float _partyDeclineBuffer;

    // MAP INSTANCING PARAMS
    [Header("Player Map Instancing")]

    [SyncVar] public ZoneType _playerZoneType;
    [SyncVar (hook = nameof(OnPlayerMapInstanceChange))] public MapInstance _playerMapInstance;
    [SyncVar] public ZoneDifficulty _zoneDifficulty;

    // Senses the interior the player stands in, added on first use where the prefab lacks it.
    public InteractionSensor _interactionSensor
    {
        get
        {
            InteractionSensor _sensor = GetComponent<InteractionSensor>();
            return _sensor != null ? _sensor : gameObject.AddComponent<InteractionSensor>();
        }
    }

    /// <summary>
    /// Tells this peer's client about the map it stands in once a peer has entered it: the map
    /// takes the hub flag and, on a client that is not the server, the world time the server sent.
    /// </summary>
    [TargetRpc]
    public void Local_LoadMap(bool _isHubMap, WorldTime _worldTime, PeerEnterType _enterType, GameObject _mapObject, NetworkIdentity _enteringPeer)
    {
        if (_mapObject == null || !_mapObject.TryGetComponent(out MapInstance _map))
            return;

        _map._isHubMap = _isHubMap;
        if (!_map.isServer)
            _map._instanceWorldTime = _worldTime;
    }

    // The Steam name part of the name tag, added on first use where the prefab lacks it.
    public PlayerSteamName _playerSteamName
    {
        get
        {
            PlayerSteamName _steamName = GetComponent<PlayerSteamName>();
            return _steamName != null ? _steamName : gameObject.AddComponent<PlayerSteamName>();
        }
    }
    [SyncVar] public string _mapName;
    // name of the active map and of the instance expected for it while the host transports itself.
    public string _localMapName, _potentialMapInstanceName;

    [SerializeField] public Transform _minimapIcon;

    public int _lastPatternIndex;

    // TELEPORT PARAMS
    [Space]
    public List<string> _waypointAttunements;
    public Portal _interactingPortal; // the portal the server is sending this player through
    public readonly List<NetTrigger> _peersOnFloorSwitch = new List<NetTrigger>(); // triggers of the floor switches this player holds down

    // RECALL PARAMS
    [Header("Recall Data")]
    [SyncVar] public string _recalledSpawnPointTag;

    [Scene]
    public string _recalledMapInstance;
    public string _recalledMapInstanceName;

    public string _cachedSpawnPointTag;

    public void OnPlayerMapInstanceChange(MapInstance _old, MapInstance _new)
    {
        // this gets fired for all clients whenever the map instance changes or is unloaded/nulled.
        // the issue is invoking this for only certain clients and only when needed, because it resets
        // some camera tracking which doesn't need to happen for all players in the instance.
        if (_old != null && _new != null)
        {
            if (isOwned)
            {
                if (_old.name != _new.name)
                {
                    Debug.Log("======== RESETTING CAMERA ================."); 

                    _cachedSpawnPointTag = GetComponent<__PlayerNetworkPeerSetup>()._commitedSpawnTag; // the spawn point the server sent this peer to
                    CameraFunction._current.Target_PrepareCameraReset();
                    Target_ResetCameraPositioning();
                }
            }
        }
    }

    // Movement state set from outside the controller (emotes such as /spin); every client plays it.
    [SyncVar] public PlayerMovement.MovementState _movementState;

    [Command]
    public void Cmd_SetPlayer_Movement(PlayerMovement.MovementState _state)
    {
        _movementState = _state;
        Rpc_SetPlayer_Movement(_state);
    }

    [ClientRpc]
    public void Rpc_SetPlayer_Movement(PlayerMovement.MovementState _state)
    {
        if (_state != PlayerMovement.MovementState.NONE && _pVisual != null && _pVisual._visualAnimator != null)
        {
            _pVisual._visualAnimator.SetTrigger(_state.ToString().ToLower());
        }
    }

    public void OnPartyObjectChange(PartyObjectBehavior _old, PartyObjectBehavior _new)
    {
    }

    public void Awake()
    {
        _pMove = GetComponent<PlayerMove>();
        _pStats = GetComponent<PlayerStats>();
        _pPvp = GetComponent<PlayerPvp>();
        _pCombat = GetComponent<PlayerCombat>();
        _pCasting = GetComponent<PlayerCasting>();
        _pInventory = GetComponent<PlayerInventory>();
        _pEquipment = GetComponent<PlayerEquipment>();
        _pVisual = GetComponent<PlayerVisual>();
        _pTargeting = GetComponent<PlayerTargeting>();
        _pSound = GetComponent<PlayerSound>();
        _statusEntity = GetComponent<StatusEntity>();
        _pWater = GetComponentInChildren<PlayerWater>();

        _cB = GetComponentInChildren<ChatBehaviour>(true);
        _initComponents = true;
    }

    public void Start()
    {
        if (isOwned)
        {
            _mainPlayer = this;

            Init_SaveData();
        }
        else
        {
            // Destroy any components needed for this player only since this is not the local player on this client instance.
            foreach (GameObject _obj in _NonLocalPlayerDisableObjects)
            {
                Destroy(_obj);
            }

            _interactColliderObject.SetActive(false);

            // tell the main player about the connected player. Without this, OnUserConnected wont pick up
            // the players connected before the main player.
            InGameUI._current._connectedPlayers.Add(this);
            InGameUI._current.Update_PlayerListContents();
        }
    }

    public void Init_SaveData()
    {

    }

    [Command]
    public void Cmd_SetSteamID(string _id)
    {
        // passed whether or not the steam api is initialized; the server player is not identified for some reason
        // in steamworks so we need to support that and create a custom steam id for server players (to be accurately
        // represented).
        if(SteamManager.Initialized)
        {
            _steamID = _id;
        }
        else
        {
            _steamID = "Host_Player";
        }
    }

    public override void OnStartAuthority()
    {
        _mainPlayer = this;

        if(SteamManager.Initialized)
        {
            Network_nickname = SteamFriends.GetPersonaName();
            Cmd_SetSteamID(SteamUser.GetSteamID().ToString());
        }
        else
        {
            Network_nickname = "Server Player";
            Cmd_SetSteamID("0");
        }

        if(isLocalPlayer)
        {
            _netTransform.clientAuthority = false;
        }


    }

    public void Update()
    {
        if (isOwned)
        {
            Cmd_SetLatency((int)NetworkTime.rtt);
            Cache_Latency();
            Handle_PartyInviteStatus();
        }
    }

    [Command]
    public void Cmd_SetLatency(int _ping)
    {
        _latency = _ping;
    }

    [ClientCallback]
    public void Cache_Latency()
    {
    }

    [Command]
    public void Cmd_InitAfkCondition(bool _isTrue)
    {
        _isAfk = _isTrue;
    }

    // COMMON VISUAL HANDLER
    [ClientCallback]
    public void FlashPlayerLowHealth()
    {
        Debug.Log("Flashing the player's low health.");
    }

    // MAP TRANPORT EVENT
    public void Player_OnDeath()
    {
    }

    // SERVER / CLIENT HANDLE
    [ClientCallback]
    public void Handle_ClientConditions()
    {
    }

    // CONSTANT SERVER HANDLE
    [ServerCallback]
    public void Handle_ServerConditions()
    {
        
    }

    [ServerCallback]
    public void Debug_MapTransition()
    {
        Server_SceneTransport(_debugMapTeleport, "InitialSpawn", _debugDifficulty);
    }

    // GENERAL HANDLER FUNCTIONS
    [ServerCallback]
    public void Set_IFrame(float _time)
    {
        // can have a different time set here for respawn than what's in skillEffects because this goes through another function.
        _currentIFrameBuffer = _time; 
    }

    // RESET CAMERA RULE
    [TargetRpc]
    public void Target_ResetCameraPositioning()
    {
        // reset the camera positioning either through the stat command camera or MPG camera
        if(_playerMapInstance != null)
        {
            GameObject _spawn = _playerMapInstance._instanceSpawnPoints[0].gameObject;
            if(!string.IsNullOrEmpty(_cachedSpawnPointTag))
            {
                foreach (SpawnPoint _s in _playerMapInstance._instanceSpawnPoints)
                {
                    if (_s._spawnPointTag == _cachedSpawnPointTag)
                    {
                        _spawn = _s.gameObject;
                    }
                }
            }

            // teleport the player to the spawn or recalled location first on the client
            transform.position = _spawn.transform.position;

            Init_CameraResetParams();
            _spawnBuffer = 0.5f;
        }
    }

    public void Init_CameraResetParams()
    {
        Debug.Log("camera reset params");
        CameraFunction._current._currentProfile = CameraFunction._current._debugProfile;
        _pTargeting.ForcedOverride_Tab();
    }

    // DEBUG FUNCTIONS
    [Command]
    public void Cmd_Respawn()
    {
        // clear any client buffs, synclists, cache the respawn point, set the position of the player on the client.
        _pSound.Play_WorldAuxSound(_pSound._menuPopSfx);

        // Cache respawn point for resetting camera on the player client
        _cachedSpawnPointTag = _recalledSpawnPointTag;
        CameraFunction._current.Target_PrepareCameraReset();
        
        _pVisual.Rpc_SetModelVisibility(false, connectionToClient);
        // Reset camera for this player on the client who owns this player instance
        Target_ResetCameraPositioning();

        GameObject _spawn = _playerMapInstance._instanceSpawnPoints[0].gameObject;

        // Basically grabbing the respawn location if it exists (we always store the whole object, so grab the object's tag from within the object storage in-case this is already cached)
        if(!string.IsNullOrEmpty(_cachedSpawnPointTag))
        {
            foreach(SpawnPoint _s in _playerMapInstance._instanceSpawnPoints)
            {
                if(_s._spawnPointTag == _cachedSpawnPointTag)
                {
                    _spawn = _s.gameObject;
                }
            }
        }

        transform.position = _spawn.transform.position;
        _pStats.Reset_AllVitals(_pStats._defaultVitsPercentageAmount);
        _pCombat.Revive_Player();
        _pCombat.Start_ServerCooldown(_pStats._reviveType, _pCombat._reviveCooldown);

        // End the hurt(knockback) event before invoking the respawn
        _pMove.RestoreSync(connectionToClient);

        // Tell clients to unfade out of existance
        _pVisual.RpcFadeToShow();


        Set_IFrame(3f);
    }

    [Command]
    public void Cmd_ReturnToRecalledInstance()
    {
        if (string.IsNullOrEmpty(_recalledMapInstance)) return;   // no recall point set (or the last recall used it up)
        _cachedSpawnPointTag = _recalledSpawnPointTag;

        Server_SceneTransport(_recalledMapInstance, _cachedSpawnPointTag, _debugDifficulty);
        _recalledMapInstance = null;
        _cachedSpawnPointTag = null;
    }

    [Command]
    public void Cmd_SceneTransport(string _subScene, string _spawnTag, ZoneDifficulty _difficultyValue)
    {
        Server_SceneTransport(_subScene, _spawnTag, _difficultyValue);
    }

    [ServerCallback]
    public void Server_SceneTransport(string _subScene, string _spawnTag, ZoneDifficulty _difficultyValue)
    {
        // transports the player to a new scene with optional data handling: the map instancing
        // loads the scene where needed and places the player at its spawn point of that tag.
        if(_isInSaveLoop)
        {
            _mapName = _subScene;
            _zoneDifficulty = _difficultyValue;

            // Local host version of the scene testing, load the actual scene from the dedicated server that was connected
            SceneManager.LoadSceneAsync(_subScene, LoadSceneMode.Single);

            Debug.Log("this was the debug map name from GetActiveScene().name: " + _localMapName);
            _localMapName = SceneManager.GetActiveScene().name;
            _potentialMapInstanceName = SceneManager.GetActiveScene().name + "Zone";

            MapInstancingManager._current.Init_LoadSubScene(_subScene + "-" + _difficultyValue);

            MapInstance _inst = MapInstancingManager._current._loadedInstances[0];
            transform.position = _inst._instanceSpawnPoints[0].gameObject.transform.position;
        }
        else
        {
            MapInstancingManager._current.Init_SendPeer_ToScene(connectionToClient, gameObject.scene.name, _subScene, _spawnTag, _difficultyValue);

            if (!string.IsNullOrEmpty(_spawnTag))
            {
                // for recall updating logic
                _recalledMapInstance = _subScene;
                _recalledMapInstanceName = _subScene;
                _recalledSpawnPointTag = _spawnTag;
            }
        }
            

        _pMove.RestoreSync(transform.position);

        foreach(GameObject _go in _playerMapInstance._instanceSpawnPoints[0]._transport)
        {
            _go.SetActive(true);
            _go.GetComponent<PortalBehavior>().Rpc_InitTransportZones();
        }

        Debug.Log("WE ARE IN SERVER SCENE TRANSPORT!!");

        _pVisual.Rpc_SetModelVisibility(false, connectionToClient); // set the player not seen while they're transporting

        _pMove.RestoreSync(connectionToClient); // restore sync to the position we are teleporting to
        Set_IFrame(3f); // set iframe so that transporting doesnt just invoke instances of them over and over till death
    }

    // Party Command Events

    [Command]
    public void Cmd_InviteToParty(Player _targetPlayer)
    {
        if (_partyObject == null)
        {
            PartyObjectBehavior _po = Instantiate(NetworkManager.singleton.spawnPrefabs.Find(prefab => prefab.name == "NPO_PartyObject")).GetComponent<PartyObjectBehavior>();
            _po._syncPartyPeers.Add(this);
            _po._partyLeaderPlayer = this; // the inviter forms the party and leads it

            NetworkServer.Spawn(_po.gameObject);

            this._partyObject = _po;
            _invitedByPlayer = this;


        }

        _targetPlayer._invitedByPlayer = this;

        if (_targetPlayer._partyObject == null)
        {
            // On the server already: the invitee's own command is refused from here (not its client), so its pending branch runs here.
            _targetPlayer._partyInviteStatus = PartyInviteStatus.PendingInvite;
            _targetPlayer.Pend_PartyInvite();
            _targetPlayer.Handle_PartyIndicatorDisplay();
        }
        else Debug.Log("This player already has a party, we should handle this.");

    }

    [Command]
    public void Cmd_LeaveParty()
    {
        _partyObject.Cmd_RemovePlayerFromParty(this);
    }

    [Command]
    public void Cmd_SetPartyInviteCondition(PartyInviteStatus _status)
    {
        _partyInviteStatus = _status;

        if(_status == PartyInviteStatus.PendingInvite)
        {
            Pend_PartyInvite();
        }
        else if(_status == PartyInviteStatus.AcceptedInvite)
        {
            // accept invite logic on the server side: the player joins the inviter's party
            _invitedByPlayer._partyObject.Cmd_AddPlayerToParty(this);

            _invitedByPlayer._cachedInvitedPlayer = null;
            _invitedByPlayer = null;
        }
        else if(_status == PartyInviteStatus.DeclinedInvite)
        {
            // decline invite logic on the server side
            _invitedByPlayer._cachedInvitedPlayer = null;
            _invitedByPlayer = null;

        }

        Handle_PartyIndicatorDisplay();
    }

    [ClientCallback]
    public void Handle_PartyIndicatorDisplay()
    {
        // disable party indicator while any form of party busyness is going on
        if (_partyInviteStatus == PartyInviteStatus.PendingInvite ||
            _partyInviteStatus == PartyInviteStatus.NeutralInvite
            )
        {
            _partyIndicatorIcon.sprite = Resources.Load("Icons/Indicators/InviteStatus/I_" + _partyInviteStatus + "Invite", typeof(Sprite)) as Sprite;
            _partyIndicatorIcon.gameObject.SetActive(true);
        }
        else
        {
            _partyIndicatorIcon.gameObject.SetActive(false);
        }
    }

    [ClientCallback]
    public void Handle_PartyInviteStatus()
    {
        // This function is used when an invitee is currently waiting for an answer and times out, to declare their invite as "Declined", or accepted after
        // they have recieved an answer from the initial inviter (If the inviter interrupted another invite's flow to initiate a new invite)
        if(_partyInviteStatus == PartyInviteStatus.PendingInvite)
        {
            _partyDeclineBuffer -= Time.deltaTime;

            if (_partyDeclineBuffer <= 0 && isOwned)
            {
                Cmd_SetPartyInviteCondition(PartyInviteStatus.DeclinedInvite);
                _partyInviteStatus = PartyInviteStatus.DeclinedInvite;   // this copy too, until the server's value arrives: the decline is sent once

                if(_partyInviteStatus == PartyInviteStatus.DeclinedInvite)
                {
                    PartyUIManager._current._partyInviteElement.EnableElement(false);
                }
            }
        }
        else
        {
            _partyDeclineBuffer = 60f;
        }
    }

    [ServerCallback]
    public void Pend_PartyInvite()
    {
        _cachedInvitedPlayer = _invitedByPlayer;
        Target_RevealPendingPartyInvite();
    }

    // The invite window opens on the invited player's own machine only: the client that owns this player.
    [TargetRpc]
    public void Target_RevealPendingPartyInvite()
    {
        if (isOwned) PartyUIManager._current.Init_PartyInviteWindow();
    }

    /// <summary>Cast speed of the hearth (recall) skill: twice as fast while the player stands in a safe zone.</summary>
    public float Calculate_HearthCastTimeReduction() => _pStats._skillCastSpeed * (_playerZoneType == ZoneType.Safe ? 2f : 1f);

    /// <summary>Deals plain damage of the given kind to this player (e.g. the pvp flag's self damage).</summary>
    [Command]
    public void Cmd_DealDamageSimple(int _attackerId, int _level, float _damage, DamageType _damageType)
    {
        _statusEntity.Cmd_TakeDamage(Mathf.CeilToInt(_damage), 0, DamageWeight.Punchable, transform.position, Vector3.zero);
    }

    /// <summary>Tints the owner's pvp flag icon with the colour of the new flag state.</summary>
    [TargetRpc]
    public void Target_FlagIndicator(NetworkConnection _conn, Color _color)
    {
        if (_pPvp != null && _pPvp._pvpIcon != null)
            _pPvp._pvpIcon.color = _color;
    }

    /// <summary>Turns the player to face the direction of the attack it is making (flattened).</summary>
    [Command]
    public void Cmd_AttackDirection(Vector3 _direction)
    {
        _direction.y = 0;
        if (_direction.sqrMagnitude > 0.0001f) transform.rotation = Quaternion.LookRotation(_direction.normalized);
    }

    /// <summary>Asks the server to remove a networked object this player's client owns.</summary>
    [Command]
    public void Command_DestroyGameObject(GameObject _object)
    {
        if (_object != null) NetworkServer.Destroy(_object);
    }

    /// <summary>Seconds a player stays marked as threatened after a creep has tagged it.</summary>
    public float _threatResetTime = 10f;
    public bool _isThreatened;

    /// <summary>Marks the player as threatened by a creep, cleared after _threatResetTime.</summary>
    public System.Collections.IEnumerator PlayerThreatReset()
    {
        _isThreatened = true;
        yield return new WaitForSeconds(_threatResetTime);
        _isThreatened = false;
    }
}

public enum GameCondition { None, Loading, InGame, Paused, Disconnected }

public enum PlayerCondition { Active, Dead, Respawning, Teleporting, Afk }

public enum PlayerAction { Idle, Moving, Attacking, Casting, Interacting, Climbing }

public enum PartyInviteStatus { NeutralInvite, PendingInvite, AcceptedInvite, DeclinedInvite }

public enum ZoneType { Safe, Field, Dungeon, Arena }
