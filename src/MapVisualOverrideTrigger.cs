using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Applies override visuals for one map instance when a Player-tagged collider enters.
/// </summary>
public class MapVisualOverrideTrigger : MonoBehaviour
{
    [SerializeField] public MapInstance _setMapInstance;
    [SerializeField] public MapInstanceVisuals _overrideVisuals;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider other)
    {
        // Tag check comes first so GetComponent<Player> runs only on player colliders.
        if (other.tag != "Player")
            return;

        Net_OverrideMapInstanceVisuals(other.GetComponent<Player>(), _setMapInstance, _overrideVisuals);
    }

    /// <summary>
    /// Visuals are each client's own view, so the override applies only when the local player is
    /// the one that entered.
    /// </summary>
    public void Net_OverrideMapInstanceVisuals(Player _p, MapInstance _instance, MapInstanceVisuals _visuals)
    {
        if (_p == null || _p != Player._mainPlayer || _instance == null || _visuals == null)
            return;

        _instance._setOverrideVisuals = _visuals;
        _instance._useOverrideVisuals = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerExit(Collider other)
    {
        if (other.tag != "Player")
            return;

        // Leaving the zone ends the override for the local player's view.
        if (other.GetComponent<Player>() == Player._mainPlayer)
            _setMapInstance._useOverrideVisuals = false;
    }
}
