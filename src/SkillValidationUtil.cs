/// <summary>
/// Checks on a skill loadout (SkillIndex values, as PlayerStats._skill_loadout_active holds them).
/// </summary>
public static class SkillValidationUtil
{
    public static bool IsAnyMainHandSkillInLoadout(int[] _loadout) =>
        HasAny(_loadout, SkillIndex.MainHand1, SkillIndex.MainHand2);

    public static bool IsAnyOffHandSkillInLoadout(int[] _loadout) =>
        HasAny(_loadout, SkillIndex.OffHand1, SkillIndex.OffHand2, SkillIndex.OffHand3);

    public static bool IsAnyTwoHandSkillInLoadout(int[] _loadout) =>
        HasAny(_loadout, SkillIndex.MTwo1, SkillIndex.MTwo2, SkillIndex.MTwo3);

    /// <summary>
    /// Compares every loadout entry with every listed SkillIndex cast to int and returns at the
    /// first match. For example, a loadout holding (int)SkillIndex.OffHand2 anywhere makes
    /// IsAnyOffHandSkillInLoadout true. A null or empty loadout gives false, and duplicate entries
    /// do no harm.
    /// </summary>
    static bool HasAny(int[] _loadout, params SkillIndex[] _skills)
    {
        if (_loadout == null) return false;
        foreach (int _index in _loadout)
            foreach (SkillIndex _skill in _skills)
                if (_index == (int)_skill) return true;
        return false;
    }
}
