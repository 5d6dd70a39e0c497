using UnityEngine;

public partial class StatusEntity
{
    // The skills of the entity: a player's caster (skill scrolls add to it).
    public PlayerCasting _Skills => _isPlayer != null ? _isPlayer._pCasting : GetComponent<PlayerCasting>();

    // Who the entity is on the network and its level, for texts sent to its owner.
    public EntityInfo _pInfo => new EntityInfo
    {
        _connID = connectionToClient != null ? connectionToClient.connectionId : -1,
        _level = _pStats != null ? _pStats._currentLevel : 1
    };

    // No skill ranked in the loadout and none learned from scrolls.
    public bool Check_SkillSlotsEmpty()
    {
        PlayerCasting _cast = _Skills;
        if (_cast == null) return true;
        if (_cast._skillLoadoutSlots != null)
            foreach (SkillLoadOutSlot _slot in _cast._skillLoadoutSlots)
                if (_slot != null && _slot._scriptSkill != null && _slot._currentRank > 0) return false;
        return _cast._skillSlots.Count == 0;
    }

    // Forgets the ranked skills: ranks back to 0 and the loadout cleared.
    public void Reset_SkillSlots()
    {
        PlayerCasting _cast = _Skills;
        if (_cast == null) return;
        _cast.Clear_SkillStructRanks();
        _cast.Clear_SkillLoadout();
    }

    // Applies a condition (by its tag) to the entity itself.
    public void Net_ApplySelfStatusCondition(string _conditionTag, GameObject _target)
    {
        StatusEntity _entity = _target != null ? _target.GetComponent<StatusEntity>() : this;
        if (_entity != null) _entity.Cmd_AddCondition(_conditionTag, 1);
    }

    public struct EntityInfo
    {
        public int _connID;
        public int _level;
    }
}
