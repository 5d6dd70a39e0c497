/*
 * Small byte-backed enums and a skill data asset made of inspector fields that other code reads,
 * with no logic of its own. In SkillTier, Tier1_Skill has the same value as Tier1 (1), so the two
 * compare equal.
 */
using UnityEngine;

/// <summary>
/// Byte-backed, so a field that is never set holds the first member. For an unset skill that is
/// SKL_Active, SCL_Strength and COST_Mana.
/// </summary>
public enum SkillType : byte { SKL_Active, SKL_Passive }
public enum ScalePower : byte { SCL_Strength, SCL_Magic, SCL_Support }
public enum CostStat : byte { COST_Mana, COST_Health, COST_Stamina, COST_Item }
/// <summary>Phase of a skill at which its cast effect starts, or that it never shows one.</summary>
public enum SkillPhaseEvents : byte { OnLoad, InstantEffect, DisableCast }
/// <summary>Skill tab pages / the tier a skill belongs to; Tier1_Skill is the class tier.</summary>
public enum SkillTier : byte { Novice, Tier1, Tier2, Tier1_Skill = Tier1 }

/// <summary>
/// Every field is public and serialized. Unset numbers start at 0, so an asset created from the
/// menu has no base cost and no cast or cooldown time until it is edited.
/// </summary>
[CreateAssetMenu(fileName = "skill_", menuName = "ScriptableObjects/Game Logic/Skill", order = 0)]
public class ScriptableSkill : ScriptableObject
{
    [Header("Scriptable Skill")]
    public string _skillName;
    public Sprite _skillIcon;
    [TextArea(3, 8)] public string _skillDescription;
    public SkillType _skillType;
    public ScalePower _scalePower;
    public bool _isMagicScaling;
    public KeyCode _keyHandle;
    /// <summary>
    /// HideInInspector only hides the field; a public field is still serialized with the asset.
    /// </summary>
    [HideInInspector] public bool _skillAssigned;
    public SkillStruct _skillStruct;
    public SkillListDataEntry _skillListDataEntry;

    [Header("Ranks")]
    public SkillTier _minSkillTierRequired;
    /// <summary>
    /// Field initializers give new assets one rank, a rank-one requirement, casting, cast time and
    /// cooldown switched on.
    /// </summary>
    public int _maxRank = 1;
    public bool _requireRankOne = true;
    public bool _useSkillLevelRestrictions;
    [TextArea(2, 4)] public string _levelConditionDescription;

    [Header("Cost")]
    public CostStat _costStat;
    public float _baseCost;
    public bool _useUpgradeCost;
    public ScriptableItem _skillItemCost;

    [Header("Casting")]
    public bool _isCasting = true;
    public bool _useCastTime = true;
    public float _castTime;
    public float _castingTime;
    public float _baseCastTime;
    public float _cTimePerLevel;
    public bool _fixedCastTime;
    public float _controlLockTime;
    public bool _useCooldown = true;
    public bool _spawnPreEffect;
    /// <summary>
    /// Both default to OnLoad, the first SkillPhaseEvents member, when left unset.
    /// </summary>
    public SkillPhaseEvents _castEvent;
    public SkillPhaseEvents _cooldownEvent;
    public string _gestureName;
    public string _airCastGestureName;
    public AudioClip _castSfx;
    [Tooltip("Object spawned on the caster when the cast ends; its SkillObject runs the skill's behaviours.")]
    public GameObject _skillObject;
    [Tooltip("Seconds the skill's loadout slot waits after a cast (with _useCooldown).")]
    public float _cooldownTime;

    [Header("Passive")]
    public bool _isPassive;
    public bool _skillIsPassive;
    public bool _spawnPassiveObject;
    public GameObject _passiveSkillObject;
}
