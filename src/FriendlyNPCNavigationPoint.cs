using UnityEngine;

/// <summary>
/// A waypoint of a friendly NPC's walk: where it is, how long (in frames) the NPC waits there and
/// which waypoint comes next.
/// </summary>
public class FriendlyNPCNavigationPoint : MonoBehaviour
{
    public int _nextWaypoint;
    public float _bufferDelayTime;

    public Vector3 _transformPoint => transform.position;
}
