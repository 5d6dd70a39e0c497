using System.Collections.Generic;

/// <summary>
/// Shared names of equipment slots and item sub-categories. Slot keys are the names of
/// ItemEquipType values, so an item's slot key is its _eSlots.ToString().
/// </summary>
public static class Definitions
{
    public enum EquipEnums { VANITY, HELM, CHEST, GLOVES, PANTS, BOOTS }
    public static readonly string[] GetEquipSlotsDictionary = { "Vanity", "Helm", "Chest", "Arms", "Legs", "Boots" };

    //slot key -> index into the equip sync arrays
    public static readonly Dictionary<string, int> GetEquipSlotsList = Build_EquipSlotsList();

    public const string anim_isAttacking = "isAttacking"; // animator bool of the attack pose

    // vanity items checked by name (the soul pearl lets its wearer be revived)
    public enum VanityItemName { SOUL_PEARL }
    public static readonly string[] VanityItemNames = { "Soul Pearl" };
    public static string GetItemByVanity_Name(VanityItemName _item) => VanityItemNames[(int)_item];

    public enum ItemSubCategory { NONE, TRANSMOG }
    public static readonly string[] ItemSubCategories = { "None", "Transmog" };

    static Dictionary<string, int> Build_EquipSlotsList()
    {
        var _slots = new Dictionary<string, int>();
        foreach (ItemEquipType _type in System.Enum.GetValues(typeof(ItemEquipType)))
            _slots[_type.ToString()] = (int)_type;
        return _slots;
    }
}
