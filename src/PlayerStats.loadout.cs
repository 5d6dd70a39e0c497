using Mirror;

/// Gear the skill loadout asks for: main-hand skills need a weapon, off-hand skills a shield,
/// two-hand skills a weapon with the off hand free.
public partial class PlayerStats
{
    [SyncVar] public int _currentIllusionStones;    // illusion stones held, spent on vanity changes

    bool Is_SlotFilled(ItemEquipType _slot) =>
        _pEquipment != null && _pEquipment._equipSyncStruct != null && _pEquipment._equipSyncStruct._scrip[(int)_slot] != null;

    public bool HAS_MAINHAND_REQUIREMENT_UNMET() =>
        SkillValidationUtil.IsAnyMainHandSkillInLoadout(_skill_loadout_active) && !Is_SlotFilled(ItemEquipType.Weapon);

    public bool HAS_SHIELD_REQUIREMENT_UNMET() =>
        SkillValidationUtil.IsAnyOffHandSkillInLoadout(_skill_loadout_active) && !Is_SlotFilled(ItemEquipType.Shield);

    public bool HAS_TWO_HAND_REQUIREMENT_UNMET() =>
        SkillValidationUtil.IsAnyTwoHandSkillInLoadout(_skill_loadout_active) && (!Is_SlotFilled(ItemEquipType.Weapon) || Is_SlotFilled(ItemEquipType.Shield));

    public bool HAS_PREREQUISITE_REQUIREMENTS_MET() =>
        !HAS_MAINHAND_REQUIREMENT_UNMET() && !HAS_SHIELD_REQUIREMENT_UNMET() && !HAS_TWO_HAND_REQUIREMENT_UNMET();
}
