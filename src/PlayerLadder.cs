using UnityEngine;

/// <summary>
/// Marks a climbable ladder or rope: climbing checks look for it on the parent of the collider they
/// touch.
/// </summary>
public class PlayerLadder : MonoBehaviour
{
}
