/// <summary>
/// One equipped item as PlayerEquipment keeps it: its slot index, the item and its equipment asset.
/// </summary>
[System.Serializable]
public class EquipData
{
    public int _slot;
    public ItemData _item;
    public ScriptableEquipment _scrip;
}
