using Mirror;
using UnityEngine;

public partial class StatusEntity
{
    /// <summary>Stats of this entity under the name the conditions use (a player's stats; null on creeps).</summary>
    public PlayerStats _entityStats => _pStats;

    /// <summary>Moves a share (0-1) of this entity's current health to the entity that put a condition on it, as health.</summary>
    [ServerCallback]
    public void SiphonPercentileHealthToAttacker(float _percent, PlayerCasting _targetCasting) => Siphon_ToConditionSender(_percent, false);

    /// <summary>As SiphonPercentileHealthToAttacker, but the sender gains the health taken as mana.</summary>
    [ServerCallback]
    public void SiphonPercentileHealthToAttackerMana(float _percent, PlayerCasting _targetCasting) => Siphon_ToConditionSender(_percent, true);

    private void Siphon_ToConditionSender(float _percent, bool _asMana)
    {
        // The sender is the one of the latest applied condition that names one, else the one last found.
        NetworkIdentity _sender = _foundConditionSenderID;
        if (_appliedConditions != null)
            for (int i = _appliedConditions.Count - 1; i >= 0; i--)
                if (_appliedConditions[i]._senderOfConditionID != null) { _sender = _appliedConditions[i]._senderOfConditionID; break; }
        StatusEntity _attacker = _sender != null ? _sender.GetComponent<StatusEntity>() : null;
        int _amount = Mathf.RoundToInt(_currentHealth * Mathf.Clamp01(_percent));
        if (_attacker == null || _attacker == this || _attacker._pStats == null || _pStats == null || _amount <= 0) return;
        Subtract_health(_amount);
        if (_asMana) _attacker.Change_Mana(-_amount);
        else _attacker.Add_Health(_amount);
    }
}
