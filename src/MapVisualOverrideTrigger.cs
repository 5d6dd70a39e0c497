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

        other.GetComponent<Player>().mySynq.Net_OverrideMapInstanceVisuals(_setMapInstance, _overrideVisuals);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerExit(Collider other)
    {
        if (other.tag != "Player")
            return;
    }
}
