using Mirror;
using UnityEngine;

/// <summary>
/// Per-player network state used while a peer moves between map instances: the scene it is going
/// to, where it spawns there, and whether it is active (able to take part) while it loads.
/// </summary>
public class __PlayerNetworkPeerSetup : NetworkBehaviour
{
    public Player _player;

    [Header("Scene Transition")]
    public bool _spawningIntoNextScene;
    public string _sceneTransition;
    public bool _ignoreFirstLoad;
    public NetworkIdentity _commitedInstanceHost;

    [Header("Committed Spawn")]
    [SyncVar] public string _commitedSceneName;
    [SyncVar] public string _commitedSpawnTag;
    [SyncVar] public Vector3 _playerSpawnPosition;
    [SyncVar] public bool _isPlayerActive = true;

    // The local player's setup (the load screen asks it); whether that peer has spawned into a scene yet.
    public static __PlayerNetworkPeerSetup _current;
    public bool _hasSpawned_peer;

    public override void OnStartLocalPlayer() { _current = this; }

    //called while the load screen covers the view: once the peer can take part again (the server has
    //placed it in the next instance) it counts as spawned and the load screen fades out
    public void Network_DungeonChange()
    {
        if (!_isPlayerActive)
            return;

        _spawningIntoNextScene = false;
        _hasSpawned_peer = true;
        LoadSceneManager._current._fadeIn = false;
    }

    public void Awake()
    {
        if (_player == null)
            _player = GetComponent<Player>();
    }

    //turns the peer's colliders off while it cannot receive packets, back on when it can
    public void Update_PlayerActive(bool _active)
    {
        _isPlayerActive = _active;

        foreach (Collider _col in GetComponentsInChildren<Collider>())
            _col.enabled = _active;
        // Its melee hit box stays shut until a swing opens it.
        _player._pCombat.Server_DisableHitboxObjects();
    }

    //on the peer's own client, covers the screen while the next scene loads
    public void Client_HUDPreparation()
    {
        if (!isLocalPlayer || LoadSceneManager._current == null)
            return;

        LoadSceneManager._current.Init_LoadScreen();
    }

    //places the peer at its committed spawn position; the transition is then done
    public void Init_PlayerShift()
    {
        transform.position = _playerSpawnPosition;
        _spawningIntoNextScene = false;
    }
}
