using UnityEngine;

// A skill learned from a skill scroll: the skill, its asset name and the key it is bound to.
[System.Serializable]
public class SkillParams
{
    public ScriptableSkill _scriptableSkill;
    public string _skillName;
    public KeyCode _keyHandle;
}
