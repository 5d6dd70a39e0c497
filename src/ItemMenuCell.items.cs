using System.Linq;
using UnityEngine;

public partial class ItemMenuCell
{
	// The main player's components this cell shows and commands.
	public PlayerStats _pStats => Player._mainPlayer?._pStats;
	public PlayerInventory _pInventory => Player._mainPlayer?._pInventory;
	public PlayerEquipment _pEquip => Player._mainPlayer?._pEquipment;
	public PlayerVisual _pAppearance => Player._mainPlayer?._pVisual;

	// Every item asset the manager knows (gear, consumable and trade tables), matched by name.
	public ScriptableItem[] _itemScriptDatabase => GameManager._current._gearScripts
		.Concat(GameManager._current._consumableScripts).Concat(GameManager._current._tradeScripts).ToArray();

	// The entries built at runtime live in the open tab's content.
	public Transform _inventoryItemDatasRunTime => _slotContainer;

	[Header("Examine Slots")]
	public ItemSlotUI[] _examineList = new ItemSlotUI[0];   // per slot index: the slot that examines items of its _itemType

	// The open tab lists the main player's held items of its kind (a gear item's tab is Gear, any
	// other's its _itemType): an entry for each one not listed yet, none for one no longer held.
	public void Refresh_ItemListData()
	{
		ItemListDataEntry[] _listed = _inventoryItemDatasRunTime.GetComponentsInChildren<ItemListDataEntry>(true);
		foreach (ItemListDataEntry _listEntry in _listed)
			if (!_pInventory._heldItems.Contains(_listEntry._itemData)) { Destroy_ItemCells_SingleListData(_listEntry._itemData); }
		foreach (ItemData _itemData in _pInventory._heldItems)
			if ((_itemData._isGear ? ItemType.Gear : _itemData._itemType) == _currentTab && !_listed.Any(_e => _e._itemData == _itemData)) { Create_ItemListData(_itemData); }
	}

	// The item is the very one worn in the vanity (illusion) slot.
	public bool Is_WornInVanitySlot(ItemData _itemData) => _itemData._isGear && _pEquip._vanitySyncStruct._items[(int)_itemData._eSlots] == _itemData;

	// Uses the selected entry's item when it is a consumable.
	public void PromptCmd_UseItem(ItemListDataEntry _listEntry)
	{
		if (_listEntry == null || _listEntry._itemData == null) { return; }
		_pInventory.Init_UseConsumable(_listEntry._itemData._item as ScriptableConsumable, _listEntry._itemData);
	}

	// The equip slot a UI slot stands for, from its tag; untagged armour tags fall to the weapon slots.
	public ItemEquipType Get_EquipSlotType(EquipUISlot _slot)
	{
		switch (_slot._equipSlot_tag)
		{
			case "Helm": case "Head": return ItemEquipType.Helm;
			case "Chest": return ItemEquipType.Chest;
			case "Legging": return ItemEquipType.Legs;
			case "Back": return ItemEquipType.Cape;
			case "Shield": return ItemEquipType.Shield;
			case "Ring": return ItemEquipType.Ring;
			default: return ItemEquipType.Weapon;
		}
	}

	// Weapon slots carry _equipSlot_ID 1 (main) and 2 (alt).
	public bool Is_AltWeaponSlot(EquipUISlot _slot) => Get_EquipSlotType(_slot) == ItemEquipType.Weapon && _slot._equipSlot_ID == 2;
}

// Page of the equip dock shown beside the item list.
public enum EquipCellTab { Equipment, Vanity }
