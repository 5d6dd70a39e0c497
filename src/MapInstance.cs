/*
 * Holds the state of one loaded map zone and drives its environment each frame. On the server,
 * Update runs Handle_InstanceRuntime. That step copies the world clock into _instanceTime, tunes
 * terrain detail from the pattern's party, and blends sun, fog and ambient lighting by time of
 * day, or pushes the override visuals instead. It also rechecks weather on an interval and sizes
 * particle systems. The peer list, rebuilt by Init_IteratePlayerList and extended by
 * Server_BroadcastPeerOnEnter, decides when an empty map may be offered for unloading and who
 * receives trigger messages and load calls. Handle_AudioSettings and Handle_VisualSettings are
 * client-side steps that apply the local settings menu to ambience, weather audio, shadows and
 * particles.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Mirror;

public class MapInstance : NetworkBehaviour {
    [HideInInspector] public Scene _loadedScene;
    /// <summary>
    /// Set by Enable_UnloadAvailability while the peer list is empty and _unloadMapIfEmpty is on;
    /// Init_IteratePlayerList clears it when a peer enters.
    /// </summary>
    [HideInInspector] public bool _availableToUnload = false;
    public PatternInstanceManager _patternInstance;

    [Header("Scene Map Info")]
    public string _mapName;
    public ZoneType _zoneType;
    /// <summary>
    /// Filled from MapInstanceIdentity by Apply_InstanceData; a change runs OnWorldTimeChange,
    /// which recomputes the weather flag and may open the smoothing window.
    /// </summary>
    [SyncVar(hook = nameof(OnWorldTimeChange))]
    public WorldTime _instanceWorldTime;
    [SyncVar]
    public ClockSetting _instanceClockSetting;
    [SyncVar]
    public int _instanceTime;
    [SyncVar]
    public bool _isWeatherEnabled;
    public bool _unloadMapIfEmpty;
    public bool _isHubMap;

    /// <summary>
    /// Matched by tag in SendPeer_ToSpawnPoint, after Apply_InstanceData has copied each point's
    /// GameObject tag into _spawnPointTag.
    /// </summary>
    [Space] public List<SpawnPoint> _instanceSpawnPoints = new List<SpawnPoint>();
    /// <summary>
    /// Identities counted as inside this map; an empty list lets Update offer the map for
    /// unloading, and trigger messages and load calls go to each entry.
    /// </summary>
    public List<NetworkIdentity> _peersInInstance = new List<NetworkIdentity>();

    [Header("Environmental Objects")]
    public GameObject _environmentGroup;
    public TerrainCollider _terrainCollider;
    public float _setEnvironmentScale;
    public readonly List<GameObject> _environmentHostColliders = new List<GameObject>();
    public Renderer[] _environmentRenders;
    public Light[] _environmentLights;
    public Terrain _terrainData;

    [Header("Map Visuals")]
    [SerializeField] public Camera _skyboxCamera;
    [SerializeField] public CameraFogDensity _skyboxCamFogParams;
    [SerializeField] public Light _directionalLightObj;
    [Space]
    [SerializeField] public MapInstanceVisuals _mapVisuals;
    /// <summary>
    /// Created empty in Awake so override mode never reads null; Handle_InstanceRuntime pushes it
    /// to RenderSettings instead of _mapVisuals while _useOverrideVisuals is true.
    /// </summary>
    [HideInInspector] public MapInstanceVisuals _setOverrideVisuals;
    public bool _useOverrideVisuals;

    /// <summary>
    /// Base sun rotation; the time-of-day code adds a yaw of minutes × 0.18 degrees, e.g. 600
    /// minutes turns the sun 108 degrees.
    /// </summary>
    public Vector3 _originDirectionalLightRotation;
    /// <summary>
    /// Seconds since the weather flag was last recomputed; reset each time it reaches the
    /// identity's _weatherChangeInterval.
    /// </summary>
    public float _currentWeatherIntervalBuffer;

    [Space]
    [SerializeField] public ParticleSystem[] _dayTimeParticles;
    [SerializeField] public ParticleSystem[] _nightTimeParticles;

    [Header("Map Audio")]
    [SerializeField] public AudioSource _weatherASrc;
    [SerializeField] public AudioSource[] _dayAmbience;
    [SerializeField] public AudioSource[] _nightAmbience;
    public AudioSource[] _cachedAudioSources;
    public AudioReverbZone[] _cachedAudioReverbZones;

    [Header("Music")]
    [SerializeField] public AudioSource _nullMusic;
    [SerializeField] public AudioSource _daytimeMusic;
    [SerializeField] public AudioSource _nightMusic;
    public AudioSource _actionMusic;
    [SerializeField] public float _timeBeforeMusicStart;
    public float _musicBeginBuffer;
    public bool _musicStarted;
    public bool _playActionMusic;

    public float _dayNightCycleSmooth;
    /// <summary>
    /// True for five seconds after Start and after each smoothing world-time change, through
    /// Reset_DayNightSmoothing.
    /// </summary>
    public bool _resettingDayNightCycleSmoothing;

    [Header("Instance Data")]
    [SyncVar] public ZoneDifficulty _dungeonDifficulty;
    /// <summary>
    /// Only refreshed by Init_IteratePlayerList, so entries added later by
    /// Server_BroadcastPeerOnEnter are not counted until the next rebuild.
    /// </summary>
    public int _playersInInstance;

    // The scene this map instance sits in.
    public string _sceneName => gameObject.scene.name;
    // Constructed once the instancing manager has registered the loaded instance.
    public bool _instanceConstructed => MapInstancingManager._current != null && MapInstancingManager._current._loadedInstances.Contains(this);
    // The map zone's network identity, once it is spawned on the network.
    public NetworkIdentity _mapZoneNetID => netId != 0 ? netIdentity : null;
    // The arena event of this instance is over once every arena of its pattern is beaten.
    public bool ArenaEventProcessed => _patternInstance != null && _patternInstance._allArenasBeaten;

    /// <summary>
    /// Rebuilds the peer list from the players whose map instance is this one. A peer entering
    /// keeps the instance from being unloaded.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Init_IteratePlayerList(bool _isEntering) {
        // Clearing first makes this a full rebuild, so peers who left or moved to another instance
        // drop out.
        _peersInInstance.Clear();
        foreach (NetworkConnectionToClient _conn in NetworkServer.connections.Values) {
            // Kept only when the connection has a spawned Player whose current map instance is
            // this one.
            if (_conn != null && _conn.identity != null && _conn.identity.TryGetComponent(out Player _p) && _p._playerMapInstance == this) {
                _peersInInstance.Add(_conn.identity);
            }
        }
        _playersInInstance = _peersInInstance.Count;
        if (_isEntering) {
            _availableToUnload = false;
            // A peer entering wakes the map's creep spawners that have nothing out yet.
            foreach (CreepSpawner _spawner in FindObjectsOfType<CreepSpawner>())
                if (_spawner._mapInstance == this && _spawner._spawnedCreeps.Count == 0 && !_spawner._isSpawningCreeps) _spawner.Start_EnemySpawns();
        }
    }

    /// <summary>
    /// Mirror calls this hook when the synced world time changes. On the server, weather is on when
    /// there is more than one condition or the main type is not None; for example, one condition
    /// with type None leaves it off. A change marked for smoothing sets _dayNightCycleSmooth to 1
    /// and starts a new five-second smoothing window.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnWorldTimeChange (WorldTime _oldTime, WorldTime _newTime) 
    {
        if (isServer) {
            _isWeatherEnabled = _instanceWorldTime._weatherConditions.Length > 1 || _instanceWorldTime._weatherType != WeatherType.None;
        }

        if (_instanceWorldTime._dayNightCycleSmoothing) {
            _dayNightCycleSmooth = 1;
            StopCoroutine(Reset_DayNightSmoothing());
            StartCoroutine(Reset_DayNightSmoothing());
        }
    }

    /// <summary>
    /// Editor validation that seeds _mapVisuals when it is missing, capturing the scene's current
    /// ambient colours, intensity and fog density. The sun values come from a Light on the first
    /// child of the scene's first root object. The fog multiplier is three times a terrain's
    /// height, e.g. 200 units tall gives 600, so the scene must place a Light and a Terrain there.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnValidate() {
        if (_mapVisuals == null) {
            _mapVisuals = new MapInstanceVisuals();
            _mapVisuals._ambientSkyColour = RenderSettings.ambientSkyColor;
            _mapVisuals._ambientEquatorColour = RenderSettings.ambientEquatorColor;
            _mapVisuals._ambientGroundColour = RenderSettings.ambientGroundColor;
            _mapVisuals._ambientIntensity = RenderSettings.ambientIntensity;

            _mapVisuals._sunColour = gameObject.scene.GetRootGameObjects()[0].transform.GetChild(0).GetComponent<Light>().color;
            _mapVisuals._lightIntensity = gameObject.scene.GetRootGameObjects()[0].transform.GetChild(0).GetComponent<Light>().intensity;
            _mapVisuals._shadowIntensity = gameObject.scene.GetRootGameObjects()[0].transform.GetChild(0).GetComponent<Light>().shadowStrength;

            _mapVisuals._fogDensity = RenderSettings.fogDensity;
            if (GetComponent<Terrain>() != null)
            _mapVisuals._mapFogMultiplier = GetComponent<Terrain>().terrainData.size.y * 3;
            _mapVisuals._mapFogMultiplier = gameObject.scene.GetRootGameObjects()[0].GetComponent<Terrain>().terrainData.size.y * 3;
        }
    }

    /// <summary>
    /// On a server without a local client, instance data is applied as soon as the object wakes.
    /// Every instance then caches its PatternInstanceManager, which Handle_InstanceRuntime
    /// dereferences, and gets an empty override visuals object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() {
        // INIT SERVER INSTANCE DATA
        if (isServerOnly) {
            Apply_InstanceData();
        }

        _patternInstance = GetComponent<PatternInstanceManager>();
        _setOverrideVisuals = new MapInstanceVisuals();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() {
        // Opens the same five-second smoothing window a smoothing world-time change does.
        StartCoroutine (Reset_DayNightSmoothing());
    }

    /// <summary>
    /// Gathers every AudioSource and AudioReverbZone below this object, inactive ones included, and
    /// silences each source by muting it and deactivating its GameObject; reverb zones are only
    /// cached.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Allocate_AudioSources() {
        AudioSource[] _cachedSources = GetComponentsInChildren<AudioSource>(true);
        AudioReverbZone[] _cachedReverbSource = GetComponentsInChildren<AudioReverbZone>(true);
        foreach (AudioSource _src in _cachedSources) {
            _src.mute = true;
            _src.gameObject.SetActive(false);
        }

        _cachedAudioSources = _cachedSources;
        _cachedAudioReverbZones = _cachedReverbSource;
    }

    /// <summary>
    /// Caches the terrain collider, then applies instance data, so a server without a local client
    /// runs Apply_InstanceData twice: once from Awake and once here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStartServer() {
        // APPLY INSTANCE DATA UPON INSTANTIATE
        _terrainCollider = GetComponent<TerrainCollider>();
        Apply_InstanceData();
    }

    /// <summary>
    /// A no-op on clients through ServerCallback. Reads the world time from the MapInstanceIdentity
    /// on this object, which must exist, and stamps each spawn point with its GameObject's tag for
    /// SendPeer_ToSpawnPoint to match.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Apply_InstanceData() {
        _instanceWorldTime = GetComponent<MapInstanceIdentity>()._mapInstanceWorldTime;

        for (int i = 0; i < _instanceSpawnPoints.Count; ++i) {
            _instanceSpawnPoints[i]._spawnPointTag = _instanceSpawnPoints[i].gameObject.tag;
        }
    }

    /// <summary>
    /// Runs only on the server: the runtime step comes first, then an empty peer list offers the
    /// map for unloading, which only takes effect when _unloadMapIfEmpty is set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() {
        if (isServer) {
            Handle_InstanceRuntime();

            // CHECK IF ZONE IS UNAVAILABLE
            if (_peersInInstance.Count <= 0) {
                Enable_UnloadAvailability();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Enable_UnloadAvailability() {
        if (_unloadMapIfEmpty) {
            _availableToUnload = true;
        }
    }

    // Sends a trigger's message, in its colour, to every peer in this instance.
    [Server]
    public void Server_TriggerMessage(string _message, Color _color) {
        // Wraps the text in a rich-text colour tag, e.g. red gives "<color=#FF0000>text</color>",
        // and sends it only to listed peers that still exist and carry a ChatBehaviour.
        foreach (NetworkIdentity _peer in _peersInInstance)
            if (_peer != null && _peer.TryGetComponent(out ChatBehaviour _cb))
                _cb.Target_RecieveTriggerMessage($"<color=#{ColorUtility.ToHtmlStringRGB(_color)}>{_message}</color>");
    }

    /// <summary>
    /// OnLoadMap only appends the player's identity. OnMapFinishLoad calls Local_LoadMap on every
    /// listed player. A server without a local client passes this instance's hub flag and
    /// GameObject with no identity; otherwise each player's own map instance values go in with the
    /// entering player's identity. World time is this instance's when weather is on, else the
    /// player's instance's. PingInvite changes nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Server_BroadcastPeerOnEnter(PeerEnterType _peerEnterType, Player _p) {
        switch (_peerEnterType) {
            case PeerEnterType.OnLoadMap:
                _peersInInstance.Add(_p.netIdentity);
                break;

            case PeerEnterType.OnMapFinishLoad:
                // Iterates a copy of the list so that changes made to it during these calls cannot
                // break the loop.
                foreach (NetworkIdentity _identity in _peersInInstance.ToArray()) {
                    _identity.connectionToClient.identity.GetComponent<Player>().Local_LoadMap(isServerOnly ? _isHubMap : _identity.connectionToClient.identity.GetComponent<Player>()._playerMapInstance._isHubMap,
                    _isWeatherEnabled ? _instanceWorldTime : _identity.connectionToClient.identity.GetComponent<Player>()._playerMapInstance._instanceWorldTime, PeerEnterType.OnMapFinishLoad,
                    isServerOnly ? gameObject : _identity.connectionToClient.identity.GetComponent<Player>()._playerMapInstance.gameObject, isServerOnly ? null : _p.netIdentity);
                }
                break;

            case PeerEnterType.PingInvite:
                break;
        }

        // BRING PEERS INTO MAP INSTANCE
        foreach (NetworkIdentity _identity in _peersInInstance.ToArray()) {
            // Only the first listed peer that has a party object triggers the party's map-instance
            // update; the break ends the scan there.
            if (_identity.connectionToClient.identity != null && _identity.connectionToClient.identity.GetComponent<Player>()._partyObject != null) {
                _identity.connectionToClient.identity.GetComponent<Player>()._partyObject.Server_UpdatePartyMapInstance();
                break;
            }
        }
    }

    /// <summary>
    /// Walks the spawn points in list order and stops at the first whose tag equals _spawnTag.
    /// Every point passed before the match also moves the peer onto it: with points tagged A, B and
    /// C and tag "B", the peer is set to A, then placed at B. With no match the peer ends on the
    /// last point; an empty list leaves it where it is.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void SendPeer_ToSpawnPoint(GameObject _peerObject, string _spawnTag) {
        for (int i = 0; i < _instanceSpawnPoints.Count; ++i) {
            SpawnPoint _s = _instanceSpawnPoints[i];
            if (_s._spawnPointTag == _spawnTag) {
                // A networked nav agent is moved with its server warp, which takes position only;
                // other objects get position and rotation directly.
                if (_peerObject.GetComponent<NetworkNavMeshAgent>() != null) {
                    _peerObject.GetComponent<NetworkNavMeshAgent>().Server_Warp(_s.transform.position, false, false);
                } else {
                    // An enabled CharacterController overrides direct transform writes, so it is
                    // switched off around the move and back on afterwards.
                    _peerObject.GetComponent<CharacterController>().enabled = false;
                    _peerObject.transform.position = _s.transform.position;
                    _peerObject.transform.rotation = _s.transform.rotation;
                    _peerObject.GetComponent<CharacterController>().enabled = true;
                }
                return;
            } else {
                _peerObject.transform.position = _s.transform.position;
                _peerObject.transform.rotation = _s.transform.rotation;
            }
        }
    }

    /// <summary>
    /// With a party, boosting on and the pattern manager allowing an override, a party with peers
    /// draws details to 999 at full density. An empty party falls back to the manager's distance at
    /// zero density, and a missing manager switches boosting off. With no party the manager's
    /// distance is restored and boosting is switched off, which needs _pManager to exist.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Handle_InstanceRuntime() {
        _instanceTime = GameWorldManager._current._worldTime; // the world's time of day
        if (_patternInstance._instanceParty != null) {
            if (_patternInstance._boostTerrainRenderRange
            && (_patternInstance._pManager == null || _patternInstance._pManager._overrideTerrainDetailDistance)) {
                if (_patternInstance._pManager != null) {
                    if (_patternInstance._instanceParty._syncPartyPeers.Count > 0) {
                        _terrainData.detailObjectDistance = 999;
                        _terrainData.detailObjectDensity = 1.00f;
                    } else {
                        _terrainData.detailObjectDistance = _patternInstance._pManager._setTerrainDetailDistance;
                        _terrainData.detailObjectDensity = 0;
                    }
                } else {
                    _patternInstance._boostTerrainRenderRange = false;
                }
            }
        } else {
            _terrainData.detailObjectDistance = _patternInstance._pManager._setTerrainDetailDistance;
            _terrainData.detailObjectDensity = 0;
            _patternInstance._boostTerrainRenderRange = false;
        }

        if (!_useOverrideVisuals) {
            if (_mapVisuals._useNaturalLighting) {
                // Folds the time onto one day: hours wrap at 24. For example, 1500 gives (25 % 24)
                // × 60 + 0 = 60, while 500 gives 8 × 60 + 20 = 500 unchanged.
                int _totalMinutes = (_instanceTime / 60) % 24 * 60 + (_instanceTime) % 60;
                RenderSettings.sun = _directionalLightObj;
                RenderSettings.skybox = _mapVisuals._envSkybox;
                RenderSettings.fog = _mapVisuals._activeFog;
                // Fog and ambient intensity are reset to the base values every frame, so each Lerp
                // below moves only a Time.deltaTime × 2 share from base toward its target instead
                // of accumulating.
                RenderSettings.fogDensity = _mapVisuals._fogDensity;
                RenderSettings.fogStartDistance = _mapVisuals._fogStartDist;
                RenderSettings.fogEndDistance = _mapVisuals._fogEndDist;
                RenderSettings.fogColor = _mapVisuals._fogColour;
                RenderSettings.ambientIntensity = _mapVisuals._ambientIntensity;
        
                // Phase from minute 470 until _goldenHour. The sun turns with the clock and
                // shadows drop to a quarter of the map value, unless the sun-intensity block below
                // replaces them. Ambient colours come from the map visuals only in this phase. The
                // sun colour closes about 3% of its gap per frame at 60 fps.
                if (_totalMinutes >= 470 && _totalMinutes < _mapVisuals._goldenHour) {
                    Debug.Log("A.");
                    _directionalLightObj.transform.eulerAngles = _originDirectionalLightRotation + new Vector3(0, _totalMinutes * 0.18f, 0);
                    _directionalLightObj.shadowStrength = _mapVisuals._shadowIntensity * 0.25f;
                    RenderSettings.ambientSkyColor = _mapVisuals._ambientSkyColour;
                    RenderSettings.ambientEquatorColor = _mapVisuals._ambientEquatorColour;
                    RenderSettings.ambientGroundColor = _mapVisuals._ambientGroundColour;
                    _directionalLightObj.color = Color.Lerp(_directionalLightObj.color, _mapVisuals._sunColour, Time.deltaTime * 2);
                    if (_mapVisuals._activeFog == true) {
                        // Density grows 5% per unit of season intensity, e.g. intensity 2 turns
                        // 0.01 into 0.011. Start and end distances lose the floor of the same
                        // share, e.g. 100 at intensity 2 loses 10.
                        RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, _mapVisuals._fogDensity + (_mapVisuals._fogDensity * (0.05f * Seasons._current._intensity)), Time.deltaTime * 2);
                        RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, _mapVisuals._fogStartDist - (Mathf.FloorToInt((_mapVisuals._fogStartDist * (0.05f * Seasons._current._intensity)))), Time.deltaTime * 2);
                        RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, _mapVisuals._fogEndDist - (Mathf.FloorToInt((_mapVisuals._fogEndDist * (0.05f * Seasons._current._intensity)))), Time.deltaTime * 2);
                    }
                } else if (_totalMinutes >= _mapVisuals._goldenHour && _totalMinutes < 1080) {
                    // Phase from _goldenHour until 1080: the sun holds the yaw it has at minute
                    // 1080 (194.4 degrees), and its colour moves toward red by gradientVal.
                    Debug.Log("B.");
                    _directionalLightObj.transform.eulerAngles = _originDirectionalLightRotation + new Vector3(0, 1080 * 0.18f, 0);
                    // The divisor is -1210, e.g. minute 900 gives (-180) / (-1210) ≈ 0.149 of the
                    // way from _sunColour to red.
                    float gradientVal = (_totalMinutes - 1080) / ((0 - 1080f) - (600 - 470));
                    _directionalLightObj.color = Color.Lerp(_directionalLightObj.color, Color.Lerp(_mapVisuals._sunColour, Color.red, gradientVal), Time.deltaTime * 2);
                    if (_mapVisuals._activeFog == true) {
                        RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, _mapVisuals._fogDensity + (_mapVisuals._fogDensity * (0.05f * Seasons._current._intensity)), Time.deltaTime * 2);
                        RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, _mapVisuals._fogStartDist - (Mathf.FloorToInt((_mapVisuals._fogStartDist * (0.05f * Seasons._current._intensity)))), Time.deltaTime * 2);
                        RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, _mapVisuals._fogEndDist - (Mathf.FloorToInt((_mapVisuals._fogEndDist * (0.05f * Seasons._current._intensity)))), Time.deltaTime * 2);
                    }
                } else if (_totalMinutes >= 1080 || _totalMinutes < 470) {
                    // Phase from 1080 on, wrapping to before 470: the sun keeps turning with the
                    // clock and its colour blends from red toward _nightColour.
                    Debug.Log("C.");
                    _directionalLightObj.transform.eulerAngles = _originDirectionalLightRotation + new Vector3(0, _totalMinutes * 0.18f, 0);
                    // Minute 300 gives (-780) / (-1210) ≈ 0.64. After 1080 the value is negative,
                    // e.g. 1200 gives ≈ -0.099. Color.Lerp clamps that to 0 (pure red), but the
                    // fog term below adds 0.04 × gradientVal as computed.
                    float gradientVal = (_totalMinutes - 1080f) / ((0 - 1080f) - (600 - 470));
                    _directionalLightObj.color = Color.Lerp(_directionalLightObj.color, Color.Lerp(Color.red, _mapVisuals._nightColour, gradientVal), Time.deltaTime * 2);
                    if (_mapVisuals._activeFog == true) {
                        RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, _mapVisuals._fogDensity + ((_mapVisuals._fogDensity * (0.05f * Seasons._current._intensity))) + (0.04f * gradientVal), Time.deltaTime * 2);
                        RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, _mapVisuals._fogStartDist - (Mathf.FloorToInt((_mapVisuals._fogStartDist * (0.05f * Seasons._current._intensity)))), Time.deltaTime * 2);
                        RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, _mapVisuals._fogEndDist - (Mathf.FloorToInt((_mapVisuals._fogEndDist * (0.05f * Seasons._current._intensity)))), Time.deltaTime * 2);
                    }

                    // Inside [_getsDark, _nightSkyCutoff) ambient intensity eases toward 0.2 per
                    // minute past _getsDark, e.g. 10 minutes past gives a target of 2.
                    if (_totalMinutes >= _mapVisuals._getsDark && _totalMinutes < _mapVisuals._nightSkyCutoff) {
                        RenderSettings.ambientIntensity = Mathf.Lerp(RenderSettings.ambientIntensity, (_totalMinutes - _mapVisuals._getsDark) * 0.20f, Time.deltaTime * 2);
                    }
                }

                // SUN INTENSITY
                if (_mapVisuals._shadowIntensity != _mapVisuals._lightIntensity) {
                    // Acts only when the two map values differ. A light intensity above 1 eases
                    // the sun toward 1 with 0.30 shadows. Otherwise a shadow intensity below 1
                    // eases it toward 0 with 0.35 shadows, and other cases leave the sun as it is.
                    if (_mapVisuals._lightIntensity > 1) {
                        _directionalLightObj.intensity = Mathf.Lerp(_directionalLightObj.intensity, 1, Time.deltaTime * 2);
                        _directionalLightObj.shadowStrength = 0.30f;
                    } else if (_mapVisuals._shadowIntensity < 1) {
                        _directionalLightObj.intensity = Mathf.Lerp(_directionalLightObj.intensity, 0, Time.deltaTime * 2);
                        _directionalLightObj.shadowStrength = 0.35f;
                    }
                }

                // SUN TIME CYCLE
                RenderSettings.skybox.SetFloat("_SunSize", _mapVisuals._envSkybox.GetFloat("_SunSize"));
                RenderSettings.skybox.SetFloat("_AtmosphereThickness", _mapVisuals._envSkybox.GetFloat("_AtmosphereThickness"));
            }
        } else {
            // Override mode pushes the override zone's visuals with no time-of-day blending.
            RenderSettings.sun = _setOverrideVisuals._setSun;
            RenderSettings.skybox = _setOverrideVisuals._envSkybox;
            RenderSettings.fog = _setOverrideVisuals._activeFog;
            RenderSettings.fogDensity = _setOverrideVisuals._fogDensity;
            RenderSettings.fogStartDistance = _setOverrideVisuals._fogStartDist;
            RenderSettings.fogEndDistance = _setOverrideVisuals._fogEndDist;
            RenderSettings.fogColor = _setOverrideVisuals._fogColour;
            RenderSettings.ambientSkyColor = _setOverrideVisuals._ambientSkyColour;
            RenderSettings.ambientEquatorColor = _setOverrideVisuals._ambientEquatorColour;
            RenderSettings.ambientGroundColor = _setOverrideVisuals._ambientGroundColour;
            RenderSettings.ambientIntensity = _setOverrideVisuals._ambientIntensity;
        }

        // Accumulates frame time against the interval read from MapInstanceIdentity; on reaching
        // it, the flag is recomputed with the same rule OnWorldTimeChange uses.
        _currentWeatherIntervalBuffer += Time.deltaTime;
        if (_currentWeatherIntervalBuffer >= GetComponent<MapInstanceIdentity>()._mapInstanceWorldTime._weatherChangeInterval) {
            _currentWeatherIntervalBuffer = 0;
            _isWeatherEnabled = (_instanceWorldTime._weatherConditions.Length > 1 || _instanceWorldTime._weatherType != WeatherType.None) ? true : false;
        }

        for (int i = 0; i < _dayTimeParticles.Length; ++i) {
            var _dayPart = _dayTimeParticles[i].main;
            // A server without a local client caps these at 8; elsewhere it is the settings value
            // × 20, e.g. 3 allows 60.
            _dayPart.maxParticles = isServerOnly ? 8 : SimpleSettingsMenu._current._currentWeatherPart * 20;
        }

        for (int i = 0; i < _nightTimeParticles.Length; ++i) {
            var _nightPart = _nightTimeParticles[i].main;
            _nightPart.maxParticles = isServerOnly ? 8 : SimpleSettingsMenu._current._currentWeatherPart * 20;
        }

        var _bPart = _environmentGroup.GetComponentInChildren<BatchedParticleLeaves>();
        if (_bPart != null) {
            var _bPartSystem = _bPart.GetComponent<ParticleSystem>();
            var _bPartMain = _bPartSystem.main;
            var _bPartEmission = _bPartSystem.emission;
            // Leaves emit along the wind: the yaw of the rotation that takes up onto _weatherWind.
            _bPartMain.startRotationY = Quaternion.FromToRotation(Vector3.up, _mapVisuals._weatherWind).eulerAngles.y;
            // Needs at least one weather condition. Windy gives sparse, long-lived leaves driven
            // at 5 × wind strength, e.g. a wind of length 2 gives 10. Any other first condition
            // gives a dense, short-lived burst at a fixed 2.5.
            if (_instanceWorldTime._weatherConditions[0] == WeatherType.Windy) {
                _bPartMain.maxParticles = 600;
                _bPartEmission.rateOverTime = 10;
                _bPartMain.startLifetime = 50;
                _bPartMain.startSpeed = 5 * _mapVisuals._weatherWind.magnitude;
            } else {
                _bPartMain.maxParticles = 200;
                _bPartEmission.rateOverTime = 2500;
                _bPartMain.startLifetime = 15;
                _bPartMain.startSpeed = 2.5f;
            }
        }
    }

    /// <summary>
    /// Day and night ambience are paired by index, so _nightAmbience needs at least as many entries
    /// as _dayAmbience. Each plays at the menu's ambience volume only in its own time category.
    /// Weather audio picks the wind or rain clip from the first condition at ambience × weather
    /// intensity, and pauses when weather is off or that condition is None. Renderers and lights
    /// follow whether the local player is in this instance, or in override mode the cycling flag of
    /// that player's instance; both need Player._mainPlayer.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_AudioSettings() {
        for (int i = 0; i < _dayAmbience.Length; ++i) {
            _dayAmbience[i].volume = _mapVisuals._currentInstanceTimeCategory == InstanceTimeCategory.Day ?
                SimpleSettingsMenu._current._ambienceValue : 0;
            _nightAmbience[i].volume = _mapVisuals._currentInstanceTimeCategory == InstanceTimeCategory.Night ?
                SimpleSettingsMenu._current._ambienceValue : 0;
            // Day sources named Interior are muted while the local player exists and is outside
            // any interior.
            if (_dayAmbience[i].gameObject.name.Contains("Interior")) {
                _dayAmbience[i].mute = Player._mainPlayer != null && Player._mainPlayer._interactionSensor._currentInterior == null;
            }
        }

        if (_isWeatherEnabled) {
            if (_instanceWorldTime._weatherConditions[0] != WeatherType.None) {
                _weatherASrc.clip = _instanceWorldTime._weatherConditions[0] == WeatherType.Windy ? _mapVisuals._forestWindyClip : _mapVisuals._forestRainClip;
                _weatherASrc.volume = SimpleSettingsMenu._current._ambienceValue * _instanceWorldTime._weatherIntensity;
                if (!_weatherASrc.isPlaying) {
                    _weatherASrc.Play();
                }
            } else {
                if (_weatherASrc.isPlaying) {
                    _weatherASrc.Pause();
                }
            }
        } else {
            if (_weatherASrc.isPlaying) {
                _weatherASrc.Pause();
            }
        }

        // ENVIRONMENTAL RENDERER CYCLE
        for (int i = 0; i < _environmentRenders.Length; ++i) {
            _environmentRenders[i].enabled = !_useOverrideVisuals ? Player._mainPlayer._playerMapInstance == this : Player._mainPlayer._playerMapInstance._setOverrideVisuals._useEnvironmentCycling;
        }

        // ENVIRONMENTAL LIGHT CYCLE
        for (int i = 0; i < _environmentLights.Length; ++i) {
            // Lights named Directional are skipped, so the sun stays under the time-of-day code.
            if (!_environmentLights[i].name.Contains("Directional")) {
                _environmentLights[i].enabled = !_useOverrideVisuals ? Player._mainPlayer._playerMapInstance == this : Player._mainPlayer._playerMapInstance._setOverrideVisuals._useEnvironmentCycling;
            }
        }
    }

    /// <summary>
    /// Holds _resettingDayNightCycleSmoothing true for five seconds of scaled time, then clears it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Reset_DayNightSmoothing() {
        _resettingDayNightCycleSmoothing = true;
        yield return new WaitForSeconds(5);
        _resettingDayNightCycleSmoothing = false;
    }

    /// <summary>
    /// Low shadow quality turns the sun's shadows off; any other setting gives hard shadows.
    /// Particle caps match Handle_InstanceRuntime, and the leaf system learns whether the first
    /// weather condition is Windy. With authority, lights named Interior get soft shadows unless
    /// quality is Low, and every other environment light gets none.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_VisualSettings() {
        _directionalLightObj.shadows = SimpleSettingsMenu._current._shadowMapQuality == ShadowMapQuality.Low ? LightShadows.None : LightShadows.Hard;

        // PARTICLE COUNT SETTINGS
        for (int i = 0; i < _dayTimeParticles.Length; ++i) {
            var _dayPart = _dayTimeParticles[i].main;
            _dayPart.maxParticles = isServerOnly ? 8 : SimpleSettingsMenu._current._currentWeatherPart * 20;
        }

        for (int i = 0; i < _nightTimeParticles.Length; ++i) {
            var _nightPart = _nightTimeParticles[i].main;
            _nightPart.maxParticles = isServerOnly ? 8 : SimpleSettingsMenu._current._currentWeatherPart * 20;
        }
        
        var _bPart = _environmentGroup.GetComponentInChildren<BatchedParticleLeaves>();
        if (_bPart != null) {
            _bPart._isWindy = _instanceWorldTime._weatherConditions[0] == WeatherType.Windy;
        }

        for (int i = 0; i < _environmentLights.Length; ++i) {
            if (hasAuthority) {
                _environmentLights[i].shadows = _environmentLights[i].gameObject.name.Contains("Interior") ? SimpleSettingsMenu._current._shadowMapQuality == ShadowMapQuality.Low ? LightShadows.None : LightShadows.Soft : LightShadows.None;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrawGizmos() {
    }
}
