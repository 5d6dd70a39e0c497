using System.Linq;
using UnityEngine;

/// <summary>The items area's data: coins, an armour dye, a skill scroll, a class tome, an enchantable sword and a transmog chest piece.</summary>
public partial class Assets
{
    public ScriptableTradeItem _coins;
    public ScriptableArmorDye _dye;
    public ScriptableSkillScroll _scroll;
    public ScriptableClassTome _tome;
    public ScriptableWeapon _ironSword;
    public ScriptableChestpiece _finery;

    partial void Make_Items()
    {
        // Dropped currency lies in the world as coins, a networked body worth its amount.
        _coins = New<ScriptableTradeItem>("Coins", c => { c._itemName = "Coins"; c._itemType = ItemType.Currency; });
        _coins._itemPrefab = SceneFill.Prefab("Coins (Drop)", typeof(Mirror.NetworkIdentity), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Net_ItemObject), typeof(ItemObject), typeof(ItemObjectVisual));
        var coin = _coins._itemPrefab.GetComponent<ItemObject>();
        (coin._foundItem, coin._consumableModule, coin._equipmentModule) = (_coins, null, null);
        // A red dye for the worn armour; a scroll teaching a skill; a tome making its reader a mage.
        _dye = New<ScriptableArmorDye>("Red Dye", d => { d._itemName = "Red Dye"; d._itemType = ItemType.Consumable; });
        _dye._dyeParams = new ColorAdjustShader_Profile { _hue = 120, _saturation = 1, _contrast = 1 };
        _scroll = New<ScriptableSkillScroll>("Scroll of Fireball", s => { s._itemName = "Scroll of Fireball"; s._itemType = ItemType.Consumable; });
        _scroll._scriptableSkill = New<ScriptableSkill>("Fireball", k => { k._skillName = "Fireball"; k._keyHandle = KeyCode.Alpha2; });
        _tome = New<ScriptableClassTome>("Mage Tome", t => { t._itemName = "Mage Tome"; t._itemType = ItemType.Consumable; });
        _tome._scriptableClass = New<ScriptablePlayerBaseClass>("Mage", m => m._className = "Mage");
        _tome._classTierApply = 1;
        // The mage's four attributes, each up by one a level, as every class has them.
        foreach (var n in new[] { "Strength", "Intellect", "Dexterity", "Fervor" }) _tome._scriptableClass._defaultAttributes.Add(new AttributeStruct { _attributeName = n });
        _tome._scriptableClass._levelUpAttribute.AddRange(new[] { 1, 1, 1, 1 });
        // An uncommon level-1 sword: enchanting it costs 1² × 1000 × 1² / 10 = 100.
        _ironSword = New<ScriptableWeapon>("Iron Sword", w => { w._itemName = "Iron Sword"; w._itemType = ItemType.Weapon; w._equipType = ItemEquipType.Weapon; w._itemRarity = ItemRarity.Uncommon; w._equipmentLevel = 1; w.weaponType = _weapon.weaponType; });
        // A chest piece for the look only: lying in the world, its item data is of the transmog kind.
        _finery = New<ScriptableChestpiece>("Festive Finery", f => { f._itemName = "Festive Finery"; f._itemType = ItemType.Armor; f._equipType = ItemEquipType.Chest; });
        foreach (ScriptableItem item in new ScriptableItem[] { _dye, _scroll, _tome, _ironSword, _finery }) item._itemPrefab = DropPrefab(item);
        _finery._itemPrefab.GetComponent<ItemObject>()._local_itemData = new ItemData { _item = _finery, _itemName = _finery._itemName, _itemType = ItemType.Armor,
            _subCategory = Definitions.ItemSubCategories[(int)Definitions.ItemSubCategory.TRANSMOG] };
        // An item lies in the world for a minute before it unspawns.
        foreach (ScriptableItem item in new ScriptableItem[] { _coins, _dye, _scroll, _tome, _ironSword, _finery, _weapon, _armor, _potion }) item._itemPrefab.GetComponent<ItemObject>()._destroyObjectTimer = 60;
        // The store's gear slot shows the wooden sword when it has no gear of its own.
        _shopkeep._placeholder = new ShopkeepItemTable { _item = _weapon };
    }

    partial void Bank_Items(StatLogics s)
    {
        s._equipment._cachedItems = s._equipment._cachedItems.Concat(new ScriptableItem[] { _coins, _dye, _scroll, _tome, _ironSword, _finery }).ToArray();
    }
}
