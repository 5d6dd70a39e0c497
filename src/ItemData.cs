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
    public ItemStatus _itemStatus = new ItemStatus(); //enchant statuses (EnchanterManager)

    [Header("Item Text")]
    public string _itemName;
    public string _itemDescription;
    public string _itemSpill;
    public string _itemBuff;

    public Color _iconColour = Color.white;     //tint of the item's icon in lists
    public int _originalInventSlot;             //inventory slot the stack returns to (set from its list entry)

    public ScriptableEquipment _eData => _item as ScriptableEquipment;
    public bool _isGear => _eData != null;
    public bool _isUnique => _itemRarity == ItemRarity.Unique;
    public bool _isVanityItem => _subCategory == Definitions.ItemSubCategories[(int)Definitions.ItemSubCategory.TRANSMOG];
    public ItemEquipType _eSlots => _eData != null ? _eData._equipType : default;

    //stats the item grants: its equipment's stat block plus the bonuses rolled on this stack
    StatStruct _gearStats => _eData != null ? _eData._statArray : default;
    public int _attackPower => _gearStats._baseAttackPower + ItemBuffs._wAtkBonus;
    public int _dexPower => _gearStats._baseDexterityPower;
    public int _magicPower => _gearStats._baseMagicPower + ItemBuffs._mAtkBonus;
    public float _critPower => _gearStats._baseCriticalRate;
    public float _mgkCritPower => _gearStats._baseMagicCriticalRate;
    public int _maxHealth => _gearStats._baseMaxHealth + ItemBuffs._hpBonus;
    public int _maxMana => _gearStats._baseMaxMana;
    public int _maxStamina => _gearStats._baseMaxStamina + ItemBuffs._vigorBonus;
    public float _evasionRate => _gearStats._baseEvasionRate;
    public int _defensePower => _gearStats._baseDefensePower + ItemBuffs._wdefBonus;
    public int _magicDefensePower => _gearStats._baseMagicDefensePower + ItemBuffs._mdefBonus;

    //short text of the stack (what it is, how rare, how many, its buff), to tell two stacks apart
    public string ToSimpleString() => (_item != null ? _item.name : _itemName) + "|" + _itemRarity + "|" + _itemTempererType + "|" + _quantity + "|" + _itemBuff;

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
        _iconColour = _copy._iconColour;
        _originalInventSlot = _copy._originalInventSlot;
        _itemStatus = new ItemStatus(_copy._itemStatus);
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
