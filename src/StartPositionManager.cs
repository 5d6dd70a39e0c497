using UnityEngine;

/// <summary>
/// Root object of an instanced scene that tells where peers spawn: the default spawn position and
/// the random shift limit on each axis applied around it.
/// </summary>
public class StartPositionManager : MonoBehaviour
{
    [Header("Start Position")]
    [SerializeField] public Transform _defaultSpawnPosition;
    [SerializeField] public Vector3 _shiftLimit;
}
