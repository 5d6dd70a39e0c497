/*
 * Keeps a networked entity's health, mana, stamina and timed conditions on the server, and turns
 * incoming hits into health loss, block or absorb conditions and client-side effects. Clients
 * reach the server through the Cmd_ methods. The server changes the SyncVar pools, which Mirror
 * replicates, and calls Rpc_ methods so every client shows hit effects. Applied conditions live in
 * _appliedConditions and are ticked each server frame from Update through
 * Handle_AppliedConditions. Condition names held in _syncConditions drive pooled visuals through
 * OnConditionsUpdated. Take_Damage picks a damage amount by damage type, rolls block chance
 * against the defender's shield stat, shows the hit, then subtracts health, and a drop to zero
 * sets the _syncIsDead flag that Cmd_RevivePlayer checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[RequireComponent(typeof(StatusEntityGUI))]
public partial class StatusEntity : NetworkBehaviour, ITakeDamage
{
    /// <summary>
    /// Set in Awake only when a Player component sits on the same object; otherwise it stays null,
    /// which the revive path checks before re-enabling.
    /// </summary>
    [HideInInspector]
    public Player _isPlayer;
    [HideInInspector]
    public Creep _isCreep;
    [HideInInspector]
    public StatusEntityGUI _statusEntityGUI;
    public float _hitStunBuffer;
    /// <summary>
    /// Supplies the Stat_Health, Stat_Mana and Stat_Stamina ceilings that every clamp and replenish
    /// reads; those methods dereference it without a null check.
    /// </summary>
    public PlayerStats _pStats;
    public PlayerCombat _pCombat;
    public ChatBehaviour _pCb;

    [Header("Status Entity Params")]
    [SyncVar(hook = nameof(OnHealthChange))]
    public int _currentHealth;
    [SyncVar]
    public int _currentMana;
    [SyncVar]
    public int _currentStamina;
    [SyncVar]
    public float _damageAbsorbtion;

    [Header("Blocking")]
    public float _damageBuffer;
    [SyncVar]
    public float _generalHitBuffer;
    /// <summary>
    /// Used as a fraction of Stat_Stamina in the block-effect threshold, so 0.2 with 100 max
    /// stamina reserves 20 points.
    /// </summary>
    public float _staminaUseOnBlockPercent;
    public float _parryBufferApply;
    public bool _immuneToKnockback;
    [SyncVar]
    public bool _reflectProjectiles;
    public bool _autoParry;

    [Header("Health / Mana Regen")]
    [SyncVar]
    public float _healthRegenRate;
    [SyncVar]
    public float _manaRegenRate;
    [SyncVar]
    public float _stamRegenRate;
    public float _regenManaBuffer;
    public float _regenStamBuffer;
    public float _currentManaRegenRate;
    public float _currentStamRegenRate;
    public bool _canRegenMana;
    public bool _canRegenStamina;

    [Header("Conditions / Buffs")]
    public NetworkIdentity _foundConditionSenderID;
    /// <summary>
    /// Server-side list that Handle_AppliedConditions walks every frame; a null list makes that
    /// tick return early.
    /// </summary>
    public List<ConditionData> _appliedConditions;
    /// <summary>
    /// A readonly SyncList so Mirror can replicate its contents; its change callback is attached in
    /// Awake.
    /// </summary>
    public readonly SyncList<string> _syncConditions = new SyncList<string>();

    [Header("Targeting")]
    public bool _isTargeted;

    public void OnHealthChange(int _old, int _new)
    {
    }

    #region _Start_and_Update_

    public void Awake()
    {
        // Attaching here routes every later add, set, remove or clear of the synced names to
        // OnConditionsUpdated.
        _syncConditions.Callback += OnConditionsUpdated;

        // Each lookup is independent, so an object can end up with a Player, a Creep, both or
        // neither cached.
        if (transform.TryGetComponent<Player>(out Player _player))
        {
            _isPlayer = _player;
        }
        if (transform.TryGetComponent<Creep>(out Creep _creep))
        {
            _isCreep = _creep;
        }
        // RequireComponent on the class guarantees this component exists on the same object.
        _statusEntityGUI = GetComponent<StatusEntityGUI>();
    }

    public void Start()
    {
        // Parameter setup runs only on the server instance, since Start also runs on every client.
        if (isServer)
        {
            Server_HandleParams();
        }
    }


    public void Update() // NO SHARED Update() FUNCTIONALITY AT THIS TIME
    {
        // Only the server counts down and repeats conditions; clients only react to the synced
        // condition names.
        if (isServer) Handle_AppliedConditions();
    }

    [ServerCallback]
    public void Server_HandleParams()
    {
    }

    #endregion
    #region _Conditions_

    /// <summary>
    /// Tries two sources in order. A tag found in the cached condition assets is applied once with
    /// the requested rank. Otherwise the tag is treated as a drop item, and every
    /// ScriptableCondition in that item's preset list is applied with that condition's own _ranks
    /// instead of _conditionRank. For example, a preset listing three functions, two of which carry
    /// a ScriptableCondition, produces two Server_AddCondition calls.
    /// </summary>
    [Command]
    public void Cmd_AddCondition(string _conditionTag, int _conditionRank)
    {
        // A condition asset named by the tag (as skills and consumables name it) is applied directly.
        if (GameManager._current._cachedScriptableConditions.TryGetValue(_conditionTag, out ScriptableCondition _namedCondition))
        {
            Server_AddCondition(new ConditionData(_namedCondition._conditionName, _namedCondition._conditionParams, _namedCondition._duration, _namedCondition, _namedCondition._targetType,
                _namedCondition._particlePrefab, _namedCondition._storeParentTransform, _namedCondition._particleToXYZ, _conditionRank));
            // Returning here stops a named condition from also going through the drop-item lookup
            // below.
            return;
        }
        DropItem _dropItemFoundInList = GameManager._current.Get_DropItemInList(_conditionTag);
        
        if (_dropItemFoundInList == null)
        {
            Debug.LogWarning($"Tried to Cmd_AddCondition of {_conditionTag}, but the DropItem from the Drop Item is not in the GameMaster._dropItems list");
            return;
        }
        else
        {
            // A drop item whose object has no ScriptablePreset applies nothing and logs nothing.
            if ( _dropItemFoundInList._gameObject.TryGetComponent<ScriptablePreset>(out ScriptablePreset _foundPresetScript) )
            {
                foreach ( ScriptablePreset _sp in _foundPresetScript._listOfScriptableFunctions)
                {
                    if ( _sp.TryGetComponent<ScriptableCondition>(out ScriptableCondition _foundConditionScript) )
                    {
                        ConditionData _data = new ConditionData(
                            _foundConditionScript._conditionName, 
                            _foundConditionScript._conditionParams, 
                            _foundConditionScript._duration, 
                            _foundConditionScript, 
                            _foundConditionScript._targetType, 
                            _foundConditionScript._particlePrefab, 
                            _foundConditionScript._storeParentTransform, 
                            _foundConditionScript._particleToXYZ, 
                            _foundConditionScript._ranks
                        );
                        Server_AddCondition(_data);
                    }
                }
            }
        }
    }

    [ServerCallback]
    public void ScriptCondition_Callback(ScriptableCondition _scriptCondition, int _value)
    {
    }

    /// <summary>
    /// Only SkillAttack cancels anything; other cast types fall through with no effect.
    /// </summary>
    [ServerCallback]
    public void ScriptSkill_CancelConditionCallback(CancelConditionOnCastType _cancelCastType)
    {
        if (_cancelCastType == CancelConditionOnCastType.SkillAttack)
        {
            // Tags are copied into a separate list first because Server_RemoveCondition may change
            // _appliedConditions, which would break a foreach running over it directly.
            List<string> _remCons = _appliedConditions.Where(_s => _s._scriptableCondition._cancelConditionOnSkillAttack == true).Select(_s => _s._tag).ToList();
            foreach ( var _con in _remCons )
            {
                Server_RemoveCondition(_con);
            }
        }
    }

    /// <summary>
    /// Starts end logic for each applied condition through a coroutine; the entries themselves stay
    /// in _appliedConditions.
    /// </summary>
    [ServerCallback]
    public void Clear_AllConditions()
    {
        foreach (ConditionData _conData in _appliedConditions)
        {
            StartCoroutine(End_ConditionEffect(_conData._scriptableCondition));
        }
    }

    /// <summary>
    /// Translates each SyncList change into its handler, passing true so the handlers receive the
    /// local-player flag.
    /// </summary>
    public void OnConditionsUpdated(SyncList<string>.Operation op, int _index, string _oldCondition, string _newCondition)
    {
        switch (op)
        {
            case SyncList<string>.Operation.OP_ADD:
                On_ConditionAdd(_newCondition, true);
                break;
            case SyncList<string>.Operation.OP_SET:
                On_ConditionSet(_index);
                break;
            case SyncList<string>.Operation.OP_INSERT:
                // ignore this
                // we are never inserting anything into the list, only adding
                break;
            case SyncList<string>.Operation.OP_REMOVEAT:
                On_ConditionRemoveAt(_index, true);
                break;
            case SyncList<string>.Operation.OP_CLEAR:
                On_ConditionListClear(true);
                break;
        }
    }

    /// <summary>
    /// An unknown name, or a condition with no visual object, returns without spawning anything.
    /// </summary>
    public void On_ConditionAdd(string _newCondition, bool _checkIfLocalPlayer)
    {
        // Every client shows the condition's visual, a pooled copy following this entity for the condition's duration.
        if (!GameManager._current._cachedScriptableConditions.TryGetValue(_newCondition, out ScriptableCondition _condition) || _condition._conditionObject == null) return;
        // The pool is given the condition's object, its name and its duration, and the resulting
        // ConditionObject is pointed back at this entity.
        PoolManager._current.GenerateObject(_condition._conditionObject, _newCondition, _condition._duration).GetComponent<ConditionObject>()._statusEntity = this;
    }

    public void On_ConditionSet(int _index)
    {
    }

    public void On_ConditionRemoveAt(int _index, bool _checkIfLocalPlayer)
    {
    }

    public void On_ConditionListClear(bool _checkIfLocalPlayer)
    {
    }

    public IEnumerator End_ConditionEffect(ScriptableCondition _scriptCondition) // params when we get here should already have the wait time "baked" - so we just need to run the reverse end condition logic/params
    {
        // Even a zero-second wait yields, so OnConditionEnd runs on a later frame rather than
        // inside the caller's loop.
        yield return new WaitForSeconds(0f);
        _scriptCondition.OnConditionEnd();
    }

    /// <summary>
    /// Example: a repeat rate of 0.5 with 0.01 left and a 0.02 frame gives -0.01, so the effect
    /// fires and the counter resets to 0.5. A 3-second duration is removed by tag on the first
    /// frame its remaining time reaches zero.
    /// </summary>
    public void Handle_AppliedConditions()
    {
        // Server: each applied condition repeats its effect at its repeat rate and ends once its duration runs out (permanent ones stay).
        if (_appliedConditions == null) return;
        // Iterates a snapshot because Server_RemoveCondition can shrink the live list mid-loop.
        foreach (ConditionData _con in _appliedConditions.ToArray())
        {
            // The repeat counter is only decremented when the asset exists and has a positive
            // repeat rate, thanks to short-circuit evaluation; conditions without a repeat never
            // fire Update_ConditionEffect.
            if (_con._scriptableCondition != null && _con._scriptableCondition._repeatRate > 0f && (_con._currentRepeatRate -= Time.deltaTime) <= 0f)
            {
                _con._currentRepeatRate = _con._scriptableCondition._repeatRate;
                _con._scriptableCondition.Update_ConditionEffect(this, _con);
            }
            // Permanent conditions skip the duration countdown, so this tick never removes them.
            if (_con._scriptableCondition != null && _con._scriptableCondition._isPermanent) continue;
            // A condition with no asset is not permanent here, so it still counts down and is
            // removed.
            if ((_con._currentDuration -= Time.deltaTime) <= 0f) Server_RemoveCondition(_con._tag);
        }
    }
    #endregion
    #region _Replenish_

    /// <summary>
    /// Client-invoked version of Replenish_All: all three pools jump to their stat maximums.
    /// </summary>
    [Command]
    public void Cmd_ReplenishAll()
    {
        _currentHealth = _pStats.Stat_Health;
        _currentMana = _pStats.Stat_Mana;
        _currentStamina = _pStats.Stat_Stamina;
    }

    [Command]
    public void Cmd_RevivePlayer(Player _p)
    {
        // Because _p must equal this entity's own cached Player, the StatusEntity found next is on
        // this same object.
        if (_p != _isPlayer || !_syncIsDead) return; // a player revives itself, once dead
        StatusEntity _pSt = _p.gameObject.GetComponent<StatusEntity>();
        // Revival restores full pools rather than a partial amount.
        _pSt._syncIsDead = false;
        _pSt._currentHealth = _pSt._pStats.Stat_Health;
        _pSt._currentMana = _pSt._pStats.Stat_Mana;
        _pSt._currentStamina = _pSt._pStats.Stat_Stamina;

        // Re-enables the Player or Creep component; each check is separate, so both are re-enabled
        // if both exist.
        if (_pSt._isPlayer != null)
        {
            _pSt._isPlayer.enabled = true;
        }
        if (_pSt._isCreep != null)
        {
            _pSt._isCreep.enabled = true;
        }
    }

    [ClientRpc]
    public void Rpc_AngelaTearEffect()
    {
        // Entities without an Animator skip this; layer -1 and time 0 restart "Idle" from its
        // beginning on the first layer holding that state.
        if (TryGetComponent<Animator>(out Animator _anim))
        {
            _anim.Play("Idle", -1, 0f);
        }
    }



    [ServerCallback]
    public void Replenish_All()
    {
        _currentHealth = _pStats.Stat_Health;
        _currentMana = _pStats.Stat_Mana;
        _currentStamina = _pStats.Stat_Stamina;
    }

    [ServerCallback]
    public void Add_Health(int _value)
    {
        // Example: 90 health, max 100, adding 25 gives 100; a negative value can lower health to 0
        // here without setting the dead flag.
        _currentHealth = Math.Clamp(_currentHealth + _value, 0, _pStats.Stat_Health);
    }

    [ServerCallback]
    public void Subtract_health(int _value)
    {
        // Example: 30 health minus 50 clamps to 0; a negative value heals, capped at Stat_Health.
        _currentHealth = Math.Clamp(_currentHealth - _value, 0, _pStats.Stat_Health);
        // At no health the player is dead until revived or respawned.
        if (_currentHealth <= 0) _syncIsDead = true;
    }
    #endregion
    #region _Take_Damage_

    [Command]
    public void Cmd_TakeDamage(int _value, float _force, DamageWeight _damageWeight, Vector3 _hitPoint, Vector3 _setDir)
    {
        // This lookup is on this entity's own object, so the DamageStruct receives this entity in
        // both status slots.
        StatusEntity _incomingCmdPStatus = transform.gameObject.GetComponent<StatusEntity>();
        DamageStruct setInst;

        // Client-reported hits always become Normal damage with white text, whatever the caller
        // hit.
        setInst = new DamageStruct(_value, _force, _damageWeight, _incomingCmdPStatus, this, null, DamageType.Normal, false, true, FloatTextColor.White, _hitPoint);
        
        Take_Damage(setInst);
    }

    [Command]
    public void Cmd_SpendMana(int _value)
    {
        Change_Mana(_value);
    }

    [ServerCallback]
    public void Change_Mana(int _value)
    {
        // A positive value spends and a negative one restores. Example: 20 mana spending 35 clamps
        // to 0.
        _currentMana = Math.Clamp(_currentMana - _value, 0, _pStats.Stat_Mana);
    }

    [Command]
    public void Cmd_SpendStamina(int _value)
    {
        Change_Stamina(_value);
    }

    [ServerCallback]
    public void Change_Stamina(int _value)
    {
        // Same clamping as mana: the result stays between 0 and Stat_Stamina.
        _currentStamina = Math.Clamp(_currentStamina - _value, 0, _pStats.Stat_Stamina);
    }

    [ClientRpc]
    public void Rpc_DisplayHitEffect(DamageWeight _hitWeight, string _combatElement, Vector3 _hitPoint)
    {
        // Runs on every client, which spawns the effect chosen by weight and element at the hit
        // point.
        GameManager._current.Find_HitEffect(_hitWeight, _combatElement, _hitPoint);
    }

    [ClientRpc]
    public void Rpc_DisplayBlockHitEffect(NetworkIdentity _netID, int _projectedStamina, bool _isParry, bool _isReflect, Vector3 _hitPoint)
    {
        if (_netID != null)
        {
            // The effect only shows on clients that have this identity spawned locally, looked up
            // by its netId.
            if (NetworkClient.spawned.TryGetValue(_netID.netId, out NetworkIdentity _identity) && _identity != null)
            {
                // Parries show no effect here; a non-parry block first sets the shared block
                // prefab to effect list entry 3.
                if (_isParry == false)
                {
                    GameManager._current._hitBlockPrefab = GameManager._current._gameEffectsList[3];
                    GameManager._current.Find_HitBlockEffect(_identity, _projectedStamina, _isParry, _isReflect, _hitPoint);
                }
            }
        }
    }

    [ClientRpc]
    public void Rpc_DisplayAbsorbHitEffect(NetworkIdentity _netID)
    {
        if (_netID != null)
        {
            if (NetworkClient.spawned.TryGetValue(_netID.netId, out NetworkIdentity _identity) && _identity != null)
            {
                // The shared absorb prefab is reassigned before each absorb effect.
                GameManager._current._hitAbsorbPrefab = GameManager._current._gameEffectsList[3];
                GameManager._current.Find_HitAbsorbEffect(_identity);
            }
        }
    }

    [ClientRpc]
    public void Rpc_DisplayCritHitEffect(NetworkIdentity _netID, Vector3 _hitPoint)
    {
        if (_netID != null)
        {
            if (NetworkClient.spawned.TryGetValue(_netID.netId, out NetworkIdentity _identity) && _identity != null)
            {
                GameManager._current.Find_HitCritEffect(_identity, _hitPoint);
            }
        }
    }

    [ClientRpc]
    public void Rpc_DisplayMissHitEffect(NetworkIdentity _netID, DamageType _damageType)
    {
        if (_netID != null)
        {
            if (NetworkClient.spawned.TryGetValue(_netID.netId, out NetworkIdentity _identity) && _identity != null)
            {
                GameManager._current.Find_HitMissEffect(_damageType, _identity);
            }
        }
    }

    // server to specified client
    [TargetRpc]
    public void Target_SetRotation(Quaternion _rotation)
    {
        // Sends the server's rotation to the owning client so its copy matches.
        transform.rotation = _rotation;
    }

    [ServerCallback]
    public virtual void Take_Damage(DamageStruct _dmgStruct)
    {
        // A float roll between 0 and 100 that the shield-chance stat is subtracted from below.
        float _blockChanceDefaultValue = UnityEngine.Random.Range(0f, 100f);
        bool _successfulBlock = false;
        bool _lowLevelBlock = false;
        float _damageBufferDefaultValue = 80f;
        bool _isIframeEvade = false;

        int _setDmg = 0;
        FloatTextColor _setFloatTextColor = FloatTextColor.White;
        switch (_dmgStruct._dmgType)
        {
            case (DamageType.Normal):
                _setDmg = _dmgStruct._setDmg;
                _setFloatTextColor = FloatTextColor.White;
                break;
            // for crit
            case (DamageType.Crit):
                // Crit damage is scaled by the attacker's crit modifier and truncated. Example: 40
                // × 1.55 = 62.0 gives 62.
                _setDmg = (int)((float)_dmgStruct._setDmg * _dmgStruct._pStats.Stat_CritPowerModifier);
                _setFloatTextColor = FloatTextColor.Red;
                break;
            // for miss
            case (DamageType.Miss):
                _setDmg = 0;
                _setFloatTextColor = FloatTextColor.Gray;
                break;
        }


        // this is what we hit
        DefensePackage _targetStats = null;
        // Defense comes from the target's stats and the combat struct from the attacker, built
        // with the rotation of the struct's _pStatus transform.
        CombatStruct _pack = null;
        switch (isServer)
        {
            // we are the server hosting ourselves (player)
            case (true):
                if (_dmgStruct._Target != null)
                {
                    _targetStats = _dmgStruct._Target._pStats.Return_DefensePackage();
                }
                if (_dmgStruct._Attacker != null)
                {
                    _pack = _dmgStruct._Attacker._pCombat.Return_CombatStruct(_dmgStruct._pStatus.transform.rotation);
                }
                break;
            // we are not the host (server), we are a client
            case (false):
                if (_dmgStruct._Target != null)
                {
                    _targetStats = _dmgStruct._Target._pStats.Return_DefensePackage();
                }
                if (_dmgStruct._Attacker != null)
                {
                    _pack = _dmgStruct._Attacker._pCombat.Return_CombatStruct(_dmgStruct._pStatus.transform.rotation);
                }
                break;
        }

        // Without a target, this entity's own stats supply the defense package used by the block
        // roll and the miss text.
        if (_targetStats == null)
        {
            _targetStats = _pStats.Return_DefensePackage();
        }

        // this param 'forceBlockAbsorb' comes from the shield on the status entity
        if (_pStats._forceAbsorbHit == true)
        {
            Apply_DamageStructCondition(_dmgStruct, true, true);
            _setFloatTextColor = FloatTextColor.Green;
            // The forced absorb is consumed by one hit, so the next hit goes through the normal
            // block logic.
            _pStats._forceAbsorbHit = false;
        }
        // this is for our hero's basic block hit logic
        else if (_pStats._forceAbsorbHit == false)
        {
            // Defenders without a PlayerController get neither a block roll nor a damage
            // condition.
            if (_pStats.GetComponent<PlayerController>() is PlayerController _defenderController)
            {
                if (_defenderController._input._isBlocking == true && _defenderController._input._guardianCounter == false)
                {
                    // the higher the shieldchance stat, the more chance the player will absorb with their shield
                    int _baseCalcOne = (int)(_blockChanceDefaultValue - _targetStats._shieldChanceStat);
                    // The difference is truncated toward zero. Example: roll 37.6 with shield 50
                    // gives (int)-12.4 = -12, so the hit is absorbed with green text. Roll 50.3
                    // gives 0, a low-level block. Roll 70 gives 20, so nothing happens.
                    switch (_baseCalcOne)
                    {
                        case (0):
                            _lowLevelBlock = true;
                            break;
                        case (> 0):
                            break;
                        case (< 0):
                            Apply_DamageStructCondition(_dmgStruct, true, true);
                            _setFloatTextColor = FloatTextColor.Green;
                            break;
                    }
                }
                else
                {
                    // Not blocking, or blocking during a guardian counter, still applies the
                    // damage condition, but flagged as neither blocked nor absorbed.
                    Apply_DamageStructCondition(_dmgStruct, false, false);
                }
            }
        }


        // reset these two since apparently they do not get reset anywhere else (PlayerInput)
        // this was causing the player to not roll for shield chance or for the other player's block/dodge chance (pvp only situation)
        _successfulBlock = false;
        _lowLevelBlock = false;


        if (_dmgStruct._dmgType != DamageType.Block)
        {
            // Every non-Block hit with a target sends that target its current server rotation.
            if (_dmgStruct._Target != null)
            {
                _dmgStruct._Target.Target_SetRotation(_dmgStruct._Target._pStatus.transform.rotation);
            }
        }

        // Chooses the client effect for the damage type; when there is no target, this entity's
        // identity is used as the effect anchor.
        void Calculate_Hit()
        {
            // display hit
            switch (_dmgStruct._dmgType)
            {
                case (DamageType.Miss):
                    // particle fx
                    Rpc_DisplayMissHitEffect(_dmgStruct._Target == null ? transform.GetComponent<NetworkIdentity>() : _dmgStruct._Target.transform.GetComponent<NetworkIdentity>(), _dmgStruct._dmgType);
                    break;

                case (DamageType.Block):
                    // Threshold is current stamina minus the reserved share. Example: 60 stamina,
                    // Stat_Stamina 100 and 0.2 give 40, so projected stamina 30 shows a block
                    // effect with Block text, while 45 shows an ordinary hit effect. Both paths
                    // also need _successfulBlock.
                    if (_dmgStruct._projectedStamina < (_dmgStruct._pStatus._currentStamina - (_pStats.Stat_Stamina * _dmgStruct._pStatus._staminaUseOnBlockPercent)) && _successfulBlock == true)
                    {
                        // particle fx
                        Rpc_DisplayBlockHitEffect(_dmgStruct._Target == null ? transform.GetComponent<NetworkIdentity>() : _dmgStruct._Target.transform.GetComponent<NetworkIdentity>(), _dmgStruct._projectedStamina, false, false, _dmgStruct._hitPoint);
                        _setFloatTextColor = FloatTextColor.Block;
                    }
                    else if (_dmgStruct._projectedStamina >= (_dmgStruct._pStatus._currentStamina - (_pStats.Stat_Stamina * _dmgStruct._pStatus._staminaUseOnBlockPercent)) && _successfulBlock == true)
                    {
                        // particle fx
                        Rpc_DisplayHitEffect(_dmgStruct._weight, _dmgStruct._combatElement, _dmgStruct._hitPoint);
                    }
                    break;

                case (DamageType.Absorb):
                    // particle fx
                    Rpc_DisplayAbsorbHitEffect(_dmgStruct._Target == null ? transform.GetComponent<NetworkIdentity>() : _dmgStruct._Target.transform.GetComponent<NetworkIdentity>());
                    _setFloatTextColor = FloatTextColor.Green;
                    break;

                case (DamageType.Normal):
                    // particle fx
                    Rpc_DisplayHitEffect(_dmgStruct._weight, _dmgStruct._combatElement, _dmgStruct._hitPoint);
                    break;
                case (DamageType.Crit):
                    // particle fx
                    Rpc_DisplayCritHitEffect(_dmgStruct._Target == null ? transform.GetComponent<NetworkIdentity>() : _dmgStruct._Target.transform.GetComponent<NetworkIdentity>(), _dmgStruct._hitPoint);
                    _setFloatTextColor = FloatTextColor.Red;
                    break;
            }
        }

        // Damage is only applied if the target has no PlayerMove or is outside its invulnerability
        // frames; a target in i-frames takes nothing and gets no floating text.
        void Calculate_DamageModifiers()
        {
            PlayerMove _pTargetMove = null;
            if (_dmgStruct._Target != null)
            {
                _pTargetMove = _dmgStruct._Target.GetComponent<PlayerMove>();
            }

            if (_pTargetMove != null && _pTargetMove._player._inIFrame == false)
            {
                // take damage
                if (_dmgStruct._pStatus._isServer == true)
                {
                    if (_dmgStruct._Target == null)
                    {
                        Handle_Damage(transform.GetComponent<StatusEntity>(), true);
                    }
                    else
                    {
                        Handle_Damage(_dmgStruct._Target._pStatus, false);
                    }
                }
                else if (_dmgStruct._pStatus._isServer == false)
                {
                    if (_dmgStruct._Target == null)
                    {
                        Handle_Damage(transform.GetComponent<StatusEntity>(), true);
                    }
                    else
                    {
                        Handle_Damage(_dmgStruct._Target._pStatus, false);
                    }
                }
            }
            else if (_pTargetMove == null)
            {
                // A missing target, or one without PlayerMove, routes through this entity's own
                // status.
                Handle_Damage(GetComponent(typeof(StatusEntity)) as StatusEntity, false);
            }

            // Health is subtracted from this entity whichever status is passed in, and only when a
            // target exists and the hit is not a miss. An absorb then hands _setDmg to the passed
            // status. Floating text is sent afterwards.
            void Handle_Damage(StatusEntity _statusEntity, bool _showMiss = false)
            {
                // we cannot allow the attacker to proc their conditions, so we have to pass in the target
                _dmgStruct._statusEntityTarget = _dmgStruct._Target;

                if (_dmgStruct._Target != null)
                {
                    if (_dmgStruct._dmgType == DamageType.Miss)
                    {
                        _setDmg = 0;
                    }
                    else if (_dmgStruct._dmgType != DamageType.Miss)
                    {
                        // this is the only place where we take damage when our health pool changes
                        Subtract_health(_setDmg);
                    }
                }
                
                switch (_dmgStruct._dmgType)
                {
                    case (DamageType.Absorb):
                        _statusEntity.Damage_AbsorbtionReturn(_setDmg);
                        break;
                }

                if (isServer && isLocalPlayer) // host
                {
                    // For misses, the text comes from Get_BlockMissText with the roll minus the
                    // shield stat; other types send an empty string.
                    GameManager._current.UpdateText_PVE(isServer, isClient, _dmgStruct._pStatus, false, _dmgStruct._dmgType, _dmgStruct._weight, _dmgStruct._Target == null ? true : false, false, 0, _setDmg, _setFloatTextColor, _dmgStruct._dmgType == DamageType.Miss ? Get_BlockMissText(this, _lowLevelBlock, _blockChanceDefaultValue - _targetStats._shieldChanceStat) : "", _dmgStruct._showParticle, _dmgStruct._hitPoint);
                }
                else if (isServer && !isLocalPlayer) // the client
                {
                    GameManager._current.UpdateText_PVE(isServer, isClient, _dmgStruct._pStatus, false, _dmgStruct._dmgType, _dmgStruct._weight, _dmgStruct._Target == null ? true : false, false, 0, _setDmg, _setFloatTextColor, _dmgStruct._dmgType == DamageType.Miss ? Get_BlockMissText(this, _lowLevelBlock, _blockChanceDefaultValue - _targetStats._shieldChanceStat) : "", _dmgStruct._showParticle, _dmgStruct._hitPoint);
                }
                else if (!isServer && !isLocalPlayer)
                {
                    GameManager._current.UpdateText_PVE(isServer, isClient, _dmgStruct._pStatus, false, _dmgStruct._dmgType, _dmgStruct._weight, _dmgStruct._Target == null ? true : false, false, 0, _setDmg, _setFloatTextColor, _dmgStruct._dmgType == DamageType.Miss ? Get_BlockMissText(this, _lowLevelBlock, _blockChanceDefaultValue - _targetStats._shieldChanceStat) : "", _dmgStruct._showParticle, _dmgStruct._hitPoint);
                }
            }
        }
        // Effects are sent before health changes, so clients see the hit before the replicated
        // health drops.
        Calculate_Hit();
        Calculate_DamageModifiers();
    }

    public void Apply_DamageStructCondition(DamageStruct _dmgStruct, bool _successfulBlock, bool _absorbHit)
    {
        // The condition carries a tenth of the raw damage as a float, so 45 damage gives 4.5
        // without rounding.
        DamageStructCondition _dmgCondStruct = new DamageStructCondition(_dmgStruct._setDmg * 0.10f, transform.GetComponent<StatusEntity>(), _successfulBlock, _absorbHit);

        // A fixed tag and a 0.1-second duration make this a short-lived marker whose asset is the
        // common item matching loaded prefab 141.
        ConditionData _incomingData = new ConditionData("_damageStructCondition" // _tag
                            , _dmgCondStruct // _conditionParams
                            , 0.1f // duration
                            , GameManager._current._commonItems.Find(con => con._gameObject == GameManager._current._loadedCommonItemsPrefabsList[141]).GetComponent<ScriptableCondition>()
                            , TargetType.TargetSelf // _targetType
                            , null // _particlePrefab
                            , false // _storeParentTransform
                            , new Vector3(0,0,0) // _particleToXYZ
                            , 0 // rank
                            );

        Server_AddCondition(_incomingData);

        StatusEntityGUI _statusEntityGUI = GetComponent<StatusEntityGUI>();
        
        if ( _statusEntityGUI != null )
        {
            // The icon is updated with the condition's priority, duration and particle settings
            // taken from the same data just added.
            _statusEntityGUI.Client_UpdateAppliedConditionIcon(true, _incomingData._conditionParams, _incomingData._scriptableCondition._priority, _incomingData._tag, _incomingData._duration, _incomingData._particlePrefab, _incomingData._particleToXYZ, _incomingData._storeParentTransform);
        }
    }
    #endregion

    #region _Rep_Conditions_

    [ServerCallback]
    public void External_ParryHitEffect(PlayerMove _pMove, bool _isReflect)
    {
    }

    [ServerCallback]
    public void Init_BlockKnockback()
    {
        // A 0.3-second "_blockKnockback" condition with no parameters, which keeps its parent
        // transform and uses the common item matching loaded prefab 143.
        ConditionData _data = new ConditionData(
                "_blockKnockback",
                null,
                0.3f,
                GameManager._current._commonItems.Find(con => con._gameObject == GameManager._current._loadedCommonItemsPrefabsList[143]).GetComponent<ScriptableCondition>(),
                TargetType.TargetSelf,
                null,
                true,
                new Vector3(0, 0, 0),
                0
            );

        Server_AddCondition(_data);
    }
    #endregion
}
