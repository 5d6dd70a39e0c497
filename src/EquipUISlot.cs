/*
 * Drives one equipment slot of the character panel. Every frame Update picks the standard or the
 * vanity display. That display reads the slot's tag (an armour piece or the shield) or, when the
 * tag matches none of those, its slot ID (a weapon). From the player's synced equipment it then
 * sets the icon, the empty marker and _setEntry. _setEntry is the state the other handlers share:
 * hovering fills the equipment tooltip from it, and a press takes it off through PlayerEquipment.
 * Dropping a list entry on the slot runs a coroutine that equips that item on the local player's
 * equipment. Kind sorts hand items into melee, ranged and shield, so display and equipping use the
 * same checks.
 */
using System;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EquipUISlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
	/// <summary>
	/// Equipment whose synced structs and heavy-shield flag this slot reads; unequipping from a
	/// press goes through it.
	/// </summary>
	public PlayerEquipment _pEquipment;
	/// <summary>
	/// Selects the armour or shield branch: "Helm" or "Head", "Chest", "Legging", "Back" and
	/// "Shield". Any other tag makes the slot a weapon slot chosen by _equipSlot_ID.
	/// </summary>
	public string _equipSlot_tag;
	/// <summary>
	/// Used only when the tag matches no armour or shield. 1 shows the main set's weapon and 2 the
	/// other set, each swapped while _useHeavyShield is on. 0 makes a press unequip the worn
	/// weapon. Any other value, 0 included, leaves the display as it was.
	/// </summary>
	public int _equipSlot_ID;
	public Image _slot_image;
	/// <summary>
	/// Gets the piece's icon, or the player's no-item icon when the slot shows nothing.
	/// </summary>
	public Image _equipSlot_Icon;
	/// <summary>
	/// Active exactly when the slot shows nothing.
	/// </summary>
	public Image _equipSlot_emptyIcon;
	public Image _equipSlot_rarityOverlay;
	public Image _errorIcon;
	public bool _inVanityMode;
	/// <summary>
	/// Item the slot currently shows, rewritten every frame. It is null when the slot is empty, and
	/// also when a vanity piece covers a slot where nothing is worn; in both cases hover and press
	/// do nothing.
	/// </summary>
	public ItemData _setEntry;
	/// <summary>
	/// Added to the pointer position to place the tooltip, and also passed to the tooltip as its
	/// anchor offset.
	/// </summary>
	[SerializeField] public Vector3 _promptOffsetPosition;

	//	Equipment a slot shows: the piece worn there (a slot whose item was taken off keeps its
	//	asset for the visuals, so the item decides), or in vanity mode the vanity piece over it.
	public ScriptableEquipment Gear (ItemEquipType _slot) {
		// _slot is cast to int to index both sync arrays, so the enum's values must follow the
		// arrays' slot order.
		ScriptableEquipment _vanity = _inVanityMode ? _pEquipment._vanitySyncStruct._scrip[(int)_slot] : null;
		// Example: in vanity mode with a vanity helm set and no helm worn, the vanity helm is
		// returned, but Worn gives null, so the slot shows its icon with a null _setEntry.
		return _vanity != null ? _vanity : Worn (_slot) != null ? _pEquipment._equipSyncStruct._scrip[(int)_slot] : null;
	}

	//	Item data of the piece worn in a slot.
	public ItemData Worn (ItemEquipType _slot) => _pEquipment._equipSyncStruct._items[(int)_slot];

	//	Weapon of the main set, or of the alternative set (the combat's second weapon).
	EquipData AltWeapon => _pEquipment._pCombat != null ? _pEquipment._pCombat._foundAltWeaponEquip : null;
	/// <summary>
	/// The alternative weapon comes from the combat component and is null when there is no combat
	/// component or no alternative weapon. Only the main weapon goes through Gear, so only it can
	/// show a vanity piece.
	/// </summary>
	public ScriptableEquipment Weapon (bool _alt) => _alt ? AltWeapon?._scrip : Gear (ItemEquipType.Weapon);
	/// <summary>
	/// Pairs with Weapon on the same set, so the icon shown and the entry stored always come from
	/// one side.
	/// </summary>
	public ItemData WeaponItem (bool _alt) => _alt ? AltWeapon?._item : Worn (ItemEquipType.Weapon);

	//	Kind of a hand item: 0 melee weapon, 1 ranged weapon (bow), 2 shield, -1 none.
	public static int Kind (ScriptableEquipment _item) => _item is ScriptableShield ? 2
		: _item is ScriptableWeapon _weapon ? (_weapon.weaponType != null && _weapon.weaponType._isRangedWeapon ? 1 : 0) : -1;

	//	Pressing a filled slot takes off the piece it shows.
	public void Init_EquipOnButtonPress () {
		// A null entry means the slot showed nothing, so pressing an empty slot does nothing.
		if (_setEntry != null)
			_pEquipment.Init_UnEquipItem (_setEntry);
	}


	//	Functional.
	public void Update()
	{
		//	Handle Player Equipment Gear.
		if (_inVanityMode == false) 
		{
			// Runs every frame, so _setEntry and the icon follow the latest synced equipment
			// without any change events.
			Handle_StandardEquipDisplay ();
		} 
		else 
		{
			Handle_VanityEquipDisplay ();
		}
	}

	/// <summary>
	/// Armour tags test Gear for null. The shield tag also needs Kind 2, so a non-shield asset in
	/// that slot shows as empty. Weapon slots switch on Kind + 1.
	/// </summary>
	public void Handle_StandardEquipDisplay()
	{
		//	Helm Slot.
		bool _isHelmItem = (_equipSlot_tag == "Helm" || _equipSlot_tag == "Head") ? true : false;
		bool _isChestItem = _equipSlot_tag == "Chest" ? true : false;
		bool _isLeggingItem = _equipSlot_tag == "Legging" ? true : false;
		bool _isCapeItem = _equipSlot_tag == "Back" ? true : false;
		bool _isShieldItem = _equipSlot_tag == "Shield" ? true : false;

		//	If we're dealing with a helm slot, apply accordingly.
		if (_isHelmItem == true) {
			if (Gear (ItemEquipType.Helm) == null) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = Gear (ItemEquipType.Helm)._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = Worn (ItemEquipType.Helm);
			}

		} 

		//	Chest Slot.
		else if (_isChestItem == true) {
			if (Gear (ItemEquipType.Chest) == null) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = Gear (ItemEquipType.Chest)._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = Worn (ItemEquipType.Chest);
			}

		}

		//	Leggings Slot.
		else if (_isLeggingItem == true) {
			if (Gear (ItemEquipType.Legs) == null) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = Gear (ItemEquipType.Legs)._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = Worn (ItemEquipType.Legs);
			}

		}

		//	Capes Slot.
		else if (_isCapeItem == true) {
			if (Gear (ItemEquipType.Cape) == null) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = Gear (ItemEquipType.Cape)._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = Worn (ItemEquipType.Cape);
			}

		}

		//	Shield Slot.
		else if (_isShieldItem == true) {
			//	Check for primary.
			if (_pEquipment._useHeavyShield == false) {
				// Kind is 2 only for a ScriptableShield. A null Gear gives -1 and any weapon gives
				// 0 or 1, and all of these show empty here.
				if (Kind (Gear (ItemEquipType.Shield)) == 2) {
					_equipSlot_Icon.sprite = Gear (ItemEquipType.Shield)._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = Worn (ItemEquipType.Shield);
				} else {
					_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (true);
					_setEntry = null;
				}
			} 

			//	Check for alt.
			else 
			{
				// In heavy-shield mode the same Shield slot is read and the same steps are taken
				// as in the primary branch.
				if (Kind (Gear (ItemEquipType.Shield)) == 2) {
					_equipSlot_Icon.sprite = Gear (ItemEquipType.Shield)._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = Worn (ItemEquipType.Shield);
				} else {
					_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (true);
					_setEntry = null;
				}
			}
		}

		//	Check for Main-Hand Weapons.
		else {
			// Reached by every tag that names no armour piece or shield.
			switch (_equipSlot_ID) {
			//	If slot id is 1, default portion.
			case 1:
				//	Check for primary.
				if (_pEquipment._useHeavyShield == false) {
					// Kind + 1 moves the range -1..2 to 0..3. Case 1 is melee and case 2 is
					// ranged, while 0 (nothing) and 3 (a shield) fall to default. Example: a bow
					// gives Kind 1, so case 2.
					switch (Kind (Weapon (false)) + 1) {

					case 1:
						// Kind returns -1 for null, so reaching case 1 or 2 means Weapon(false) is
						// non-null here.
						_equipSlot_Icon.sprite = Weapon (false)._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = WeaponItem (false);
						break;

					case 2:
						_equipSlot_Icon.sprite = Weapon (false)._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = WeaponItem (false);
						break;

					default:
						_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (true);
						_setEntry = null;
						break;
					}

				}

				//	Check for alt.
				else 
				{
					// With the heavy shield on, slot 1 shows the alternative set's weapon instead
					// of the main one.
					switch (Kind (Weapon (true)) + 1) {
					//	If it's a weapon, continue.
					case 1:
						_equipSlot_Icon.sprite = Weapon (true)._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = WeaponItem (true);
						break;

					//	If it's a bow, continue.
					case 2:
						_equipSlot_Icon.sprite = Weapon (true)._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = WeaponItem (true);
						break;

					default:
						_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (true);
						_setEntry = null;
						break;
					}
				}
				break;

			//	If slot id is 2, alt portion.
			case 2:
				// Inverse of slot 1. With _useHeavyShield off the argument is true and the
				// alternative weapon shows; with it on, the main weapon shows. So slots 1 and 2
				// always show opposite sets.
				switch (Kind (Weapon (!_pEquipment._useHeavyShield)) + 1) {
				//	If it's a weapon, continue.
				case 1:
					_equipSlot_Icon.sprite = Weapon (!_pEquipment._useHeavyShield)._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = WeaponItem (!_pEquipment._useHeavyShield);
					break;

				//	If it's a bow, continue.
				case 2:
					_equipSlot_Icon.sprite = Weapon (!_pEquipment._useHeavyShield)._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = WeaponItem (!_pEquipment._useHeavyShield);
					break;

				default:
					_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (true);
					_setEntry = null;
					break;
				} break;


			// IDs other than 1 and 2, including 0, leave the icon and _setEntry as they were last
			// set.
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Same checks as the standard display. The vanity look arrives through Gear, which prefers
	/// vanity pieces while _inVanityMode is set; Weapon(true) does not go through Gear, so it never
	/// shows a vanity piece.
	/// </summary>
	public void Handle_VanityEquipDisplay()
	{
		//	Helm Slot.
		bool _isHelmItem = (_equipSlot_tag == "Helm" || _equipSlot_tag == "Head") ? true : false;
		bool _isChestItem = _equipSlot_tag == "Chest" ? true : false;
		bool _isLeggingItem = _equipSlot_tag == "Legging" ? true : false;
		bool _isCapeItem = _equipSlot_tag == "Back" ? true : false;
		bool _isShieldItem = _equipSlot_tag == "Shield" ? true : false;

		//	If we're dealing with a helm slot, apply accordingly.
		if (_isHelmItem == true) {
			if (Gear (ItemEquipType.Helm) == null) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = Gear (ItemEquipType.Helm)._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = Worn (ItemEquipType.Helm);
			}

		} 

		//	Chest Slot.
		else if (_isChestItem == true) {
			if (Gear (ItemEquipType.Chest) == null) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = Gear (ItemEquipType.Chest)._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = Worn (ItemEquipType.Chest);
			}

		}

		//	Leggings Slot.
		else if (_isLeggingItem == true) {
			if (Gear (ItemEquipType.Legs) == null) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = Gear (ItemEquipType.Legs)._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = Worn (ItemEquipType.Legs);
			}

		}

		//	Capes Slot.
		else if (_isCapeItem == true) {
			if (Gear (ItemEquipType.Cape) == null) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = Gear (ItemEquipType.Cape)._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = Worn (ItemEquipType.Cape);
			}

		}

		//	Shield Slot.
		else if (_isShieldItem == true) {
			//	Check for primary.
			if (_pEquipment._useHeavyShield == false) {
				if (Kind (Gear (ItemEquipType.Shield)) == 2) {
					_equipSlot_Icon.sprite = Gear (ItemEquipType.Shield)._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = Worn (ItemEquipType.Shield);
				} else {
					_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (true);
					_setEntry = null;
				}
			} 

			//	Check for alt.
			else 
			{
				if (Kind (Gear (ItemEquipType.Shield)) == 2) {
					_equipSlot_Icon.sprite = Gear (ItemEquipType.Shield)._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = Worn (ItemEquipType.Shield);
				} else {
					_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (true);
					_setEntry = null;
				}
			}
		}

		//	Check for Main-Hand Weapons.
		else {
			switch (_equipSlot_ID) {
			//	If slot id is 1, default portion.
			case 1:
				//	Check for primary.
				if (_pEquipment._useHeavyShield == false) {
					switch (Kind (Weapon (false)) + 1) {

					case 1:
						_equipSlot_Icon.sprite = Weapon (false)._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = WeaponItem (false);
						break;

					case 2:
						_equipSlot_Icon.sprite = Weapon (false)._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = WeaponItem (false);
						break;

					default:
						_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (true);
						_setEntry = null;
						break;
					}

				}

				//	Check for alt.
				else 
				{
					switch (Kind (Weapon (true)) + 1) {
					//	If it's a weapon, continue.
					case 1:
						_equipSlot_Icon.sprite = Weapon (true)._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = WeaponItem (true);
						break;

					//	If it's a bow, continue.
					case 2:
						_equipSlot_Icon.sprite = Weapon (true)._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = WeaponItem (true);
						break;

					default:
						_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (true);
						_setEntry = null;
						break;
					}
				}
				break;

			//	If slot id is 2, alt portion.
			case 2:
				switch (Kind (Weapon (!_pEquipment._useHeavyShield)) + 1) {
				//	If it's a weapon, continue.
				case 1:
					_equipSlot_Icon.sprite = Weapon (!_pEquipment._useHeavyShield)._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = WeaponItem (!_pEquipment._useHeavyShield);
					break;

				//	If it's a bow, continue.
				case 2:
					_equipSlot_Icon.sprite = Weapon (!_pEquipment._useHeavyShield)._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = WeaponItem (!_pEquipment._useHeavyShield);
					break;

				default:
					_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (true);
					_setEntry = null;
					break;
				} break;


			default:
				break;
			}
		}
	}

	/// <summary>
	/// In vanity mode presses do nothing, so nothing is unequipped from the vanity view.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		//	Foremost, ensure we are not in Vanity Mode.
		if(_inVanityMode == true)
			return;

		//	If in slot ID0, assert null item for weapons.
		if (_equipSlot_ID == 0) {
			// Slot 0 unequips the worn weapon read directly, not _setEntry, because the display
			// never sets _setEntry for this ID.
			_pEquipment.Init_UnEquipItem (Worn (ItemEquipType.Weapon));
		} else {
			Init_EquipOnButtonPress ();
		}
	}

	//	Handle unequipping an item by dropping this slot 
	public void Init_EquipOnEntryDrop(ItemListDataEntry _ILDE)
	{
		// Always takes the main-weapon path. The coroutine never waits, so it finishes inside this
		// StartCoroutine call.
		StartCoroutine (Init_EquipWeaponSlot (false, _ILDE));
	}

	//	Create a base structure for slot item equipping.
	public IEnumerator Init_EquipWeaponSlot(bool _isAltWeapon, ItemListDataEntry _ILDE) {
		//	Proceed to PlayerVisual and synchronizer.
		if (_ILDE == null) {
			// A null entry is only logged; nothing is equipped.
			Debug.LogError ("_ILDE is unexpectedly null. Aborting.");
			yield break;
		}

		// Equipping goes through the local connection's player object found here, while
		// unequipping uses _pEquipment. This needs an active client connection with a player
		// identity.
		PlayerEquipment _psync = NetworkClient.connection.identity.GetComponent<PlayerEquipment> ();

		//	Item Type is Shield...
		if (Kind (_ILDE._itemData?._eData) == 2) {
			//	If we're not using the Heavy Shield setup, proceed.
			if (_pEquipment._useHeavyShield == false) {
				// A shield is equipped whatever the heavy-shield setting, and the coroutine ends
				// before the weapon checks.
				_psync.Init_EquipItem (_ILDE._itemData);
			}

			//	Otherwise, use the alternative.
			else 
			{
				_psync.Init_EquipItem (_ILDE._itemData);
			}

			//	Break early.
			yield break;
		}

		//	If this is not an alt weapon...
		if (_isAltWeapon == false) {
			// Kind -1 covers no item data, no equipment data, or a piece that is neither weapon
			// nor shield. It matches no case, so such drops do nothing.
			switch (Kind (_ILDE._itemData?._eData)) 
			{
			//	Melee Weapon.
			case 0:
				//	If we're using a heavy shield, just go by the main weapon.
				if (_pEquipment._useHeavyShield == true) {
					// Both heavy-shield branches pass the same item; this method itself picks no
					// set.
					_psync.Init_EquipItem (_ILDE._itemData);
				} else {
					_psync.Init_EquipItem (_ILDE._itemData);
				}
				break;

			//	Bows.
			case 1:
				//	If we're using a heavy shield, just go by the main weapon.
				if (_pEquipment._useHeavyShield == true) {
					_psync.Init_EquipItem (_ILDE._itemData);
				} else {
					_psync.Init_EquipItem (_ILDE._itemData);
				}
				break;
			}
		}

		//	Otherwise, this is an alternative weapon.
		else 
		{
			//	Weapon Type is Melee...
			switch (Kind (_ILDE._itemData?._eData)) 
			{
			//	Melee.
			case 0:
				//	If we're using a heavy shield, just go by the main weapon.
				if (_pEquipment._useHeavyShield == true) {
					// The alternative path takes the same steps as the main one; _isAltWeapon does
					// not change which call is made.
					_psync.Init_EquipItem (_ILDE._itemData);
				} else {
					_psync.Init_EquipItem (_ILDE._itemData);
				}
				break;

			//	Bows.
			case 1:
				//	If we're using a heavy shield, just go by the main weapon.
				if (_pEquipment._useHeavyShield == true) {
					_psync.Init_EquipItem (_ILDE._itemData);
				} else {
					_psync.Init_EquipItem (_ILDE._itemData);
				}
				break;
			}
		}

		yield break;
	}

	//	Hover over event.
	public void OnPointerEnter (PointerEventData eventData)
	{
		// Return if setEntry is bogus
		if(_setEntry == null)
			return;

		// Add prompt timer
		ToolTipManager._current.Apply_EquipDataToolTip (_setEntry._eData, false);
		// The tooltip is made visible and given this entry before Update is called directly, so
		// Update already runs with _setItemData set, before the object is activated.
		ToolTipManager._current._equipToolTip._toolTipMenuElement._canvasGroup.alpha = 1f;
		ToolTipManager._current._equipToolTip._setItemData = _setEntry;
		ToolTipManager._current._equipToolTip.Update ();
		ToolTipManager._current._equipToolTip.Set_TooltipAnchorPos (_promptOffsetPosition);
		// eventData.position is in screen space. Example: a pointer at (400, 300) with an offset
		// of (50, -20, 0) places the tooltip at (450, 280, 0).
		ToolTipManager._current._equipToolTip._toolTipMenuElement.transform.position = (Vector3)eventData.position + _promptOffsetPosition;
		ToolTipManager._current._equipToolTip.gameObject.SetActive(true);
	}

	//	Hover off event.
	public void OnPointerExit(PointerEventData eventData)
	{
		// Return if setEntry is bogus
		if(_setEntry == null)
			return;

		//	Reset hover object.
		ToolTipManager._current._equipToolTip._setItemData = null;
		// Sibling index 0 puts the tooltip first under its parent, and Unity UI draws it beneath
		// its later siblings.
		ToolTipManager._current._equipToolTip.transform.SetSiblingIndex (0);
		ToolTipManager._current._equipToolTip._cachedCompareItemData = null;
		// The compare cache is cleared and the tooltip's coroutines stopped before
		// Disable_ToolTip, so nothing from this hover stays cached or running for the next one.
		ToolTipManager._current._equipToolTip.StopAllCoroutines ();

		// Add prompt timer
		ToolTipManager._current._equipToolTip.Disable_ToolTip ();
	}
}
