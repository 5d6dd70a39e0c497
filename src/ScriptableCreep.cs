/*
 * Holds one creep kind's data as an editor-created asset. CreepSpawner reads it: it spawns the
 * prefab, uses the name in kill announcements, uses the respawn buffer to time respawns, and uses
 * the kinematic flag while a creep spawns.
 */
using UnityEngine;
using Mirror;

[CreateAssetMenu(fileName = "creep_", menuName = "ScriptableObjects/Entity/Creep", order = 1)]
public class ScriptableCreep : ScriptableObject
{
    [Header("Creep Info")]
    public string _creepName;
    /// <summary>
    /// Server_NewCreepObject spawns this prefab at the world origin, then parents it and moves it
    /// to a spawn position.
    /// </summary>
    public GameObject _creepObject;

    [Header("Creep Stats")]
    public int _creepLevel;
    public bool _unkillable;
    /// <summary>Behaviour component (on the creep prefab) that drives this creep.</summary>
    public CreepBehavior _creepBehavior;
    [Space]
    public StatStruct _creepStatStruct;

    [Header("Combat")]
    public DamageType _creepDamageType;
    public ScriptableCombatElement _combatElement;
    public int _baseDamage;
    public bool _canParry;
    [Space]
    public ConditionSlot[] _selfApplyConditions;

    [Header("Resistances")]
    public ConditionDampenSlot[] _conditionDampenSlots;

    [Header("Pain / Hitstun")]
    [Range(0, 256)] public int _basePainStateChance;
    public float _hitStunBuffer;
    public float _parryStunMod;
    public float _parryStaggerDuration = 2f;
    public bool _faceTargetWhenHurt;
    public bool _immuneToKnockback;

    [Header("Aggro / Threat")]
    public CreepAssistType _creepAssistType;
    public bool _canAggro;
    public bool _dontFollowAggroTarget;
    public bool _playMapInstanceActionMusic;
    public float _detectionRadius = 15f;
    [Space]
    public int _levelDifferenceToIgnore;
    [Range(0, 100)] public int _awarenessChance;

    [Header("Item Drops")]
    public int _currencyDropBonus;
    public ItemDrop[] _itemDrops;

    [Header("Spawning / Death")]
    public CreepCondition _condition;
    public DeathCondition _deathCondition = DeathCondition.Default;
    public float _setRespawnBuffer;
    /// <summary>
    /// When a dead creep's respawn roll fails, CreepSpawner.Update refills its countdown from this
    /// value, so it waits the same time again.
    /// </summary>
    public float _respawnBuffer;

    [Header("Movement / Pathfinding")]
    public bool _makeKinematicOnDeath;
    /// <summary>
    /// When true, the spawn-time kinematic freeze is skipped, and Revert_Kinematic sets the
    /// rigidbody's kinematic flag back to this value.
    /// </summary>
    public bool _alwaysKinematic;
    public bool _ignoreGravity;
    [Space]
    public PathfindingParams _pathfindParams;

    [Header("Visual / Audio")]
    public GeneralCreepVisual _generalCreepVisual;
    public GeneralCreepAudio _generalCreepAudio;

    public void OnValidate()
    {
       
    }
}
