using Mirror;
using UnityEngine;

/// <summary>
/// Replicates a boss creep's attack state to every peer (the hook runs the creep's handler there)
/// and spawns the server-side objects its attacks make.
/// </summary>
public class ServerParameters : NetworkBehaviour
{
    [SyncVar(hook = nameof(OnChangeKingGolemState))]
    public CreepBehavior_kingGolem.KingGolemState _currentParam_kingGolemState;

    [Server]
    public void ServerCurrentSetState(CreepBehavior_kingGolem.KingGolemState _state)
    {
        CreepBehavior_kingGolem.KingGolemState _old = _currentParam_kingGolemState;
        _currentParam_kingGolemState = _state;
        // Setting the same state again still acts, so a repeated attack spawns again.
        if (_old == _state) OnChangeKingGolemState(_old, _state);
    }

    public void OnChangeKingGolemState(CreepBehavior_kingGolem.KingGolemState _old, CreepBehavior_kingGolem.KingGolemState _new)
    {
        CreepBehavior_kingGolem _golem = GetComponent<CreepBehavior_kingGolem>();
        if (_golem != null) _golem.Handle_KingGolemServerParams();
    }

    /// <summary>
    /// Makes an object at a point: on the server only, spawned to the clients when _spawnOnNetwork
    /// is set (and it has a NetworkIdentity); _parentToServer keeps it under the network manager.
    /// Removed after _lifetime seconds (0 keeps it).
    /// </summary>
    public static GameObject MakeServerIns(GameObject _prefab, Vector3 _position, Quaternion _rotation, bool _parentToServer, bool _spawnOnNetwork, float _lifetime)
    {
        if (_prefab == null || !NetworkServer.active) return null;
        GameObject _obj = Instantiate(_prefab, _position, _rotation);
        if (_parentToServer && NetworkManager.singleton != null) _obj.transform.SetParent(NetworkManager.singleton.transform);
        bool _networked = _spawnOnNetwork && _obj.GetComponent<NetworkIdentity>() != null;
        if (_networked) NetworkServer.Spawn(_obj);
        if (_lifetime > 0) Destroy(_obj, _lifetime);
        return _obj;
    }

    /// <summary>Spawns a creep's bullet (made on the server) to the clients.</summary>
    public static void SetAttackBullets(GameObject _bullet)
    {
        if (_bullet == null || !NetworkServer.active) return;
        if (_bullet.GetComponent<NetworkIdentity>() != null) NetworkServer.Spawn(_bullet);
    }
}
