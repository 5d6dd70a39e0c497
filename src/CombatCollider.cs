/*
 * A damaging hitbox owned by a player, a creep, a skill, a projectile or an object. When its
 * trigger meets a target, Init_DamageCollide records the target in a buffer pool, so it is hit
 * once per opening or once per _outputBuffer seconds. Player and creep targets go to
 * Calculate_Damage with their level, defence, magic defence and evasion, and breakables are broken
 * directly. Calculate_Damage takes the attacker's attack from the parent player or creep, the
 * skill or the projectile, gets a result from StatLogics or CombatManager, and Apply_Damage hands
 * it to the target's ITakeDamage. Update closes the hitbox after _timeBeforeColliderDisable, or
 * for client-side hitboxes opens it for 0.15 s every _timeBeforeColliderEnable seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class CombatCollider : MonoBehaviour
{
    /// <summary>
    /// Owner whose stats feed the damage, set by Get_ParentObjectInfo and passed to the target as
    /// the damage source.
    /// </summary>
    public GameObject _parentObject;

    public ScriptableWeapon _scriptWeapon;
    
    /// <summary>
    /// Stats of the owning player or creep; Get_ParentObjectInfo or SetEntityBaseStats fills them.
    /// </summary>
    public PlayerStats _isParentPlayer;
    public PlayerStats _hitPlayer;
    public Creep _isParentCreep;
    public Creep _hitCreep;
    public SkillObject _skillObject;
    public ProjectileObject _projectileObject;

    [Header("Damage Collider Params")]
    public ScriptableCombatElement _combatElement;
    public DamageType _dmgType;
    public CombatColliderType _colliderType;
    public DmgColliderType _dmgColliderType;
    public Collider _collider;
    public bool _isActive;
    public bool _triggerAudioEffect;

    public bool _disableCollider;
    public bool _applyToParent;
    [Space]
    public bool _clientsideHitbox;
    /// <summary>
    /// Countdown to the next pulse of a client-side hitbox.
    /// </summary>
    public float _clientSideBuffer;
    
    [Tooltip("Damage creeps.")]
    public bool _damageCreeps;
    
    [Tooltip("Ignores I frames on player characters.")]
    public bool _ignoreIFrames;

    [Tooltip("Ignores evasion on all counts.")]
    public bool _ignoreEvasionChance;

    [Tooltip("Ignores critical strike chance for both physical and magical counts.")]
    public bool _ignoreCriticalChance;

    [Tooltip("Resets the critical strike chance roll each time this hitbox re-enables. Should default to true.")]
    public bool _resetCritChanceOnEnable;

    [Tooltip("Primarily for player characters. Provides a flattening effect on them if they collide with this hitbox.")]
    public bool _flattenEntityEffect;

    [Tooltip("Primarily for player characters. Could be possible to have creeps be affected by this as well.")]
    public bool _disableOnHurt;

    [Tooltip("Primarily for creeps. They will not be hitstun from this attack.")]
    public bool _noHitstunChance;

    [Tooltip("Primarily for player characters. Players won't be able to block this attack.")]
    public bool _ignoreBlock;

    [Tooltip("If true, this hitbox can stagger an enemy if parried. Projectile objects will disregard this.")]
    public bool _canParryStagger;

    [Space]
    public int _damage;
    public Vector2 _damageRange;
    /// <summary>
    /// Awake turns 0 into 1.0.
    /// </summary>
    [Range(0, 2)] public float _damagePercent;
    [Range(0, 100)] public int _threatAmount;
    /// <summary>
    /// Written only on the player path that goes through CombatManager.
    /// </summary>
    public int _dmgOutput;
    [HideInInspector] public float _setPhysCritChance;
    [HideInInspector] public float _setMagicCritChance;

    [Space, Header("Collider Force")]
    public DamageWeight _dmgWeight;
    /// <summary>
    /// Overwritten on every frame by Cache_ColliderData for the Punchable, Knockable and Thrown
    /// weights.
    /// </summary>
    [Range(0, 85.65f)] public float _damageForce;
    [SerializeField] public bool _applyDirectionalForce;
    [SerializeField] public bool _forceOnlyCollider;

    [Header("Collider Timer")]
    [SerializeField] public float _timeBeforeColliderEnable;
    [SerializeField] public float _timeBeforeColliderDisable;

    [Header("Persistant Damage Buffering")]
    public bool _isPersistantDamage;
    /// <summary>
    /// Seconds a hit target stays buffered before it can be hit again. 0 keeps it buffered until
    /// the pool clears, and also makes Initalize_ColliderData start the force loop.
    /// </summary>
    public float _outputBuffer;
    /// <summary>
    /// One entry per target hit; an entry's _dmgBuffer counts down only when Handle_BufferParams
    /// runs.
    /// </summary>
    public List<DamageBuffer> _damageBufferPool = new List<DamageBuffer>();

    [Header("Total Hits")]
    [Range(0, 25)] public int _hitsToDisable;
    public float _percentAdjustEachHit;
    public int _currentHitsApplied;

    [Header("Applied Condition")]
    public ConditionSlot _scriptableConditionSlot;
    public bool _forceConditionApply;

    #region Initialization
    public void Awake()
    {
        // The first of box, sphere or capsule found wins; with none of them, _collider keeps its
        // inspector value.
        if(GetComponent<BoxCollider>())
        {
            _collider = GetComponent<BoxCollider>();
        }
        else if(GetComponent<SphereCollider>())
        {
            _collider = GetComponent<SphereCollider>();
        }
        else if(GetComponent<CapsuleCollider>())
        {
            _collider = GetComponent<CapsuleCollider>();
        }

        if(_damagePercent == 0)
        {
            _damagePercent = 1.0f;
        }
    }

    public void Start()
    {
        if(_hitsToDisable == 0)
        {
            _hitsToDisable = 10;
        }
        
        // Start and every OnEnable look up the owner again, so a hitbox moved under another parent
        // picks up the new owner's stats.
        Get_ParentObjectInfo();
    }

    public void OnEnable()
    {   
        Get_ParentObjectInfo();
        Initalize_ColliderData();
        // The hitbox opens: the targets its last opening hit may be hit again.
        _damageBufferPool.Clear();
    }
    #endregion

    public void Initalize_ColliderData()
    {
        // Only hitboxes without an output buffer run the force loop; the this != null test is
        // Unity's check for a destroyed component.
        if(_outputBuffer <= 0 && this != null)
        {
            StartCoroutine(Cache_ColliderData());
        }
    }

    public IEnumerator Cache_ColliderData()
    {
        // Loops once per frame until the component is disabled or destroyed, and OnEnable starts
        // it again. Example: a Knockable weight keeps _damageForce at 30 even if it is changed in
        // between; other weights leave it alone.
        while(this != null && this.isActiveAndEnabled)
        {
            switch(_dmgWeight)
            {
                case DamageWeight.Punchable:
                    _damageForce = 0.85f;
                break;
                case DamageWeight.Knockable:
                    _damageForce = 30.0f;
                break;
                case DamageWeight.Thrown:
                    _damageForce = 85.65f;
                break;

                default:
                break;
            }
            
            yield return new WaitForEndOfFrame();
        }
    }

    #region Parent Object
    public void Get_ParentObjectInfo()
    {
        // Falls back to the root object when there is no parent. A player parent is checked before a
        // creep parent.
        _parentObject = transform.parent != null ? transform.parent.gameObject : transform.root.gameObject;
        
        // Neither field is cleared first, so a value set earlier stays when the new parent lacks
        // that component.
        if(_parentObject != null && _parentObject.GetComponent<PlayerStats>())
        {
            _isParentPlayer = _parentObject.GetComponent<PlayerStats>();
        }else if(_parentObject != null && _parentObject.GetComponent<Creep>()){
            _isParentCreep = _parentObject.GetComponent<Creep>();
        }
    }

    /// <summary>Takes the attacker's stats from the given creep or player instead of the parent object (hitboxes of objects without stats).</summary>
    public void SetEntityBaseStats(Creep _creep, Player _player)
    {
        _isParentCreep = _creep;
        // A null player clears the player stats, and the creep argument replaces the creep stats
        // even when it is null.
        _isParentPlayer = _player != null ? _player._pStats : null;
    }

    public void Reset_CritChanceParams()
    {
        _setPhysCritChance = 0;
        _setMagicCritChance = 0;
    }
    #endregion

    #region Combat Calculations
    public void Update()
    {
        // Both kinds of hitbox let buffer entries expire. A plain hitbox also runs its disable
        // timer, while a client-side one pulses instead.
        if(!_clientsideHitbox)
        {
            Handle_BufferParams();
            Handle_ColliderParams();
        }
        else
        {
            Handle_BufferParams();

            // Example: with _timeBeforeColliderEnable 1, the collider opens for 0.15 s once a
            // second; with 0, it is opened again on every frame.
            _clientSideBuffer -= Time.deltaTime * 1;
            if(_clientSideBuffer <= 0)
            {
                _clientSideBuffer = _timeBeforeColliderEnable;
                LeanTween.delayedCall(0.15f, () => {
                    if(_collider != null) _collider.enabled = false;
                });

                _collider.enabled = true;
            }
        }
    }

    public void Handle_BufferParams()
    {
        // Entries only count down when damage persists or an output buffer is set. An entry added
        // with a 0 buffer never counts down, so it stays until the pool is cleared.
        if(_isPersistantDamage || _outputBuffer > 0)
        {
            for(int i = 0; i < _damageBufferPool.Count; i++)
            {
                if(i > _damageBufferPool.Count)
                {
                    break;
                }
                
                if(_damageBufferPool[i]._dmgBuffer > 0)
                {
                    _damageBufferPool[i]._dmgBuffer -= Time.deltaTime;
                    if(_damageBufferPool[i]._dmgBuffer <= 0)
                    {
                        _damageBufferPool.Remove(_damageBufferPool[i]);
                    }
                }
            }
        }
    }

    public void Handle_ColliderParams()
    {
        // A positive disable time counts down to closing the collider. Example: the creep swing's
        // 0.25 closes it a quarter second later and clears the pool, so the next swing can hit the
        // same targets.
        if(_timeBeforeColliderDisable > 0)
        {
            _hitsToDisable = 0;
            _timeBeforeColliderDisable -= Time.deltaTime * 1;
            if(_timeBeforeColliderDisable <= 0)
            {
                _collider.enabled = false;
                _damageBufferPool.Clear();
            }
        }
    }

        #region Trigger Collisions
    public void OnTriggerEnter(Collider other)
    {
        if(gameObject.activeInHierarchy)
        {
            // Any non-negative _timeBeforeColliderEnable lets the contact through; a negative
            // value makes the trigger ignore every contact.
            if(_timeBeforeColliderEnable > 0)
            {
                OnTriggerInitialize(other);
            }else if(_timeBeforeColliderEnable == 0){
                OnTriggerInitialize(other);
            }
        }
    }

    /// <summary>
    /// Stay lets a target still inside be hit again once its buffer entry has expired.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        if(_timeBeforeColliderEnable > 0)
        {
            OnTriggerInitialize(other);
        }else if(_timeBeforeColliderEnable == 0){
            OnTriggerInitialize(other);
        }
    }

    public void OnTriggerInitialize(Collider other)
    {
        // The switch tests the index of the layer named "Combat Trigger", not the other collider's
        // layer, so the same case runs for every contact. If the name maps to an index other than
        // 15, 17 or 18, or to none (-1), nothing is hit.
        switch(LayerMask.NameToLayer("Combat Trigger"))
        {
            // case Character interactable
            case 15: 
            // The type test passes unless both colliders are Environmental; for example, an
            // Environmental hitbox against another Environmental one is skipped, while any other
            // pair goes on to damage.
            if(other.GetComponent<CombatCollider>() && 
            other.GetComponent<CombatCollider>()._applyToParent == false && 
            (other.GetComponent<CombatCollider>()._colliderType != _colliderType || 
            other.GetComponent<CombatCollider>()._colliderType != CombatColliderType.Environmental))
            {
                Init_DamageCollide(other.gameObject, other.ClosestPointOnBounds(transform.position));
            }
            break;

            // case creep hitbox
            case 17:
            if(other.GetComponent<CombatCollider>() && 
            other.GetComponent<CombatCollider>()._applyToParent == false && 
            (other.GetComponent<CombatCollider>()._colliderType != _colliderType || 
            other.GetComponent<CombatCollider>()._colliderType != CombatColliderType.Environmental))
            {
                Init_DamageCollide(other.gameObject, other.ClosestPointOnBounds(transform.position));
            }
            break;

            // case object hitbox
            case 18:
            // Either a StatusEntity or a BreakableObject on the other object leads to the same
            // damage call.
            if(other.GetComponent<StatusEntity>())
            {
                Init_DamageCollide(other.gameObject, other.ClosestPointOnBounds(transform.position));
            }
            else if(other.GetComponent<BreakableObject>())
            {
                Init_DamageCollide(other.gameObject, other.ClosestPointOnBounds(transform.position));
            }
            break;
        }
    }
        #endregion

    public void Init_DamageCollide(GameObject _hitEntity, Vector3 _hitPoint)
    {
        // A target already hit is buffered: not hit again while its buffer lasts (on a plain hitbox, until it opens again).
        if(_damageBufferPool.Exists(_buffer => _buffer._hitEntity == _hitEntity))
            return;
        // With _outputBuffer 0 the entry never expires, so a target takes one hit per opening
        // until OnEnable or the disable timer clears the pool.
        _damageBufferPool.Add(new DamageBuffer { _hitEntity = _hitEntity, _dmgBuffer = _outputBuffer });

        // All hitboxes regardless.
        if(_colliderType != CombatColliderType.Projectile)
        {
            // Player targets are checked first and are hit regardless of _damageCreeps; creeps
            // need _damageCreeps, and breakables come last.
            if(_hitEntity.GetComponent<PlayerStats>())
            {
                _hitPlayer = _hitEntity.GetComponent<PlayerStats>();
                Statistics _playerStats = _hitPlayer.GetComponent<Statistics>();
                Calculate_Damage(_hitPlayer.GetComponent<ITakeDamage>(),  _hitPlayer._statStruct._level, _hitPlayer._statStruct._def, _hitPlayer._statStruct._magdef, _playerStats._endr.evds, _hitPoint);
            }
            else if(_hitEntity.GetComponent<Creep>() && _damageCreeps)
            {
                _hitCreep = _hitEntity.GetComponent<Creep>();
                // A creep's defensive stats are read from its combat script's object, not from the
                // Creep itself.
                Statistics _creepStats = _hitCreep._combatScript.GetComponent<Statistics>();
                Calculate_Damage(_hitCreep._combatScript.GetComponent<ITakeDamage>(),  _hitCreep._statStruct._level, _hitCreep._statStruct._def, _hitCreep._statStruct._magdef, _creepStats._endr.evds, _hitPoint);
            }
            else if(_hitEntity.GetComponent<BreakableObject>())
            {
                // Passing this hitbox's collider makes the breakable's own check see a
                // CombatCollider, so it breaks if this runs on the server.
                _hitEntity.GetComponent<BreakableObject>().OnTriggerEnter(_collider);
            }
        }
        else
        {
            // Projectiles find their target through StatusEntity, whose entity type picks the
            // path.
            StatusEntity _hitEntityObj = _hitEntity.GetComponent<StatusEntity>();

            if(_hitEntityObj != null)
            {
                Init_ProjectileCallback(_hitEntityObj, _hitPoint);
            }
        }
    }

    public void Init_ProjectileCallback(StatusEntity _hitEntity, Vector3 _hitPoint)
    {
        switch(_hitEntity._entityType)
        {
            case EntityType.Player:
            {
                _hitPlayer = _hitEntity.GetComponent<PlayerStats>();
                Statistics _playerStats = _hitPlayer.GetComponent<Statistics>();
                Calculate_Damage(_hitPlayer.GetComponent<ITakeDamage>(),  _hitPlayer._statStruct._level, _hitPlayer._statStruct._def, _hitPlayer._statStruct._magdef, _playerStats._endr.evds, _hitPoint);
            }
            break;

            case EntityType.Creep:
            {
                _hitCreep = _hitEntity.GetComponent<Creep>();
                Statistics _creepStats = _hitCreep._combatScript.GetComponent<Statistics>();
                Calculate_Damage(_hitCreep._combatScript.GetComponent<ITakeDamage>(),  _hitCreep._statStruct._level, _hitCreep._statStruct._def, _hitCreep._statStruct._magdef, _creepStats._endr.evds, _hitPoint);
            }
            break;

            case EntityType.Object:
            {
                // Object entities break through the StatusEntity's breakable reference.
                _hitEntity._breakableObject.OnTriggerEnter(_collider);
            }
            break;
        }
    }

    #region Damage Callbacks
    public void Calculate_Damage(ITakeDamage _damageable, int _recieverLevel, int _recieverDefense, int _recieverMagicDefense, float _recieverEvasion, Vector3 _hitPoint)
    {
        // An inactive hitbox deals no damage.
        if(gameObject.activeInHierarchy)
        {
            int _levelDifference = 0;
            StatStruct _statStruct = _parentObject.GetComponent<PlayerStats>() ? _isParentPlayer._statStruct : new StatStruct();
            
            // Each CalculateDamagePhysical call returns a new StatLogics that replaces _sl; the
            // magical case also uses it, with magic attack and magic defence.
            StatLogics _sl = new StatLogics();
            DamageType _setDmgType = new DamageType();
            switch(_dmgType)
            {
                case DamageType.PhysicalDamage:
                int _senderAttack = 0;
                switch(_colliderType)
                {
                    case CombatColliderType.Projectile:
                        _senderAttack = _projectileObject._projObjData._projObjAttackStat;
                    break;
                    case CombatColliderType.Skill:
                        _senderAttack = _skillObject._skillData._skillAttack;
                    break;
                    
                    default:
                        // A player owner's hitbox starts from the player's attack, which stays for
                        // tags not recalculated further down; other owners' stat struct is new and
                        // empty, so they start from zero attack.
                        _senderAttack = _statStruct._atk;
                    break;
                }
        
                _levelDifference = _senderAttack - _recieverDefense;
                _sl = _sl.CalculateDamagePhysical(_senderAttack, _recieverDefense, _recieverLevel, _damage);
                _setDmgType = _dmgType;
                break;

                case DamageType.MagicalDamage:
                _levelDifference = _statStruct._matk - _recieverMagicDefense;
                _sl = _sl.CalculateDamagePhysical(_statStruct._matk, _recieverMagicDefense, _recieverLevel, _damage);
                _setDmgType = _dmgType;
                break;
            }

            // On a player-owned hitbox, the result above is recalculated only for Untagged
            // hitboxes or PlayerAttack projectiles; other tags keep it.
            if(_parentObject.GetComponent<PlayerStats>())
            {
                if(gameObject.CompareTag("Untagged") || (gameObject.CompareTag("PlayerAttack") && this._colliderType == CombatColliderType.Projectile))
                {
                    // Initalize StatStruct and its comparable weapon additives.
                    // We only want to retrieve our weapon's info if there is no tag on it.
                    _statStruct = new StatStruct();
                    // The hit point reported to the target becomes this hitbox's own position.
                    _hitPoint = transform.position;
                    // Integrate! Weapon Stats!
                    _statStruct._stacc = 0;
                    if(_scriptWeapon != null) 
                    { 
                        _statStruct._stacc = _isParentPlayer.GetComponentInChildren<Statistics_Weapon>()._statStruct._stacc;
                    }

                    // Calculate the total, base attack as well as weapon power for creating a non-zero dmg output.
                    int _totalAttack = (int)(_isParentPlayer._statStruct._percAdjust._atkAdjust + _isParentPlayer._statStruct._atk + _statStruct._stacc);

                    switch(_dmgType)
                    {
                        case DamageType.PhysicalDamage:
                        // Cache and store player criticalStrikeChance into Stat Struct.

                            _setPhysCritChance = _isParentPlayer.GetComponent<Statistics>().accy.pysCritRate + (_isParentPlayer._statStruct._percAdjust._critChanceAdjust / 100);
                        break;

                        case DamageType.MagicalDamage:
                            _setMagicCritChance = _isParentPlayer.GetComponent<Statistics>().accy.mgcCritRate + (_isParentPlayer._statStruct._percAdjust._critChanceAdjust / 100);
                        break;

                        default:
                        break;
                    }
                    
                    // Initalize _sl in this class to take in data from Combat Manager, with units (this) passed in.
                    _sl = null;
                    // CombatManager reads this hitbox, including the crit chances just stored,
                    // together with the parent player; its result supplies the output and level
                    // difference.
                    _sl = CombatManager.ManageCombatCollider(this, _isParentPlayer, null, _dmgWeight);
                    _dmgOutput = _sl._dmgOutput;
                    _setDmgType = _dmgType;
                    _levelDifference = _sl._levelDifference;
                }
            }
            else if(_parentObject.GetComponent<Creep>())
            {

                if(_parentObject == null) 
                { 
                    _parentObject = transform.root.transform.gameObject; 
                }

                CombatCreep _scriptCreep = _parentObject.GetComponent<Creep>()._combatScript;
                int _totalAttack;
                
                // A creep's attack starts from an empty struct plus its weapon's _stacc, or none
                // without a weapon.
                _statStruct = new StatStruct();
                if(_scriptCreep._creepWeapon != null)
                {
                    _statStruct._stacc = _scriptCreep._creepWeapon.GetComponent<Statistics_Weapon>()._statStruct._stacc;
                }
                // Attack per collider type is creepAttack + _stacc (Untagged), projectile attack +
                // base attack + _stacc (Projectile), or skill attack + _stacc (Skill). Example:
                // creepAttack 20 and weapon _stacc 5 give 25 for an Untagged physical hit. The
                // magical branches pass creepAttack and the receiver's physical defence. Any other
                // type keeps the result from the first switch.
                switch(_colliderType)
                {
                    case CombatColliderType.Untagged:
                        _totalAttack = _scriptCreep._statStruct.creepAttack + _statStruct._stacc;
                        switch(_dmgType)
                        {
                            case DamageType.PhysicalDamage:
                                _setDmgType = _dmgType;
                                _levelDifference = _scriptCreep._statStruct._level - _recieverDefense;
                                _sl = _sl.CalculateDamagePhysical(_totalAttack, _recieverDefense, _recieverLevel, _damage);
                            break;
                            case DamageType.MagicalDamage:
                                _setDmgType = _dmgType;
                                _levelDifference = _scriptCreep._statStruct._matk - _recieverMagicDefense;
                                _sl = _sl.CalculateDamagePhysical(_scriptCreep._statStruct.creepAttack, _recieverDefense, _recieverLevel, _damage);
                            break;
                        }
                    break;

                    case CombatColliderType.Projectile:
                        _totalAttack = _projectileObject._projObjData._projObjAttackStat + _projectileObject._projObjData._projObjBaseAttack + _statStruct._stacc;
                        switch(_dmgType)
                        {
                            case DamageType.PhysicalDamage:
                                _setDmgType = _dmgType;
                                _levelDifference = _scriptCreep._statStruct._level - _recieverDefense;
                                _sl = _sl.CalculateDamagePhysical(_totalAttack, _recieverDefense, _recieverLevel, _damage);
                            break;
                            case DamageType.MagicalDamage:
                                _setDmgType = _dmgType;
                                _levelDifference = _scriptCreep._statStruct._atk - _recieverMagicDefense;
                                _sl = _sl.CalculateDamagePhysical(_scriptCreep._statStruct.creepAttack, _recieverDefense, _recieverLevel, _damage);
                            break;
                        }
                    break;

                    case CombatColliderType.Skill:
                        _totalAttack = _skillObject._skillData._skillAttack + _statStruct._stacc;
                        switch(_dmgType)
                        {
                            case DamageType.PhysicalDamage:
                                _setDmgType = _dmgType;
                                _levelDifference = _scriptCreep._statStruct._level - _recieverDefense;
                                _sl = _sl.CalculateDamagePhysical(_totalAttack, _recieverDefense, _recieverLevel, _damage);
                            break;

                            case DamageType.MagicalDamage:
                                _setDmgType = _dmgType;
                                _levelDifference = _scriptCreep._statStruct._matk - _recieverMagicDefense;
                                _sl = _sl.CalculateDamagePhysical(_scriptCreep._statStruct.creepAttack, _recieverDefense, _recieverLevel, _damage);
                            break;
                        }
                    break;

                    default:
                    break;
                }
                
            }

            // Damage and the critical flag come from whichever StatLogics last replaced _sl.
            Apply_Damage(_damageable, _recieverLevel, _sl._dmgOutput, _sl._isCriticalHit, _combatElement, _hitPoint);
        }
    }

    public void Apply_Damage(ITakeDamage _damageable, int _passedLevel, int _damageValue, bool _isCriticalHit, ScriptableCombatElement _combatElement, Vector3 _hitPoint)
    {
        // The target gets the owner object as source, the receiver level passed in, this hitbox's
        // damage type, collider type, condition slot and threat, and the hit point.
        _damageable.DamageEntity(_parentObject, _passedLevel, _dmgType, _colliderType, _damageValue, null, _scriptableConditionSlot, _hitPoint, _isCriticalHit, _threatAmount);
    }
    #endregion
    #endregion
}
