using System;
using System.Collections;
using UnityEngine;
using Mirror;

public partial class Creep
{
    [Header("Spawner / Instance")]
    public MapInstance _attachedMapInstance;
    public bool _isDead;
    public bool _isSpawned;
    public bool _behaviorActive;

    [Header("Colour Table")]
    /// <summary>Colours looked up by index: element colours first, status glow colours from 11 on.</summary>
    public Color[] _colorTable = new Color[0];

    /// <summary>Raised on the server when the creep dies, with its killer.</summary>
    public event Action<OnKilledBase> OnApply_Death;
    /// <summary>Undoes the creep's spawn posture (floating, dashing ...) when it is unspawned.</summary>
    public Action OnRemove_Posture;

    /// <summary>The GUI that draws this creep's nameplate.</summary>
    public StatusEntityGUI ref_GUIManager => _statusEntity._statusEntityGUI;

    /// <summary>Switches the creep's behaviour scripts (behaviour, pathfinder, wandering) on or off.</summary>
    public bool CreepBehavior_IsBehavingActive
    {
        get => _behaviorActive;
        set
        {
            _behaviorActive = value;
            if (_creepBehavior != null) _creepBehavior.enabled = value;
            if (_pathFindCtrl != null && value) _pathFindCtrl.ReEnable_Pathfinding();
            if (_wanderBehavior != null) _wanderBehavior._disableWanderBehavior = !value || _suppressWandererBehavior;
        }
    }

    public Color GetColorGivenIndex(int _index)
    {
        if (_index >= 0 && _index < _colorTable.Length) return _colorTable[_index];
        return _defaultGlowColor;
    }

    public static readonly Color _defaultGlowColor = new Color(93f / 255f, 89f / 255f, 80f / 255f);

    [ServerCallback]
    public void CreepUpdate_MapInstance(MapInstance _mapInstance)
    {
        _attachedMapInstance = _mapInstance;
        if (_parentCreepSpawner == null) _parentCreepSpawner = GetComponentInParent<CreepSpawner>();
    }

    /// <summary>
    /// Picks one of the spawner's stat modifiers by its chance (the first that passes its roll) and
    /// puts its tag on the creep, so every client loads the same modifier.
    /// </summary>
    [ServerCallback]
    public void Creep_SetBonusStats(StatModifierSlot[] _modifierSlots)
    {
        _statModifierTag = "EMPTY";
        if (_modifierSlots == null) return;

        foreach (StatModifierSlot _slot in _modifierSlots)
        {
            if (_slot == null || _slot._statModifier == null) continue;
            if (UnityEngine.Random.value > _slot._chance) continue;

            _statModifierTag = _slot._statModifier._gName;
            _scriptStatModifier = _slot._statModifier;
            return;
        }
    }

    /// <summary>Readies a fresh creep: data, pathfinder, model, stats and its behaviour's spawn step.</summary>
    [ServerCallback]
    public void Init_CreepBehavior()
    {
        if (_creepBehavior == null) _creepBehavior = GetComponent<CreepBehavior>();
        if (_creepLevel <= 0) _creepLevel = _scriptCreep._creepLevel;

        _isDead = false;
        _isSpawned = true;
        _disableAggro = false;

        if (_pathFindCtrl != null)
        {
            Server_SetPathFinderParameters();
            Reset_Creep();
        }
        if (_creepObject == null && _scriptCreep._generalCreepVisual.i_model != null)
        {
            Spawn_CreepObject();
            _creepObject = transform.GetChild(transform.childCount - 1).gameObject;
        }

        if (_scriptStatModifier == null) _scriptStatModifier = ScriptableObject.CreateInstance<ScriptableStatModifier>();
        BaseCreep_OnSpawn();
        // The data names the prefab's behaviour; the creep runs its own copy of it.
        if (_creepBehavior == null || _creepBehavior.gameObject != gameObject) _creepBehavior = GetComponent<CreepBehavior>();

        _statusEntity._currentHealth = Mathf.Max(1, _statStruct._maxHealth);
        // Its awareness rests where it stands now (it was spawned at the origin, then placed).
        _creepAwareness.Init_InterestPoint(transform.position);
        if (_creepBehavior != null)
        {
            _creepBehavior._currentCreepBehaviorState = CreepBehavior.CreepBehaviorState.idle;
            _creepBehavior.Server_Behavior_OnSpawn();
        }
        CreepBehavior_IsBehavingActive = false;
    }

    /// <summary>Adds the spawner's chosen death callback (respawn bookkeeping and the like).</summary>
    public void SetEvent_OnApply_Death(Action _onDeath)
    {
        OnApply_Death += (OnKilledBase _killedBase) => _onDeath();
    }

