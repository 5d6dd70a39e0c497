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
