using Mirror;
using UnityEngine;

/// <summary>How a creep's behaviour responds to players it detects.</summary>
public enum CreepReaction { Neutral, Defensive, Aggressive }

public abstract class CreepBehavior : MonoBehaviour
{
    /// <summary>Idle, drawn to a point of interest, fighting a target, or dead.</summary>
    public enum CreepBehaviorState { idle, respond, engage, dead }

    public CreepBehaviorState _currentCreepBehaviorState;
    public CreepReaction _reaction = CreepReaction.Aggressive;
    [HideInInspector] public Creep _baseCreep;
    [HideInInspector] public StatusEntity _statusEntity;
    [HideInInspector] public ScriptableCreep _scriptCreep;
    public Collider[] _creepTriggerColliders;
    public CombatCollider[] _creepCombatColliders;

    [Header("General Behavior Params")]
    public float _resetBehaviorOnSpawnTime;
    public bool _attackAnimSmoothReset;

    [Space]
    [Header("Dashing")]
    [SerializeField] public float _distanceToDash;
    [SerializeField] public bool _dashIfNearTarget;

    [Header("Projectiles")]
    [SerializeField] public Transform _projectileAimerPos;
    [SerializeField] public GameObject[] _setProjectiles;

    /// <summary>
    /// Server check used to gate per-frame behaviour, so clients never run Behavior_OnUpdate or
    /// Behavior_OnFixedUpdate.
    /// </summary>
    public bool IsBehaviorServer()
    {
        if (_baseCreep.isServer)
        {
            return true;
        }

        return false;
    }

    public virtual void Awake()
    {
        _statusEntity = GetComponent<StatusEntity>();

        _baseCreep = GetComponent<Creep>();
        // Read from the sibling Creep during Awake, so the Creep must already have its scriptable
        // data assigned by then.
        _scriptCreep = GetComponent<Creep>()._scriptCreep;
    }
    public virtual void Update()
    {
        if (IsBehaviorServer())
        {
            Behavior_OnUpdate();
        }
    }

    public void FixedUpdate()
    {

        if (IsBehaviorServer())
        {
            Behavior_OnFixedUpdate();
        }
    }

    public void Play_CreepAttackSound(int _value)
    {
    }

    /// <summary>
    //TIMED BEHAVIOR STATE STUFF
    /// </summary>

    // Hooks the creep kinds override (and may chain to with base.X()); the base does nothing.
    public virtual void Behavior_OnHurt() { }
    public virtual void Behavior_OnFixedUpdate() { }
    public virtual void Behavior_OnUpdate() { }
    public virtual void Reset_Behavior() { }

    #region Non Abstract Behavior Functions

    public virtual void Server_Behavior_OnSpawn()
    {
        // This function can be overriden to execute specific behavior on the creep
        // upon spawning in.
    }

    public void VelocityDash_Forward(float _velocityAmount)
    {
        _baseCreep.Command_PArry_AdjustVelocity(transform.forward * _velocityAmount);

        // Each lock replaces the pending one, so the dash's two-second lock, set last, is the one
        // that holds.
        _baseCreep.DisableMovement_ForTime(_resetBehaviorOnSpawnTime + 12f);
        _baseCreep.DisableMovement_ForTime(2.0f);
    }

    public void Generate_Projectile(int _index)
    {
    }
    #endregion
}
