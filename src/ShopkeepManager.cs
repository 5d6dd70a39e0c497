using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//###########################
// mediates all dialog activity between the player and a dialog-holding NPC
// This script also houses the shop behaviors accessed via the Shopkeep dialog screen
//###########################

public class ShopkeepManager : MonoBehaviour{
    /// <summary>
    /// Static handle to one manager; a second ShopkeepManager would replace it when assigned.
    /// </summary>
    public static ShopkeepManager _current;                      // current instance of the shopkeep manager
    public Player _player;                                       // the main player instance in the game
    public PlayerInventory _pInventory;                          // the core script administering player inventory functions
    
#region Managed Elements and Assets
//##########################
// declares the content containers for the dynamic npc content, functionality for tabbing in the dialog window 
//##########################
    [Header("Shopkeep Management")]
    public MenuElement _shopKeepWindowElement;                   // the Menu element object in the engine for opening and closing the shopkeep dialog window
    /// <summary>
    /// Asset for the shop currently shown; it should match the dialog data of _shopKeepNPC while
    /// the window is open.
    /// </summary>
    public ScriptableShopkeep _scriptShopkeep;                   // the current instance of the shopkeep being managed in UI
    public NetNPC _shopKeepNPC;                                  // the active instance of the net NPC the player is talking with
    /// <summary>
    /// Open flag kept by hand; it must stay in step with _shopKeepWindowElement or open and close
    /// calls can run twice.
    /// </summary>
    public bool _isOpen;
    
    [Space]
    [SerializeField] Text _shopkeepHeaderText;                   // the name of the shopkeep as seen under the portrait header
    [SerializeField] Text _shopkeepTabHeaderText;                // the name of the current tab applied in the nametag interface
    /// <summary>
    /// Legacy Text; it shows a count, so it has to be refreshed whenever the remaining cleanups
    /// change.
    /// </summary>
    [SerializeField] Text _cleanupCounterText;                   // value indicating remaining number of undrops equal to shopkeep cleanups available
    [SerializeField] MenuElement _cleanupCounterElement;         // menu element ui containing the rejuvenations counter (child of merchant dialog window, cutting off tab bar.

    [Space]
    [SerializeField] public ShopTab _currentShopTab;                    // the current tab selected for viewing
    [SerializeField] GameObject _tabSelectionToolbar;            // toolbar holding each dialog tab selection
    [SerializeField] Button _gearTabButton;                      // the button component associatted with the gear shop tab selection
    [SerializeField] Button _consumableTabButton;                // the button component associatted with the consumable shop tab selection
    [SerializeField] Button _tradeTabButton;                     // the button component associatted with the trade shop tab selection
    [SerializeField] Button _buybackButton;                      // the button component associatted with the buyback tab
    /// <summary>
    /// Moved to sit over the selected tab button; a layout change to the toolbar needs matching
    /// positions.
    /// </summary>
    [SerializeField] RectTransform _tabButtonHighlight;          // the highlight marking the selected tab button

    [Space]
    [SerializeField] GameObject _rerollGamblePanel;              // button panel containing the reroll gamlbe button controls for each dialog tab (the player can reroll the gamble items in a store with stored (daboosh) items)
    /// <summary>
    /// Rerolling spends the stored items described above; the button should be disabled when none
    /// remain.
    /// </summary>
    [SerializeField] Button _rerollGambleButton;                 // the button used by the player to reroll the gamble shop for the tab (making the reffundable daboosh worth something to accumulate;
#endregion
 
#region Purchase Prompts
//###########################
// Declares all properties need for the purchase prompts and purchase prompting methods
//###########################
    [Header("Purchase Prompt Window Element")]
    [SerializeField] MenuElement _promptWindowElement;           // purchase prompt attached components for the currently highlighted purchase item
    /// <summary>
    /// Null when no purchase prompt is active; prompt buttons should check it before acting.
    /// </summary>
    public ShopListDataEntry _selectedPurchaseListEntry;         // the active shop list data entry being poked for more information

    [SerializeField] Button _purchaseButton;                     // buttons for each purchase option in the shopkeep interface
    [SerializeField] Button _purchaseQuantityButton;             // second button for buying the quantity given in the purchase quantity on hand 
    [SerializeField] Button _cancelPromptButton;                  // button to close the purchase prompt

