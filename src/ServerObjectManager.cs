using UnityEngine;
using Mirror;

/// <summary>Creates and removes networked objects on the server.</summary>
public static class ServerObjectManager
{
    /// <summary>Makes a copy of the prefab at the position and spawns it on all clients.</summary>
    public static GameObject Spawn(GameObject _prefab, Vector3 _position)
    {
        GameObject _object = Object.Instantiate(_prefab, _position, Quaternion.identity);
        NetworkServer.Spawn(_object);
        return _object;
    }

    public static void Destroy(GameObject _object)
    {
        NetworkServer.Destroy(_object);
    }
}
