using System.Collections.Generic;
using UnityEngine;

// The main player's quick item belt behind the quick item bar: names of the items queued in the bar's
// slots, in slot order; the bar's slots show and use the held items of those names.
public class PlayerInvSys : MonoBehaviour
{
    public List<string> _isQuickSlotQueueables = new List<string>();

    // Hands the queued names to the bar's slots (slot i shows name i; later slots are emptied).
    public void Refresh_InventoryContents()
    {
        QuickItemActionBarGUI _bar = GetComponent<QuickItemActionBarGUI>();
        if (_bar == null) _bar = QuickItemActionBarGUI._current;
        if (_bar == null || _bar._quickItemSlots == null) return;

        for (int i = 0; i < _bar._quickItemSlots.Length; i++)
        {
            QuickItemSlot _slot = _bar._quickItemSlots[i];
            if (_slot == null) continue;
            if (_slot._pInventory == null && Player._mainPlayer != null) _slot._pInventory = Player._mainPlayer._pInventory;
            _slot._setItemName = i < _isQuickSlotQueueables.Count ? _isQuickSlotQueueables[i] : null;
        }
    }

    // Brings the stats cell of the tab menu up to date for the character in play.
    public void Refresh_StatsContents(int _characterIndex)
    {
        if (TabMenu._current != null && TabMenu._current._statsCell != null && TabMenu._current._statsCell._mainPlayer != null)
            TabMenu._current._statsCell.Apply_StatsCellData();
    }

    // Queues an item by name into the next free slot of the belt; empty names, names already queued
    // and a full belt are ignored.
    public void Cmd_Add_Event_QuickSlotItem(string _itemName)
    {
        QuickItemActionBarGUI _bar = GetComponent<QuickItemActionBarGUI>();
        int _slotCount = _bar != null && _bar._quickItemSlots != null ? _bar._quickItemSlots.Length : 8;
        if (string.IsNullOrEmpty(_itemName) || _isQuickSlotQueueables.Contains(_itemName) || _isQuickSlotQueueables.Count >= _slotCount)
            return;
        _isQuickSlotQueueables.Add(_itemName);
        Refresh_InventoryContents();
    }
}
