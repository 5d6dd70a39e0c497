using System.Collections.Generic;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{

    [Header("Map Instance Spawn Point")]
    public string _spawnPointTag;
    [SerializeField] public MapInstance _mapInstance;
    // Transport zones (portals) switched on for a peer that arrives at this point.
    [SerializeField] public List<GameObject> _transport = new List<GameObject>();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnValidate()
    {
#if UNITY_EDITOR
        SpawnPoint instance = this;
        UnityEditor.SerializedObject myref = new UnityEditor.SerializedObject(instance);
        myref.ApplyModifiedProperties();
#endif
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        SpawnPoint instance = this;
        instance._mapInstance = GetComponentInParent<MapInstance>();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(transform.position, 0.25f);
    }
}
