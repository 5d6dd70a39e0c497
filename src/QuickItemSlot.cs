using Mirror;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
public class QuickItemSlot : MonoBehaviour, IPointerDownHandler
{
    public PlayerInventory _pInventory;

    [Header("Quick Item Slot")]
    public Text _quantityCounter;
    public Text _hotkeyTag;
    public Image _itemIcon;
    public Image _itemCooldownFill;

    public string _setItemName;
    public int _quantityFound;
    public ScriptableItem _setScriptItem;

    // IDLE Info
    public ItemData _originParentIDLE;

    public void Update () {
        // Only a null name resets the slot; an empty string still runs the lookup.
        if(_setItemName != null){

            Iterate_ItemHandleInfo();

        }else{

            _quantityFound = 0;

            _itemIcon.sprite = null;
            // Color takes 0 to 1 components, so 255 clamps to white; alpha 24/255 leaves a faint
            // empty slot.
            _itemIcon.color = new Color(255,255, 255, 24f/255f);

            _quantityCounter.text = null;
        }
    }

    // Function: Iterates item info package to check order id and on display based on matching target
    public void Iterate_ItemHandleInfo () {

        var _findMatchInIDLE = _pInventory._heldItems.Find(_i => _i != null && _i._item != null && _i._item._itemName == _setItemName);

        // null execution [CHG]
        if(_findMatchInIDLE == null || _pInventory._heldItems.Count == 0 || _setItemName == null){

            _setScriptItem = null;
            _originParentIDLE = null;

            _quantityFound = 0;

            _itemIcon.sprite = null;
            _itemIcon.color = new Color(255,255, 255, 24f/255f);

            _quantityCounter.text = null;
            return;
        }

        // Repeats the lookup already done above; the earlier return makes it non-null here.
        if(_pInventory._heldItems.Contains(_findMatchInIDLE)){

            _setScriptItem = _findMatchInIDLE._item;
            // This shared IDLE reference keeps counts consistent across quick slots holding the
            // same item.
            _originParentIDLE = _findMatchInIDLE; // Inject this value in any other item clone with the same or_id. For maintaining valid quantity display value on other quick items

            _quantityFound = _findMatchInIDLE._quantity;

            _itemIcon.sprite = _findMatchInIDLE._item._itemIcon;
            _itemIcon.preserveAspect = true;
            _itemIcon.color = Color.white;

            _quantityCounter.text = "<color=#4df2be>" + _findMatchInIDLE._quantity + "</color>";
        }
    }

    // Function: Engages item configuration to influence player to its functionality
    public void Use_QuickSlotItem () {
        if(_setItemName != null){

            // The item handle is relayed before the server confirms use.
            if (_setScriptItem is ScriptableConsumable _consumable) _pInventory.Init_UseConsumable(_consumable, _originParentIDLE);
            else if (_originParentIDLE != null && _originParentIDLE._isGear) _pInventory._pEquipment.Init_EquipItem(_originParentIDLE);
        }
    }

    // Function: Assigns and refreshes item handlers upon player removal
    public void OnPointerDown(PointerEventData eventData){
        // Right-click removes the slot only while the quick action bar is hovered; weapons are
        // equipped first.
        if(eventData.button == PointerEventData.InputButton.Right && QuickItemActionBarGUI._current._isQuickActionElementHover){

            // Check for Weapon Type
            if(_originParentIDLE != null && _originParentIDLE._itemType == ItemType.Weapon){
                // Equip Current Weapon
                _pInventory._pEquipment.Init_EquipItem(_originParentIDLE);
            }
                
            // Remove item
            _setItemName = null;
            Iterate_ItemHandleInfo();
        }
    }
}
