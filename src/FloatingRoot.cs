using UnityEngine;

/// <summary>
/// Anchor of an entity's floating numbers; _xDir holds the side (true = right) each of the 16
/// rotating number slots drifts to.
/// </summary>
public class FloatingRoot : MonoBehaviour
{
    public bool[] _xDir = new bool[16];
}
