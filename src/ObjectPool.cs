using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool of the PoolManager: the prefab it copies, the tag it is asked for by, its container
/// and the objects made so far, with the growth settings the manager raises over time.
/// </summary>
[System.Serializable]
public class ObjectPool
{
    public string Tag;
    public string Container; // name of the container object made for the pool
    public GameObject FabObject;
    public int AmountToPool;

    [Header("Runtime")]
    public List<GameObject> CurrentObjectList = new List<GameObject>();
    public int lf_CurrentSize;
    public int lf_SetRegeneration; // extra objects made on each growth, raised while the pool is small
    public float lf_SetRegenetationTime;
    public Transform SpawnObjsContainer;

    public Transform SetSpawnObjsContainer { set => SpawnObjsContainer = value; }
    public int CurrentListSize => lf_CurrentSize;
}
