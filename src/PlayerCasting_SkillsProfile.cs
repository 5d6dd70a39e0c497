using System;

/// <summary>
/// A character's skills as saved in its CharacterFile: the equipped skill names, the action bar
/// layout and each skill's rank.
/// </summary>
[Serializable]
public class PlayerCasting_SkillsProfile
{
    public string[] _equippedSkillString = new string[0];
    public int[] _skillLayout = new int[0];
    public int[] _skillProgression = new int[0];
}
