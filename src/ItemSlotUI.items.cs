using UnityEngine.UI;

// What the inventory tab (ItemMenuCell) and its entries read and set on a slot.
public partial class ItemSlotUI
{
	public ScriptableItem _scriptItem;          // item bound to this slot by the inventory tab
	public Image _itemImage;
	public Text _itemName;
	public Image _itemHighlight;
	public Text _itemCellQuantityText;

	public ItemType _itemType = ItemType.None;  // item kind this slot holds or examines, None: any
	public ItemSlotUI _examiner;                // examine slot matched to this slot
	public bool _isWhiteListed;

	public ItemSlotUI[] _itemSlotUI = new ItemSlotUI[0];   // slots of the group this slot heads, by slot number
	public int _parentSlotIndex;                // index of this slot in its inventory or storage

	public void Apply_ItemData(ScriptableItem _item)
	{
		_scriptItem = _item;
		if (_item == null) { return; }
		if (_itemImage != null) { _itemImage.sprite = _item._itemIcon; _itemImage.enabled = true; }
		if (_itemName != null) { _itemName.text = _item._itemName; }
		if (_itemCellQuantityText != null && _childDataEntry != null && _childDataEntry._itemData != null)
			_itemCellQuantityText.text = _childDataEntry._itemData._quantity > 1 ? _childDataEntry._itemData._quantity.ToString() : "";
	}

	// True when the bound item is the one given and belongs in this slot's kind (gear covers every equipment).
	public bool Check_ItemTypeAndSlot(ScriptableItem _item)
	{
		if (_item == null || _scriptItem != _item) { return false; }
		return _itemType == ItemType.None || _itemType == _item._itemType || (_itemType == ItemType.Gear && _item is ScriptableEquipment);
	}

	// True when the main player wears the bound item.
	public bool Check_IsItemEquipped()
	{
		PlayerEquipment _pEquip = Player._mainPlayer != null ? Player._mainPlayer._pEquipment : null;
		if (_scriptItem == null || _pEquip == null || _pEquip._equipSyncStruct == null) { return false; }
		foreach (ScriptableEquipment _worn in _pEquip._equipSyncStruct._scrip)
			if (_worn != null && _worn == _scriptItem) { return true; }
		return false;
	}

	public void Clear_ItemSlotData()
	{
		_scriptItem = null;
		if (_itemImage != null) { _itemImage.sprite = null; _itemImage.enabled = false; }
		if (_itemName != null) { _itemName.text = ""; }
		if (_itemCellQuantityText != null) { _itemCellQuantityText.text = ""; }
	}
}
