using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A base class (profession) a player can take: its icon and tag, the skills it teaches and the
/// attributes it starts with and gains on level up.
/// </summary>
[CreateAssetMenu(fileName = "class_", menuName = "ScriptableObjects/Player/Base Class", order = 1)]
public class ScriptablePlayerBaseClass : ScriptableObject
{
    [Header("Base Class")]
    public string _className;
    public string tag;
    public Sprite baseIcon;
    public int _currentTier;                    // class tier of the asset (a player's own tier is PlayerStats._classTier)

    [Header("Class Skills")]
    public ScriptableSkill[] _classSkills = new ScriptableSkill[0];

    [Header("Class Attributes")]
    public List<AttributeStruct> _defaultAttributes = new List<AttributeStruct>();
    public List<int> _levelUpAttribute = new List<int>();
    public StatStruct _baseStats;                                  //stats a character of this class starts from
}
