using UnityEngine;

/// <summary>
/// Scene object (under "map_events") holding every pattern a dungeon map can generate; the pattern
/// manager copies the generated one from here.
/// </summary>
public class InstancePatternDealer : MonoBehaviour
{
    [Header("Instance Pattern Dealer")]
    public InstancePattern[] _instancePatterns = new InstancePattern[0];
}
