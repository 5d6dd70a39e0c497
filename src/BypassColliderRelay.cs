using UnityEngine;

/// <summary>
/// Sits on a child collider of a creep and hands the contacts it gets on to the creep's push
/// collision, so the physical collider can stay separate from the creep root.
/// </summary>
public class BypassColliderRelay : MonoBehaviour
{
    public GameObject _relayTarget;
    public CreepPushCollision _pushCollision;

    public void Initialize(GameObject _target)
    {
        _relayTarget = _target;
        _pushCollision = _target.GetComponentInChildren<CreepPushCollision>();
    }

    public void OnTriggerStay(Collider other)
    {
        if (_pushCollision != null) _pushCollision.Init_CollisionCheck(other);
    }

    public void OnCollisionStay(Collision _collision)
    {
        if (_pushCollision != null) _pushCollision.Init_CollisionCheck(_collision.collider);
    }
}
