/*
 * Tooltip for stackable items. Every frame while an item is set, it colours the icon background by
 * rarity, shows type, name and description, and adds consumable text or a vendor value depending
 * on the item type. ToolTipManager sets the item and the gamble flag; Disable_ToolTip clears the
 * item so Update stops.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItemToolTip : TooltipElement
{
    [Header("Item Tooltip")]
    public ScriptableItem _scriptItem;
    
    [Space]

    [SerializeField] private Text _itemToolTipType;
    [SerializeField] public  Image _itemIconBackground;
    [SerializeField] private Image _itemErrorIcon;

    [SerializeField] public  Sprite _gambleIco_Consumable;
    [SerializeField] public  Sprite _gambleIco_Trade;
    
    [Space]
    
    [SerializeField] private GameObject _consumableUseTab;
    [SerializeField] private Text _consumableDescription;

    [Space]

    [SerializeField] private GameObject _vendorValueTab;
    [SerializeField] private Text       _vendorValueCounter;
    
    public bool _isGambleItem;
    public int  _setItemQuantity;
    public int  _vendorValue;
    
    public override void Update()
    {
        base.Update();
        
        if (_scriptItem != null)
        {
            ItemRarity itemRarity = ItemRarity.Common;

            // Gamble items get a type-specific background sprite and always use the Rare colour;
            // other items always use the Common colour.
            if (_isGambleItem)
            {
                switch (_scriptItem._itemType)
                {
                    case ItemType.Consumable: _itemIconBackground.sprite = _gambleIco_Consumable; break;
                    case ItemType.Trade: _itemIconBackground.sprite = _gambleIco_Trade; break;
                    default: break;
                }
                
                // The assignment inside the index sets itemRarity to Rare and uses that value in
                // the same expression.
                _itemIconBackground.color = InGameUI._current._itemRarityColors[(int)(itemRarity = ItemRarity.Rare)];
            }
            else
            {
                _itemIconBackground.color = InGameUI._current._itemRarityColors[(int)itemRarity];
            }
            
            Apply_ItemStats();
        }
    }

    public override void Disable_ToolTip()
    {
        base.Disable_ToolTip();
        _scriptItem = null;
    }

    public void Apply_ItemStats()
    {
        if (_itemToolTipType != null) _itemToolTipType.text = _scriptItem._itemType.ToString();
        
        // Name and description fields are written without null checks, unlike the type label.
        _toolTipName.text = _scriptItem._itemName;
        _toolTipDescription.text = _scriptItem._itemDescription;

        if (_scriptItem._itemType == ItemType.Consumable)
        {
            _consumableUseTab.SetActive(true);

            // The cast throws InvalidCastException if an item marked Consumable is not a
            // ScriptableConsumable.
            ScriptableConsumable _consumableItem = (ScriptableConsumable)_scriptItem;
            _consumableDescription.text = _consumableItem._itemDescription;
        }
        else
        {
            _consumableUseTab.SetActive(false);
        }

        if (_scriptItem._itemType == ItemType.Trade)
        {
            // The float vendor cost is truncated, so 12.9 shows as 12.
            _vendorValue = (int)_scriptItem._vendorCost;
            _vendorValueTab.SetActive(true);

            _vendorValueCounter.text = _vendorValue.ToString();
        }
        else
        {
            _vendorValueTab.SetActive(false);
        }
    }
}
