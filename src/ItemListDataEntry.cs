using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Mirror;
using UnityEngine.EventSystems;

/// <summary>
/// Inventory, storage, shop, trade and compendium cell; _entryType decides which tooltip opens on
/// hover and what each mouse button does on press.
/// </summary>
public class ItemListDataEntry : ListDataEntry, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
	public RectTransform _dataEntryTransform;
	public Color _setItemRarityColor;
	public int _originSlotNumber = 0;
	public bool _isHeldByPointer = false;
	/// <summary>
	/// Reset to zero whenever a take or store finds no free slot.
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
		// An entry with no item template is left untouched, so its icon and counter keep whatever
		// they showed before.
		if (_scriptableItem == null) { return; }

		// Display Quantity if Item is Stackable, Cell stays empty when slot is empty
		if (_itemData._itemQuantity >= 1) {
			if (_quantityCounter.text.Length != 0) {
				_quantityCounter.enabled = true;
				_quantityCounter.text = _itemData._itemQuantity + "";
			} else {
				// This assignment also writes zero into the item's quantity, so a stackable item
				// whose counter text starts empty loses its count here.
				_quantityCounter.text = (_itemData._itemQuantity = 0) + "";
				_quantityCounter.enabled = false;
			}
		}

		// Falls back to the template's icon and colour only when the item carries no icon of its
		// own.
		if (_itemData._itemIcon == null) {
			_itemData._itemIcon = _scriptableItem._itemData._itemIcon;
			_itemData._iconColour = _scriptableItem._itemData._iconColour;
		}

		// Highlight Filled Icon Slot
		StartCoroutine (Delay_RarityColorApply ());
		IEnumerator Delay_RarityColorApply () {
			// Rarity colour is applied 0.05 seconds later and overrides the icon colour set above;
			// the rarity value indexes _itemRarityColors, so each rarity needs a matching colour.
			yield return new WaitForSeconds (0.05f);
			_setItemRarityColor = UIManager._current._itemRarityColors[(int)_itemData._itemRarity];
			_itemData._iconColour = _setItemRarityColor;
			_itemIcon.color = _setItemRarityColor;
		}
	}

	public void OnPointerEnter (PointerEventData eventData) {
		// Unity's overloaded null check is true for an entry whose object was destroyed while
		// still receiving pointer events.
		if (this == null) { return; }

		// Entry Is In Storage Box
		if (_entryType == ItemListEntryType.Invent_StorageEntry) {
			// Storage entries read the item type from the template, not from _itemData.
			if (_scriptableItem._itemData._itemType == ItemType.Gear) {
				Init_EquipTooltip ();		
			} else {
				Init_ItemTooltip ();
			}
		}

		// Entry Is In Player Inventory
		if (_entryType == ItemListEntryType.Inventory_Entry || _entryType == ItemListEntryType.HotkeyEntry) {
			// Vanity takes priority over gear, so a vanity gear piece gets the vanity tooltip.
			if (_itemData._isVanityItem == true) {
				Init_VanityTooltip ();
			} else if (_scriptableItem._itemData._itemType == ItemType.Gear) {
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

		// Gear tooltip placement: storage slots sit beside the storage panel when it is open, or
		// at the centre when it is closed; inventory slots sit at x 595.
		if (_parentItemSlotUI._isStorageSlot == true) {
			if (UIManager._current._wepInventAnchor.activeSelf == true) {
				UIManager._current._gearTooltip._tooltipGForce = -1200f;
				UIManager._current._gearTooltip._tooltipPosition = new Vector3 (-265f + UIManager._current._wepInventionTransform.localPosition.x, 0f + UIManager._current._gearTooltip._toolTipLowerBounds, 0f);
				UIManager._current.Init_Tooltip (UIManager._current._gearTooltip, this);
			} else {
				UIManager._current._gearTooltip._tooltipGForce = -1200f;
				UIManager._current._gearTooltip._tooltipPosition = new Vector3 (0f, 0f + UIManager._current._gearTooltip._toolTipLowerBounds, 0f);
				UIManager._current.Init_Tooltip (UIManager._current._gearTooltip, this);
			}
		} else {
			UIManager._current._gearTooltip._tooltipGForce = -1200f;
			UIManager._current._gearTooltip._tooltipPosition = new Vector3 (595f, 0f + UIManager._current._gearTooltip._toolTipLowerBounds, 0f);
			UIManager._current.Init_Tooltip (UIManager._current._gearTooltip, this);
		}
	}

	public void Init_ItemTooltip () {
		UIManager._current._itemTooltip._tooltipGForce = -1200f;
		UIManager._current.Init_Tooltip (UIManager._current._itemTooltip, this);
	}

	public void Disable_Tooltips () {
		// Only a UI_Tooltip on this same object is closed; tooltips opened through UIManager are
		// not reached here.
		UI_Tooltip _current = GetComponent<UI_Tooltip> ();
		if (_current) {
			_current.Deinit_Tooltip ();
		} 
	}

	public void OnPointerDown (PointerEventData eventData) {
		// Unity's PointerEventData uses -1 for the left mouse button and -2 for the right.
		if (eventData.pointerId == -1) {	// Pointer is LEFT mouse button

			// shift + click, equip gear
			if (_holdingLeftShift == true) {					
				Init_SendItemToSlot (_itemData);
				Init_HotbarUpdate ();

				_isHeldByPointer = false;
				return;
			}

			if (_entryType != ItemListEntryType.Invent_StorageEntry) {
				if (_isStimPadGrab == true) { 
					Gravestone _graveCurrent = Registry._current._tangibleObjects[_gravestoneIndex].GetComponent<Gravestone> ();

					if (_graveCurrent._currentInventIllusionStones <= 0) {
						Debug.Log ("No more Illusion Stones within gravestone objects, take the rest of items!");
					} else {
						Debug.Log ("Still have quite a few illusion stones!");
					}
				}

				// These entry types do nothing more on a left press after the checks above.
				if (_entryType == ItemListEntryType.Shopkeep_Entry || _entryType == ItemListEntryType.Inventory_Entry || _entryType == ItemListEntryType.TradeWindow_Send || _entryType == ItemListEntryType.TradeWindow_Rec) { return; }

				if (_parentItemSlotUI._isStorageSlot != true) {
					Init_TakeItemFromStorage ();

					_isHeldByPointer = false;
				}

			} else if (_entryType == ItemListEntryType.Invent_StorageEntry) {	// Set origin slot if alt clicked
				// Only gear can take a new origin slot; each success gives the gravestone an
				// illusion stone.
				if (Input.GetKey (KeyCode.LeftAlt)) {
					if (_parentItemSlotUI._isStorageSlot == true) {

						if (_itemData._isGear == true) {
							_scriptableItem._itemData._originalInventSlot = _originSlotNumber;
							Registry._current._tangibleObjects[_gravestoneIndex].GetComponent<Gravestone> ().Init_GiveGravestoneIllusionStone ();
							UIManager._current._personalChat.Init_ChatOutput ("New Origin Slot Set");
						} else {
							UIManager._current._personalChat.Init_ChatOutput ("Only Gear May Be Illusioned");
						}

					}

				}

			} else if (_entryType == ItemListEntryType.Gravestone_Entry) {
				// Broadcast grabs skip the stim pad and loot handling.
				if (_isBroadcastGrab == true) { Init_BroadcastGrab (); return; }

				if (_isStimPadGrab == true) {

					Gravestone _graveCurrent = Registry._current._tangibleObjects[_gravestoneIndex].GetComponent<Gravestone> ();
					if (_graveCurrent._currentInventIllusionStones <= 0) {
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

				if (_entryType == ItemListEntryType.Inventory_Entry) {
					if (_parentItemSlotUI._isStorageSlot != true) {

						if (_itemData._itemType == ItemType.Gear) {
							// Passes the storage slot count as the search limit, so any free
							// storage slot qualifies.
							Init_PutItemIntoStorage (UIManager._current._wepInventorySlotsUI._filledSlotTab.Length);
							Init_HotbarUpdate ();

							return;
						}
					}
				}
			}

			// Is an invention item, turn off and return
			if (Input.GetKey (KeyCode.LeftAlt)) {
				// Alt + right-click on a storage slot does nothing.
				if (_parentItemSlotUI._isStorageSlot == true) { return; }

				if (_entryType == ItemListEntryType.Inventory_Entry) {

					// The origin slot is recorded before the gear check, so non-gear items get it
					// too.
					_scriptableItem._itemData._originalInventSlot = _originSlotNumber;

					if (_itemData._isGear == true) {
						Gravestone _grave = Registry._current._tangibleObjects[_gravestoneIndex].GetComponent<Gravestone> ();
						_grave.Init_GiveGravestoneIllusionStone ();

						UIManager._current._personalChat.Init_ChatOutput ("Gear Illusioned");
					} else {
						UIManager._current._personalChat.Init_ChatOutput ("Only Weapon / Armour Gear May Be Illusioned");
					}



					return;
				}
			}

			// Quickstore item into invent slot from weap inventory
			if (_parentItemSlotUI._isStorageSlot != true) {
				// A right press on an inventory slot stores into the first free slot below this
				// entry's own origin number.
				Init_PutItemIntoStorage (_originSlotNumber);

				return;
			}
			Init_DisableItemData (true, true);
		}

	}

	// Take Item Into Inventory Slot
	public void Init_TakeItemFromStorage () {
		// Takes the first free inventory slot; only gear items send an equip request to the
		// server.
		for (int i = 0; i < UIManager._current._inventorySlotsUI._filledSlotTab.Length; i++) {
			if (UIManager._current._inventorySlotsUI._filledSlotTab[i] != true) {
				if (_isEquipItem == true && NetClient._current._tradeActive != true) {
					if (UIManager._current._dynamicTooltip._currentTooltip) {
						UIManager._current._dynamicTooltip._currentTooltip.Deinit_Tooltip ();
					}
				}

				if (_isGearItem == true) {
					if (_itemData._isVanityItem == true) {
						NetClient._current.Init_EquipVanity (_gravestoneIndex, _entryGravestoneSlotIndex, i, NetClient._current._localPlayer.netId);
					} else {
						NetClient._current.Init_EquipGear (_gravestoneIndex, _entryGravestoneSlotIndex, i, NetClient._current._localPlayer.netId);
					}
				}
				break;
			} else if (i == UIManager._current._inventorySlotsUI._filledSlotTab.Length - 1) {
				if (_scriptableItem._itemData._itemType == ItemType.Gear && NetworkLock._current._unlimitedInventory == true) {
					int _iterateAdditionalSlots = UIManager._current._inventorySlotsUI._filledSlotTab.Length - 1;
					// Post-increment: _inventAmount gets the count minus one, and the local count
					// then equals the old length.
					_playerInventory._inventAmount = _iterateAdditionalSlots++;

					UIManager._current._inventorySlotsUI._filledSlotTab = new bool[_iterateAdditionalSlots];
					ItemSlotUI[] arrayResize = UIManager._current._inventorySlotsUI._itemSlotUI;
					System.Array.Resize (ref arrayResize, arrayResize.Length + 1);
					Destroy (UIManager._current._inventorySlotsUI._itemSlotUI[0].gameObject);

					return;
				} else {
					// Turns the no-space icon red to show the take failed.
					UIManager._current._noSpaceIcon.color = new Vector4 (1f, 0f, 0f, 1f);
					_holdEntryBuffer = 0.0f;
				}
			}
		}
	}

	// Put Item Into Weap Box
	public void Init_PutItemIntoStorage (int _setItemSlot) {
		// Checks slots from 0 to _setItemSlot - 1; a limit of zero or less does nothing and shows
		// no error.
		for (int i = 0; i < _setItemSlot; ++i) {
			if (i < UIManager._current._wepInventorySlotsUI._filledSlotTab.Length && UIManager._current._wepInventorySlotsUI._filledSlotTab[i] != true) {
				NetClient._current.Init_StoreGear (_gravestoneIndex, _entryGravestoneSlotIndex, i);
				break;
			} else if (i == _setItemSlot - 1) {
				UIManager._current._noSpaceIcon.color = new Vector4 (1f, 0f, 0f, 1f);
				_holdEntryBuffer = 0.0f;
			}
		}
	}

	/// <summary>
	/// Releasing the left button saves the profile and then settles the entry; every button clears
	/// the drag state afterwards.
	/// </summary>
	public void OnPointerUp (PointerEventData eventData) {
		if (eventData.pointerId == -1) {	// Pointer is LEFT mouse button
			if (_entryType == ItemListEntryType.Inventory_Entry || _entryType == ItemListEntryType.Invent_StorageEntry) {

				Init_SaveProfiles ();

				// Inventory entries go back to their origin slot; storage entries move to an
				// available slot.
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
		UIManager._current._localPlayer.GetComponent<PlayerPresence> ().CmdSaveProfileToDatabase (networkIdentity);
	}

	public void StackOn_Entry (ItemListDataEntry _otherEntry) {
		// Stacks fill up to this entry's stack limit; the rest stays on the other entry. Example:
		// 7 + 8 with a limit of 10 gives 10 here and 5 there.
		if (_otherEntry._itemData._itemQuantity + _itemData._itemQuantity >= _itemData._stackLimit) {
			int _overlap = _otherEntry._itemData._itemQuantity + _itemData._itemQuantity - _itemData._stackLimit;
			_itemData._itemQuantity = _otherEntry._itemData._stackLimit;
			_otherEntry._itemData._itemQuantity = _overlap;

		} else {
			_itemData._itemQuantity += _otherEntry._itemData._itemQuantity;
			_otherEntry.Disable_ItemData ();
		}
		Update_QuantityCount ();

		_otherEntry.Update_QuantityCount ();
		// The other entry's origin slot is marked free even when some of its quantity is left
		// over.
		_otherEntry._originItemSlotUI._filledSlotTab[_otherEntry._originSlotNumber] = false;
		_otherEntry.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);
	}

	public void Relocate_ToOriginSlot () {
		// Flags the origin slot filled and the current slot empty before the server is asked to
		// relocate.
		_originItemSlotUI._filledSlotTab[_originSlotNumber] = true;
		_parentItemSlotUI._filledSlotTab[_originSlotNumber] = false;

		ItemSlotUI[] _localStorageSlots = UIManager._current._wepInventorySlotsUI._itemSlotUI;
		_scriptableItem._itemData._originalInventSlot = _originItemSlotUI._itemSlotUI[_originSlotNumber]._parentSlotIndex;
		NetClient._current.Init_RelocateToSlot (_localStorageSlots[_originSlotNumber]._parentSlotIndex, _scriptableItem);

		// The server-side cache is updated with the origin slot just written into the template.
		NetClient._current.Init_UpdateInventDataCache (_scriptableItem._itemData, _scriptableItem._itemData._originalInventSlot, UIManager._current._localPlayer, this);
	}

	public void Relocate_DataEntryToEmptySlot () {
		ItemSlotUI _otherSlotScript = _originItemSlotUI;
		ItemSlotUI _currentSlotScript = _parentItemSlotUI;

		int _getAvailableNumber = Find_AvailableTabSlot ();
		int _getOriginEntrySlotNumber = _originItemSlotUI._filledSlotTab.Length - 1;

		ItemListDataEntry _entryInAvailableSlot = _otherSlotScript._itemSlotUI[_getAvailableNumber]._childDataEntry;
		ItemListDataEntry _entryInOriginSlot = _currentSlotScript._itemSlotUI[_originSlotNumber]._childDataEntry;



		bool _avOccupied = false;
		ListDataEntry[] _listDataEntry = FindObjectsOfType<ListDataEntry> ();
		foreach (ListDataEntry _listEntry in _listDataEntry) {
			// Nothing is moved when the available slot and the last origin index are both zero.
			if (_getAvailableNumber == 0 && _getOriginEntrySlotNumber == 0) { return; }

			if (_listEntry._entrySlotIndex == _getAvailableNumber && _entryInAvailableSlot._originItemSlotUI._isStorageSlot == true) {
				_entryInAvailableSlot.Disable_ItemData ();
				_entryInOriginSlot._scriptableItem._itemData._originalInventSlot = _originSlotNumber;
				_entryInAvailableSlot._originItemSlotUI._filledSlotTab[_getAvailableNumber] = true;
				_entryInOriginSlot._originItemSlotUI._filledSlotTab[_originSlotNumber] = false;
				_avOccupied = true;
				break;
			}
		}

		// When no entry occupies the available slot, the two slot entries are swapped through
		// Relocate_ItemDataInSlot.
		if (_avOccupied != true) {
			_entryInAvailableSlot._originItemSlotUI._filledSlotTab[_getAvailableNumber] = true;
			_entryInOriginSlot._originItemSlotUI._filledSlotTab[_originSlotNumber] = false;

			_entryInAvailableSlot = _otherSlotScript._itemSlotUI[_getAvailableNumber]._childDataEntry;
			ItemListDataEntry _getOtherEntry = _currentSlotScript._itemSlotUI[_originSlotNumber]._childDataEntry;
			Relocate_ItemDataInSlot (_getOtherEntry, _entryInAvailableSlot, _otherSlotScript, _currentSlotScript);
		}
	}

	public void Handle_ItemData () {
		if (_isHeldByPointer == false) {
			// Once the pointer lets go, non-unique buyback entries are destroyed.
			if (_isBuyback == true && _itemData._isUnique != true) {
				Destroy (gameObject);
			}
			return;
		}
	}

	public void OnDestroy () {
	}
}
