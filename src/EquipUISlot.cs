using System;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EquipUISlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
	public PlayerEquipment _pEquipment;
	public string _equipSlot_tag;
	public int _equipSlot_ID;
	public Image _slot_image;
	public Image _equipSlot_Icon;
	public Image _equipSlot_emptyIcon;
	public Image _equipSlot_rarityOverlay;
	public Image _errorIcon;
	public bool _inVanityMode;
	public ItemListDataEntry _setEntry;
	[SerializeField] public Vector3 _promptOffsetPosition;


	//	Functional.
	public void Update()
	{
		//	Handle Player Equipment Gear.
		if (_inVanityMode == false) 
		{
			Handle_StandardEquipDisplay ();
		} 
		else 
		{
			Handle_VanityEquipDisplay ();
		}
	}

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
			if (_pEquipment._HelmEquip == 0) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = PlayerEquipment._current._allHelms [_pEquipment._HelmEquip]._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = PlayerSynchronizer._current.Init_GetEntry (3, _pEquipment._HelmEquip);
			}

		} 

		//	Chest Slot.
		else if (_isChestItem == true) {
			if (_pEquipment._ChestEquip == 0) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = PlayerEquipment._current._allChests [_pEquipment._ChestEquip]._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = PlayerSynchronizer._current.Init_GetEntry (4, _pEquipment._ChestEquip);
			}

		}

		//	Leggings Slot.
		else if (_isLeggingItem == true) {
			if (_pEquipment._LeggingEquip == 0) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = PlayerEquipment._current._allLeggings [_pEquipment._LeggingEquip]._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = PlayerSynchronizer._current.Init_GetEntry (5, _pEquipment._LeggingEquip);
			}

		}

		//	Capes Slot.
		else if (_isCapeItem == true) {
			if (_pEquipment._CapeEquip == 0) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = PlayerEquipment._current._allCapes [_pEquipment._CapeEquip]._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = PlayerSynchronizer._current.Init_GetEntry (6, _pEquipment._CapeEquip);
			}

		}

		//	Shield Slot.
		else if (_isShieldItem == true) {
			//	Check for primary.
			if (_pEquipment._useHeavyShield == false) {
				if (_pEquipment._HandItem == 3) {
					_equipSlot_Icon.sprite = PlayerEquipment._current._allShields [_pEquipment._ShieldEquip]._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = PlayerSynchronizer._current.Init_GetEntry (2, _pEquipment._ShieldEquip);
				} else {
					_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (true);
					_setEntry = null;
				}
			} 

			//	Check for alt.
			else 
			{
				if (_pEquipment._HandItemAlt == 3) {
					_equipSlot_Icon.sprite = PlayerEquipment._current._allShields [_pEquipment._ShieldEquipAlt]._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = PlayerSynchronizer._current.Init_GetEntry (2, _pEquipment._ShieldEquipAlt);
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
					switch (_pEquipment._HandItem) {

					case 1:
						_equipSlot_Icon.sprite = PlayerEquipment._current._allWeapons [_pEquipment._WeaponEquip]._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = PlayerSynchronizer._current.Init_GetEntry (0, _pEquipment._WeaponEquip);
						break;

					case 2:
						_equipSlot_Icon.sprite = PlayerEquipment._current._allBows [_pEquipment._BowEquip]._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = PlayerSynchronizer._current.Init_GetEntry (1, _pEquipment._BowEquip);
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
					switch (_pEquipment._HandItemAlt) {
					//	If it's a weapon, continue.
					case 1:
						_equipSlot_Icon.sprite = PlayerEquipment._current._allWeapons [_pEquipment._WeaponEquipAlt]._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = PlayerSynchronizer._current.Init_GetEntry (0, _pEquipment._WeaponEquipAlt);
						break;

					//	If it's a bow, continue.
					case 2:
						_equipSlot_Icon.sprite = PlayerEquipment._current._allBows [_pEquipment._BowEquipAlt]._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = PlayerSynchronizer._current.Init_GetEntry (1, _pEquipment._BowEquipAlt);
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
				switch (_pEquipment._AltHandItem) {
				//	If it's a weapon, continue.
				case 1:
					_equipSlot_Icon.sprite = PlayerEquipment._current._allWeapons [_pEquipment._AltWeaponEquip]._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = PlayerSynchronizer._current.Init_GetEntry (0, _pEquipment._AltWeaponEquip);
					break;

				//	If it's a bow, continue.
				case 2:
					_equipSlot_Icon.sprite = PlayerEquipment._current._allBows [_pEquipment._AltBowEquip]._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = PlayerSynchronizer._current.Init_GetEntry (1, _pEquipment._AltBowEquip);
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
			if (PlayerVisual._current._activeGear._HelmEquip == 0) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = PlayerEquipment._current._allHelms [PlayerVisual._current._activeGear._HelmEquip]._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = PlayerSynchronizer._current.Init_GetEntry (3, PlayerVisual._current._activeGear._HelmEquip);
			}

		} 

		//	Chest Slot.
		else if (_isChestItem == true) {
			if (PlayerVisual._current._activeGear._ChestEquip == 0) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = PlayerEquipment._current._allChests [PlayerVisual._current._activeGear._ChestEquip]._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = PlayerSynchronizer._current.Init_GetEntry (4, PlayerVisual._current._activeGear._ChestEquip);
			}

		}

		//	Leggings Slot.
		else if (_isLeggingItem == true) {
			if (PlayerVisual._current._activeGear._LeggingEquip == 0) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = PlayerEquipment._current._allLeggings [PlayerVisual._current._activeGear._LeggingEquip]._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = PlayerSynchronizer._current.Init_GetEntry (5, PlayerVisual._current._activeGear._LeggingEquip);
			}

		}

		//	Capes Slot.
		else if (_isCapeItem == true) {
			if (PlayerVisual._current._activeGear._CapeEquip == 0) {
				_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (true);
				_setEntry = null;
			} else {
				_equipSlot_Icon.sprite = PlayerEquipment._current._allCapes [PlayerVisual._current._activeGear._CapeEquip]._itemIcon;
				_equipSlot_emptyIcon.gameObject.SetActive (false);
				_setEntry = PlayerSynchronizer._current.Init_GetEntry (6, PlayerVisual._current._activeGear._CapeEquip);
			}

		}

		//	Shield Slot.
		else if (_isShieldItem == true) {
			//	Check for primary.
			if (PlayerVisual._current._activeGear._useHeavyShield == false) {
				if (PlayerVisual._current._activeGear._HandItem == 3) {
					_equipSlot_Icon.sprite = PlayerEquipment._current._allShields [PlayerVisual._current._activeGear._ShieldEquip]._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = PlayerSynchronizer._current.Init_GetEntry (2, PlayerVisual._current._activeGear._ShieldEquip);
				} else {
					_equipSlot_Icon.sprite = PlayerEquipment._current._noItemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (true);
					_setEntry = null;
				}
			} 

			//	Check for alt.
			else 
			{
				if (PlayerVisual._current._activeGear._HandItemAlt == 3) {
					_equipSlot_Icon.sprite = PlayerEquipment._current._allShields [PlayerVisual._current._activeGear._ShieldEquipAlt]._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = PlayerSynchronizer._current.Init_GetEntry (2, PlayerVisual._current._activeGear._ShieldEquipAlt);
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
				if (PlayerVisual._current._activeGear._useHeavyShield == false) {
					switch (PlayerVisual._current._activeGear._HandItem) {

					case 1:
						_equipSlot_Icon.sprite = PlayerEquipment._current._allWeapons [PlayerVisual._current._activeGear._WeaponEquip]._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = PlayerSynchronizer._current.Init_GetEntry (0, PlayerVisual._current._activeGear._WeaponEquip);
						break;

					case 2:
						_equipSlot_Icon.sprite = PlayerEquipment._current._allBows [PlayerVisual._current._activeGear._BowEquip]._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = PlayerSynchronizer._current.Init_GetEntry (1, PlayerVisual._current._activeGear._BowEquip);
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
					switch (PlayerVisual._current._activeGear._HandItemAlt) {
					//	If it's a weapon, continue.
					case 1:
						_equipSlot_Icon.sprite = PlayerEquipment._current._allWeapons [PlayerVisual._current._activeGear._WeaponEquipAlt]._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = PlayerSynchronizer._current.Init_GetEntry (0, PlayerVisual._current._activeGear._WeaponEquipAlt);
						break;

					//	If it's a bow, continue.
					case 2:
						_equipSlot_Icon.sprite = PlayerEquipment._current._allBows [PlayerVisual._current._activeGear._BowEquipAlt]._itemIcon;
						_equipSlot_emptyIcon.gameObject.SetActive (false);
						_setEntry = PlayerSynchronizer._current.Init_GetEntry (1, PlayerVisual._current._activeGear._BowEquipAlt);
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
				switch (PlayerVisual._current._activeGear._AltHandItem) {
				//	If it's a weapon, continue.
				case 1:
					_equipSlot_Icon.sprite = PlayerEquipment._current._allWeapons [PlayerVisual._current._activeGear._AltWeaponEquip]._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = PlayerSynchronizer._current.Init_GetEntry (0, PlayerVisual._current._activeGear._AltWeaponEquip);
					break;

				//	If it's a bow, continue.
				case 2:
					_equipSlot_Icon.sprite = PlayerEquipment._current._allBows [PlayerVisual._current._activeGear._AltBowEquip]._itemIcon;
					_equipSlot_emptyIcon.gameObject.SetActive (false);
					_setEntry = PlayerSynchronizer._current.Init_GetEntry (1, PlayerVisual._current._activeGear._AltBowEquip);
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

	public void OnPointerDown(PointerEventData eventData)
	{
		//	Foremost, ensure we are not in Vanity Mode.
		if(_inVanityMode == true)
			return;

		//	If in slot ID0, assert null item for weapons.
		if (_equipSlot_ID == 0) {
			Init_EquipOnEntryDrop (PlayerIVManager._current._defaultEntry);
		} else {
			Init_EquipOnButtonPress ();
		}
	}

	//	Handle unequipping an item by dropping this slot 
	public void Init_EquipOnEntryDrop(ItemListDataEntry _ILDE)
	{
		StartCoroutine (Init_EquipWeaponSlot (false, _ILDE));
	}

	//	Create a base structure for slot item equipping.
	public IEnumerator Init_EquipWeaponSlot(bool _isAltWeapon, ItemListDataEntry _ILDE) {
		//	Proceed to PlayerVisual and synchronizer.
		if (_ILDE == null) {
			Debug.LogError ("_ILDE is unexpectedly null. Aborting.");
			yield break;
		}

		PlayerSynchronizer _psync = NetworkClient.connection.identity.GetComponent<PlayerSynchronizer> ();

		//	Item Type is Shield...
		if (_ILDE._itemType == 2) {
			//	If we're not using the Heavy Shield setup, proceed.
			if (_pEquipment._useHeavyShield == false) {
				_psync.RPC_Update_ShieldItem_Clean (_ILDE._itemID, 0);
			}

			//	Otherwise, use the alternative.
			else 
			{
				_psync.RPC_Update_ShieldItem_Clean (0, _ILDE._itemID);
			}

			//	Break early.
			yield break;
		}

		//	If this is not an alt weapon...
		if (_isAltWeapon == false) {
			switch (_ILDE._itemType) 
			{
			//	Melee Weapon.
			case 0:
				//	If we're using a heavy shield, just go by the main weapon.
				if (_pEquipment._useHeavyShield == true) {
					_psync.RPC_Update_Weapon_Clean (1, _ILDE._itemID, 1);
				} else {
					_psync.RPC_Update_Weapon_Clean (1, _ILDE._itemID, 0);
				}
				break;

			//	Bows.
			case 1:
				//	If we're using a heavy shield, just go by the main weapon.
				if (_pEquipment._useHeavyShield == true) {
					_psync.RPC_Update_Weapon_Clean (2, _ILDE._itemID, 1);
				} else {
					_psync.RPC_Update_Weapon_Clean (2, _ILDE._itemID, 0);
				}
				break;
			}
		}

		//	Otherwise, this is an alternative weapon.
		else 
		{
			//	Weapon Type is Melee...
			switch (_ILDE._itemType) 
			{
			//	Melee.
			case 0:
				//	If we're using a heavy shield, just go by the main weapon.
				if (_pEquipment._useHeavyShield == true) {
					_psync.RPC_Update_Weapon_Clean (1, _ILDE._itemID, 0);
				} else {
					_psync.RPC_Update_Weapon_Clean (1, _ILDE._itemID, 1);
				}
				break;

			//	Bows.
			case 1:
				//	If we're using a heavy shield, just go by the main weapon.
				if (_pEquipment._useHeavyShield == true) {
					_psync.RPC_Update_Weapon_Clean (2, _ILDE._itemID, 0);
				} else {
					_psync.RPC_Update_Weapon_Clean (2, _ILDE._itemID, 1);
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
		PromptSpawner._prompt._hoverEntry = _setEntry;
		PromptSpawner._prompt._canvasGroup.alpha = 1f;
		PromptSpawner._prompt._cgEnd = 0f;
		PromptSpawner._prompt.GetComponentInChildren<ItemListDataEntry>().EquipSlot_GenerateInfo();
		PromptSpawner._prompt.relPos = _promptOffsetPosition;
		PromptSpawner._prompt.transform.position = (Vector3)eventData.position + PromptSpawner._prompt.relPos;
		PromptSpawner._prompt.gameObject.SetActive(true);
	}

	//	Hover off event.
	public void OnPointerExit(PointerEventData eventData)
	{
		// Return if setEntry is bogus
		if(_setEntry == null)
			return;

		//	Reset hover object.
		PromptSpawner._prompt._hoverEntry = _setEntry;
		PromptSpawner._prompt.transform.SetSiblingIndex (0);
		PromptSpawner._prompt._inEntralDimensions = false;
		PromptSpawner._prompt._entralFrames = 0;

		// Add prompt timer
		PromptSpawner._prompt._cgEnd = 1f;
	}
}
