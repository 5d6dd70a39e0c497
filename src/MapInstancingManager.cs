/*
 * Keeps the server's set of additively loaded map instances and moves players between them.
 * Server_LoadScene loads a scene once, registers its first root object's MapInstance,
 * network-spawns every root object and prepares any dungeon pattern; _instanceQueue holds the
 * scenes whose load is still running. SendPeer_ToScene is the path for one player: it finds or
 * loads the target, releases the old instance and unloads it when it is left empty and unlocked,
 * refuses a locked target, and moves the player and any party members in. It then places them near
 * a spawn point and raises the target's player count, which Cancel_MapInstanceCache and later
 * moves read when deciding to unload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class MapInstancingManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake wins; ProfileDataSender reaches the manager
    /// through it.
    /// </summary>
    public static MapInstancingManager _current;

    [Header("Maps / Instancing")]
    [Scene] public string _hubMap;
    public string _hubMainSpawnPointTag;
    public string _hubRespawnPointTag;
    /// <summary>
    /// Every registered instance. Entries become null when their objects are destroyed, and
    /// Cancel_MapInstanceCache clears those out.
    /// </summary>
    public List<MapInstance> _loadedInstances = new List<MapInstance>();
    // Network identities of the loaded map instances and of their pattern instances (the host console's instance list).
    public List<NetworkIdentity> _instanceIDs {
        get {
            // A new list is built on every read, so changing the returned list does not affect the
            // manager.
            List<NetworkIdentity> _ids = new List<NetworkIdentity>();
            foreach (MapInstance _m in _loadedInstances) {
                if (_m == null) continue;
                _ids.Add(_m.netIdentity);
                // A pattern instance that shares the map's identity is not added twice.
                if (_m._patternInstance != null && _m._patternInstance.netIdentity != _m.netIdentity) _ids.Add(_m._patternInstance.netIdentity);
            }
            return _ids;
        }
    }
    /// <summary>
    /// Names of the scenes whose load is still running; SendPeer_ToScene stops when its target is
    /// in this list.
    /// </summary>
    public List<string> _instanceQueue = new List<string>();


    [Header("Locked Instances")]
    public List<string> _lockedDownInstances = new List<string>();

    public void Awake() {
        _current = this;
    }

    /// <summary>
    /// Drops what the instancing still holds for peers that are gone: queued loads, destroyed
    /// instances, and empty instances flagged for unloading (their scene is unloaded).
    /// </summary>
    [ServerCallback]
    public void Cancel_MapInstanceCache() {
        _instanceQueue.Clear();
        // Under Unity's rules a destroyed instance compares equal to null, so those entries are
        // dropped first and the loop below can read the fields of the rest.
        _loadedInstances.RemoveAll(item => item == null);
        // The loop runs over a copy, so Remove does not change the list being enumerated.
        foreach (MapInstance _instance in _loadedInstances.ToArray()) {
            // An instance is unloaded only when it is marked unloadable, has no players and is not
            // the hub. For example, a dungeon with 0 players and _availableToUnload true is
            // unloaded, while a hub in the same state stays.
            if (_instance._availableToUnload && _instance._playersInInstance <= 0 && !_instance._isHubMap) {
                _loadedInstances.Remove(_instance);
                Init_UnloadSubScene(_instance.gameObject.scene);
            }
        }
    }

    /// <summary>
    /// Whether an instance is closed off: its scene is on the locked list. The host is never
    /// locked out of an instance it enters.
    /// </summary>
    public bool Is_MapInstanceLockedDown(Player _p, MapInstance _instance, bool _isEntering) {
        if (_instance == null)
            return false;
        // The host bypasses locks only when entering. When leaving, the same list applies to
        // everyone, which keeps a locked instance loaded even when it is empty.
        if (_isEntering && _p != null && _p._isHostPlayer)
            return false;
        return _lockedDownInstances.Contains(_instance._sceneName);
    }

    public void Update() {
        Iterate_LoadedInstances();
    }

    [ServerCallback]
    public void Iterate_LoadedInstances() {
        if (!NetworkServer.active)
            return;
    }

    [ServerCallback]
    public void Init_LoadSubScene(string _sceneName) => StartCoroutine(Server_LoadScene(_sceneName));

    [ServerCallback]
    public IEnumerator Server_LoadScene(string _sceneName) {
        // A scene that is already registered is never loaded twice; in that case the coroutine
        // ends at once.
        if (!_loadedInstances.Exists(item => item._sceneName == _sceneName)) {
            // The scene is queued before the asynchronous load starts, so requests that overlap
            // with it see it as in progress.
            _instanceQueue.Add(_sceneName);
            AsyncOperation _scene = SceneManager.LoadSceneAsync(_sceneName, LoadSceneMode.Additive);
            yield return _scene;

            Scene _mapReference = SceneManager.GetSceneByName(_sceneName);
            // The scene's first root object must carry the MapInstance.
            MapInstance _mapData = _mapReference.GetRootGameObjects()[0].GetComponent<MapInstance>();
            _loadedInstances.Add(_mapData);
            // The scene leaves the queue as soon as its instance is registered, before its objects
            // are spawned.
            _instanceQueue.Remove(_sceneName);

            foreach (GameObject item in _mapReference.GetRootGameObjects()) {
                NetworkServer.Spawn(item);
            }

            if (_mapData._zoneType == ZoneType.Dungeon) {
                DungeonPattern _pattern = _mapData.GetComponentInChildren<DungeonPattern>();
                if (_pattern != null) {
                    // A positive entity limit runs the pattern's own iterator inside this
                    // coroutine and passes on each yielded value, so the caller waits until the
                    // pattern finishes. Otherwise the pattern setup runs at once with false.
                    if (_pattern._entityLimit > 0) {
                        IEnumerator _patternAssign = _pattern.Init_Iterator();
                        while (_patternAssign.MoveNext())
                            yield return _patternAssign.Current;
                    } else {
                        _pattern.Init_PatternSetup(false);
                    }
                }
            }
        }
    }

    public void Init_UnloadSubScene(Scene _scene) => StartCoroutine(Server_UnloadSubScene(_scene));

    public void Init_UnloadAllSubScenes() => StartCoroutine(Server_UnloadAllSubScenes());

    public IEnumerator Server_UnloadSubScene(Scene _scene) {
        // Unloads the scene by its name and waits until the asynchronous unload completes.
        AsyncOperation _async = SceneManager.UnloadSceneAsync(_scene.name);
        yield return _async;
        yield break;
    }

    public IEnumerator Server_UnloadAllSubScenes() {
        // Counts down because each unload lowers sceneCount and shifts the later indices, while
        // the lower indices stay valid. Only scenes whose path lies under the instances folder are
        // unloaded, each one awaited before the next.
        for (int i = SceneManager.sceneCount - 1; i >= 0; i--) {
            Scene _scene = SceneManager.GetSceneAt(i);
            if (_scene.path.Contains("Assets/Scene/Maps/Instances/")) {
                yield return Server_UnloadSubScene(_scene);
            }
        }
    }

    public MapInstance Find_LoadedInstance(string _newScene, Player _p) {
        // Returns the first registered instance with that scene name, or null.
        if (_loadedInstances.Exists(item => item._sceneName == _newScene)) {
            MapInstance _instance = _loadedInstances.Find(item => item._sceneName == _newScene);
            return _instance;
        }
        return null;
    }

    [ServerCallback]
    public void Init_SendPeer_ToScene(NetworkConnectionToClient _conn, string _oldScene, string _newScene, string _spawnTag, ZoneDifficulty _difficultyValue) =>
        StartCoroutine(SendPeer_ToScene(_conn, _oldScene, _newScene, _spawnTag, _difficultyValue));

    /// <summary>
    /// Player Change / Instance Handling
    /// </summary>
    [ServerCallback]
    public IEnumerator SendPeer_ToScene(NetworkConnectionToClient _conn, string _oldScene, string _newScene, string _spawnTag, ZoneDifficulty _difficultyValue) {
        // -- Logistics --
        Player _p = _conn.identity.GetComponent<Player>();
        // A null result means the scene is not registered yet.
        MapInstance _loadedInstance = Find_LoadedInstance(_newScene, _p);
        bool _isInstanceExists = _loadedInstances.Exists(item => item._sceneName == _newScene);
        // A load is prepared only when no scene answers to that path and no registered instance
        // carries that name.
        bool _prepareInstance = SceneManager.GetSceneByPath(_newScene).name == null && !_isInstanceExists;

        // If the target is still loading for another request, this move ends before anything about
        // the player is changed.
        if (_instanceQueue.Contains(_newScene))
            yield break;

        // -- Check for INSTANCE data ---
        if (_loadedInstance == null)
            _loadedInstance = _p._playerMapInstance;

        // Without a registered target, the player's current instance stands in until the load
        // below replaces it.
        _p._zoneDifficulty = _difficultyValue;

        // -- Spawn Instance --
        // Does the instance we are trying to search for --exist-- ?
        if (_prepareInstance) {
            // Waits for the full load, including the dungeon pattern setup, then looks the new
            // instance up again.
            yield return Server_LoadScene(_newScene);
            _loadedInstance = Find_LoadedInstance(_newScene, _p);
            yield return new WaitForEndOfFrame();
        }
        // Each arriving player overwrites the target's difficulty with their own value.
        _loadedInstance._dungeonDifficulty = _difficultyValue;

        // -- Offload Player's old instancing count --
        if (_p._playerMapInstance != null) {
            // The old instance gives up this player: its count drops by one and the player's
            // identity is removed from it.
            --_p._playerMapInstance._playersInInstance;
            _p._playerMapInstance._peersInInstance.Remove(_conn.identity);
            if (_p._playerMapInstance._unloadMapIfEmpty && _p._playerMapInstance._playersInInstance <= 0) { // If old instance was set to NON-permanent, and there are no players active within the instance...
                if (!Is_MapInstanceLockedDown(_p, _p._playerMapInstance, false) && !_p._playerMapInstance._isHubMap) {
                    // Root objects are destroyed from last to first, at index i-1 as i counts down
                    // from rootCount. The leaving player's object is spared because it has not
                    // been moved out of that scene yet.
                    for (int i = SceneManager.GetSceneByName(_p._playerMapInstance._sceneName).rootCount; i > 0; i--)
                        if (SceneManager.GetSceneByName(_p._playerMapInstance._sceneName).GetRootGameObjects()[i-1] != _conn.identity.gameObject) // the leaving peer itself still stands in that scene
                        NetworkServer.Destroy(SceneManager.GetSceneByName(_p._playerMapInstance._sceneName).GetRootGameObjects()[i-1]);
                    _loadedInstances.Remove(_p._playerMapInstance); // the emptied instance is dropped and its scene unloaded, as Cancel_MapInstanceCache does
                    Init_UnloadSubScene(SceneManager.GetSceneByName(_p._playerMapInstance._sceneName));
                }
            }
        }

        // -- Is the instance locked for _conn to enter either at start of Server-Session or has been set to at some point ~during~ the Server-Session
        if (Is_MapInstanceLockedDown(_p, _loadedInstance, true)) {
            // When a locked target ends the move here, the player has already been taken off the
            // old instance's count.
            Debug.Log($"< color=red>{_loadedInstance._sceneName} instance, has been closed off to all players. _conn: {_conn}</color>");
            yield break;
        }

        // -- Preparing for the Scene change, if player is not already in the requested scene.
        _conn.identity.GetComponent<__PlayerNetworkPeerSetup>()._spawningIntoNextScene = true;
        if (SceneManager.GetActiveScene().name != _newScene) {
            _conn.identity.GetComponent<__PlayerNetworkPeerSetup>()._sceneTransition = _newScene; // Setting the intended scene to change to. [Only valid decleration on PEERS local side.]
            _conn.identity.GetComponent<__PlayerNetworkPeerSetup>().Update_PlayerActive(false); // Toggling off availability for the client until they are ready to recieve and process packets.
        } else {
            _spawnTag = "AdminHideout"; // If the player is already within the Admin's Hideout, just send them there.
        }


        // Swapping to the next *EXISTING* instance.
        if (SceneManager.GetActiveScene().name != _newScene){
            // The player's object is moved into the scene that holds the target instance.
            SceneManager.MoveGameObjectToScene(_conn.identity.gameObject, _loadedInstance.gameObject.scene); // Given to the respected Loaded instance.

            // Only the party leader pulls the party along: every other member gets their own
            // SendPeer_ToScene run with the same target. Members are not leaders, so their runs do
            // not fan out again.
            if (_p._partyObject != null && _p._partyObject._partyLeaderPlayer.netIdentity.netId == _p.netIdentity.netId) { // Is the player the party leader? if so then all hail _loadedInstance!!
                foreach (Player _peer in _p._partyObject._syncPartyPeers) {
                    if (_peer.netIdentity.netId == _p.netIdentity.netId)
                        continue;

                    __PlayerNetworkPeerSetup _peerSet = _peer.GetComponent<__PlayerNetworkPeerSetup>();
                    if (_peerSet._commitedInstanceHost != null) {
                        // A member's committed instance host is dropped before they follow the
                        // leader.
                        _peerSet._commitedInstanceHost = null;
                    }

                    _peerSet._sceneTransition = _newScene;
                    _peerSet.Client_HUDPreparation();
                    _peerSet.Update_PlayerActive(false);
                    _peerSet.Init_PlayerShift();
                    Init_SendPeer_ToScene(_peer.connectionToClient, _oldScene, _newScene, _spawnTag, _difficultyValue); // the member follows into the leader's instance
                }
            }

            // Where in the map shall they spawn around...? Randomly shifted around the default spawn location of the instance.
            for (int i = SceneManager.GetSceneByName(_newScene).rootCount; i > 0; i--) { // <- Looking around the instanced scene that has been spawned (non-async)...
                // Every root object carrying a StartPositionManager moves the player. When several
                // carry one, the object with the lowest index is visited last and decides the
                // position.
                if (SceneManager.GetSceneByName(_newScene).GetRootGameObjects()[i-1].TryGetComponent(out StartPositionManager _spawnShift)) { // ...for the spawn position shiftiness class...
                    Vector3 _shiftLimit = _spawnShift._shiftLimit; // So we can use it's radius for the shifting rng <3.
                    // Random.Range with floats includes both ends, so a limit of (2, 0, 3) gives
                    // an X offset from -2 to 2 and a Z offset from -3 to 3.
                    Vector3 _shiftValue = new Vector3( // Calculating the random coords...
                        UnityEngine.Random.Range(-_shiftLimit.x, _shiftLimit.x), // ...on the X axis...
                        0, // ...the Y axis isn't a factor since we don't want those heck'n players to go flying now dooooo ye!
                        UnityEngine.Random.Range(-_shiftLimit.z, _shiftLimit.z)); // ...and over on the Z axis. Which can be equal or differ depending on the dungeon/map [~maze-like & pattern dungeons would want this value stronger to make the players spread out!
                    _p.transform.position = _spawnShift._defaultSpawnPosition.position + _shiftValue; // Sending the players a bit over to the left or right...
                    _conn.identity.GetComponent<__PlayerNetworkPeerSetup>()._playerSpawnPosition = _p.transform.position; // Updating the players spawn position on the server & client.
                }
            }
            // The named spawn point is applied after the random shift, and the stored spawn
            // position is then read again from wherever that leaves the player.
            _loadedInstance.SendPeer_ToSpawnPoint(_conn.identity.gameObject, _spawnTag); // ...then onto the spawn point the portal names.
            _conn.identity.GetComponent<__PlayerNetworkPeerSetup>()._playerSpawnPosition = _p.transform.position;

            // Process change for client packet handling.
            _conn.identity.GetComponent<__PlayerNetworkPeerSetup>()._commitedSceneName = _newScene;
            _conn.identity.GetComponent<__PlayerNetworkPeerSetup>()._commitedSpawnTag = _spawnTag;
        }

        // -- Assigning the respective instance --
        _p._playerMapInstance = _loadedInstance;
        _p._pStats._zoneDifficulty = _difficultyValue;
        // Raised once per arrival; it is lowered again when the player next moves away through
        // this method.
        _loadedInstance._playersInInstance++;

        _loadedInstance.Init_IteratePlayerList(true);
        _loadedInstance.Server_BroadcastPeerOnEnter(PeerEnterType.OnMapFinishLoad, _p); // the peers hear of the map, a party's pattern instance takes its party

        // After 0.6 s, friend linkage is switched on and the badge refreshed. The player is set
        // active and at once inactive; after another 0.3 s, linkage is switched off, the badge
        // refreshed again and the player set active.
        yield return new WaitForSeconds(0.6f);
        _p._playerSteamName._processFriendLinkage = true;
        _p._playerSteamName.Apply_DevBadge();
        _conn.identity.GetComponent<__PlayerNetworkPeerSetup>().Update_PlayerActive(true);

        _conn.identity.GetComponent<__PlayerNetworkPeerSetup>().Update_PlayerActive(false);

        yield return new WaitForSeconds(.3f); // We wait for sub-scene to finally finish loading for whatever reason sometimes being unable to be detected at all, even on at 0.0001 seconds.
        _p._playerSteamName._processFriendLinkage = false;
        _p._playerSteamName.Apply_DevBadge();
        _conn.identity.GetComponent<__PlayerNetworkPeerSetup>().Update_PlayerActive(true);
        _p._pVisual.RpcFadeToShow(); // the transport hid the player: it is shown again, as a respawn does
    }
}
