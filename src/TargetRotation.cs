using UnityEngine;
using Mirror;

/// <summary>
/// Aim point of an entity, a child object that turns with it; carries the identity of the entity
/// it belongs to.
/// </summary>
public class TargetRotation : MonoBehaviour
{
    public NetworkIdentity _networkIdentity;

    public void Awake()
    {
        if (_networkIdentity == null) _networkIdentity = GetComponentInParent<NetworkIdentity>();
    }
}
