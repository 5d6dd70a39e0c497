using UnityEngine;

/// <summary>
/// The projectiles a ranged or magic weapon fires.
/// </summary>
[CreateAssetMenu(fileName = "projectileSet_", menuName = "ScriptableObjects/Item/Weapon Projectile Set", order = 3)]
public class ScriptableWeaponProjectileSet : ScriptableObject
{
    [Header("Weapon Projectiles")]
    public GameObject[] _projectiles = new GameObject[0];
}
