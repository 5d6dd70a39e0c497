/*
 * General stat-changing condition. Init applies _statStruct to the target's stats and adds flat
 * and percentage resources, or for DispelMagic only cleanses positive conditions; Update transfers
 * mana each tick; End reverses the stat block, adds the end amounts and runs siphon, mana transfer
 * and full-replenish effects. With _stackStatStructApplication set, an entity takes the block at
 * most five times, counted on the entity and recorded per entity in _appliedStacks so End reverses
 * only what Init applied.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;

[CreateAssetMenu(fileName = "statusCondition_", menuName = "ScriptableObjects/Buffs and Conditions/Status Condition", order = 0)]
public class ScriptableStatusCondition : ScriptableCondition
{
    [Header("Status Condition")]
    public StatStruct _statStruct;
    public bool _stackStatStructApplication;

    [Range(0, 1)]
    public float _targetHealthNeededToApply;
    public bool _applyByTargetHealth;

    [Space]
    public int _applyHealth;
    public int _applyMana;
    public int _applyStamina;

    public float _applyHealthPercent;
    public float _applyManaPercent;

    [Space]
    public int _endApplyHealth;
    public int _endApplyMana;
    public int _endApplyStamina;

    [Space]
    public bool _siphonHealth;
    public bool _transferHealthToMana;
    public bool _replenishAll;

    [Header("Status Entity Misc")]
    public int _damageAbsorbtionAmount;
    public bool _knockbackImmunity;
    public bool _hideEntity;
    public bool _autoParry;

    [Header("Casting Conditions")]
    public float _castTimerMod;
    public bool _ignoreSkillCost;

    [Header("Control Lock Buffers")]
    public float _moveControlLockBuffer;
    public float _combatControlLockBuffer;
    public float _castControlLockBuffer;

    [Header("Drop Item Condition")]
    [Range(0, 1)]
    public float _chanceToDropCurrency;
    [Range(0,1)]
    public float _currencyPercentage;
    public int _currencyDropRate;

    [Header("Animation")]
    public string _animTag;
    public int _animlayer;
    [Range(0, 2)]
    public float _atkSpeedChange;

    [Header("Movement")]
    [Range(-1, 1)]
    public float _movSpeedPercentChange;
    public float _changeGravityMultiplier;
    public bool _freezeGravity;

    /// <summary>
    /// Keyed by entity because this asset is shared by every target; it counts the stat-block
    /// applications this asset made on each entity.
    /// </summary>
    private readonly Dictionary<StatusEntity, int> _appliedStacks = new Dictionary<StatusEntity, int>();

    private bool ReleaseStack(StatusEntity _targetEntity)
    {
        // No record or a non-positive count means there is nothing to reverse, and the caller then
        // skips the reversal.
        if (!_appliedStacks.TryGetValue(_targetEntity, out int _stacks) || _stacks <= 0)
            return false;
        // The entry is dropped at the last stack so the dictionary holds no zero counts, e.g. 2
        // becomes 1, then 1 removes the key.
        if (_stacks == 1)
            _appliedStacks.Remove(_targetEntity);
        else
            _appliedStacks[_targetEntity] = _stacks - 1;
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Init_ConditionEffect(StatusEntity _targetEntity, StatStruct _parentStatStruct)
    {
        if (_targetEntity.gameObject == null)
            return;

        // Dispel skips every stat change and resource gain below.
        if (_conditionType == ConditionType.DispelMagic)
        {
            _targetEntity.Cleanse_PositiveConditions(_statStruct);
            return;
        }

        if (_stackStatStructApplication == true)
        {
            // _stackableCondiitonCount lives on the entity, so the cap of 5 is shared with every
            // other stacking condition on it; at 5 the block is neither applied nor recorded.
            if (_targetEntity._stackableCondiitonCount < 5)
            {
                _targetEntity._entityStats.Recieve_StatModification(StatModificationTarget.TargetStatOnly, _statStruct, _parentStatStruct);
                _targetEntity._stackableCondiitonCount++;
                // TryGetValue leaves _stacks at 0 when the entity has no entry, so the first stack
                // stores 1.
                _appliedStacks.TryGetValue(_targetEntity, out int _stacks);
                _appliedStacks[_targetEntity] = _stacks + 1;
            }
        }
        else
        {
            _targetEntity._entityStats.Recieve_StatModification(StatModificationTarget.TargetStatOnly, _statStruct, _parentStatStruct);
            _targetEntity._entityStats.UpdateMiscStats();
        }

        // Each flat amount is added only when positive; zero or negative values change nothing.
        if (_applyHealth > 0)
        {
            _targetEntity._entityStats._health = _targetEntity._entityStats._health + _applyHealth;
        }

        if (_applyMana > 0)
        {
            _targetEntity._entityStats._mana = _targetEntity._entityStats._mana + _applyMana;
        }

        if (_applyStamina > 0)
        {
            _targetEntity._entityStats._stamina = _targetEntity._entityStats._stamina + _applyStamina;
        }

        if (_applyHealthPercent > 0)
        {
            // The percentage is of the maximum and truncated to int, e.g. max health 250 and 0.1
            // add 25, while 0.15 of 90 gives 13.5 and adds 13.
            _targetEntity._entityStats._health += (int)((float)_targetEntity._entityStats._maxHealth * _applyHealthPercent);
        }

        if (_applyManaPercent > 0)
        {
            _targetEntity._entityStats._mana += (int)((float)_targetEntity._entityStats._maxMana * _applyManaPercent);
        }

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Update_ConditionEffect(StatusEntity _targetEntity, ConditionData _conDat)
    {
        float _transferMana;

        // The rate comes from the ConditionData's condition, not this asset's field; e.g.
        // _statStruct._mana 3 and a repeat rate of 2.5 give 7.5, passed on as 7.
        _transferMana = (_statStruct._mana) * _conDat._scriptableCondition._repeatRate;

        _targetEntity._entityStats.TransferMana((int)_transferMana);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void End_ConditionEffect(StatusEntity _targetEntity)
    {
        if (_stackStatStructApplication == true)
        {
            // A stack is reversed only if this asset recorded one for the entity and the shared
            // counter is above 0.
            if (ReleaseStack(_targetEntity) && _targetEntity._stackableCondiitonCount > 0)
            {
                // The reversal passes the entity's base stat block as parent and true as the extra
                // argument, where Init passed the applier's block.
                _targetEntity._entityStats.Recieve_StatModification(StatModificationTarget.TargetStatOnly, _statStruct, _targetEntity._entityStats._baseStatStruct, true);
                _targetEntity._stackableCondiitonCount--;
            }
        }
        else
        {
            _targetEntity._entityStats.Recieve_StatModification(StatModificationTarget.TargetStatOnly, _statStruct, _targetEntity._entityStats._baseStatStruct, true); _targetEntity._entityStats.UpdateMiscStats();
        }


        if (_endApplyHealth > 0)
        {
            _targetEntity._entityStats._health = _targetEntity._entityStats._health + _endApplyHealth;
        }

        if (_endApplyMana > 0)
        {
            _targetEntity._entityStats._mana = _targetEntity._entityStats._mana + _endApplyMana;
        }

        if (_endApplyStamina > 0)
        {
            _targetEntity._entityStats._stamina = _targetEntity._entityStats._stamina + _endApplyStamina;
        }

        ProcessExtraConditionEffects();

        // Siphon and mana transfer run with 1f and the target's own PlayerCasting; a full
        // replenish then sets health, mana and stamina to their maximums, overwriting the end
        // amounts added above.
        void ProcessExtraConditionEffects()
        {
            if (_siphonHealth == true)
            {
                _targetEntity.GetComponent<StatusEntity>().SiphonPercentileHealthToAttacker(1f, _targetEntity.GetComponent<PlayerCasting>());
            }

            if (_transferHealthToMana == true)
            {
                _targetEntity.GetComponent<StatusEntity>().SiphonPercentileHealthToAttackerMana(1f, _targetEntity.GetComponent<PlayerCasting>());
            }

            if (_replenishAll == true)
            {
                _targetEntity._entityStats._health = _targetEntity._entityStats._maxHealth;
                _targetEntity._entityStats._mana = _targetEntity._entityStats._maxMana;
                _targetEntity._entityStats._stamina = _targetEntity._entityStats._maxStamina;
                return;
            }
        }
    }
}