    /// <summary>
    /// Added to the selected entry position to place the prompt; a zero vector places the prompt on
    /// top of the entry.
    /// </summary>
    [SerializeField] Vector3 _promptOffsetPosition;                              // the distance from the chosen shoplist item data entry from which the purchase prompt must be moved
    public string _keyID_cache;                                  // key of the entry selected for purchase (a second click on it buys)
    [SerializeField] public Image _shopListErrorImage;           // price icon of the selected entry
    [SerializeField] public Image _shopPriceIcon;
    [SerializeField] public Sprite[] _currencyIcons;
#endregion

#region SellPromptElements
//#####################
// Declares properties fo the sell prompt window and methods
//#####################
    [Header("Sell Prompt Window Element")]
    public MenuElement _sellPromptWindowElement;                 // sell prompt attached components for the currently highlighted item in the inventory view
    /// <summary>
    /// Set while a sell prompt is shown; null means no item is selected for sale.
    /// </summary>
    public ItemListDataEntry _selectedSellItemListEntry;         // the active shop list data entry being poked for more information

    [SerializeField] Button _sellQuantityOneButton;              // option to sell a just one of the selected item
    [SerializeField] Button _sellQuantityButton;                 // option to sell the quantity of a slot
    [SerializeField] Button _cancelSellPromptButton;             // cancellation button for the sell prompt
   
    public GameObject _sellItemField;                             // object value linked to the revert dialog trigger at beginning a selling dialog exchange
    /// <summary>
    /// Private and unserialized, so the 0.2 second delay before a sell prompt can reopen is fixed
    /// by this initializer.
    /// </summary>
    float _sellPromptBuffer = 0.2f;

    /// <summary>
    /// Two second pause after a trade reply before trading can be reached again; private, so not
    /// editable in the Inspector.
    /// </summary>
    float _dialogResponseBuffer = 2f;                             // pause required from end of trade dialog until player can access trading dialog again

#endregion

#region Shopkeep UI ShopListings
//############################
// Properties managing content containers for each respective shop's content
//############################
    [Header("Content Containers")]
    public Transform _shopkeep_gearContent;                      // the transform containers holding all dynamically created list data entry content for Gear sales in the gear shops
    /// <summary>
    /// Each tab lists into its own container, so entries for one shop tab never share a parent with
    /// another tab.
    /// </summary>
    public Transform _shopkeep_consumableContent;                // the transform container for consumable sales in the consumable shop data entries
    public Transform _shopkeep_tradeContent;                     // the transform containers holding dynamically-created trade data entry content for traded items list entriesin the trade content container
    public Transform _shopkeep_buybackContent;                   // content container for listing out what the player has sold back to the shopkeep

    [Space]
    public GameObject _listDataPrefab;                           // prefab object instantiated in respective content containers
    /// <summary>
    /// Public serialized field: Unity replaces this initialized list with the saved one, so scene
    /// data, not this line, decides the starting contents.
    /// </summary>
    public List<ShopListDataEntry> _listDataEntries = new List<ShopListDataEntry>();            // public anchor for the list data entries so that each Shop can manage it's own entries independently
#endregion

#region Shopkeep Audio Properties
//############################
// Properties related to shopkeep interaction sfx
//############################
    [Header("Audio")]
    [SerializeField] AudioSource _aSrc;                         // the audio source attached to the shopkeep manager
    /// <summary>
    /// Played through _aSrc; a missing clip just plays nothing.
    /// </summary>
    [SerializeField] AudioClip _openShopSound;                   // the sound when the shop is opened.
    [SerializeField] AudioClip _closeShopSound;                  // the close shop sounds
#endregion

    public void Awake()
    {
        _current = this;
    }

    public void Update()
    {
        if (_dialogResponseBuffer > 0f) _dialogResponseBuffer -= Time.deltaTime;
        if (_sellPromptBuffer > 0f) _sellPromptBuffer -= Time.deltaTime;
    }

    /// <summary>
    /// Opens the shop window of a shopkeep NPC for the local player, on the gear tab.
    /// </summary>
    public void Init_OpenShop(NetNPC _npc, ScriptableShopkeep _shopkeep)
    {
        _player = Player._mainPlayer;
        _pInventory = _player != null ? _player._pInventory : null;
        _shopKeepNPC = _npc;
        _scriptShopkeep = _shopkeep;
        _isOpen = true;
        if (_npc != null) _npc.Init_ShopkeepListing(_shopkeep);   // the NPC's own stock (restocked on its timer)

        if (_shopkeepHeaderText != null) _shopkeepHeaderText.text = _npc != null ? _npc._npcName : _shopkeep._shopName;
        _shopKeepWindowElement.EnableElement(true);
        if (_aSrc != null && _openShopSound != null) _aSrc.PlayOneShot(_openShopSound);

        Set_ShopTab(ShopTab.Gear);
    }

