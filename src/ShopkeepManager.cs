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
    [SerializeField] ShopTab _currentShopTab;                    // the current tab selected for viewing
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
}
