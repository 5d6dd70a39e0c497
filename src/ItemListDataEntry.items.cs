using UnityEngine;
using UnityEngine.UI;

// Where an entry is listed; decides its tooltip and what each mouse button does on it.
public enum ItemListEntryType { Inventory_Entry, Invent_StorageEntry, HotkeyEntry, Shopkeep_Entry, TradeWindow_Send, TradeWindow_Rec, Compendium_Entry, Gravestone_Entry }

public partial class ItemListDataEntry
{
	[Header("Entry Owner")]
	public ItemMenuCell _parentOwner;
	public PlayerInventory _parentInventory;
	[SerializeField] public ItemSlotUI _inventorySlotsUI;     // the player's inventory slot group
	[SerializeField] public ItemSlotUI _storageSlotsUI;       // the storage slot group

	[Header("Entry Display")]
	public PlayerRaceModel[] _raceArmors;                      // race models wearing the entry's armour piece
	public ScriptablePlayerBaseClass[] _classTypeIcons = new ScriptablePlayerBaseClass[0];
	public Image _ic_Class;                                    // icon of the class the item asks for

	[Header("Entry State")]
	public bool _holdingLeftShift;
	public bool _isBuyback;
	public bool _isStimPadGrab;
	public bool _isBroadcastGrab;
	public bool _relocateOriginSlot;
	public bool _stackingInStorage;
	public Vector2 _relocationOffset = new Vector2 (-5f, 0f);
	public bool _relocateEntryAnimTrigger;
	public float _relocateEntryAnimTime;

	public PlayerInventory _playerInventory => _parentInventory != null ? _parentInventory : Player._mainPlayer._pInventory;
	public bool _isEquipItem => _itemData != null && _itemData._isGear;
	public bool _isGearItem => _itemData != null && _itemData._isGear;

	public void Update () {
		if (Input.GetKeyDown (KeyCode.LeftShift)) { _holdingLeftShift = true; }
		if (Input.GetKeyUp (KeyCode.LeftShift)) { _holdingLeftShift = false; }
		if (_itemData != null) { Handle_ItemData (); }
	}

	// Shift + click: gear is put on, a consumable goes into the next quick item slot (kept with the
	// character's quick slots, which Init_HotbarUpdate then loads into the bar).
	public void Init_SendItemToSlot (ItemData _data) {
		if (_data == null || Player._mainPlayer == null) { return; }
		if (_data._isGear) {
			Player._mainPlayer._pEquipment.Init_EquipItem (_data);
		} else if (_data._item is ScriptableConsumable) {
			CharacterFile _file = ProfileDataManager._current._characterFile;
			_file._quickItemSlotProfile = System.Linq.Enumerable.ToArray (System.Linq.Enumerable.Distinct (System.Linq.Enumerable.Append (_file._quickItemSlotProfile ?? new string[0], _data._itemName)));
		}
	}

	public void Init_HotbarUpdate () {
		if (QuickItemActionBarGUI._current != null) { QuickItemActionBarGUI._current.Load_SavedQuickSlotItems (); }
	}

	// Grab announced to the chat, then taken like a loot entry.
	public void Init_BroadcastGrab () {
		if (_itemData == null) { return; }
		Player._mainPlayer._cB.Send_ChatMessage ("Took " + _itemData._quantity + " x " + _itemData._itemName);
		Init_TakeItemFromStorage ();
	}

	// Frees the entry's slot flag and removes the entry (destroyed, or hidden when _destroy is false).
	public void Init_DisableItemData (bool _clearSlot, bool _destroy) {
		if (_clearSlot && _parentItemSlotUI != null) {
			if (_parentItemSlotUI._filledSlotTab != null && _originSlotNumber >= 0 && _originSlotNumber < _parentItemSlotUI._filledSlotTab.Length) {
				_parentItemSlotUI._filledSlotTab[_originSlotNumber] = false;
			}
			if (_parentItemSlotUI._childDataEntry == this) { _parentItemSlotUI._childDataEntry = null; }
		}
		if (_destroy) { Destroy (gameObject); } else { gameObject.SetActive (false); }
	}

	// The entry's stack was merged away: its data leaves the held items and the entry hides.
	public void Disable_ItemData () {
		if (_itemData != null && _playerInventory != null && _playerInventory._heldItems != null) { _playerInventory._heldItems.Remove (_itemData); }
		if (_itemData != null) { _itemData._quantity = 0; }
		gameObject.SetActive (false);
	}

	public void Update_QuantityCount () {
		if (_quantityCounter == null) { return; }
		int _quantity = _itemData != null ? _itemData._quantity : 0;
		_quantityCounter.text = _quantity + "";
		_quantityCounter.enabled = _quantity > 1;
	}

	// First free slot of the origin slot group, 0 when all are filled.
	public int Find_AvailableTabSlot () {
		if (_originItemSlotUI == null || _originItemSlotUI._filledSlotTab == null) { return 0; }
		for (int i = 0; i < _originItemSlotUI._filledSlotTab.Length; i++) {
			if (_originItemSlotUI._filledSlotTab[i] != true) { return i; }
		}
		return 0;
	}

	// Settles a dropped entry into the first free slot of the group it was dropped on.
	public void Find_EmptySlot () {
		if (_parentItemSlotUI == null || _parentItemSlotUI._filledSlotTab == null) { return; }
		for (int i = 0; i < _parentItemSlotUI._filledSlotTab.Length; i++) {
			if (_parentItemSlotUI._filledSlotTab[i] == true) { continue; }
			_parentItemSlotUI._filledSlotTab[i] = true;
			_originSlotNumber = i;
			if (_itemData != null) { _itemData._originalInventSlot = i; }
			if (i < _parentItemSlotUI._itemSlotUI.Length && _parentItemSlotUI._itemSlotUI[i] != null) {
				_parentItemSlotUI._itemSlotUI[i]._childDataEntry = this;
				transform.SetParent (_parentItemSlotUI._itemSlotUI[i].transform, false);
				GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
			}
			return;
		}
	}

	// Swaps the items of two entries; a lone entry moves under the first group instead.
	public void Relocate_ItemDataInSlot (ItemListDataEntry _entry, ItemListDataEntry _otherEntry, ItemSlotUI _entrySlots, ItemSlotUI _otherSlots) {
		if (_entry != null && _otherEntry != null) {
			ItemData _data = _entry._itemData; ScriptableItem _item = _entry._scriptableItem;
			_entry._itemData = _otherEntry._itemData; _entry._scriptableItem = _otherEntry._scriptableItem;
			_otherEntry._itemData = _data; _otherEntry._scriptableItem = _item;
			_entry.Apply_ItemDataInfo (); _entry.Update_QuantityCount ();
			_otherEntry.Apply_ItemDataInfo (); _otherEntry.Update_QuantityCount ();
		} else if (_entry != null && _entrySlots != null) {
			_entry.transform.SetParent (_entrySlots.transform, false);
			_entry._originItemSlotUI = _entrySlots;
		}
	}

	// Empties a display entry (quest rewards and the like).
	public void Clear_ListDataEntry_Variables () {
		_itemData = null;
		_scriptableItem = null;
		if (_itemIcon != null) { _itemIcon.sprite = null; }
		if (_quantityCounter != null) { _quantityCounter.text = ""; _quantityCounter.enabled = false; }
	}
}
