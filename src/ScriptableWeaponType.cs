/*
 * Inspector data for one weapon type: damage type and weight, switches for ranged use, shields and
 * wall knockback, swing count and timing, hitbox size, timing and damage, force applied on attack,
 * per-mastery combat parameters plus the set in use, animation clip handles, mesh display
 * placement and sounds. The class itself has no behaviour, and OnValidate is empty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "weaponType_", menuName = "ScriptableObjects/Game Logic/Weapon Type", order = 0)]
public class ScriptableWeaponType : ScriptableObject
{
    [Header("Scriptable Weapon Type")]
    public string _weaponTypeName;
    public DamageType _combatType;
    public DamageWeight _damageWeight;

    [Tooltip("Bool to check if it's ranged, so that it auto strafes while attacking.")]
    public bool _isRangedWeapon;

    [Tooltip("If false, this will disable the shield / shield slot on the player character. (Two handed / heavy weaponry)")]
    public bool _allowShield;

    [Tooltip("If false, jump attacking up against the wall will not knock the player back with a klang sound.")]
    public bool _canWallKnockback;

    [Header("Standard Attack Parameters")]
    [Tooltip("How many weapon swing animations are in this weapon type? Goes up to 3 (index 0, so index 2)"), Range(0, 2)] public int _maxSwingStates;
    /// <summary>
    /// The range runs from 0 down to −99.9, so the slowdown is entered as zero or a negative
    /// number.
    /// </summary>
    [Range(0f, -99.9f)] public float _movSpeedDecrease;
    [Range(0f, 85.65f)] public int[] _weaponAttackForce;

    [Space]
    public float _attackActionBuffer;
    public float _attackSwingCooldown, _maxComboResetBuffer;

    [Space]
    [Range(0f, 0.8f)] public float _hitboxTime;
    [Range(0f, 1f)] public float _damagePercent;
    public float _hitboxPersistantTime;
    public float _percentAdjustEachHit;
    public bool _isHitboxPersistantDamage;

    [Space]
    public Vector3 _hitboxScale;
    public Vector3 _hitboxCenter;

    [Header("On Attack Move / Push Force (Applied on Animation Event)")]
    public float _attackMoveForce;
    public float _attackMoveForceDampen;

    [Header("Weapon Type Mastery Levels")]
    public WeaponTypeCombatParams[] _weaponTypeCombatParams;
    [Tooltip("Swing parameters in use for this weapon type.")]
    public WeaponTypeCombatParams _combatParams;

    [Header("General Animation Clip Params")]
    public string _weaponTypeSheatheClipHandle;
    public string _weaponTypeAttackClipHandle;
    public float _smoothBetweenClips;

    [Header("Weapon Mesh Display")]
    public WeaponRenderDisplaymode _weaponDisplayMode;
    public Vector3 _weaponChargeEffectPosition;
    /// <summary>
    /// The base and end positions are separate vectors; between them they place the weapon trail.
    /// </summary>
    public Vector3 _weaponTrailBasePosition, _weaponTrailEndPosition;

    [Space]
    public int _backWeaponIndex;
    public bool _hidePutAwayWeapon;

    [Tooltip("Put thine boobs together on the character if they hold the weapon. (Bows, Polearms, etc).")]
    public bool _lockBoobOnTakeOut;

    [Header("Weapon Type Audio")]
    public AudioClip[] _takeOutWeaponSfx;
    public AudioClip[] _chargeWeaponSfx;
    public AudioClip[] _weaponSwingSfx;

    public void OnValidate()
    {

    }
}

/// <summary>
/// How a weapon type's mesh is shown; set per weapon type in the inspector.
/// </summary>
public enum WeaponRenderDisplaymode
{
}
