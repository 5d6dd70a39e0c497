using UnityEngine;

/// <summary>
/// Shows the local player's skill loadout on the action bar: clears its slots and marks the slot
/// whose skill was just used.
/// </summary>
public class GlobalControls : MonoBehaviour
{
    [Header("Global Controls")]
    public ActionBarManager _actionBar;

    public ActionBarManager Get_ActionBar() => _actionBar != null ? _actionBar : ActionBarManager._current;

    /// <summary>Empties every bar slot: no skill, the empty icon, no cooldown fill.</summary>
    public void Clear_VisualSkillLoadout()
    {
        ActionBarManager _bar = Get_ActionBar();
        if (_bar == null || _bar._actionSlots == null) return;
        foreach (ActionSlot _slot in _bar._actionSlots)
        {
            if (_slot == null) continue;
            _slot._scriptSkill = null;
            if (_slot._skillIcon != null) { _slot._skillIcon.sprite = _bar._emptySkillIcon; _slot._skillIcon.color = _bar._defaultIconColor; }
            if (_slot._skillCoolDown != null) _slot._skillCoolDown.fillAmount = 0f;
        }
    }

    /// <summary>Drops the slot highlight and the cast bar, then empties the slots.</summary>
    public void HideAndClear_VisualSkillLoadout()
    {
        ActionBarManager _bar = Get_ActionBar();
        if (_bar == null) return;
        _bar._isHighlightingSlot = false;
        _bar._currentHighlightedSlotIndex = -1;
        if (_bar._castBarObject != null) _bar._castBarObject.SetActive(false);
        Clear_VisualSkillLoadout();
    }

    /// <summary>Highlights bar slot N (1-based) and plays the press sound.</summary>
    public void Client_ClickSlot(int _slotNumber)
    {
        ActionBarManager _bar = Get_ActionBar();
        if (_bar == null || _bar._actionSlots == null) return;
        int _index = _slotNumber - 1;
        if (_index < 0 || _index >= _bar._actionSlots.Length) return;
        _bar._currentHighlightedSlotIndex = _index;
        _bar._isHighlightingSlot = true;
        if (_bar._aSrc != null && _bar._actionSlotPress != null) _bar._aSrc.PlayOneShot(_bar._actionSlotPress);
    }
}
