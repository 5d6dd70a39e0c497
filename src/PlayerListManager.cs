using UnityEngine;

/// <summary>
/// Canvas holder of the in-world lists; floating damage numbers are parented under its container.
/// </summary>
public class PlayerListManager : MonoBehaviour
{
    public GameObject _floatingNumberContainer;
}
