using System.Linq;
using UnityEngine;

/// <summary>The player's data: its unarmed swing and the novice class a new character has.</summary>
public partial class Assets
{
    public ScriptablePlayerBaseClass _novice;
    public ScriptableSkill _recall;
    public ScriptableShield _shield;
    public RuntimeAnimatorController _playerAnimator;

    partial void Make_Player()
    {
        // Fists: one swing.
        _unarmed._combatParams = Swings();
        // The player model's animator controller: the attack (weapon anim state and swing state 0) plays the swing
        // clip (0.4 s), whose events open the melee hitbox at 0.1 s and close it at 0.35 s, and loose a ranged weapon's shot at 0.1 s.
        var swing = new AnimationClip { length = 0.4f, events = new[] {
            new AnimationEvent { functionName = "Init_HitboxCollider", time = 0.1f }, new AnimationEvent { functionName = "Init_RangedWeaponAttack", time = 0.1f },
            new AnimationEvent { functionName = "Init_ResetAllHitboxes", time = 0.35f } } };
        _playerAnimator = new RuntimeAnimatorController { states = new[] { new AnimatorState { name = "Attack 0", motion = swing,
            conditions = { ["Weapon Anim State"] = 0, ["Swing State"] = 0 } } } };
        // The novice: the class of a character who has not taken one, with the four attributes, each up
        // by one a level; a class starts at 100 health and 50 mana.
        _novice = New<ScriptablePlayerBaseClass>("Novice", c => c._className = "Novice");
        foreach (var n in new[] { "Strength", "Intellect", "Dexterity", "Fervor" }) _novice._defaultAttributes.Add(new AttributeStruct { _attributeName = n });
        _novice._levelUpAttribute.AddRange(new[] { 1, 1, 1, 1 });
        foreach (var c in new[] { _novice, _class }) (c._baseStats.maxHP, c._baseStats.maxMP) = (100, 50);
        // The recall every player casts by its key: three seconds' cast, no cost.
        _recall = New<ScriptableSkill>("Recall", k => { (k._skillName, k._baseCastTime, k._baseCost) = ("Recall", 3f, 0); });
        // A shield to block with (the right mouse button); the second weapon to swap to is the items' iron sword.
        _shield = New<ScriptableShield>("Wooden Shield", h => { (h._itemName, h._itemType, h._equipType) = ("Wooden Shield", ItemType.Armor, ItemEquipType.Shield); });
        // The races the game loads back to build a player's skill library.
        Resources.Register("RaceLibrary", New<ScriptableRaceLibrary>("RaceLibrary", l => l._races = new[] { _race, _secondRace }));
    }

    /// <summary>A weapon type's swings: one, of physical damage.</summary>
    static WeaponTypeCombatParams Swings() => new WeaponTypeCombatParams { _swingProperties = new[] { new SwingProperty { _damageType = DamageType.PhysicalDamage } }, _altSwingProperties = new SwingProperty[0] };

    partial void Bank_Player(StatLogics s)
    {
        // The tome's class is looked up by its name when read.
        s._cachedFactions = new[] { _class, _novice, _tome._scriptableClass };
        // The scroll's skill, which a loadout slot looks up by name once learned; the recall.
        s.cachedObjectSkills = new[] { _skill, _scroll._scriptableSkill, _recall };
        s._equipment._cachedItems = s._equipment._cachedItems.Append(_shield).ToArray();
    }
}
