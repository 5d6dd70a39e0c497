/*
 * Drives the enchanter window for one gear item. The dialog's enchanter choice calls
 * Init_OpenEnchanter, Set_EnchantItem puts an item in the slot, and Update then refreshes the
 * window every frame. Handle_EnchanterBehavior picks the layout from how many status entries the
 * item has and, for zero or one, calls Init_PurchaseEnchant, which recomputes the currency price
 * and button states. When a stone type has been chosen, it also reruns Init_StoneEnchant, so the
 * stone cost and highlights stay current. Init_EnchantItem charges the price and replaces the
 * item's status with a random one.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class EnchanterManager : MonoBehaviour
{
    public static EnchanterManager _current;

    [Header("Enchanter Management")]
    [SerializeField]
    public MenuElement _enchanterMenuElement;
    /// <summary>
    /// Mirrors the slot item's _eData, recomputed every frame by Handle_LocateScriptEquipment.
    /// </summary>
    public ScriptableEquipment _scriptEquipment;
    public ItemData _setItemData;

    public bool _isOpen;
    /// <summary>
    /// Currency price recomputed by Init_PurchaseEnchant each frame and charged by
    /// Init_EnchantItem.
    /// </summary>
    public int _setEnchantPrice;

    [Space]
    [SerializeField]
    public Button _enchantItemButton;
    [SerializeField]
    public Text _enchantItemButtonText;

    [SerializeField]
    public Button _applyMightStoneButton;
    [SerializeField]
    public Button _applyAgilityStoneButton;
    [SerializeField]
    public Button _applyFluxStoneButton;

    [SerializeField]
    public Text _mightStoneButtonText;
    [SerializeField]
    public Text _agilityStoneButtonText;
    [SerializeField]
    public Text _fluxStoneButtonText;

    [SerializeField]
    public Button _clearEnchantButton;

    public MenuElement _enchantSlotElement;
    public MenuElement _enchantResultElement;

    [SerializeField]
    public GameObject _enchantSlotHighlight;

    [SerializeField]
    public Image _enchantSlotOverlay;
    [SerializeField]
    public Image _enchantSlotBackdrop;
    [SerializeField]
    public Image _enchantSlotItemIcon;

    [SerializeField]
    public Image _enchantResultOverlay;
    [SerializeField]
    public Image _enchantResultBackdrop;
    [SerializeField]
    public Image _enchantResultItemIcon;

    [SerializeField]
    public Text _currentEnchantmentText;

    [Space]
    [SerializeField]
    public MenuElement _currencyPriceCell;
    [SerializeField]
    public Text _currencyPriceText;

    [Space]
    [SerializeField]
    public MenuElement _tradeItemPriceCell;
    [SerializeField]
    public Image _tradeItemPriceIcon;
    [SerializeField]
    public Text _tradeItemPriceText;

    public float _dialogResponseBuffer;

    /// <summary>
    /// Stone chosen by the last stone button; null until one is pressed and after
    /// Clear_EnchantOption, and while null, Init_PurchaseEnchant does not refresh stone costs.
    /// </summary>
    private DamageType? _selectedStoneType;

    public void Awake()
    {
        _current = this;
    }

    public void Update()
    {
        // Handle dialog response buffer.
        if (_dialogResponseBuffer > 0) _dialogResponseBuffer -= Time.deltaTime;

        // Sanity check for setting up the enchanter.
        this.Handle_LocateScriptEquipment();
        // Runs after the equipment lookup, so the price uses this frame's item.
        this.Handle_EnchanterBehavior();
    }

    public void Start()
    {
        // Each stone button passes its DamageType to Init_StoneEnchant; the clear button empties
        // the slot.
        _enchantItemButton.onClick.AddListener(Init_EnchantItem);
        _applyMightStoneButton.onClick.AddListener(() => Init_StoneEnchant(DamageType.STRENGTH));
        _applyAgilityStoneButton.onClick.AddListener(() => Init_StoneEnchant(DamageType.AGILITY));
        _applyFluxStoneButton.onClick.AddListener(() => Init_StoneEnchant(DamageType.FLUX));
        _clearEnchantButton.onClick.AddListener(Clear_EnchantOption);
    }

    // The dialog's enchanter choice opens the window with an empty slot.
    public void Init_OpenEnchanter()
    {
        // Clearing first makes the window open with no item and no stone chosen.
        Clear_EnchantOption();
        _isOpen = true;
        _enchanterMenuElement.EnableElement(true);
    }

    // A gear item of the inventory put into the enchant slot.
    public void Set_EnchantItem(ItemData _itemData)
    {
        // Null or non-gear items are ignored, and the previous item stays in the slot.
        if (_itemData != null && _itemData._isGear) _setItemData = _itemData;
    }

    /// <summary>
    /// Charges the enchant price and gives the item an enchant status (a reenchant replaces the
    /// one it has); refused when the player holds less than the price.
    /// </summary>
    public void Init_EnchantItem()
    {
        Player _mainPlayer = NetworkClient.connection.identity.GetComponent<Player>();
        // Nothing is charged without a slot item or when held currency is below the price.
        if (_setItemData == null || _mainPlayer._pInventory._heldCurrency < _setEnchantPrice) return;

        _mainPlayer._pInventory.Cmd_SubtractCurrency(_setEnchantPrice);
        // At most the first status is removed before one is added, so an item with one status
        // still has one afterwards. Random.Range with int bounds 0 and 3 yields 0, 1 or 2, cast to
        // StatusType.
        if (_setItemData._itemStatus._status.Count > 0) _setItemData._itemStatus._status.RemoveAt(0);
        _setItemData._itemStatus._status.Add((StatusType)Random.Range(0, 3));
    }

    public void Handle_LocateScriptEquipment()
    {
        // An item with an empty name gives no equipment data.
        if (_setItemData != null && _setItemData._itemName != "")
            _scriptEquipment = _setItemData._eData;
        else
            _scriptEquipment = null;
    }

    public void Clear_EnchantOption()
    {
        _setItemData = null;
        _scriptEquipment = null;
        _selectedStoneType = null;
    }

    public void Handle_EnchanterBehavior()
    {
        if (_setItemData == null) return;

        // Counts other than 0, 1 and 2 leave the window as it was.
        switch (_setItemData._itemStatus._status.Count)
        {
            // No status flags...
            case 0:
                // No enchant yet: the button reads ENCHANT and the result preview is hidden.
                _enchantItemButtonText.text = "ENCHANT";
                _currentEnchantmentText.enabled = false;

                _enchantSlotHighlight.SetActive(false);
                _enchantSlotBackdrop.color = new Color(255, 255, 255);
                _enchantSlotOverlay.color = new Color(255, 255, 255);
                _enchantSlotOverlay.sprite = ScriptableEnchanter.LocateItemRarityBackdrop_Typeface(_setItemData._itemRarity);

                _enchantResultBackdrop.enabled = false;
                _enchantResultOverlay.enabled = false;
                _enchantResultItemIcon.enabled = false;

                this.Init_PurchaseEnchant();

                break;

            // One status flag...
            case 1:
                // One enchant: the button reads REENCHANT, the result preview is shown, and the
                // current enchant is named from the first status.
                _enchantItemButtonText.text = "REENCHANT";
                _currentEnchantmentText.enabled = true;

                // The three checks set the same button labels; the current-enchant text changes
                // only for a STRENGTH, AGILITY or FLUX status.
                if (_setItemData._itemStatus._status.Contains(StatusType.STRENGTH))
                {
                    _mightStoneButtonText.text = "REENCHANT STRENGTH+";
                    _agilityStoneButtonText.text = "REENCHANT AGILITY+";
                    _fluxStoneButtonText.text = "REENCHANT FLUX+";
                    _currentEnchantmentText.text = "(" + _setItemData._itemStatus._status[0].ToString() + "+)";
                }
                if (_setItemData._itemStatus._status.Contains(StatusType.AGILITY))
                {
                    _mightStoneButtonText.text = "REENCHANT STRENGTH+";
                    _agilityStoneButtonText.text = "REENCHANT AGILITY+";
                    _fluxStoneButtonText.text = "REENCHANT FLUX+";
                    _currentEnchantmentText.text = "(" + _setItemData._itemStatus._status[0].ToString() + "+)";
                }
                if (_setItemData._itemStatus._status.Contains(StatusType.FLUX))
                {
                    _mightStoneButtonText.text = "REENCHANT STRENGTH+";
                    _agilityStoneButtonText.text = "REENCHANT AGILITY+";
                    _fluxStoneButtonText.text = "REENCHANT FLUX+";
                    _currentEnchantmentText.text = "(" + _setItemData._itemStatus._status[0].ToString() + "+)";
                }

                _enchantSlotHighlight.SetActive(false);
                _enchantSlotBackdrop.color = new Color(255, 255, 255);
                _enchantSlotOverlay.color = new Color(255, 255, 255);
                _enchantSlotOverlay.sprite = ScriptableEnchanter.LocateItemRarityBackdrop_Typeface(_setItemData._itemRarity);

                _enchantResultOverlay.color = new Color(255, 255, 255);
                _enchantResultBackdrop.color = new Color(255, 255, 255);
                _enchantResultOverlay.sprite = ScriptableEnchanter.LocateItemRarityBackdrop_Typeface(_setItemData._itemRarity);

                _enchantResultBackdrop.enabled = true;
                _enchantResultOverlay.enabled = true;
                _enchantResultItemIcon.enabled = true;

                this.Init_PurchaseEnchant();

                break;

            case 2:
                // Two statuses: all enchant and stone buttons are disabled, and
                // Init_PurchaseEnchant is not called, so nothing turns them back on.
                _enchantItemButtonText.text = "";
                _currentEnchantmentText.enabled = false;

                _enchantSlotHighlight.SetActive(false);
                _enchantSlotBackdrop.color = new Color(255, 255, 255);
                _enchantSlotOverlay.color = new Color(255, 255, 255);

                _enchantResultOverlay.color = new Color(255, 255, 255);
                _enchantResultBackdrop.color = new Color(255, 255, 255);
                _enchantResultOverlay.sprite = ScriptableEnchanter.LocateItemRarityBackdrop_Typeface(_setItemData._itemRarity);

                _enchantResultBackdrop.enabled = false;
                _enchantResultOverlay.enabled = false;
                _enchantResultItemIcon.enabled = false;

                this._enchantItemButton.interactable = false;
                this._applyMightStoneButton.interactable = false;
                this._applyAgilityStoneButton.interactable = false;
                this._applyFluxStoneButton.interactable = false;

                break;
        }
    }

    public void Init_PurchaseEnchant()
    {
        Player _mainPlayer = NetworkClient.connection.identity.GetComponent<Player>();

        // Price = rarity² × 1000 × level² / 10; rarity 2 and level 5 give 4 × 1000 × 2.5 = 10000,
        // and rarity 0 gives 0.
        double _valueEnchanter = (Mathf.Pow((int)_setItemData._itemRarity, 2) * 1000) * (Mathf.Pow(_setItemData._eData._equipmentLevel, 2) / 10);
        // Convert.ToInt32 rounds the double to the nearest integer, with halves going to the even
        // one.
        _setEnchantPrice = System.Convert.ToInt32(_valueEnchanter);
        _currencyPriceText.text = _setEnchantPrice.ToString();

        // The stone buttons are disabled in both cases; the stone refresh below may turn them back
        // on.
        if (_mainPlayer._pInventory._heldCurrency >= _setEnchantPrice)
        {
            _enchantItemButton.interactable = true;
            _currencyPriceCell.EnableElement(true);

            _applyMightStoneButton.interactable = false;
            _applyAgilityStoneButton.interactable = false;
            _applyFluxStoneButton.interactable = false;
        }
        else
        {
            _enchantItemButton.interactable = false;
            _currencyPriceCell.EnableElement(false);

            _applyMightStoneButton.interactable = false;
            _applyAgilityStoneButton.interactable = false;
            _applyFluxStoneButton.interactable = false;
        }

        // Reruns the chosen stone every frame, so its cost and buttons follow the inventory.
        if (_selectedStoneType.HasValue) this.Init_StoneEnchant(_selectedStoneType.Value);
    }

    public void Init_StoneEnchant(DamageType _stoneType)
    {
        _selectedStoneType = _stoneType;
        Player _mainPlayer = NetworkClient.connection.identity.GetComponent<Player>();

        // Get the trade item, and how properly determine how much we need to cost it by.
        ScriptableItem _foundItem = GameManager._current.LocateItem("ID_Item_075");

        // Stone cost = rarity × level / 1.5, rounded and clamped to 1..999; rarity 2 and level 6
        // give 8, while rarity 0 gives 0, raised to 1.
        int _setQuantity = Mathf.RoundToInt(((int)_setItemData._itemRarity * ((float)_setItemData._eData._equipmentLevel / 1.5f)));
        if (_setQuantity < 1) _setQuantity = 1;
        else if (_setQuantity > 999) _setQuantity = 999;

        // Get the found quantity.
        bool _hasTradeItemCost = false;
        int _foundTradeQuantity = 0;
        // Only the first held stack with a matching name is counted, shown as needed/held (e.g.
        // 8/3); later stacks of the same item are not added.
        for (int i = 0; i < _mainPlayer._pInventory._heldItems.Count; i++)
        {
            if (_mainPlayer._pInventory._heldItems[i]._itemName == _foundItem._itemName)
            {
                _hasTradeItemCost = true;
                _foundTradeQuantity = _mainPlayer._pInventory._heldItems[i]._quantity;
                break;
            }
        }

        // Show the quantity of the item required.
        _tradeItemPriceText.text = "" + _setQuantity + "/" + _foundTradeQuantity;
        _tradeItemPriceIcon.sprite = _foundItem._itemIcon;

        ScriptableEnchanter _enchanter = ScriptableEnchanter._current;
        UnityEngine.Sprite _slotHighLightImage = _enchanter._highlightImage;

        // The slot highlight uses entries 0 to 2 of _enchant_highlightImage by stone, and the
        // result preview uses entries 7 to 9; other damage types keep the default slot image and
        // no result image.
        switch (_stoneType)
        {
            case DamageType.STRENGTH: _slotHighLightImage = _enchanter._enchant_highlightImage[0]; break;
            case DamageType.AGILITY: _slotHighLightImage = _enchanter._enchant_highlightImage[1]; break;
            case DamageType.FLUX: _slotHighLightImage = _enchanter._enchant_highlightImage[2]; break;
        }

        UnityEngine.Sprite _resultHighLightImage = null;
        switch (_stoneType)
        {
            case DamageType.STRENGTH: _resultHighLightImage = _enchanter._enchant_highlightImage[7]; break;
            case DamageType.AGILITY: _resultHighLightImage = _enchanter._enchant_highlightImage[8]; break;
            case DamageType.FLUX: _resultHighLightImage = _enchanter._enchant_highlightImage[9]; break;
        }

        // With enough of the trade item, the slot and result show the stone's highlight and all
        // three stone buttons become usable; otherwise they are disabled and the cost cell hidden.
        if (_foundTradeQuantity >= _setQuantity)
        {
            _enchantSlotHighlight.SetActive(true);
            _enchantSlotOverlay.sprite = _slotHighLightImage;
            _enchantResultOverlay.sprite = _resultHighLightImage;

            _applyMightStoneButton.interactable = true;
            _applyAgilityStoneButton.interactable = true;
            _applyFluxStoneButton.interactable = true;

            _tradeItemPriceCell.EnableElement(true);
        }
        else
        {
            _applyMightStoneButton.interactable = false;
            _applyAgilityStoneButton.interactable = false;
            _applyFluxStoneButton.interactable = false;

            _tradeItemPriceCell.EnableElement(false);
        }
    }
}
