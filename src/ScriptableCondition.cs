/*
 * Base asset for a condition: designers set its name, type, icon, timing, power modifiers, cancel
 * rules, spawned effect objects and tint, and subclasses implement the three effect stages Init,
 * Update and End against a StatusEntity. OnValidate keeps the inspector values consistent, and
 * OnConditionEnd spawns the end effect object. Being a ScriptableObject, one asset and its fields
 * are shared by every entity the condition is applied to.
 */
using UnityEngine;
using Mirror;

public abstract class ScriptableCondition : ScriptableObject
{
    [Header("Scriptable Condition")]
    public string _conditionName;
    public int _conditionRank;
    public ConditionType _conditionType;

    [Space]
    public Sprite _conditionIcon;
    public bool _displayConditionOnUI;
    [TextArea(2, 3)]
    public string _conditionDescription;

    [Space]
    public float _duration;
    [Range(0, 12)]
    public float _repeatRate;

    [Space]
    public int _basePowerValue;
    [Range(0, 3)]
    public float _attackPowerMod;
    [Range(0, 3)]
    public float _magicPowerMod;
    [Range(0, 3)]
    public float _rangePowerMod;

    [Space]
    [Tooltip("Condition stays permanently until the entity is gone.")]
    public bool _isPermanent;
    [Tooltip("Able to stack conditions. Consider adding a stack limit later.")]
    public bool _isStackable;
    [Tooltip("Refreshes the condition duration when re-applied.")]
    public bool _isRefreshable;
    [Tooltip("Applies the condition effect right away when applied. Consider disabling this on DOT conditions.")]
    public bool _applyConditionOnRecieve;
    [Tooltip("Cancels the condition if the entity is hit, regardless if they block it or not.")]
    public bool _cancelOnHit;
    [Tooltip("Cancels the condition if the entity successfully casts a skill of a type.")]
    public CancelConditionOnCastType _cancelOnSkillCast;
    [Tooltip("Cancels the condition if the entity attacks.")]
    public bool _cancelOnAttack;

    [Header("Object / Effect")]
    public GameObject _conditionObject;
    public GameObject _endConditionObject;

    [Space]
    public Color _effectTint;
    public bool _tintEntityOnEffect;

    [Space]
    public Color _effectShine;
    [Range(0, 1)]
    public float _shineIntensity;
    public bool _shineEntityOnEffect;

    [Header("Application")]
    public TargetType _targetType;
    public int _priority;
    public int _ranks;
    public DamageStructCondition _conditionParams;
    public bool _cancelConditionOnSkillAttack;
    public GameObject _particlePrefab;
    public bool _storeParentTransform;
    public Vector3 _particleToXYZ;

    /// <summary>
    /// Init receives the applying side's stat block as _parentStatStruct, Update receives the
    /// running ConditionData, and End receives only the entity.
    /// </summary>
    public abstract void Init_ConditionEffect(StatusEntity _targetEntity, StatStruct _parentStatStruct);
    public abstract void Update_ConditionEffect(StatusEntity _targetEntity, ConditionData _conDat);
    public abstract void End_ConditionEffect(StatusEntity _targetEntity);

    /// <summary>
    /// Called when the condition runs out on an entity; a one-shot tidy-up of the effect objects.
    /// </summary>
    public virtual void OnConditionEnd()
    {
        // Nothing spawns unless both objects are set; the end object appears at the position
        // stored on _conditionObject's transform, with no rotation.
        if (_endConditionObject != null && _conditionObject != null)
            Object.Instantiate(_endConditionObject, _conditionObject.transform.position, Quaternion.identity);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Apply_ConditionToEntity(StatusEntity _targetEntity)
    {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void OnValidate()
    {
        // The condition name follows the asset name; only an unnamed asset falls back to the enum
        // name of _conditionType, e.g. a DispelMagic type gives "DispelMagic".
        if (name == "")
        {
            _conditionName = _conditionType.ToString();
        }
        else
        {
            _conditionName = name;
        }

        // A permanent condition has its duration forced to 0 on every validate, so a typed
        // duration does not stick.
        if (_isPermanent == true)
        {
            _duration = 0;
        }

        if (_repeatRate <= 0)
        {
            _repeatRate = 0;
        }

        // Dispel is forced to a non-stacking, non-refreshing, non-permanent condition;
        // ScriptableStatusCondition acts on it by cleansing and returning at once.
        if (_conditionType == ConditionType.DispelMagic)
        {
            _isStackable = false;
            _isRefreshable = false;
            _isPermanent = false;
        }

    }
}
