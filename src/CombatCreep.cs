using UnityEngine;

public enum CreepStates : byte { Idle, Staggered, Dead }
public enum CreepPosStates : byte { IdlePosition }

/// <summary>
/// Combat side of a creep: the weapon object it attacks with (its Statistics_Weapon adds attack),
/// its combat stats, its current target and its combat state.
/// </summary>
public class CombatCreep : MonoBehaviour
{
    [Header("Combat Creep")]
    public GameObject _creepWeapon;
    public StatStruct _statStruct;
    public GameObject _combatTarget;
    public CreepStates _currentState;
    public CreepPosStates _currentCreepPosState;
}
