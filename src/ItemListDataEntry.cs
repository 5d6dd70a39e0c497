/*
 * Drives one item cell in the inventory, storage box, hotkey, shop, trade, gravestone or
 * compendium lists, choosing its behaviour from _entryType. Apply_ItemDataInfo fills the cell's
 * icon and counter from _itemData and, after a short delay, tints the icon with its rarity colour.
 * Pointer enter and exit open or close the matching tooltip through ToolTipManager. Pointer down
 * routes clicks by mouse button and held modifier keys to enchanting, selling, the item prompt, or
 * moving the item between inventory and storage through ItemStorageManager. Pointer up ends a
 * drag: it saves the profile, places the entry and resets the drag flags that the press handler
 * set.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Mirror;
using UnityEngine.EventSystems;

public partial class ItemListDataEntry : ListDataEntry, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
	public RectTransform _dataEntryTransform;
	public Color _setItemRarityColor;
	/// <summary>
	/// Index of the entry's slot. It is used into the _filledSlotTab arrays of both
	/// _originItemSlotUI and _parentItemSlotUI and into the storage slot list, and a right-click
	/// quickstore scans only the storage slots below it.
	/// </summary>
	public int _originSlotNumber = 0;
	/// <summary>
	/// Set when a pressed inventory entry opens its prompt window, and cleared on release, on
	/// shift-click and after a left-click take; Handle_ItemData acts only while it is false.
	/// </summary>
	public bool _isHeldByPointer = false;
	/// <summary>
	/// Reset to 0 whenever a take or store finds no free slot.
	/// </summary>
	public float _holdEntryBuffer = 0f;

	//ScriptableItem ListData
	[Header("Item Cell ListData")]
	public ScriptableItem _scriptableItem;
	public ItemType _itemTypeTab;
	public ItemListEntryType _entryType;
	public bool _displayDoubleIco = false;
	public ItemData _itemData;

	[Space]
	public ItemSlotUI _parentItemSlotUI;
	public ItemSlotUI _originItemSlotUI;
	public Image _personalCursorImage;   // drag cursor of this entry; the slot under the pointer takes it while hovered
	public bool _canMoveDataEntry;       // set while the pointer is over a slot the entry may be dragged from

	// Item Cell Components
	[Space]
	[SerializeField] GameObject _wepScaleIconObject;
	[SerializeField] Image _wepScaleIco;
	[SerializeField] Image _selectedHighlightGraphic;
	[SerializeField] Image _itemIcon;
	[SerializeField] Image _dualItemIco_01;
	[SerializeField] Image _dualItemIco_02;
	[SerializeField] Image _itemIconBackdrop;
	[SerializeField] Text _quantityCounter;
	[SerializeField] Image _equipIcon;
	[SerializeField] Image _errorIcon;
	[SerializeField] Image _transmoggedIcon;

	// Update Inventory Cell Iconography and Item Data
	public void Apply_ItemDataInfo () {
		// Without a ScriptableItem there is nothing to display, so the counter, icon and rarity
		// tint all stay as they were.
		if (_scriptableItem == null) { return; }

		// Display Quantity if Item is Stackable, Cell stays empty when slot is empty
		if (_itemData._quantity >= 1) {
			if (_quantityCounter.text.Length != 0) {
				_quantityCounter.enabled = true;
				_quantityCounter.text = _itemData._quantity + "";
			} else {
				_quantityCounter.text = _itemData._quantity + "";
				_quantityCounter.enabled = false;
			}
		}

		// An ItemData without its own icon takes the ScriptableItem's icon, and its colour is
		// reset to white until the rarity tint below replaces it.
		if (_itemData._item._itemIcon == null) {
			_itemData._item._itemIcon = _scriptableItem._itemIcon;
			_itemData._iconColour = Color.white;
		}

		// Highlight Filled Icon Slot
		StartCoroutine (Delay_RarityColorApply ());
		IEnumerator Delay_RarityColorApply () {
			yield return new WaitForSeconds (0.05f);
			// The rarity enum's integer value indexes InGameUI's colour array, so the array order
			// has to match the enum order; the same colour goes to the ItemData and to the icon
			// image.
			_setItemRarityColor = InGameUI._current._itemRarityColors[(int)_itemData._itemRarity];
			_itemData._iconColour = _setItemRarityColor;
			_itemIcon.color = _setItemRarityColor;
		}
	}

	public void OnPointerEnter (PointerEventData eventData) {
		// Unity's overloaded == treats a destroyed component as null, so pointer events that
		// arrive after destruction do nothing.
		if (this == null) { return; }

		// Entry Is In Storage Box
		if (_entryType == ItemListEntryType.Invent_StorageEntry) {
			if (_scriptableItem is ScriptableEquipment) {
				Init_EquipTooltip ();		
			} else {
				Init_ItemTooltip ();
			}
		}

		// Entry Is In Player Inventory
		if (_entryType == ItemListEntryType.Inventory_Entry || _entryType == ItemListEntryType.HotkeyEntry) {
			// Vanity is checked first, so a vanity item that is also equipment gets the vanity
			// tooltip.
			if (_itemData._isVanityItem == true) {
				Init_VanityTooltip ();
			} else if (_scriptableItem is ScriptableEquipment) {
				Init_EquipTooltip ();		
			} else {
				Init_ItemTooltip ();
			}
		}

		// Entry Is Displaying Shop Item
		if (_entryType == ItemListEntryType.Shopkeep_Entry) {
			Init_ItemTooltip ();
		}
		
		// Entry Is Player Trade Item
		if (_entryType == ItemListEntryType.TradeWindow_Rec || _entryType == ItemListEntryType.TradeWindow_Send) {
			Init_ItemTooltip ();
		}
		
		// Entry Is In Item Compendium
		if (_entryType == ItemListEntryType.Compendium_Entry) {
			Init_ItemTooltip ();
		}
	}

	public void OnPointerExit (PointerEventData eventData) {
		if (this == null) { return; }

		// Inventory Entry, Disable Tooltips
		if (_entryType == ItemListEntryType.Invent_StorageEntry || _entryType == ItemListEntryType.Inventory_Entry || _entryType == ItemListEntryType.HotkeyEntry) {
			Disable_Tooltips ();
		}

		// Shop Entry, Disable Tooltip
		if (_entryType == ItemListEntryType.Shopkeep_Entry) {
			Disable_Tooltips ();
		}

		// Trade Entry, Disable Tooltip
		if (_entryType == ItemListEntryType.TradeWindow_Rec || _entryType == ItemListEntryType.TradeWindow_Send) {
			Disable_Tooltips ();
		}

		// Entry Is In Item Compendium
		if (_entryType == ItemListEntryType.Compendium_Entry) {
			Disable_Tooltips ();
		}
	}

	public void Init_VanityTooltip () {
	}

	public void Init_EquipTooltip () {

		// The anchor depends on where the entry sits. In a storage slot with the storage window
		// open it is x = -265 plus the window's local x (a window at x 400 gives 135). In a
		// storage slot with the window closed it is the origin, and in any other slot it is x =
		// 595.
		if (_parentItemSlotUI._isStorageSlot == true) {
			if (ItemStorageManager._current != null && ItemStorageManager._current._isOpen == true) {
				ToolTipManager._current.Apply_EquipDataToolTip (_itemData._eData, false);
				ToolTipManager._current._equipToolTip.Set_TooltipAnchorPos (new Vector3 (-265f + ItemStorageManager._current.transform.localPosition.x, 0f, 0f));
				ToolTipManager._current._equipToolTip.Enable_ToolTip ();
			} else {
				ToolTipManager._current.Apply_EquipDataToolTip (_itemData._eData, false);
				ToolTipManager._current._equipToolTip.Set_TooltipAnchorPos (new Vector3 (0f, 0f, 0f));
				ToolTipManager._current._equipToolTip.Enable_ToolTip ();
			}
		} else {
			ToolTipManager._current.Apply_EquipDataToolTip (_itemData._eData, false);
			ToolTipManager._current._equipToolTip.Set_TooltipAnchorPos (new Vector3 (595f, 0f, 0f));
			ToolTipManager._current._equipToolTip.Enable_ToolTip ();
		}
	}

	public void Init_ItemTooltip () {
		// The tooltip is built from the ScriptableItem definition alone, so instance values held
		// in _itemData are not passed to it.
		ToolTipManager._current.Apply_ItemDataToolTip (_scriptableItem, false);
		ToolTipManager._current._itemToolTip.Enable_ToolTip ();
	}

	public void Disable_Tooltips () {
		// Closes the tooltips opened through ToolTipManager, and a TooltipElement on this same object.
		ToolTipManager._current.Disable_AllTooltips ();
		TooltipElement _current = GetComponent<TooltipElement> ();
		if (_current) {
			_current.Disable_ToolTip ();
		} 
	}

	public void OnPointerDown (PointerEventData eventData) {
		if (eventData.pointerId == -1) {	// Pointer is LEFT mouse button

			// shift + click, equip gear
			if (_holdingLeftShift == true) {					
				// Shift + left click sends the item to its slot and refreshes the hotbar before
				// any other left-click handling, then releases the entry from the pointer.
				Init_SendItemToSlot (_itemData);
				Init_HotbarUpdate ();

				_isHeldByPointer = false;
				return;
			}

			if (_entryType != ItemListEntryType.Invent_StorageEntry) {
				// This check only writes a log line, and handling continues with the checks below.
				if (_isStimPadGrab == true) { 
					PlayerStats _graveCurrent = Player._mainPlayer._pStats;

					if (_graveCurrent._currentIllusionStones <= 0) {
						Debug.Log ("No more Illusion Stones within gravestone objects, take the rest of items!");
					} else {
						Debug.Log ("Still have quite a few illusion stones!");
					}
				}

				// While the enchanter is open, an inventory entry goes into its enchant slot.
				if (_entryType == ItemListEntryType.Inventory_Entry && EnchanterManager._current != null && EnchanterManager._current._isOpen) { EnchanterManager._current.Set_EnchantItem (_itemData); return; }
				// While a shop is open, an inventory entry is offered for sale.
				if (_entryType == ItemListEntryType.Inventory_Entry && ShopkeepManager._current != null && ShopkeepManager._current._isOpen) { ShopkeepManager._current.Init_SellPrompt (this); return; }

				// On the item page, the pressed entry is held by the pointer (what its prompt drops) and opens its prompt window.
				if (_entryType == ItemListEntryType.Inventory_Entry && _parentOwner != null) { _isHeldByPointer = true; _parentOwner._heldItemListDataEntry = this; _parentOwner.Init_ItemPromptWindow (this); return; }
				// These entry types end here when none of the modes above applied, so only other
				// entry types reach the storage take below.
				if (_entryType == ItemListEntryType.Shopkeep_Entry || _entryType == ItemListEntryType.Inventory_Entry || _entryType == ItemListEntryType.TradeWindow_Send || _entryType == ItemListEntryType.TradeWindow_Rec) { return; }

				// Left-clicking an entry that sits in a non-storage slot pulls its item in through
				// Init_TakeItemFromStorage.
				if (_parentItemSlotUI._isStorageSlot != true) {
					Init_TakeItemFromStorage ();

					_isHeldByPointer = false;
				}

			} else if (_entryType == ItemListEntryType.Invent_StorageEntry) {	// Set origin slot if alt clicked
				if (Input.GetKey (KeyCode.LeftAlt)) {
					// Alt + left click on a storage entry in a storage slot records
					// _originSlotNumber as the item's original inventory slot and adds one
					// illusion stone, but only for gear.
					if (_parentItemSlotUI._isStorageSlot == true) {

						if (_itemData._isGear == true) {
							_itemData._originalInventSlot = _originSlotNumber;
							Player._mainPlayer._pStats._currentIllusionStones++;
							Player._mainPlayer._cB.Event_ClientNotification ("New Origin Slot Set");
						} else {
							Player._mainPlayer._cB.Event_ClientNotification ("Only Gear May Be Illusioned");
						}

					}

				}

			} else if (_entryType == ItemListEntryType.Gravestone_Entry) {
				if (_isBroadcastGrab == true) { Init_BroadcastGrab (); return; }

				if (_isStimPadGrab == true) {

					PlayerStats _graveCurrent = Player._mainPlayer._pStats;
					if (_graveCurrent._currentIllusionStones <= 0) {
						Debug.Log ("No more Illusion Stones within gravestone objects, take the rest of items!");
					} else {
						Debug.Log ("Still have quite a few illusion stones!");
					}
					Init_DisableItemData (true, true); return;
				}

				// Lootable Entry
				Init_TakeItemFromStorage ();
			}
		} else if (eventData.pointerId == -2) {		// Pointer is RIGHT mouse button

			// If holding shift while right clicking
			if (_holdingLeftShift == true) {

				// Shift + right click on gear in a non-storage inventory slot stores it, scanning
				// the whole storage tab because the limit passed is the tab's length.
				if (_entryType == ItemListEntryType.Inventory_Entry) {
					if (_parentItemSlotUI._isStorageSlot != true) {

						if (_itemData._isGear == true) {
							Init_PutItemIntoStorage (_storageSlotsUI._filledSlotTab.Length);
							Init_HotbarUpdate ();

							return;
						}
					}
				}
			}

			// Is an invention item, turn off and return
			if (Input.GetKey (KeyCode.LeftAlt)) {
				// Alt + right click is ignored in storage slots. For an inventory entry the origin
				// slot is recorded even for non-gear items, while only gear adds an illusion
				// stone, and the click ends either way.
				if (_parentItemSlotUI._isStorageSlot == true) { return; }

				if (_entryType == ItemListEntryType.Inventory_Entry) {

					_itemData._originalInventSlot = _originSlotNumber;

					if (_itemData._isGear == true) {
						PlayerStats _grave = Player._mainPlayer._pStats;
						_grave._currentIllusionStones++;

						Player._mainPlayer._cB.Event_ClientNotification ("Gear Illusioned");
					} else {
						Player._mainPlayer._cB.Event_ClientNotification ("Only Weapon / Armour Gear May Be Illusioned");
					}



					return;
				}
			}

			// Quickstore item into invent slot from weap inventory
			if (_parentItemSlotUI._isStorageSlot != true) {
				// The storage scan stops at _originSlotNumber: with 4 it checks storage slots 0 to
				// 3, and with 0 it checks nothing and shows no notification.
				Init_PutItemIntoStorage (_originSlotNumber);

				return;
			}
			// A right click on an entry that is already in a storage slot clears its item data
			// instead.
			Init_DisableItemData (true, true);
		}

	}

	// Take Item Into Inventory Slot
	public void Init_TakeItemFromStorage () {
		// Walks the inventory slot flags up to the first empty one; with an empty flag array the
		// method does nothing.
		for (int i = 0; i < _inventorySlotsUI._filledSlotTab.Length; i++) {
			if (_inventorySlotsUI._filledSlotTab[i] != true) {
				// Tooltips close for equipment items only when no shop is open.
				if (_isEquipItem == true && (ShopkeepManager._current == null || ShopkeepManager._current._isOpen != true)) {
					if (ToolTipManager._current != null) {
						ToolTipManager._current.Disable_AllTooltips ();
					}
				}

				if (_isGearItem == true) {
					if (_itemData._isVanityItem == true) {
						ItemStorageManager._current.Take_Item (_itemData);
					} else {
						ItemStorageManager._current.Take_Item (_itemData);
					}
				}
				// Stops after the first empty slot, so one click handles one slot.
				break;
			} else if (i == _inventorySlotsUI._filledSlotTab.Length - 1) {
				if (_scriptableItem is ScriptableEquipment && _playerInventory._maxInventoryStruct._equipmentInventorySlotMax > _inventorySlotsUI._filledSlotTab.Length) {
					int _iterateAdditionalSlots = _inventorySlotsUI._filledSlotTab.Length - 1;
					_playerInventory._inventAmount = _iterateAdditionalSlots++;

					_inventorySlotsUI._filledSlotTab = new bool[_iterateAdditionalSlots];
					ItemSlotUI[] arrayResize = _inventorySlotsUI._itemSlotUI;
					System.Array.Resize (ref arrayResize, arrayResize.Length + 1);
					Destroy (_inventorySlotsUI._itemSlotUI[0].gameObject);

					return;
				} else {
					Player._mainPlayer._cB.Event_ClientNotification ("No inventory space");
					_holdEntryBuffer = 0.0f;
				}
			}
		}
	}

	// Put Item Into Weap Box
	public void Init_PutItemIntoStorage (int _setItemSlot) {
		// Checks the first _setItemSlot storage flags and calls Store_Item at the first empty one.
		// Indices past the storage tab count as full: with a limit of 3 and a tab of 2 with both
		// slots full, index 2 falls through to the notification. A limit of 0 or less checks
		// nothing.
		for (int i = 0; i < _setItemSlot; ++i) {
			if (i < _storageSlotsUI._filledSlotTab.Length && _storageSlotsUI._filledSlotTab[i] != true) {
				ItemStorageManager._current.Store_Item (_itemData);
				break;
			} else if (i == _setItemSlot - 1) {
				Player._mainPlayer._cB.Event_ClientNotification ("No storage space");
				_holdEntryBuffer = 0.0f;
			}
		}
	}

	public void OnPointerUp (PointerEventData eventData) {
		if (eventData.pointerId == -1) {	// Pointer is LEFT mouse button
			// Only left-button releases of inventory and storage entries place the entry, and the
			// profile is saved before placing.
			if (_entryType == ItemListEntryType.Inventory_Entry || _entryType == ItemListEntryType.Invent_StorageEntry) {

				Init_SaveProfiles ();

				// A pending relocation or storage stack sends inventory entries back to their
				// origin slot and storage entries to an empty slot; otherwise Find_EmptySlot
				// places the entry.
				if (_relocateOriginSlot || _stackingInStorage) {
					if (_entryType == ItemListEntryType.Inventory_Entry) {
						Relocate_ToOriginSlot ();
					} else {
						Relocate_DataEntryToEmptySlot ();
					}
				} else {
					Find_EmptySlot ();
				}
			}

		}

		// The drag state is reset whichever button was released, so the next press starts fresh,
		// with the offset back at (-5, 0).
		_relocationOffset = new Vector2 (-5f, 0f);
		_isHeldByPointer = false;
		_holdingLeftShift = false;
		_relocateOriginSlot = false;
		_stackingInStorage = false;
		_relocateEntryAnimTrigger = false;
		_relocateEntryAnimTime = 0f;
	}

	public void Init_SaveProfiles () {
		NetworkIdentity networkIdentity = NetworkClient.connection.identity;
		// Called on every left release of an inventory or storage entry and again from
		// Relocate_ToOriginSlot, so a release that relocates to the origin slot saves twice.
		ProfileDataManager._current.Save_ProfileData ();
	}

	public void StackOn_Entry (ItemListDataEntry _otherEntry) {
		// Stacks _otherEntry onto this one. When the sum reaches the stack limit, this entry is
		// filled to the other entry's item limit and the other keeps the overflow: with a limit of
		// 20, this at 15 and the other at 10, the result is 20 and 5. A sum exactly at the limit
		// leaves the other at 0 without disabling it.
		if (_otherEntry._itemData._quantity + _itemData._quantity >= _itemData._item._maxStackAmount) {
			int _overlap = _otherEntry._itemData._quantity + _itemData._quantity - _itemData._item._maxStackAmount;
			_itemData._quantity = _otherEntry._itemData._item._maxStackAmount;
			_otherEntry._itemData._quantity = _overlap;

		} else {
			// Below the limit the whole quantity moves here and the other entry's item data is
			// disabled.
			_itemData._quantity += _otherEntry._itemData._quantity;
			_otherEntry.Disable_ItemData ();
		}
		Update_QuantityCount ();

		_otherEntry.Update_QuantityCount ();
		// In both cases the other entry's origin slot is marked free and its anchored position
		// resets to (0, 0).
		_otherEntry._originItemSlotUI._filledSlotTab[_otherEntry._originSlotNumber] = false;
		_otherEntry.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);
	}

	public void Relocate_ToOriginSlot () {
		// The same _originSlotNumber index is used in both tab arrays: the origin slot becomes
		// filled and the current parent slot becomes free.
		_originItemSlotUI._filledSlotTab[_originSlotNumber] = true;
		_parentItemSlotUI._filledSlotTab[_originSlotNumber] = false;

		ItemSlotUI[] _localStorageSlots = _storageSlotsUI._itemSlotUI;
		// The recorded inventory slot is the origin slot UI's _parentSlotIndex, not
		// _originSlotNumber itself, and the storage slot at that number takes this entry as its
		// child.
		_itemData._originalInventSlot = _originItemSlotUI._itemSlotUI[_originSlotNumber]._parentSlotIndex;
		_localStorageSlots[_originSlotNumber]._childDataEntry = this;

		Init_SaveProfiles ();
	}

	public void Relocate_DataEntryToEmptySlot () {
		ItemSlotUI _otherSlotScript = _originItemSlotUI;
		ItemSlotUI _currentSlotScript = _parentItemSlotUI;

		// Find_AvailableTabSlot gives the target slot in the origin slot UI, and the origin entry
		// slot number is the last index of the origin tab, for example 12 for a tab of 13.
		int _getAvailableNumber = Find_AvailableTabSlot ();
		int _getOriginEntrySlotNumber = _originItemSlotUI._filledSlotTab.Length - 1;

		ItemListDataEntry _entryInAvailableSlot = _otherSlotScript._itemSlotUI[_getAvailableNumber]._childDataEntry;
		ItemListDataEntry _entryInOriginSlot = _currentSlotScript._itemSlotUI[_originSlotNumber]._childDataEntry;



		bool _avOccupied = false;
		// Searches every active ListDataEntry in the loaded scenes on each call, looking for one
		// whose slot index matches the available slot.
		ListDataEntry[] _listDataEntry = FindObjectsOfType<ListDataEntry> ();
		foreach (ListDataEntry _listEntry in _listDataEntry) {
			// When both the available slot and the last origin index are 0, for example a one-slot
			// tab whose slot 0 is free, the method returns without changing anything. With no
			// ListDataEntry found this check is never reached and the code below runs.
			if (_getAvailableNumber == 0 && _getOriginEntrySlotNumber == 0) { return; }

			// A matching entry whose available-slot occupant comes from storage has its item data
			// disabled and the two slot flags swapped, and the relocation below is skipped.
			if (_listEntry._entrySlotIndex == _getAvailableNumber && _entryInAvailableSlot._originItemSlotUI._isStorageSlot == true) {
				_entryInAvailableSlot.Disable_ItemData ();
				_entryInOriginSlot._itemData._originalInventSlot = _originSlotNumber;
				_entryInAvailableSlot._originItemSlotUI._filledSlotTab[_getAvailableNumber] = true;
				_entryInOriginSlot._originItemSlotUI._filledSlotTab[_originSlotNumber] = false;
				_avOccupied = true;
				break;
			}
		}

		// Otherwise the flags are set the same way, both child entries are read again from their
		// slot UIs, and Relocate_ItemDataInSlot moves the data between them.
		if (_avOccupied != true) {
			_entryInAvailableSlot._originItemSlotUI._filledSlotTab[_getAvailableNumber] = true;
			_entryInOriginSlot._originItemSlotUI._filledSlotTab[_originSlotNumber] = false;

			_entryInAvailableSlot = _otherSlotScript._itemSlotUI[_getAvailableNumber]._childDataEntry;
			ItemListDataEntry _getOtherEntry = _currentSlotScript._itemSlotUI[_originSlotNumber]._childDataEntry;
			Relocate_ItemDataInSlot (_getOtherEntry, _entryInAvailableSlot, _otherSlotScript, _currentSlotScript);
		}
	}

	public void Handle_ItemData () {
		// Only entries not held by the pointer are affected: a buyback entry for a non-unique item
		// destroys its own GameObject.
		if (_isHeldByPointer == false) {
			if (_isBuyback == true && _itemData._isUnique != true) {
				Destroy (gameObject);
			}
			return;
		}
	}

	public void OnDestroy () {
	}
}
