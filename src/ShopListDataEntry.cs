/*
 * Shows one shop stock or buyback cell and turns clicks into purchases through ShopkeepManager.
 * Hovering lights the backdrop, shows the item tooltip and, outside the buyback tab, registers the
 * entry's _keyID with the manager. A press then buys only when that key matches the manager's
 * cached key, and otherwise registers the entry again. Update redraws the stock count, price and
 * icon from _itemData every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopListDataEntry : ListDataEntry, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler {

	//Item Entry Stock Initialization
	[Header ("ShopList Data Entry")]
	public NetNPC _shopkeepNPC;
	public ScriptableItem _scriptableItem;
	public ItemData _itemData;
	public float _commandBuffer;
	public string _keyID;
	public bool _isbuybackItem;
	public bool _functionBusy;
	public Sprite _missingIcon;

	[Space]
	public Image _itemCellBackdrop;
	public Image _itemIcon;
	public Image _selectionHighlight;
	public Image _priceIcon;
	public Text _stockQuantityText;
	public Text _priceText;

	[Space]
	public bool _isGambleItem;
	public int _gambleValue;
	public Color _gambleColor_low;
	public Color _gambleColor_mid;
	public Color _gambleColor_high;
	public Sprite _gambleIcon_gear;
	public Sprite _gambleIcon_consumable;
	public Sprite _gambleIcon_trade;

	public void OnPointerEnter (PointerEventData eventData) {
		// Entries without a backdrop ignore hover, and Update skips them in the same way.
		if (_itemCellBackdrop == null) { return; }
		_itemCellBackdrop.enabled = true;

		// On the buyback tab only the tooltip is shown, and the manager's cached key is left
		// alone.
		if (ShopkeepManager._current._currentShopTab == ShopTab.Buyback) {
			if (ToolTipManager._current == null) { return; }
			ToolTipManager._current.Apply_ItemDataToolTip (_scriptableItem, _isGambleItem);
		} else {
			if (_scriptableItem is ScriptableArmorDye) {
				if (ToolTipManager._current == null) { return; }

				// Armour dyes set the cached key directly instead of going through
				// Init_Shopkeeping.
				ShopkeepManager._current._keyID_cache = _keyID;
				ToolTipManager._current.Apply_ItemDataToolTip (_scriptableItem, _isGambleItem);
			} else {
				if (ToolTipManager._current == null) { return; }

				ShopkeepManager._current.Init_Shopkeeping (this, _keyID);
				ToolTipManager._current.Apply_ItemDataToolTip (_scriptableItem, _isGambleItem);
			}
		}
	}

	public void OnPointerExit (PointerEventData eventData) {
		if (_itemCellBackdrop == null) { return; }
		_itemCellBackdrop.enabled = false;

		if (ShopkeepManager._current._currentShopTab == ShopTab.Buyback) {
			ToolTipManager._current.Disable_AllTooltips ();
		} else {
			if (_scriptableItem is ScriptableArmorDye) {
				ToolTipManager._current.Disable_AllTooltips ();
			} else {
				ToolTipManager._current.Disable_AllTooltips ();
			}
		}
	}

	// Entry Clicked, Attempt Purchase
	public void OnPointerDown (PointerEventData eventData) {
		// The busy flag is set on every press, and this method clears it only on the closed-shop
		// path. After a purchase attempt, or with no shopkeeper NPC, later presses return at once
		// until other code clears it.
		if (_functionBusy == true) { return; }
		_functionBusy = true;

		if (_shopkeepNPC == null) {
			return;
		} else {
			if (ShopkeepManager._current._isOpen == false) {
				ShopkeepManager._current.Init_CloseShop ();
				_functionBusy = false;
				return;
			}
		}

		// Match key iDs, initiate purchase command
		if (_keyID == ShopkeepManager._current._keyID_cache) {
			ShopkeepManager._current.Purchase_ItemFromShop (_keyID, _shopkeepNPC.netIdentity);
		} else {
			ShopkeepManager._current._shopListErrorImage.sprite = ShopkeepManager._current._currencyIcons[ShopkeepManager._current._shopPriceIcon.sprite == ShopkeepManager._current._shopPriceIcon.sprite ? 0 : 1];
			ShopkeepManager._current.Init_Shopkeeping (this, _keyID);
		}
	}

	// Update Shop List Data Entry
	public void Update () {
		if (_itemCellBackdrop == null) { return; }

		// Update Stock Quantity Text
		if (ShopkeepManager._current._currentShopTab == ShopTab.Buyback || _isGambleItem == true) { return; }
		_stockQuantityText.text = _itemData._quantity + "";

		// Out Of Stock Visual
		if (_itemData._quantity <= 0) {
			if (ShopkeepManager._current._currentShopTab != ShopTab.Buyback) {
				_priceText.text = "SOLD OUT";
			}
			_itemIcon.sprite = _missingIcon;
			_itemIcon.preserveAspect = true;
			_itemIcon.color = Color.white;
			_stockQuantityText.color = new Color (1f, 0f, 0f, 1f);

		// In Stock Visual
		} else {
			if (ShopkeepManager._current._currentShopTab != ShopTab.Buyback) {
				_priceText.text = "" + _itemData._itemValue;
			}

			// Clean Up Entry For Buyback
			if (_isbuybackItem == true) {
				// Buyback items hide their counter while they are in stock.
				_stockQuantityText.text = "";
				_stockQuantityText.enabled = false;
			}
			_itemIcon.sprite = _scriptableItem._itemIcon;
			_itemIcon.preserveAspect = true;
			_itemIcon.color = Color.white;
			// While in stock, the counter takes the backdrop's colour.
			_stockQuantityText.color = _itemCellBackdrop.color;
		}
	}
}