    public void Init_CloseShop()
    {
        if (!_isOpen) return;
        _isOpen = false;
        _selectedPurchaseListEntry = null;
        _keyID_cache = "";
        _shopKeepWindowElement.EnableElement(false);
        if (_promptWindowElement != null) _promptWindowElement.EnableElement(false);
        if (_aSrc != null && _closeShopSound != null) _aSrc.PlayOneShot(_closeShopSound);
        Clear_ShopListings();
    }

    public void Start()
    {
        _sellQuantityOneButton.onClick.AddListener(Sell_One);
        _sellQuantityButton.onClick.AddListener(Sell_Quantity);
        _cancelSellPromptButton.onClick.AddListener(Cancel_SellPrompt);
    }

    /// <summary>
    /// An inventory item clicked while the shop is open: the sell prompt opens for it.
    /// </summary>
    public void Init_SellPrompt(ItemListDataEntry _entry)
    {
        if (_sellPromptBuffer > 0f) return;
        _selectedSellItemListEntry = _entry;
        _sellPromptWindowElement.EnableElement(true);
    }

    public void Sell_One() => Sell_SelectedItem(1);
    public void Sell_Quantity() => Sell_SelectedItem(_selectedSellItemListEntry._itemData._quantity);

    public void Cancel_SellPrompt()
    {
        _selectedSellItemListEntry = null;
        _sellPromptBuffer = 0.2f;
        _sellPromptWindowElement.EnableElement(false);
    }

    // Sells the prompted item to this shopkeep, who then lists it for buyback.
    public void Sell_SelectedItem(int _quantity)
    {
        if (_selectedSellItemListEntry == null || _shopKeepNPC == null) return;
        _pInventory.Cmd_SellItem(_shopKeepNPC.netIdentity, _selectedSellItemListEntry._itemData, _quantity);
        Cancel_SellPrompt();
        Init_ShopListings();
    }

    public void SetTab_Gear() => Set_ShopTab(ShopTab.Gear);
    public void SetTab_Consumable() => Set_ShopTab(ShopTab.Consumable);
    public void SetTab_Trade() => Set_ShopTab(ShopTab.Trade);
    public void SetTab_Buyback() => Set_ShopTab(ShopTab.Buyback);

    public void Set_ShopTab(ShopTab _tab)
    {
        _currentShopTab = _tab;
        if (_shopkeepTabHeaderText != null) _shopkeepTabHeaderText.text = _tab.ToString().ToUpper();
        Init_ShopListings();
    }

    // Which tab an item is listed on.
    public ShopTab Get_ItemTab(ScriptableItem _item)
    {
        if (_item._itemType == ItemType.Consumable) return ShopTab.Consumable;
        if (_item._itemType == ItemType.Trade || _item._itemType == ItemType.KeyItem || _item._itemType == ItemType.Currency) return ShopTab.Trade;
        return ShopTab.Gear;
    }

    public Transform Get_TabContent(ShopTab _tab)
    {
        switch (_tab)
        {
            case ShopTab.Consumable: return _shopkeep_consumableContent;
            case ShopTab.Trade: return _shopkeep_tradeContent;
            case ShopTab.Buyback: return _shopkeep_buybackContent;
            default: return _shopkeep_gearContent;
        }
    }

    public void Clear_ShopListings()
    {
        foreach (ShopListDataEntry _entry in _listDataEntries)
            if (_entry != null) Destroy(_entry.gameObject);
        _listDataEntries.Clear();
    }

