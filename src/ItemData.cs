using UnityEngine;

/// <summary>
/// One held or dropped stack of an item: the item asset (or its index in the manager's item
/// tables), its rolled rarity and type, the quantity and the texts shown for it.
/// </summary>
[System.Serializable]
public class ItemData
{
    [Header("Item Reference")]
    public ScriptableItem _item;
    public int _refItem = -1;                   //index into the manager's gear/consumable/trade tables, -1 when unset
    public string _itemNameIndex;
    public ItemObject _itemObject;              //world object the data is attached to, if any

    [Header("Item Params")]
    public ItemType _itemType;
    public ItemRarity _itemRarity;
    public ItemTempererType _itemTempererType;
    public int _quantity = 1;
    public int _itemValue;
    public bool _useLootTable;
    public string _subCategory;
    public ItemBonusBuffs ItemBuffs;

    [Header("Item Text")]
    public string _itemName;
    public string _itemDescription;
    public string _itemSpill;
    public string _itemBuff;

    public ScriptableEquipment _eData => _item as ScriptableEquipment;
    public ItemEquipType _eSlots => _eData != null ? _eData._equipType : default;

    public ItemData() { }

    public ItemData(ItemData _copy)
    {
        if (_copy == null)
            return;
        _item = _copy._item; _refItem = _copy._refItem; _itemNameIndex = _copy._itemNameIndex; _itemObject = _copy._itemObject;
        _itemType = _copy._itemType; _itemRarity = _copy._itemRarity; _itemTempererType = _copy._itemTempererType;
        _quantity = _copy._quantity; _itemValue = _copy._itemValue; _useLootTable = _copy._useLootTable;
        _subCategory = _copy._subCategory; ItemBuffs = _copy.ItemBuffs;
        _itemName = _copy._itemName; _itemDescription = _copy._itemDescription; _itemSpill = _copy._itemSpill; _itemBuff = _copy._itemBuff;
    }

    public ItemData(ItemRarity _rarity, ItemType _type, int _refIndex)
    {
        _itemRarity = _rarity;
        _itemType = _type;
        _refItem = _refIndex;
    }
}

//tempering applied to an item stack
public enum ItemTempererType { None, Tempered }

//bonus values an equipped item adds to the wearer's stats
[System.Serializable]
public struct ItemBonusBuffs
{
    public int _matkBonus, _wAtkBonus, _mAtkBonus, _wdefBonus, _mdefBonus, _hpBonus, _vigorBonus;
}
