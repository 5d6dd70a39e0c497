using UnityEngine;

/// <summary>Marks a point in the arena the slime diva can move to (the one nearest its target).</summary>
public class SlimeDivaPosition : MonoBehaviour
{
}