    /// <summary>
    /// Lifts the creep to the level of the players in its map instance (plus the bonus) and scales
    /// its attack and health by the levels gained.
    /// </summary>
    [ServerCallback]
    public void Apply_LevelScalingValues(OnLocalApplyBase _applyBase)
    {
        int _targetLevel = _creepLevel;
        if (_attachedMapInstance != null)
        {
            foreach (NetworkIdentity _peer in _attachedMapInstance._peersInInstance)
            {
                PlayerStats _stats = _peer != null ? _peer.GetComponent<PlayerStats>() : null;
                if (_stats != null && _stats._currentLevel > _targetLevel) _targetLevel = _stats._currentLevel;
            }
        }
        _targetLevel += _applyBase._levelBonus;

        int _gained = _targetLevel - _creepLevel;
        if (_gained <= 0) return;

        float _scale = 1f + _gained * _applyBase._statScalePerLevel;
        _creepLevel = _targetLevel;
        _statStruct._level = _targetLevel;
        _statStruct._atk = Mathf.RoundToInt(_statStruct._atk * _scale);
        _statStruct._maxHealth = Mathf.RoundToInt(_statStruct._maxHealth * _scale);
        _statusEntity._currentHealth = Mathf.Max(1, _statStruct._maxHealth);
    }

    /// <summary>Kills the creep with its death effects; the killer is its current target.</summary>
    [ServerCallback]
    public void Kill_Creep()
    {
        if (_isDead) return;

        GameObject _killer = _aggroedNetObj != null ? _aggroedNetObj.gameObject : null;
        _isDead = true;
        _statusEntity._currentHealth = 0;
        if (_creepBehavior != null) _creepBehavior._currentCreepBehaviorState = CreepBehavior.CreepBehaviorState.dead;
        CreepBehavior_IsBehavingActive = false;

        BaseCreep_OnDeath();
        Reset_AggroParameters();
        Server_AwardExperience(_killer);
        // The killer's quests count the kill (on its own client).
        if (_killer != null && _killer.TryGetComponent(out PlayerQuesting _killerQuests)) _killerQuests.Target_Query_CreepKillProgress(_scriptCreep._creepName);
        OnApply_Death?.Invoke(new OnKilledBase(this, _killer));
    }

    /// <summary>
    /// Removes the creep without loot, sound or effects (a spawner clearing its pool); the death
    /// callbacks run only when asked for.
    /// </summary>
    [ServerCallback]
    public void Kill_Creep_SilentDeath(bool _invokeDeathEvents)
    {
        if (_isDead) return;

        _isDead = true;
        _statusEntity._currentHealth = 0;
        if (_creepBehavior != null) _creepBehavior._currentCreepBehaviorState = CreepBehavior.CreepBehaviorState.dead;
        CreepBehavior_IsBehavingActive = false;
        _statModifierTag = "EMPTY";
        _glowMaterialIndexes.Clear();
        Reset_AggroParameters();

        OnRemove_Posture?.Invoke();
        Toggle_ModelRend(false);

        if (_invokeDeathEvents) OnApply_Death?.Invoke(new OnKilledBase(this, null));
    }

    /// <summary>A living creep whose health has run out dies on the server.</summary>
    public void LateUpdate()
    {
        if (!isServer || !_isSpawned || _isDead) return;
        if (_statusEntity._currentHealth <= 0) Kill_Creep();
    }

    /// <summary>Pushes the creep (a parry knock or a dash) by setting its rigidbody velocity.</summary>
    [ServerCallback]
    public void Command_PArry_AdjustVelocity(Vector3 _velocity)
    {
        if (_creepRB != null) _creepRB.velocity = _velocity;
    }

    /// <summary>Stops the creep's pathing for the given time (the longest pending lock wins).</summary>
    [ServerCallback]
    public void DisableMovement_ForTime(float _time)
    {
        if (_pathFindCtrl == null) return;
        _pathFindCtrl.CancelInvoke(nameof(RaycastPathFinder.ReEnable_Pathfinding));
        _pathFindCtrl.Disable_Pathfinding(_time);
    }

    /// <summary>
    /// The player who killed the creep gains its experience (the exp of its stat struct); reaching the
    /// exp the next level needs passes a level.
    /// </summary>
    [ServerCallback]
    public void Server_AwardExperience(GameObject _killer)
    {
        if (_killer == null || !_killer.TryGetComponent(out PlayerStats _stats) || _statStruct.currentEXP <= 0) return;
        int _next = _stats._statStruct.currentEXPToNextLevel;
        _stats.GainExp(_statStruct.currentEXP, _next > 0 && _stats._currentExp + _statStruct.currentEXP >= _next ? 1 : 0);
    }
}
