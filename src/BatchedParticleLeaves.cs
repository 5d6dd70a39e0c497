using UnityEngine;

/// <summary>
/// Marks the batched leaf particle system of a map's environment group; the map instance tunes
/// its emission from the weather and flags it windy.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class BatchedParticleLeaves : MonoBehaviour
{
    [Header("Batched Particle Leaves")]
    public bool _isWindy;
}
