/*
 * Scene-wide access point for the four tooltip panels. Awake registers the instance and hides
 * every panel. Each Apply_ method hides all panels before handing the new data to the matching
 * tooltip, whose own Update then fills the panel. Nothing here makes a panel visible again; that
 * is done through each tooltip's Enable_ToolTip.
 */
using UnityEngine;


public class ToolTipManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; with more than one manager, the last to wake is the one other code reaches.
    /// </summary>
    public static ToolTipManager _current { get; set; }

    [Header("Tooltip Management")]
    public TooltipElement _genericToolTip;
    
    public SkillToolTip _skillToolTip;
    public ItemToolTip _itemToolTip;
    public EquipToolTip _equipToolTip;

    public void Awake()
    {
        _current = this;

        _genericToolTip._toolTipMenuElement._canvasGroup.alpha = 0;
        
        _skillToolTip._toolTipMenuElement._canvasGroup.alpha = 0;
        _itemToolTip._toolTipMenuElement._canvasGroup.alpha = 0;
        _equipToolTip._toolTipMenuElement._canvasGroup.alpha = 0;
    }
    
    public void Update()
    {
        
    }

    public void Disable_AllTooltips()
    {
        _genericToolTip._toolTipMenuElement._canvasGroup.alpha = 0;
        
        _skillToolTip._toolTipMenuElement._canvasGroup.alpha = 0;
        _itemToolTip._toolTipMenuElement._canvasGroup.alpha = 0;
        _equipToolTip._toolTipMenuElement._canvasGroup.alpha = 0;
    }

    public void Apply_GenericToolTip(string _message)
    {
        Disable_AllTooltips();
        
        _genericToolTip._toolTipName.text = _message;
    }

    public void Apply_SkillDataToolTip(ScriptableSkill _scriptSkill, SkillStruct _skillStruct)
    {
        Disable_AllTooltips();
        
        _skillToolTip._scriptSkill = _scriptSkill;
        _skillToolTip._skillStruct = _skillStruct;
    }
    
    public void Apply_ItemDataToolTip(ScriptableItem _scriptItem, bool _isGambleItem)
    {
        Disable_AllTooltips();

        // The item tooltip records the item's maximum stack size as its quantity.
        _itemToolTip._setItemQuantity = _scriptItem._maxStackAmount;
        _itemToolTip._scriptItem = _scriptItem;
        _itemToolTip._isGambleItem = _isGambleItem;
    }
    
    public void Apply_EquipDataToolTip(ScriptableEquipment _scriptEquip, bool _isGambleItem)
    {
        Disable_AllTooltips();
        
        // EquipToolTip's Update replaces this with _setItemData._eData whenever it has item data.
        _equipToolTip._setScriptEquip = _scriptEquip;
        _equipToolTip._isGambleItem = _isGambleItem;

        // Clearing both caches makes EquipToolTip rebuild its stats on its next Update.
        _equipToolTip._cachedCompareEquip = null;
        _equipToolTip._cachedCompareItemData = null;
    }
}
