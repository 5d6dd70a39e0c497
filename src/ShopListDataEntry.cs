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
		if (_itemCellBackdrop == null) { return; }
		_itemCellBackdrop.enabled = true;

		if (_parentShopUI._currentActiveTab == ShopTabs.Buyback) {
			if (UIManager._current._shopPersonalListTooltip == null) { return; }
			UIManager._current._shopPersonalListTooltip.Init_TooltipInfo (this);
		} else {
			if (_itemData._isVanityItem == true) {
				if (UIManager._current._shopVanityTooltip == null) { return; }

				UIManager._current._shopVanityTooltip._keyID = _keyID;
				UIManager._current._shopVanityTooltip.Init_TooltipInfo (this);
			} else {
				if (UIManager._current._shopGearTooltip == null) { return; }

				UIManager._current.Init_Shopkeeping (this, _keyID);
				UIManager._current._shopGearTooltip.Init_TooltipInfo (this);
			}
		}
	}

	public void OnPointerExit (PointerEventData eventData) {
		if (_itemCellBackdrop == null) { return; }
		_itemCellBackdrop.enabled = false;

		if (_parentShopUI._currentActiveTab == ShopTabs.Buyback) {
			UIManager._current._shopPersonalListTooltip.Deinit_Tooltip ();
		} else {
			if (_itemData._isVanityItem == true) {
				UIManager._current._shopVanityTooltip.Deinit_Tooltip ();
			} else {
				UIManager._current._shopGearTooltip.Deinit_Tooltip ();
			}
		}
	}

	// Entry Clicked, Attempt Purchase
	public void OnPointerDown (PointerEventData eventData) {
		// Ignores clicks while a purchase is pending; returns that skip the reset below leave the
		// entry blocked.
		if (_functionBusy == true) { return; }
		_functionBusy = true;

		if (_shopkeepNPC == null) {
			return;
		} else {
			// A closed shop nameplate shuts the shop menu instead of buying.
			if (UIManager._current._playerNameplate._holderShopNameplate.activeSelf == false) {
				UIManager._current.Init_CloseShopMenuUI ();
				_functionBusy = false;
				return;
			}
		}

		// Match key iDs, initiate purchase command
		if (_keyID == UIManager._current._keyID_cache) {
			_localPlayer.GetComponent<PlayerCommands> ().Purchase_ItemFromShop (_keyID, _shopkeepNPC.netIdentity);
		} else {
			// Both sides of this comparison are the same sprite, so currency icon 0 is always
			// used.
			UIManager._current._shopListErrorImage.sprite = UIManager._current._currencyIcons[UIManager._current._shopPriceIcon.sprite == UIManager._current._shopPriceIcon.sprite ? 0 : 1];
			UIManager._current.Init_Shopkeeping (this, _keyID);
		}
	}

	// Update Shop List Data Entry
	public void Update () {
		if (_itemCellBackdrop == null) { return; }

		// Update Stock Quantity Text
		if (_parentShopUI._currentActiveTab == ShopTabs.Buyback || _isGambleItem == true) { return; }
		_stockQuantityText.text = _itemData._stockAmount + "";

		// Out Of Stock Visual
		if (_itemData._isOutofStock == true) {
			if (_parentShopUI._currentActiveTab != ShopTabs.Buyback) {
				_priceText.text = "SOLD OUT";
			}
			_itemIcon.sprite = _missingIcon;
			_itemIcon.preserveAspect = true;
			_itemIcon.color = Color.white;
			_stockQuantityText.color = new Color (1f, 0f, 0f, 1f);

		// In Stock Visual
		} else {
			if (_parentShopUI._currentActiveTab != ShopTabs.Buyback) {
				_priceText.text = "" + _itemData._itemCost;
			}

			// Clean Up Entry For Buyback
			if (_isbuybackItem == true) {
				_stockQuantityText.text = "";
				_stockQuantityText.enabled = false;
			}
			_itemIcon.sprite = _itemData._itemIcon;
			_itemIcon.preserveAspect = true;
			_itemIcon.color = _itemData._iconColour;
			_stockQuantityText.color = _itemCellBackdrop.color;
		}
	}
}
