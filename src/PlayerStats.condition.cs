using UnityEngine;

/// <summary>Which of an entity's stats a condition's stat modification touches.</summary>
public enum StatModificationTarget { TargetStatOnly }

public partial class PlayerStats
{
    /// <summary>
    /// Adds a condition's stat changes to the current stats, or takes them off again when reversing
    /// (exactly, so that overlapping conditions ending in any order leave the stats where they were).
    /// </summary>
    public void Recieve_StatModification(StatModificationTarget _target, StatStruct _mod, StatStruct _reference, bool _reverse = false)
    {
        int M(int _cur, int _value, int _floor) => _reverse ? _cur - _value : _cur + _value;
        _statStruct._atk = M(_statStruct._atk, _mod._atk, _reference._atk);
        _statStruct._matk = M(_statStruct._matk, _mod._matk, _reference._matk);
        _statStruct._def = M(_statStruct._def, _mod._def, _reference._def);
        _statStruct._magdef = M(_statStruct._magdef, _mod._magdef, _reference._magdef);
        _statStruct._critical = M(_statStruct._critical, _mod._critical, _reference._critical);
        _statStruct._evasion = M(_statStruct._evasion, _mod._evasion, _reference._evasion);
        _statStruct._movespeed = M(_statStruct._movespeed, _mod._movespeed, _reference._movespeed);
        _statStruct.maxHP = M(_statStruct.maxHP, _mod.maxHP + _mod._maxHealth, _reference.maxHP);
        _statStruct.maxMP = M(_statStruct.maxMP, _mod.maxMP + _mod._maxMana, _reference.maxMP);
        _statStruct._maxStamina = M(_statStruct._maxStamina, _mod._maxStamina, _reference._maxStamina);
    }

    /// <summary>Keeps the live vitals within the (changed) maxima and refreshes the stats panel.</summary>
    public void UpdateMiscStats()
    {
        if (_playerStatus == null) return;
        Network_health = Mathf.Clamp(_playerStatus._currentHealth, 0, Stat_Health);
        Network_mana = Mathf.Clamp(_playerStatus._currentMana, 0, Stat_Mana);
        Network_stamina = Mathf.Clamp(_playerStatus._currentStamina, 0, Stat_Stamina);
        SendMessage_HUD_OnPlayerStatChanged();
    }

    /// <summary>Gives (or, when negative, drains) mana, within 0 and the maximum.</summary>
    public void TransferMana(int _amount)
    {
        Network_mana = Mathf.Clamp((_playerStatus != null ? _playerStatus._currentMana : _mana) + _amount, 0, Stat_Mana);
    }
}
