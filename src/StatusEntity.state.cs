using System.Collections.Generic;
using Mirror;
using UnityEngine;

public partial class StatusEntity
{
    [Header("State")]
    [SyncVar] public bool _syncIsDead;
    public bool _isDeployed;
    public bool _isInitialized;
    public StatStruct _statStruct;
    public int _atk;
    public int _healthStat { get => _currentHealth; set => _currentHealth = value; }   // the health a status consumable adds to
    public float _baseHeight = 1.5f;
    public float maxBaseStamina = 100f;
    public int _stackableCondiitonCount;
    public string _statBuff = string.Empty;
    public string masterEntityName;
    public int currentLvlDisp = 1;
    public AudioSource _asrc;

    [Header("Movement / Action Flags")]
    public bool _isBlinking;
    public bool _isGuarding;
    public bool _isInAir;
    public bool _isSilenced;
    public bool _playerHasClimbingGear;
    public bool isDash;
    public bool isSprint;
    public bool isJumpingHeight;
    public bool isJumpingLedge;
    public bool effBulwarkEquipped;
    public bool effManaflowEquipped;

    /// <summary>Status entity of this object (the receiver itself).</summary>
    public StatusEntity _pStatus => this;
    public bool _isServer => isServer;

    /// <summary>Synced health under the name the network weaver gives it.</summary>
    public int Networkhealth
    {
        get => _currentHealth;
        set => _currentHealth = value;
    }

    /// <summary>
    /// Caches the owner's components, fills the vitals from the stats when first deployed and marks the entity deployed.
    /// </summary>
    public void Initialize()
    {
        if (_pStats == null) _pStats = GetComponent<PlayerStats>();
        if (_pCombat == null) _pCombat = GetComponent<PlayerCombat>();
        if (_appliedConditions == null) _appliedConditions = new List<ConditionData>();
        if (_pStats != null && isServer && !_isDeployed) Replenish_All();   // once: the interface re-initializes every frame
        _isInitialized = true;
        _isDeployed = true;
    }

    public int GetCurrentHealthVal()
    {
        return _currentHealth;
    }

    [Command]
    public void CmdChangeStamina(int _value)
    {
        // Positive values give stamina, negative values spend it.
        Change_Stamina(-_value);
    }

    /// <summary>
    /// Gives back the absorbed share (_damageAbsorbtion, 0-1) of a hit as health.
    /// </summary>
    [ServerCallback]
    public void Damage_AbsorbtionReturn(int _damage)
    {
        Add_Health(Mathf.RoundToInt(_damage * Mathf.Clamp01(_damageAbsorbtion)));
    }

    [ServerCallback]
    public void Server_SendStatusMessage(string _message, string _color, ChatBehaviour _cb)
    {
        if (_cb == null) _cb = _pCb;
        if (_cb != null)
            _cb.Target_GameLogicMessage(_color == "default" ? _message : "<color=" + _color + ">" + _message + "</color>");
    }

    /// <summary>
    /// Text shown over a hit that did no damage: a block when the shield roll landed, else a miss.
    /// </summary>
    public string Get_BlockMissText(StatusEntity _entity, bool _lowLevelBlock, float _blockRoll)
    {
        return _lowLevelBlock || _blockRoll > 0f ? "Block" : "Miss";
    }

    /// <summary>
    /// Adds a condition (or refreshes a refreshable one of the same tag) and syncs its tag.
    /// </summary>
    [ServerCallback]
    public void Server_AddCondition(ConditionData _data)
    {
        if (_data == null) return;
        if (_appliedConditions == null) _appliedConditions = new List<ConditionData>();
        ConditionData _existing = _appliedConditions.Find(_c => _c._tag == _data._tag);
        if (_existing != null && (_data._scriptableCondition == null || !_data._scriptableCondition._isStackable))
        {
            _existing._currentDuration = _data._duration;
            return;
        }
        _data._currentDuration = _data._duration;
        _appliedConditions.Add(_data);
        if (_data._scriptableCondition != null && _data._scriptableCondition._applyConditionOnRecieve)
            _data._scriptableCondition.Init_ConditionEffect(this, _statStruct);
        _syncConditions.Add(_data._tag);
    }

    /// <summary>
    /// Ends and removes every applied condition with the tag.
    /// </summary>
    [ServerCallback]
    public void Server_RemoveCondition(string _tag)
    {
        if (_appliedConditions == null) return;
        for (int i = _appliedConditions.Count - 1; i >= 0; i--)
        {
            if (_appliedConditions[i]._tag != _tag) continue;
            if (_appliedConditions[i]._scriptableCondition != null)
                _appliedConditions[i]._scriptableCondition.End_ConditionEffect(this);
            _appliedConditions.RemoveAt(i);
        }
        int _index = _syncConditions.IndexOf(_tag);
        if (_index >= 0) _syncConditions.RemoveAt(_index);
    }

    /// <summary>
    /// Removes the positive (boon) conditions, as a dispel does.
    /// </summary>
    [ServerCallback]
    public void Cleanse_PositiveConditions(StatStruct _dispelStruct)
    {
        if (_appliedConditions == null) return;
        List<string> _boons = new List<string>();
        foreach (ConditionData _c in _appliedConditions)
            if (_c._scriptableCondition != null && _c._scriptableCondition._conditionType == ConditionType.BOON)
                _boons.Add(_c._tag);
        foreach (string _tag in _boons)
            Server_RemoveCondition(_tag);
    }

    /// <summary>Applies a small hit of the given damage type (as a byte) to this entity on the server.</summary>
    [Command]
    public void CmdApplyElementStatus(byte _damageType, int _value)
    {
        Take_Damage(new DamageStruct(_value, 0f, DamageWeight.Punchable, this, this, null, (DamageType)_damageType, false, false, FloatTextColor.White, transform.position));
    }
}
