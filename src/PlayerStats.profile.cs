using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>An aura (quest or condition mark) a player carries.</summary>
[System.Serializable]
public struct AuraLog
{
    public string _auraTag;
    public string _auraNiceName;
    public ScriptableCondition _scriptAura;
    public int _auraRank;
    public float _duration;
}

public partial class PlayerStats
{
    [Header("Saved Profile")]
    [SyncVar] public int _health;
    [SyncVar] public int _mana;
    [SyncVar] public int _stamina;
    [SyncVar] public int _cash;
    public int _maxHealth, _maxMana, _maxStamina;
    public int _vigor, _might, _charisma, _guile, _scholastic, _dysphoria, _block;
    public float _healthRegenRate, _manaRegenRate, _critRatio;
    public int _damageNeutral, _damageFire, _damageIce, _damageWind, _damageLightning, _damageEarth, _damageHoly, _damageDarkness, _damageSilver;
    public int _statPoints;
    public Recall_Positions _recallPosition;
    public bool _isDungeonRecall, _isFrontierRecall;

    [Header("Revive")]
    [Range(0f, 1f)] public float _defaultVitsPercentageAmount = 1f;
    public int _reviveType;

    [Header("Speeds")]
    public float _hasteSpeed = 12f;
    public float _skillCastSpeed = 1f;

    [Header("Appearance")]
    public Color _skinColor = Color.white;
    public Color _earColor = Color.white;
    public Color _tailColor = Color.white;
    public bool isColorWhite;
    public MouthCondition _currentPersonality;

    [Header("Class Skills")]
    public ScriptablePlayerBaseClass _playerSubClass;
    // Skill index in each loadout slot, synced through Cmd_UpdateClassSkills.
    public int[] _skill_loadout_active = new int[0];

    [Header("Auras")]
    public AuraLog[] _auraLog = new AuraLog[0];

    // Stat amounts worked out from attributes, by stat; the projection is a preview only.
    public readonly Dictionary<StatEnum, float> _currentStatAmounts = new Dictionary<StatEnum, float>();
    public readonly Dictionary<StatEnum, float> _baseStatAmounts = new Dictionary<StatEnum, float>();
    public readonly Dictionary<StatEnum, float> _projectedStatAmounts = new Dictionary<StatEnum, float>();
    private readonly Dictionary<ItemObject, ItemBonusBuffs> _itemBuffs = new Dictionary<ItemObject, ItemBonusBuffs>();

    // Weaver-style setters of the synced vitals: they also fill the status entity's live values.
    public int Network_health { get => _health; set { _health = value; if (_playerStatus != null) _playerStatus._currentHealth = value; } }
    public int Network_mana { get => _mana; set { _mana = value; if (_playerStatus != null) _playerStatus._currentMana = value; } }
    public int Network_stamina { get => _stamina; set { _stamina = value; if (_playerStatus != null) _playerStatus._currentStamina = value; } }
    public int Network_cash { get => _cash; set => _cash = value; }
    // The class tag's generated setter: on the host its hook runs at once, once per change.
    public string Network_syncClass { get => _syncClass; set => GeneratedSyncVarSetter(value, ref _syncClass, 1UL, OnSyncClassChange); }

    /// <summary>Level a class tier asks for: tier 1 at level 1, then ten levels per tier.</summary>
    public int Get_ClassLevelRequest(string _classTag, int _classTier)
    {
        return _classTier <= 1 ? 1 : (_classTier - 1) * 10;
    }

    /// <summary>Exp needed for the next level: grows with the square of the level, capped by the base max when set.</summary>
    [ServerCallback]
    public void Server_Calculate_NextLevelEXP()
    {
        int _next = 100 * _currentLevel * _currentLevel;
        if (_baseStatStruct.maxEXPToNextLevel > 0) _next = Mathf.Min(_next, _baseStatStruct.maxEXPToNextLevel);
        _statStruct.currentEXPToNextLevel = _next;
    }

    /// <summary>Pushes health, mana and exp to the local stats panel.</summary>
    public void SendMessage_HUD_OnPlayerStatChanged()
    {
        if (_playerStatsProfile == null || _playerStatus == null) return;
        _playerStatsProfile.OnHPChange(_playerStatus._currentHealth, Stat_Health);
        _playerStatsProfile.OnMPChange(_playerStatus._currentMana, Stat_Mana);
        _playerStatsProfile.OnEXPChange(_currentExp, _statStruct.currentEXPToNextLevel);
    }

    /// <summary>Recalculates the stats (server) and refreshes the panel.</summary>
    public void Refresh_PlayerData()
    {
        if (isServer) Apply_StatCalculations();
        SendMessage_HUD_OnPlayerStatChanged();
    }

    /// <summary>Fills health, mana and stamina to a share (0-1) of their maximum, as on a revive.</summary>
    public void Reset_AllVitals(float _percentage)
    {
        float _p = Mathf.Clamp01(_percentage);
        Network_health = Mathf.Max(1, Mathf.RoundToInt(Stat_Health * _p));
        Network_mana = Mathf.RoundToInt(Stat_Mana * _p);
        Network_stamina = Mathf.RoundToInt(Stat_Stamina * _p);
    }

