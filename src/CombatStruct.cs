using UnityEngine;

/// <summary>
/// Attack snapshot an attacker hands to the receiver of a hit (direction it swung from).
/// </summary>
[System.Serializable]
public class CombatStruct
{
    public Quaternion _attackRotation;
    public Vector3 _attackDirection;

    public CombatStruct(Quaternion _attackRotation)
    {
        this._attackRotation = _attackRotation;
        _attackDirection = _attackRotation * Vector3.forward;
    }
}