    /// <summary>
    /// Lists the items of the current tab: the shopkeep's stock (gear when special, the rest when
    /// always available, each once the player's finished quests reach its event id), or on the
    /// buyback tab what the player sold to this NPC.
    /// </summary>
    public void Init_ShopListings()
    {
        Clear_ShopListings();
        if (_scriptShopkeep == null) return;

        if (_currentShopTab == ShopTab.Buyback)
        {
            if (_shopKeepNPC == null) return;
            foreach (KeyValuePair<string, ShopkeepItemStruct> _pair in _shopKeepNPC._syncBuybackItems)
            {
                ScriptableItem _item = GameManager._current.LocateItem(_pair.Key);
                ShopListDataEntry _entry = Create_ShopListEntry(_item, _pair.Value._itemPrice, _pair.Key);
                _entry._isbuybackItem = true;
            }
            return;
        }

        PlayerQuesting _pQuest = _player != null ? _player.GetComponent<PlayerQuesting>() : null;
        int _progress = _pQuest != null ? _pQuest._questsCompletedIDs.Length : 0;
        foreach (ShopkeepItemTable _table in _scriptShopkeep._shopkeepItemTables)
        {
            if (_table == null || _table._item == null || _progress < _table._requireEventID) continue;
            if (Get_ItemTab(_table._item) != _currentShopTab) continue;
            if (_currentShopTab == ShopTab.Gear ? !(_table._isSpecial || _table._alwaysAvailable) : !_table._alwaysAvailable) continue;
            if (_shopKeepNPC != null && !_shopKeepNPC._vendorItems.ContainsKey(_table._item._itemName)) continue;   // sold out

            Create_ShopListEntry(_table._item, _table._item._vendorCost, _table._item._itemName);
        }
    }

    public ShopListDataEntry Create_ShopListEntry(ScriptableItem _item, int _price, string _keyID)
    {
        GameObject _entryObject = Instantiate(_listDataPrefab, Get_TabContent(_currentShopTab));
        ShopListDataEntry _entry = _entryObject.GetComponent<ShopListDataEntry>();
        _entry._shopkeepNPC = _shopKeepNPC;
        _entry._scriptableItem = _item;
        _entry._keyID = _keyID;
        _entry._itemData = new ItemData { _item = _item, _itemName = _item._itemName, _itemType = _item._itemType, _itemRarity = _item._itemRarity, _itemValue = _price, _quantity = Mathf.Max(1, _item._maxStackAmount) };
        _entry._entrySlotIndex = _listDataEntries.Count;
        _listDataEntries.Add(_entry);
        return _entry;
    }

    /// <summary>
    /// First click on an entry: selects it (a second click buys) and shows the purchase prompt.
    /// </summary>
    public void Init_Shopkeeping(ShopListDataEntry _entry, string _keyID)
    {
        _selectedPurchaseListEntry = _entry;
        _keyID_cache = _keyID;
        _entry._functionBusy = false;
        if (_promptWindowElement != null)
        {
            _promptWindowElement.EnableElement(true);
            _promptWindowElement.transform.position = _entry.transform.position + _promptOffsetPosition;
        }
    }

    public void Purchase_SelectedItem()
    {
        if (_selectedPurchaseListEntry != null && _shopKeepNPC != null)
            Purchase_ItemFromShop(_selectedPurchaseListEntry._keyID, _shopKeepNPC.netIdentity);
    }

    /// <summary>
    /// Buys one of the listed item with the given key: the price is taken from the player's
    /// currency, the item is added to the inventory and the listing's stock goes down; too little
    /// currency, or a sold-out listing, buys nothing.
    /// </summary>
    public bool Purchase_ItemFromShop(string _keyID, Mirror.NetworkIdentity _shopkeepID)
    {
        ShopListDataEntry _entry = _listDataEntries.Find(e => e != null && e._keyID == _keyID);
        if (_entry == null || _pInventory == null) return false;
        _entry._functionBusy = false;
        _keyID_cache = "";
        if (_promptWindowElement != null) _promptWindowElement.EnableElement(false);

        int _price = _entry._itemData._itemValue;
        if (_entry._itemData._quantity <= 0) return false;   // sold out
        if (_pInventory._heldCurrency < _price)
        {
            if (_player._cB != null) _player._cB.Event_ClientNotification("Not enough currency");
            return false;
        }

        _pInventory.Cmd_SubtractCurrency(_price);
        _pInventory.Add_Item(_pInventory.Create_ItemData(_entry._scriptableItem._itemName, 1));
        if (_entry._isbuybackItem && _shopKeepNPC != null) _shopKeepNPC._syncBuybackItems.Remove(_keyID);
        // the listing's stock goes down; sold out, the item leaves the NPC's stock until it restocks
        if (--_entry._itemData._quantity <= 0 && _shopKeepNPC != null) _shopKeepNPC._vendorItems.Remove(_keyID);
        if (_aSrc != null && _openShopSound != null) _aSrc.PlayOneShot(_openShopSound);
        return true;
    }
}
