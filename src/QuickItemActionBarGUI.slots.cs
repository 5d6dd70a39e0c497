using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(PlayerInvSys), typeof(MainGUI))]
public partial class QuickItemActionBarGUI : IPointerEnterHandler, IPointerExitHandler
{
    // Set while the pointer is over the bar (a right click on a slot then takes its item off).
    public bool _isQuickActionElementHover;

    public void OnPointerEnter(PointerEventData eventData) => _isQuickActionElementHover = true;
    public void OnPointerExit(PointerEventData eventData) => _isQuickActionElementHover = false;

    // Empties the belt and every slot of the bar.
    public void Client_Clear_QuickItemSlots()
    {
        GetComponent<PlayerInvSys>()._isQuickSlotQueueables.Clear();
        if (_quickItemSlots == null) return;
        foreach (QuickItemSlot _slot in _quickItemSlots)
            if (_slot != null) _slot._setItemName = null;
    }
}
