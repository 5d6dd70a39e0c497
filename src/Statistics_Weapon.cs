using UnityEngine;

/// <summary>
/// Stat sheet carried by a weapon object; its _stacc adds to the wielder's attack.
/// </summary>
public class Statistics_Weapon : MonoBehaviour
{
    [Header("Weapon Statistics")]
    public StatStruct _statStruct;
}
