using Mirror;
using UnityEngine;

/// <summary>
/// A transport zone object at a spawn point; the server turns it on for everyone when a player
/// arrives through it.
/// </summary>
public class PortalBehavior : NetworkBehaviour
{
    [Header("Transport Zones")]
    public Collider[] _transportZones = new Collider[0];
    public ParticleSystem _transportEffect;

    [ClientRpc]
    public void Rpc_InitTransportZones()
    {
        gameObject.SetActive(true);

        foreach (Collider _zone in _transportZones)
        {
            if (_zone != null)
                _zone.enabled = true;
        }

        if (_transportEffect)
            _transportEffect.Play();
    }
}