    /// <summary>Adds an equipped item's bonuses to the stats (once per item).</summary>
    public void InitBonusBuff(ItemObject _item, int _matkBonus, int _wAtkBonus, int _mAtkBonus, int _wdefBonus, int _mdefBonus, int _hpBonus, int _vigorBonus)
    {
        if (_item == null || _itemBuffs.ContainsKey(_item)) return;
        ItemBonusBuffs _b = new ItemBonusBuffs { _matkBonus = _matkBonus, _wAtkBonus = _wAtkBonus, _mAtkBonus = _mAtkBonus, _wdefBonus = _wdefBonus, _mdefBonus = _mdefBonus, _hpBonus = _hpBonus, _vigorBonus = _vigorBonus };
        _itemBuffs.Add(_item, _b);
        Apply_ItemBuffs(_b, 1);
    }

    /// <summary>Takes an item's bonuses off the stats again.</summary>
    public void RemoveItemBuffs(ItemObject _item)
    {
        if (_item == null || !_itemBuffs.TryGetValue(_item, out ItemBonusBuffs _b)) return;
        _itemBuffs.Remove(_item);
        Apply_ItemBuffs(_b, -1);
    }

    private void Apply_ItemBuffs(ItemBonusBuffs _b, int _sign)
    {
        _statStruct._matk += _sign * (_b._matkBonus + _b._mAtkBonus);
        _statStruct._atk += _sign * _b._wAtkBonus;
        _statStruct._def += _sign * _b._wdefBonus;
        _statStruct._magdef += _sign * _b._mdefBonus;
        _statStruct._maxHealth += _sign * _b._hpBonus;
        _statStruct.maxHP += _sign * _b._hpBonus;
        _vigor += _sign * _b._vigorBonus;
    }

    /// <summary>Adds an aura to the log, or refreshes the one with the same tag.</summary>
    [ServerCallback]
    public void ServerAdd_Aura(string _auraTag, string _auraNiceName, int _auraRank, float _duration, bool _isPermanent,
        ScriptableCondition _scriptAura, int _stacks, int _maxStacks, StatusEntity _sender, bool _notify)
    {
        for (int i = 0; i < _auraLog.Length; i++)
            if (_auraLog[i]._auraTag == _auraTag) { _auraLog[i]._auraRank = _auraRank; _auraLog[i]._duration = _duration; return; }
        List<AuraLog> _list = new List<AuraLog>(_auraLog);
        _list.Add(new AuraLog { _auraTag = _auraTag, _auraNiceName = _auraNiceName, _scriptAura = _scriptAura, _auraRank = _auraRank, _duration = _duration });
        _auraLog = _list.ToArray();
        if (_notify) Server_AuraMessage(_auraNiceName + " gained.");
    }

    /// <summary>Removes the aura with the tag from the log on every side.</summary>
    [ClientRpc]
    public void Rpc_CmdRemoveAura(string _auraTag, string _auraNiceName, int _auraRank, bool _notify)
    {
        List<AuraLog> _list = new List<AuraLog>(_auraLog);
        _list.RemoveAll(_a => _a._auraTag == _auraTag);
        _auraLog = _list.ToArray();
        if (_notify) Server_AuraMessage(_auraNiceName + " faded.");
    }

    private void Server_AuraMessage(string _message)
    {
        if (_cB != null) _cB.Target_GameLogicMessage(_message);
    }

    // Attribute-derived stat amounts: stored by stat, and written into the live stat they stand for.
    public void Set_CurrentStatAmount(StatStruct _stat, float _amount) { _currentStatAmounts[_stat._statEnum] = _amount; Apply_StatAmount(_stat._statEnum, _amount); }
    public void Set_BaseStatAmount(StatStruct _stat, float _amount) { _baseStatAmounts[_stat._statEnum] = _amount; }
    public void Set_ProjectStatCurrentValue(StatStruct _stat, float _amount) { _projectedStatAmounts[_stat._statEnum] = _amount; }

    private void Apply_StatAmount(StatEnum _stat, float _amount)
    {
        switch (_stat)
        {
            case StatEnum.HealthRegen: if (_playerStatus != null) _playerStatus._healthRegenRate = _amount; _healthRegenRate = _amount; break;
            case StatEnum.ManaRegen: if (_playerStatus != null) _playerStatus._manaRegenRate = _amount; _manaRegenRate = _amount; break;
            case StatEnum.TotalMana: _statStruct._maxMana = Mathf.RoundToInt(_amount); break;
            case StatEnum.Stamina: _statStruct._maxStamina = Mathf.RoundToInt(_amount); break;
            case StatEnum.TotalArmor: _statStruct._defense = Mathf.RoundToInt(_amount); break;
            case StatEnum.TotalMagicResist: _statStruct._magicDefense = Mathf.RoundToInt(_amount); break;
        }
    }

    [Command]
    public void Cmd_UpdateClassSkills(int[] _loadout)
    {
        if (_loadout == null) return;
        _skill_loadout_active = _loadout;
        Rpc_UpdateClassSkills(_loadout);
    }

    [ClientRpc]
    public void Rpc_UpdateClassSkills(int[] _loadout)
    {
        _skill_loadout_active = _loadout;
    }
}
