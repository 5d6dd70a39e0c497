/*
 * Tracks which of an inventory's slots are filled and moves a child entry's drag cursor while the
 * pointer hovers the slot. On enter the cursor joins the slot and on exit it goes back to the
 * entry, while entries without a cursor get _canMoveDataEntry set instead.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Mirror;

public partial class ItemSlotUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public bool _isStorageSlot = false;
	public bool[] _filledSlotTab;

	public void Awake () {
		// One flag per slot plus one: an _inventAmount of 12 gives 13 flags, indices 0 to 12.
		_filledSlotTab = new bool[(int)_playerInventory._inventAmount + 1];
	}

	// Pointer Is Hovering Over Slot
	public void OnPointerEnter (PointerEventData eventData) {
		if (_childDataEntry != null) {

			if (_childDataEntry._itemData._isUnique != true) {
				if (_childDataEntry._personalCursorImage != null) {
					_childDataEntry._personalCursorImage.transform.SetParent (this.transform, true);
				} else {
					_childDataEntry._canMoveDataEntry = true;
				}
			} else {
				_childDataEntry._canMoveDataEntry = false;
			}
		}
	}

	// Pointer Has Exited Slot
	public void OnPointerExit (PointerEventData eventData) {
		if (_childDataEntry != null) {
			if (_childDataEntry._itemData._isUnique != true) {
				if (_childDataEntry._personalCursorImage != null) {
					_childDataEntry._personalCursorImage.transform.SetParent (_childDataEntry.transform, true);
				} else {
					_childDataEntry._canMoveDataEntry = false;
				}
			}
		}
	}
}
