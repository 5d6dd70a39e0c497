using UnityEngine;

/// <summary>
/// An object a projectile spawns at a transform some time after its spawn trigger.
/// </summary>
[System.Serializable]
public class DelaySpawn
{
    public GameObject _objectToSpawn;
    public Transform _parentTransform;
    public float _spawnDelay;
    [Tooltip("Index of this entry in the projectile's list.")]
    public int _spawnIndex;
}
