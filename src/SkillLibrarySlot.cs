/// <summary>
/// A skill a player may learn: the skill, the tier it needs, its top rank and the rank reached so far.
/// </summary>
[System.Serializable]
public class SkillLibrarySlot
{
    public ScriptableSkill _scriptSkill;
    public SkillTier _skillTier;
    public int _maxRank;
    public SkillStruct _skillStruct;

    public SkillLibrarySlot(ScriptableSkill _skill, SkillTier _tier, int _rankCap)
    {
        _scriptSkill = _skill;
        _skillTier = _tier;
        _maxRank = _rankCap;
        _skillStruct = new SkillStruct(_skill != null ? _skill.name : null, 0);
    }
}
