/*
 * Drives the inventory and equipment page of a tab menu. It reads the player's inventory,
 * equipment, stats and appearance components and mirrors them into item slots, equip slots, the
 * currency and illusion stone counters, the hide-armor toggles and a race model preview.
 * Handle_CellUpdate is the per-refresh entry point: it refreshes the counters, puts the preview in
 * the vanity layout, re-parents armor models when the player's race model changed, binds held
 * items to slots by name against the item script database, colors each slot by its equipped and
 * selected state, and redraws the equip cells. Player actions go through an item prompt window
 * whose buttons are rewired each time it opens, and a quantity prompt whose field feeds drops.
 * Equip, unequip, transmog, drop and hide-render requests are passed on to the equipment,
 * inventory and appearance components.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Linq;
using System.Linq.Expressions;
using Mirror;


// Item Menu Cell - Runtime Building Class, Function Driver
public partial class ItemMenuCell : TabMenuCell
{
	// Item Cell Vars
	[Header("Item Cell")]
	public GameObject _itemCellBackdrop;
	/// <summary>
	/// Panel holding the quantity field. While this panel is closed, Handle_CellUpdate empties the
	/// field on every refresh.
	/// </summary>
	public MenuElement _itemCell_quantityPromptElement;
	/// <summary>
	/// Typed drop amount. Every reader treats an empty string as 1, and int.Parse throws on text
	/// that is not a number.
	/// </summary>
	[SerializeField] public InputField _itemCell_quantityDropInputField;	
	[SerializeField] public Button _applyQuantityButton;
	[SerializeField] public Button _cancelQuantityButton;
	[SerializeField] public Button _subQuantityButton;
  [SerializeField] public Button _addQuantityButton;

	// Currency Display Vars
	[Header("Currency Display")]
	[SerializeField] public Text _currencyNameTag;
	/// <summary>
	/// Written from the held currency on each refresh and parsed back by PromptCmd_DropCurrency, so
	/// it has to keep holding a plain integer.
	/// </summary>
	[SerializeField] public Text _currencyDisplayCounter;
	
	// Illusion Stone Vars
	[Space]
	[SerializeField] public MenuElement _illusionStoneCounterElement;
	[SerializeField] public Text _illusionStoneCounter;
	/// <summary>
	/// Last count shown. The counter text and its element are touched only when the stats value
	/// differs from this.
	/// </summary>
	public int _currentIllusionStones;

	// Equip Cell Vars
	[Header("Equip Cell")]
	[SerializeField] public Text _equipTabHeader;
	/// <summary>
	/// Each slot pairs with the equipment sync array and the armor displays through the integer
	/// value of its equip type. Loops over these slots stop the whole method at the first slot
	/// whose tag is empty.
	/// </summary>
	[SerializeField] public EquipUISlot[] _equipSlots;
  /// <summary>
  /// Refresh_EquipCells ends by turning on exactly one of the main and alt weapon highlights.
  /// </summary>
  [SerializeField] public GameObject _mainWeaponHighlight;
	[SerializeField] public GameObject _altWeaponHighlight;
	[SerializeField] public Toggle _hideHelmToggle;
	[SerializeField] public Toggle _hideCapeToggle;
	[SerializeField] public Toggle _hideChestToggle;
	[SerializeField] public Toggle _hideLeggingsToggle;
	[SerializeField] public Image _shieldErrorIcon;

	// Equip Character Panel Vars
	[Header("Equip Character Display")]
	public Transform _raceModelDisplayContainer;
	public GameObject _equipViewportBackdrop;
	[Space]
	public GameObject _vanityInitEffect;
	public GameObject _vanityRemoveEffect;
	[Space]
	public PlayerRaceModel[] _playerRaceModelDisplays;
	/// <summary>
	/// Race and _displayBoobs already applied to the preview. When they differ from the player's
	/// appearance, armor models are re-parented and the vanity remove effect shows.
	/// </summary>
	public PlayerRaceModel _setRaceModel;
	public bool _isRotatingDisplay = false;
	/// <summary>
	/// Offset that Display_EquipmentPanel applies to the preview's yaw. The rotation buttons set it
	/// to 2, -2 or 0.
	/// </summary>
	public float _rotationValue = 2f;
	
	// Inventory Tab Vars
	[Header("Inventory Tabs")]
	public ItemType _currentTab;
	public EquipCellTab _currentEquipCellTab;
	public GameObject _itemCellTabObject;
	public GameObject _equipCellTabDockObject;
	public Transform _itemCell_gearContent;
	public Transform _itemCell_consumableContent;
	public Transform _itemCell_tradeContent;
	[SerializeField] public Button[] _inventoryTabButtons;
  [SerializeField] public GameObject[] _tabButtonHighlights;

	// Item Slot Vars
	[Header("Item Slots")]
	[SerializeField] public Transform _slotContainer;
	public ItemSlotUI _currentHighlightedItemSlot;
	[Space]
	public ItemSlotUI[] _itemSlots;

	// Item Prompt Vars
	[Header("Item Prompt Window")]
	public MenuElement _itemPromptWindowElement;
	/// <summary>
	/// Set only when the prompt window opens. The equip, transmog, remove and use buttons act on
	/// this entry.
	/// </summary>
	public ItemListDataEntry _selectedItemListDataEntry;
	/// <summary>
	/// Dropping and applying a quantity act on this entry, not on the selected one.
	/// </summary>
	public ItemListDataEntry _heldItemListDataEntry;
	[SerializeField] public Button _equipButton;
  [SerializeField] public Button _transmogButton;
	[SerializeField] public Button _removeButton;
	[SerializeField] public Button _useButton;
	[SerializeField] public Button _dropButton;
	[SerializeField] public Button _cancelButton;
	[SerializeField] public Vector3 _promptOffsetPosition;

	// Item Audio Vars
	[Header("Audio")]
	public AudioSource _aSrc_itemPick;
	public AudioSource _aSrc_itemPlace;
	
	/// <summary>
	/// List entries are built on awake (none before a player exists); Handle_CellUpdate lists the
	/// items held after that point (Refresh_ItemListData).
	/// </summary>
	public override void Cell_OnAwake()
	{	
		Create_AllItemListDataEntries();
	}
	
	/// <summary>
	/// Opens tab 0 and binds the quantity buttons and hide-armor toggles. Runtime listeners are
	/// cleared before each handler is added.
	/// </summary>
	public void Start()
	{
    Init_InventoryTab(0);

    // Apply starts out applying the typed quantity. PromptEnable_QuantityPrompt later replaces
    // this listener with the drop action.
    _applyQuantityButton.onClick.RemoveAllListeners();
		_applyQuantityButton.onClick.AddListener(delegate {Apply_QuantityInput();});

		_cancelQuantityButton.onClick.RemoveAllListeners();
		_cancelQuantityButton.onClick.AddListener(delegate {Cancel_QuantityPrompt();});

    _addQuantityButton.onClick.RemoveAllListeners();
    _addQuantityButton.onClick.AddListener(delegate {OnClick_AddQuantity();});

    _subQuantityButton.onClick.RemoveAllListeners();
		_subQuantityButton.onClick.AddListener(delegate {OnClick_SubQuantity();});

    // A toggle's callback runs on any notifying change to isOn, so the syncing writes in
    // Display_EquipmentPanel also reach these hide handlers.
    _hideHelmToggle.onValueChanged.RemoveAllListeners();
    _hideHelmToggle.onValueChanged.AddListener(delegate { PromptCmd_HideHelm(); } );

    _hideCapeToggle.onValueChanged.RemoveAllListeners();
    _hideCapeToggle.onValueChanged.AddListener(delegate { PromptCmd_HideCape(); } );

    _hideChestToggle.onValueChanged.RemoveAllListeners();
    _hideChestToggle.onValueChanged.AddListener(delegate { PromptCmd_HideChest(); } );

    _hideLeggingsToggle.onValueChanged.RemoveAllListeners();
    _hideLeggingsToggle.onValueChanged.AddListener(delegate { PromptCmd_HideLeggings(); } );
  }

	
	
	/// <summary>
	/// Opens the prompt for an entry, or closes it if it is already open, then configures the
	/// action buttons from the passed entry. When closing, the selected entry is left as it was,
	/// but the buttons are still reconfigured from the entry passed in.
	/// </summary>
	public void Init_ItemPromptWindow(ItemListDataEntry _listEntry)
	{
    if(_itemPromptWindowElement.isEnabled)
    {
      _itemPromptWindowElement.EnableElement(false);
    } else {
      _itemPromptWindowElement.Toggle_Element();
		  _selectedItemListDataEntry = _listEntry;
    }
		ItemData _itemData = _listEntry._itemData;

    _equipButton.onClick.RemoveAllListeners();
		_transmogButton.onClick.RemoveAllListeners();
		_removeButton.onClick.RemoveAllListeners();
		_useButton.onClick.RemoveAllListeners();
		_dropButton.onClick.RemoveAllListeners();

		// Equip, transmog and remove show for gear that is not the piece worn in the vanity slot.
		if(!_itemData._isGear || Is_WornInVanitySlot(_itemData))
		{
			_equipButton.gameObject.SetActive(false);
      _transmogButton.gameObject.SetActive(false);
			_removeButton.gameObject.SetActive(false);
		} else {
			_equipButton.gameObject.SetActive(true);
      _transmogButton.gameObject.SetActive(true);
			_removeButton.gameObject.SetActive(true);
		}
		// Use shows only for consumables, independent of the gear check above.
		if(_itemData._item is ScriptableConsumable)
		{
			_useButton.gameObject.SetActive(true);
		} else { _useButton.gameObject.SetActive(false); }
	
    _equipButton.onClick.AddListener(delegate { PromptButton_EquipItem(); });
    _transmogButton.onClick.AddListener(delegate { PromptButton_TransmogEquip(); });
		_removeButton.onClick.AddListener(delegate { PromptButton_RemoveEquip(); });
		_useButton.onClick.AddListener(delegate { PromptButton_UseItem(); });
		_dropButton.onClick.AddListener(new UnityEngine.Events.UnityAction(PromptButton_DropItem));
		_cancelButton.onClick.AddListener(new UnityEngine.Events.UnityAction(Cancel_ItemPromptWindow));

    // Transmog is visible for the same items as equip, but it is greyed out when the item is also
    // a consumable.
    _transmogButton.interactable = AbleToTransmogEquip(_listEntry);
	}

	
	// Prompt Button Commands
	public void PromptButton_EquipItem()
	{
		// Each prompt button plays the place sound and passes the selected entry to its PromptCmd_
		// method, which calls the equipment component with the entry's item data.
		ItemListDataEntry _listEntry = _selectedItemListDataEntry;

    _aSrc_itemPlace.Play();
		this.PromptCmd_EquipItem(_listEntry);
	}

	public void PromptButton_RemoveEquip()
	{		
		ItemListDataEntry _listEntry = _selectedItemListDataEntry;

    _aSrc_itemPlace.Play();
		this.PromptCmd_RemoveEquip(_listEntry);
	}

  public void PromptButton_TransmogEquip()
	{		
		ItemListDataEntry _listEntry = _selectedItemListDataEntry;

    _aSrc_itemPlace.Play();
		this.PromptCmd_TransmogEquip(_listEntry);
	}

	public void PromptCmd_EquipItem(ItemListDataEntry _listEntry)
	{
		_pEquip.Init_EquipItem(_listEntry._itemData);
	}

	public void PromptCmd_RemoveEquip(ItemListDataEntry _listEntry)
	{
		_pEquip.Init_UnEquipItem(_listEntry._itemData);
	}

  public void PromptCmd_TransmogEquip(ItemListDataEntry _listEntry)
	{
    _pEquip.Init_TransmogItem(_listEntry._itemData);
	}


	public void PromptButton_UseItem()
	{
		ItemListDataEntry _listEntry = _selectedItemListDataEntry;

    _aSrc_itemPlace.Play();
		this.PromptCmd_UseItem(_listEntry);
	}

  /// <summary>
  /// Reads the amount from the field (empty means 1) and clamps it to the stack held. For example,
  /// typing 50 while holding 12 sends 12. The held entry is used, so it has to be set before this
  /// runs.
  /// </summary>
  public void PromptButton_DropItem()
	{
		ItemListDataEntry _listEntry = _heldItemListDataEntry;
		int _quantity = _itemCell_quantityDropInputField.text == "" ? 1 : int.Parse(_itemCell_quantityDropInputField.text);

    _aSrc_itemPlace.Play();
		if(_listEntry._itemData._quantity < _quantity)
		{
			_quantity = _listEntry._itemData._quantity;
		}
		this.PromptCmd_DropItem(_quantity, _listEntry._itemData);
	}
	
	public void Enable_QuantityPrompt()
	{
		PromptEnable_QuantityPrompt(true);
	}

	/// <summary>
	/// When true toggles the prompt and wires apply to the drop action; when false closes the prompt.
	/// Either way the earlier apply listener set in Start is removed.
	/// </summary>
	public void PromptEnable_QuantityPrompt(bool _isTrue)
	{
		_applyQuantityButton.onClick.RemoveAllListeners();
		if(_isTrue == true)
		{
			_itemCell_quantityPromptElement.Toggle_Element();
			_applyQuantityButton.onClick.AddListener(delegate { PromptButton_DropItem(); });
		} 
    else {
			_itemCell_quantityPromptElement.EnableElement(false);
		}
	}
	
	public void Cancel_QuantityPrompt()
	{
		PromptEnable_QuantityPrompt(false);
	}
	
	/// <summary>
	/// Steps the field up by one, capped at 999. An empty field reads as 1 and becomes 2; 998
	/// becomes 999; any value of 999 or more is written back as 999.
	/// </summary>
	public void OnClick_AddQuantity()
	{
		int _itemQuantity = _itemCell_quantityDropInputField.text == "" ? 1 : int.Parse(_itemCell_quantityDropInputField.text);
    	if(_itemQuantity >= 999)
		{
			_itemCell_quantityDropInputField.text = "999";
			return;
		}
		
		_itemCell_quantityDropInputField.text = (_itemQuantity + 1).ToString();
	}

  /// <summary>
  /// Steps the field down by one, with a floor of 0. An empty field reads as 1, so pressing minus
  /// on it shows 0.
  /// </summary>
  public void OnClick_SubQuantity()
	{
		int _itemQuantity = _itemCell_quantityDropInputField.text == "" ? 1 : int.Parse(_itemCell_quantityDropInputField.text);
		if(_itemQuantity <= 0)
		{
			_itemCell_quantityDropInputField.text = "0";
			return;
		}
		
		_itemCell_quantityDropInputField.text = (_itemQuantity - 1).ToString();
	}

	/// <summary>
	/// Applies the typed quantity. A value of 0 closes the item prompt. With no held entry, only
	/// the quantity prompt closes. Otherwise the item prompt closes and the drop is sent with the
	/// amount as typed, without the stack clamp used in PromptButton_DropItem.
	/// </summary>
	public void Apply_QuantityInput()
	{
		int _quantity = _itemCell_quantityDropInputField.text == "" ? 1 : int.Parse(_itemCell_quantityDropInputField.text);
		if(_quantity == 0)
		{
			this.Cancel_ItemPromptWindow(); // Cancel out.
			return;
		}
		
		ItemListDataEntry _listEntry = _heldItemListDataEntry;
		if(_heldItemListDataEntry == null)
		{ 
			this.Cancel_QuantityPrompt();
			return;
		}

    // Cancelling empties the field, but _quantity was read before that, so the drop still receives
    // the typed value.
    this.Cancel_ItemPromptWindow();
		this.PromptCmd_DropItem(_quantity, _listEntry._itemData);

	}

	public void PromptCmd_DropItem(int _quantity, ItemData _itemData)
	{
		_pInventory.Cmd_DropItem(_itemData, _quantity);
	}

	/// <summary>
	/// Returns when the counter shows 0 or less, else drops the amount typed in the quantity field
	/// (1 when empty); int.Parse throws if the counter text is not a number.
	/// </summary>
	public void PromptCmd_DropCurrency()
	{
		if(int.Parse(_currencyDisplayCounter.text) <= 0)
		{
			return;
		}
		_pInventory.Cmd_DropCurrency(_itemCell_quantityDropInputField.text == "" ? 1 : int.Parse(_itemCell_quantityDropInputField.text));
	}

	/// <summary>
	/// Empties the quantity field and closes the item prompt. The quantity prompt element is not
	/// touched here.
	/// </summary>
	public void Cancel_ItemPromptWindow()
	{
		_itemCell_quantityDropInputField.text = "";
		_itemPromptWindowElement.EnableElement(false);
	}

	/// <summary>
	/// Runs on every cell refresh. It clears the quantity field while the quantity prompt is closed,
	/// so typed input survives only while the prompt is open.
	/// </summary>
	public override void Handle_CellUpdate()
	{
		_equipTabHeader.text = Player._mainPlayer._nickname;
		_currencyDisplayCounter.text = _pInventory._heldCurrency.ToString();

    if(!_itemCell_quantityPromptElement.isEnabled) { _itemCell_quantityDropInputField.text = ""; }

    // The counter is rewritten only when the value changes, and the first change also opens its
    // element. Nothing in this class closes that element again.
    if(_pStats._currentIllusionStones != _currentIllusionStones)
	  {
		  _currentIllusionStones = _pStats._currentIllusionStones;

		  if(_illusionStoneCounterElement.isEnabled == false) { _illusionStoneCounterElement.Toggle_Element(); }

		  _illusionStoneCounter.text = _currentIllusionStones.ToString();
	  }

    // The vanity layout is applied on every refresh. Each refresh therefore puts the preview back
    // at x -40 and yaw 315, whatever Display_EquipmentPanel set.
    this.Display_VanityPanel();

    Apply_RaceModelDisplayParams();
	  Display_StatsPanel();

    // Runs in this order: list entries are refreshed, items are bound to slots, equip cells are
    // redrawn, and finally Sort_Items calls Clear_ItemSlotData on every item slot.
    Refresh_ItemListData();
    Handle_ItemCellData();
		Refresh_EquipCells();
		Sort_Items();
	}
	
	/// <summary>
	/// For each held item, finds the script item with the same name and binds it to item slot i. If
	/// the slot accepts its type and slot, the icon is set and the slot is colored by equipped
	/// state, weapon type and selection; then examiner i is attached when it matches. The held item
	/// count must not exceed _itemSlots.Length, because i indexes both.
	/// </summary>
	public void Handle_ItemCellData()
	{
		if(_equipSlots == null || _pInventory._heldItems == null)
		{
			return;
		}

		int _loopCount = _pInventory._heldItems.Count;
		for(int i = 0; i < _loopCount; ++i)
		{
			ItemData _itemData = _pInventory._heldItems[i];

			foreach(ScriptableItem _scriptItem in _itemScriptDatabase)
			{
				// Items with an empty name never bind. If several script items share the name,
				// each binds in turn and the last one wins.
				if(_itemData._itemName != "" && _itemData._itemName == _scriptItem._itemName)
				{
					// A non-stackable item (max stack 1 or less) is forced to quantity 1. The
					// check reads the script item already on the data, which is replaced below.
					_itemData._quantity = _itemData._item._maxStackAmount > 1 ? _itemData._quantity : 1;
					_itemData._refItem = _itemData._refItem == 0 ?_itemData._refItem : _itemData._refItem;
					Debug.Log("> Binding Itemdata: " + _itemData._itemName + ", To Available Item Cell Slot: " + i.ToString());				

					// Apply Scriptable Item Data to Slot.
					_itemData._item = _scriptItem;

					// Check if Equipment or Consumable or Trade Cell - Apply to relative designated panel(s)
					_itemSlots[i]._scriptItem = _scriptItem;
					_itemSlots[i].Apply_ItemData(_scriptItem);

          bool _isWeapon = _scriptItem is ScriptableWeapon;
					
					// When the slot rejects this item's type and slot, the else-continue skips
					// both coloring and the examiner step. Each continue in this loop moves on to
					// the next database entry.
					if(_itemSlots[i].Check_ItemTypeAndSlot(_scriptItem))
					{
						_itemSlots[i]._itemImage.sprite = _scriptItem._itemIcon;
						bool _isItemEquipped = _itemSlots[i].Check_IsItemEquipped();

						if(_isItemEquipped == true)
						{
              _itemSlots[i]._itemName.color = Color.green;

							// Selection is matched by display name, so every bound slot showing
							// that name gets the selected look.
							if(_selectedItemListDataEntry != null && _selectedItemListDataEntry._itemData._itemName == _itemSlots[i]._itemName.text)
							{
								if(!_pEquip.isWeaponEquipped)
								{
                  if(_selectedItemListDataEntry._itemData._item is ScriptableWeapon
									|| _selectedItemListDataEntry._itemData._eSlots == ItemEquipType.Weapon)
                  {
                    _itemSlots[i]._itemName.color = Color.blue;
                    // Index 10 turns on the main weapon highlight and index 30 turns on the alt
                    // one, each turning the other off.
                    if(i == 10) { _mainWeaponHighlight.SetActive(true); _altWeaponHighlight.SetActive(false); }
                    if(i == 30) { _mainWeaponHighlight.SetActive(false); _altWeaponHighlight.SetActive(true); }
                  }

                  _itemSlots[i]._itemHighlight.color = Color.red;
                  _itemSlots[i]._itemCellQuantityText.color = Color.red;
                  continue;
                }
						  }

              // An equipped item that is not selected keeps a green name unless the held entry is
              // a weapon, which turns it blue. The held entry's type decides, not this slot's.
              if(_heldItemListDataEntry != null)
              {
                if(_heldItemListDataEntry._itemData._item is ScriptableWeapon
				        || _heldItemListDataEntry._itemData._eSlots == ItemEquipType.Weapon) 
                  { _itemSlots[i]._itemName.color = Color.blue;}
                } else { _itemSlots[i]._itemName.color = Color.green; }

							_itemSlots[i]._itemHighlight.color = Color.white;
							_itemSlots[i]._itemCellQuantityText.color = Color.black;

						} else {

              if(_isWeapon == true)
              {
                _itemSlots[i]._itemName.color = Color.blue;
              } else { _itemSlots[i]._itemName.color = Color.black; }

							if(_selectedItemListDataEntry != null && _selectedItemListDataEntry._itemData._itemName == _itemSlots[i]._itemName.text)
							{	
								if(!_pEquip.isWeaponEquipped)
								{
                  if(_selectedItemListDataEntry._itemData._item is ScriptableWeapon
									|| _selectedItemListDataEntry._itemData._eSlots == ItemEquipType.Weapon)
                  {
                    _itemSlots[i]._itemName.color = Color.blue;
                  } else { _itemSlots[i]._itemName.color = Color.black; }

								  _itemSlots[i]._itemHighlight.color = Color.red;
								  _itemSlots[i]._itemCellQuantityText.color = Color.red;
								  continue;
								}
							}

              // Here only the held entry's script type counts, not its equip slot. Any held entry
              // rewrites the name as blue or black, overriding the weapon color set above.
              if(_heldItemListDataEntry != null)
              {
							  if(_heldItemListDataEntry._itemData._item is ScriptableWeapon) 
                { _itemSlots[i]._itemName.color = Color.blue; } else { _itemSlots[i]._itemName.color = Color.black; }
                  
              }
							
							_itemSlots[i]._itemHighlight.color = Color.white;
							_itemSlots[i]._itemCellQuantityText.color = Color.black;
						}
					} else { continue; }

					// Examiner i is attached only if it exists and shares the script item's type.
					// Consumables count as whitelisted whatever the examiner's flag; every other
					// item copies that flag.
					if(_examineList.Length - 1 >= i)
					{
						if(_examineList[i]._itemType == _scriptItem._itemType)
						{
							_itemSlots[i]._examiner = _examineList[i];
							
							if(_examineList[i]._isWhiteListed == true || _scriptItem._itemType == ItemType.Consumable)
							{
								_itemSlots[i]._isWhiteListed = true;
								continue;
							}
              _itemSlots[i]._isWhiteListed = false;
						}
					}
				}
			}
		}
	}

  /// <summary>
  /// Returns false for the piece worn in the vanity slot, for non-gear and for consumables, and
  /// true for every other item.
  /// </summary>
  public bool AbleToTransmogEquip(ItemListDataEntry _listEntry)
	{
		if(Is_WornInVanitySlot(_listEntry._itemData)
      || !_listEntry._itemData._isGear
      || _listEntry._itemData._item is ScriptableConsumable)
		{
			return false;
		}
    
		return true;
	}


	/// <summary>
	/// Returns the preview to the equipment layout. It turns off the backdrop and vanity effect,
	/// centers the container at x 0, adjusts the yaw by _rotationValue, and syncs the four hide
	/// toggles to the appearance flags.
	/// </summary>
	public void Display_EquipmentPanel()
	{	
    _equipViewportBackdrop.SetActive(false);
    _vanityInitEffect.SetActive(false);
		_raceModelDisplayContainer.localPosition = new Vector3(
	  0, _raceModelDisplayContainer.localPosition.y, _raceModelDisplayContainer.localPosition.z);

    if(_raceModelDisplayContainer.localRotation.y < 180)
    {
      _raceModelDisplayContainer.rotation = Quaternion.Euler(0,
        _raceModelDisplayContainer.localRotation.y + _rotationValue, 0);
    }
    if(_raceModelDisplayContainer.localRotation.y > 180)
    {
      _raceModelDisplayContainer.rotation = Quaternion.Euler(0,
        _raceModelDisplayContainer.localRotation.y - _rotationValue, 0);
    }
    
    // Writing isOn fires the toggle's callback, so any mismatch corrected here also runs the
    // matching PromptCmd_Hide handler.
    if(_hideHelmToggle.isOn != _pAppearance._hideHelm)
		{
			_hideHelmToggle.isOn = _pAppearance._hideHelm;
		}
		if(_hideCapeToggle.isOn != _pAppearance._hideCape)
		{
			_hideCapeToggle.isOn = _pAppearance._hideCape;
		}
		if(_hideChestToggle.isOn != _pAppearance._hideChest)
		{
			_hideChestToggle.isOn = _pAppearance._hideChest;
		}
		if(_hideLeggingsToggle.isOn != _pAppearance._hideLeggings)
		{
			_hideLeggingsToggle.isOn = _pAppearance._hideLeggings;
		}
	}

  /// <summary>
  /// Puts the preview in the vanity layout: x -40, yaw 315, backdrop and init effect on. The remove
  /// effect shows only while the applied race model differs from the player's appearance in race or
  /// _displayBoobs.
  /// </summary>
  public void Display_VanityPanel()
  {
		_equipViewportBackdrop.SetActive(true);
    _vanityInitEffect.SetActive(true);
    _raceModelDisplayContainer.localPosition = new Vector3(
	  -40f, _raceModelDisplayContainer.localPosition.y, _raceModelDisplayContainer.localPosition.z);
    _raceModelDisplayContainer.rotation = Quaternion.Euler(0, 315, 0);

    if(_setRaceModel._scriptablePlayerRace == _pAppearance._playerRaceModel._scriptablePlayerRace
      && _setRaceModel._displayBoobs == _pAppearance._playerRaceModel._displayBoobs)
    {
      _vanityRemoveEffect.SetActive(false);
      return;
    }
    _vanityRemoveEffect.SetActive(true);
  }

	/// <summary>
	/// The shield error icon shows only when a main-hand skill is in the active loadout and both
	/// the shield and main-hand requirements are unmet.
	/// </summary>
	public void Display_StatsPanel()
	{
    _shieldErrorIcon.gameObject.SetActive( SkillValidationUtil.IsAnyMainHandSkillInLoadout(_pStats._skill_loadout_active)
      && _pStats.HAS_SHIELD_REQUIREMENT_UNMET() 
      && _pStats.HAS_MAINHAND_REQUIREMENT_UNMET() );
	}
	
	/// <summary>
	/// The rotation buttons only set the step that Display_EquipmentPanel applies. Stop and Reset
	/// both set it to 0.
	/// </summary>
	public void Start_RaceModelDisplayRotation_Left()
	{
		_rotationValue = 2f;
	}
	
	public void Start_RaceModelDisplayRotation_Right()
	{
		_rotationValue = -2f;
	}
	
	public void Stop_RaceModelDisplayRotation()
	{
		_rotationValue = 0f;
	}
	
	public void Reset_RaceModelDisplayRotation()
	{
		_rotationValue = 0f;
	}
	
	/// <summary>
	/// Does nothing while the applied race and _displayBoobs match the appearance. Otherwise, for
	/// each equip slot with no set entry, it hides the first child of the slot image and moves the
	/// armor display whose index equals the slot's equip type into that child. The display's local
	/// transform is reset, its reference and RaceModelEquipDisplay component are removed, and its
	/// layers are set to the backdrop's. The new race values are recorded at the end.
	/// </summary>
	public void Apply_RaceModelDisplayParams()
	{
    if((_setRaceModel._scriptablePlayerRace == _pAppearance._playerRaceModel._scriptablePlayerRace)
      && (_setRaceModel._displayBoobs == _pAppearance._playerRaceModel._displayBoobs))
		{
			return;
		}
		
		for(int i = 0; i < _equipSlots.Length; ++i)
		{
      // An empty tag returns from the whole method and skips recording the race values. The next
      // refresh therefore runs this work again.
      if(string.IsNullOrEmpty(_equipSlots[i]._equipSlot_tag)) { return; }

			if(_equipSlots[i]._setEntry == null)
			{	
        // The first child is hidden here and shown again only if a matching armor display is moved
        // into it.
        if(_equipSlots[i]._slot_image.transform.childCount > 0) { _equipSlots[i]._slot_image.transform.GetChild(0).gameObject.SetActive(false); }

        for(int j = 0; j < _setRaceModel._equipDisplay._armorDisplays.Length; ++j)
				{
          if(!_setRaceModel._equipDisplay._armorDisplays[j]) { continue; }

          if((int)Get_EquipSlotType(_equipSlots[i]) == j)
					{
						
            // The slot image must have a first child at this point, or GetChild throws.
            Transform _parent = _equipSlots[i]._slot_image.transform.GetChild(0);
            _parent.gameObject.SetActive(true);
            Transform _model = _setRaceModel._equipDisplay._armorDisplays[j].transform;
						_model.SetParent(_parent);

            _model.localPosition = Vector3.zero;
						_model.localRotation = Quaternion.Euler(0, 0, 0);
						_model.localScale = Vector3.one;

						// Clearing the array entry stops a later slot or a later race change from
						// claiming the moved model again. The model's first child and that child's
						// own first child are both given the backdrop's layer.
						_setRaceModel._equipDisplay._armorDisplays[j] = null; // Kill Ref.
            Destroy(_model.GetComponent<RaceModelEquipDisplay>());
            _parent.GetChild(0).gameObject.layer = _equipViewportBackdrop.layer;
            _parent.GetChild(0).GetChild(0).gameObject.layer = _equipViewportBackdrop.layer;
						break;
					}
				}
			}
		}
		
    _setRaceModel._scriptablePlayerRace = _pAppearance._playerRaceModel._scriptablePlayerRace;
		_setRaceModel._displayBoobs = _pAppearance._playerRaceModel._displayBoobs;
	}

	/// <summary>
	/// Casts the tab index to ItemType and points _slotContainer at that tab's content. A value
	/// outside Gear, Consumable and Trade leaves the container unchanged but still shows the equip
	/// dock.
	/// </summary>
	public void Init_InventoryTab(int _value)
	{
		_currentTab = (ItemType)_value;
		_itemCellTabObject.SetActive(_currentTab == ItemType.Gear);
		_equipCellTabDockObject.SetActive(_currentTab != ItemType.Gear);

    switch (_currentTab)
    {
      case ItemType.Gear:
        _slotContainer = _itemCell_gearContent;
        break;
      case ItemType.Consumable:
        _slotContainer = _itemCell_consumableContent;
        break;
      case ItemType.Trade:
        _slotContainer = _itemCell_tradeContent;
        break;
    }
	}

	/// <summary>
	/// For each equip slot, uses the sync array index equal to the slot's equip type. The slot gets
	/// the equipment component, and its icon and vanity mode come from the held item whose script
	/// matches that entry. Weapon, shield and alt weapon slots are blanked when prerequisites fail.
	/// Offhand and alt slots are then hidden or shown by the two-hand and shield requirements, and
	/// one weapon highlight is chosen at the end.
	/// </summary>
	public void Refresh_EquipCells()
	{	
		// A missing sync struct is replaced with a new instance before the loop reads its _scrip
		// array.
		if(_pEquip._equipSyncStruct == null)
		{
			Debug.LogWarning("> Item List empty. Unpacking from Sync File.");
			_pEquip._equipSyncStruct = new EquipSyncStruct();
		}

		// An empty slot tag ends the whole method at that slot, skipping the remaining slots and
		// the weapon highlight choice.
		for(int i = 0; i < _equipSlots.Length; ++i)
		{
      // check against player appearance, adjust equip slots
      if(string.IsNullOrEmpty(_equipSlots[i]._equipSlot_tag)) { return; }

			for(int j = 0; j < _pEquip._equipSyncStruct._scrip.Length; ++j)
			{
				if((int)Get_EquipSlotType(_equipSlots[i]) == j)
				{
          _equipSlots[i]._pEquipment = _pEquip;

          // Prerequisites are checked only for weapon, shield and alt weapon slots; every other
          // slot counts them as met.
          bool _prerequisiteRequirements = (Get_EquipSlotType(_equipSlots[i]) == ItemEquipType.Weapon || Get_EquipSlotType(_equipSlots[i]) == ItemEquipType.Shield
            || Is_AltWeaponSlot(_equipSlots[i])) ? _pStats.HAS_PREREQUISITE_REQUIREMENTS_MET() : true;

					if(!_prerequisiteRequirements)
					{
						_equipSlots[i]._equipSlot_Icon.sprite = null;
						_equipSlots[i].Update();
						// Blanking the icon and breaking skips the item lookup for this slot, but
						// the offhand visibility step below still runs.
						break;
					}
					if(_pEquip._equipSyncStruct._scrip[j] != null)
					{
						for(int k = 0; k < _pInventory._heldItems.Count; ++k)
						{
							if(_pInventory._heldItems[k]._item == _pEquip._equipSyncStruct._scrip[j])
							{
								bool _isIllusion = _pInventory._heldItems[k]._isVanityItem;
								_equipSlots[i]._equipSlot_Icon.sprite = _pInventory._heldItems[k]._item._itemIcon;

								// Main weapon, shield and alt weapon slots stop at the first
								// matching held item. Other slots keep scanning, so the last held
								// copy of that script item sets the icon and vanity mode.
								if(Get_EquipSlotType(_equipSlots[i]) == ItemEquipType.Weapon && !Is_AltWeaponSlot(_equipSlots[i]))
								{
									_equipSlots[i]._inVanityMode = _isIllusion; // 10 == mainhand offset
									_equipSlots[i].Update();
									break;
								}

                if(Get_EquipSlotType(_equipSlots[i]) == ItemEquipType.Shield)
								{
									_equipSlots[i]._inVanityMode = _isIllusion; // 20 == offhand offset
									_equipSlots[i].Update();
									break;
								}
								
                if(Is_AltWeaponSlot(_equipSlots[i]))
								{
									_equipSlots[i]._inVanityMode = _isIllusion; // 30 == alt. weapon offset
									_equipSlots[i].Update();
									break;
								}
								
                if(Get_EquipSlotType(_equipSlots[i]) == ItemEquipType.Shield && _pStats.HAS_SHIELD_REQUIREMENT_UNMET() == true)
								{
									_equipSlots[i]._inVanityMode = _isIllusion; // 40 == alt. offhand offset
									_equipSlots[i].Update();
									break;
								}
								_equipSlots[i]._inVanityMode = _isIllusion;
                _equipSlots[i].Update();
							}
						}
					}
					
				}
			}

      if(Get_EquipSlotType(_equipSlots[i]) == ItemEquipType.Shield
        || _equipSlots[i]._equipSlot_tag == "Shield"
        || Is_AltWeaponSlot(_equipSlots[i]))
      {
			  // OffHand && AltWeapon && AltOffhand
			  if(!_pStats.HAS_TWO_HAND_REQUIREMENT_UNMET() 
				  && !_pStats.HAS_SHIELD_REQUIREMENT_UNMET())
			  {
				  // When neither the two-hand nor the shield requirement is unmet, the icon and
				  // rarity overlay become fully transparent and the slot image's first child is
				  // hidden. Otherwise both become opaque white and the child is shown.
				  Color _invisible = Color.black;
				  _invisible.a = 0f;
				  _equipSlots[i]._equipSlot_rarityOverlay.color = _invisible;
          _equipSlots[i]._equipSlot_Icon.color = _invisible;
          if(Get_EquipSlotType(_equipSlots[i]) == ItemEquipType.Shield || Is_AltWeaponSlot(_equipSlots[i]))
          {
            // A slot image with no child skips the show or hide step. Continue here moves on to
            // the next equip slot.
            if(_equipSlots[i]._slot_image.transform.childCount < 1 || _equipSlots[i]._slot_image.transform.childCount > 0 
              && _equipSlots[i]._slot_image.transform.GetChild(0).gameObject == null)
            {
              continue;
            }
              _equipSlots[i]._slot_image.transform.GetChild(0).gameObject.SetActive(false);
          }
          continue;
				  }
				Color _active = Color.white;
				_active.a = 1f;
				_equipSlots[i]._equipSlot_rarityOverlay.color = _active;
				_equipSlots[i]._equipSlot_Icon.color = _active;
        if(Get_EquipSlotType(_equipSlots[i]) == ItemEquipType.Shield || Is_AltWeaponSlot(_equipSlots[i]))
        {
          if(_equipSlots[i]._slot_image.transform.childCount < 1 || _equipSlots[i]._slot_image.transform.childCount > 0 
            && _equipSlots[i]._slot_image.transform.GetChild(0).gameObject == null)
          {
            continue;
          }
          _equipSlots[i]._slot_image.transform.GetChild(0).gameObject.SetActive(true);
        }
      }
		}
    // The main highlight shows when both the shield and main-hand requirements are unmet; the alt
    // highlight shows in every other case.
    if(_pStats.HAS_SHIELD_REQUIREMENT_UNMET() && _pStats.HAS_MAINHAND_REQUIREMENT_UNMET())
    {
      _mainWeaponHighlight.SetActive(true);
			_altWeaponHighlight.SetActive(false);
      return;
    }

    _mainWeaponHighlight.SetActive(false);
    _altWeaponHighlight.SetActive(true);
	}
	
	/// <summary>
	/// Calls Clear_ItemSlotData on every item slot. Handle_CellUpdate runs this as its last step.
	/// </summary>
	public void Sort_Items()
	{
    for(int i = 0; i < _itemSlots.Length; ++i)
		{
			_itemSlots[i].Clear_ItemSlotData();
		}
	}

	/// <summary>
	/// Returns false while any main-hand skill is in the active loadout, and true otherwise.
	/// </summary>
	public bool Check_IfCanHideArmorRender()
	{
    if(SkillValidationUtil.IsAnyMainHandSkillInLoadout(_pStats._skill_loadout_active))
    {
      return false;
    }
    return true;
	}

  /// <summary>
  /// Below level 7 the toggle is put back without notifying and no command is sent. The same
  /// applies to the cape, chest and leggings toggles.
  /// </summary>
  public void PromptCmd_HideHelm()
	{
    if(_pStats._currentLevel < 7)
    {
      Toggle _toggle = _hideHelmToggle;
      // SetIsOnWithoutNotify reverts the toggle without calling this handler again.
      _toggle.SetIsOnWithoutNotify(!_toggle.isOn);
      return;
    }
    // At level 7 or above, the local flag is set first, then Cmd_HideArmorRender is sent with the
    // toggle's state. The other three hide handlers follow the same order.
    _pAppearance._hideHelm = _hideHelmToggle.isOn; _pAppearance.Cmd_HideArmorRender((int)PlayerVisual.HideRenderType.HELM, _hideHelmToggle.isOn);
	}

  public void PromptCmd_HideCape()
	{
    if(_pStats._currentLevel < 7)
    {
      Toggle _toggle = _hideCapeToggle;
      _toggle.SetIsOnWithoutNotify(!_toggle.isOn);
      return;
    }
    _pAppearance._hideCape = _hideCapeToggle.isOn; _pAppearance.Cmd_HideArmorRender((int)PlayerVisual.HideRenderType.CAPE, _hideCapeToggle.isOn);
	}

  public void PromptCmd_HideChest()
	{
    if(_pStats._currentLevel < 7)
    {
      Toggle _toggle = _hideChestToggle;
      _toggle.SetIsOnWithoutNotify(!_toggle.isOn);
      return;
    }
    _pAppearance._hideChest = _hideChestToggle.isOn; _pAppearance.Cmd_HideArmorRender((int)PlayerVisual.HideRenderType.CHEST, _hideChestToggle.isOn);
	}

  public void PromptCmd_HideLeggings()
	{
    if(_pStats._currentLevel < 7)
    {
      Toggle _toggle = _hideLeggingsToggle;
      _toggle.SetIsOnWithoutNotify(!_toggle.isOn);
      return;
    }
    _pAppearance._hideLeggings = _hideLeggingsToggle.isOn; _pAppearance.Cmd_HideArmorRender((int)PlayerVisual.HideRenderType.LEGGINGS, _hideLeggingsToggle.isOn);
	}

	/// <summary>
	/// Creates one list entry per held item from a snapshot array. A missing inventory or held list
	/// creates nothing.
	/// </summary>
	public void Create_AllItemListDataEntries()
	{
		ItemData[] _inventoryItemDataArray = _pInventory?._heldItems?.ToArray();
		if (_inventoryItemDataArray == null)
		{	
			return;
		}

		Debug.Log("> Create Item Cell --=--");
		int _buffer = _inventoryItemDataArray.Length;
		for(int i = 0; i < _buffer; ++i)
		{
			Create_ItemListData(_inventoryItemDataArray[i]);
		}
	}

	public void Create_ItemListData(ItemData _itemData)
	{
		// Creation stops once the entry container holds as many children as there are item slots,
		// so any further items get no entry.
		if (_inventoryItemDatasRunTime.childCount < _itemSlots.Length)
    	{
		    ItemListDataEntry _listEntry = Instantiate(_listDataObject_prefab, _inventoryItemDatasRunTime).GetComponent<ItemListDataEntry>();
		    _listEntry._itemData = _itemData;
		    _listEntry._scriptableItem = _itemData._item;

		    _listEntry._parentOwner = this;
		    _listEntry._parentInventory = _pInventory;
		    // The item must be in the held list, because its index there picks the entry's item
		    // slot.
		    _listEntry._parentItemSlotUI = _itemSlots[_pInventory._heldItems.IndexOf(_itemData)];
		    _listEntry._storageSlotsUI = ItemStorageManager._current._storageItemSlots[0];
		
		    // Race armor models start hidden, with no race and no equip display.
		    if(_listEntry._raceArmors != null)
		    {
		    	for(int j = 0; j < _listEntry._raceArmors.Length; ++j)
		    	{
		    		_listEntry._raceArmors[j].gameObject.SetActive(false);
		    		_listEntry._raceArmors[j]._scriptablePlayerRace = null;
		    		_listEntry._raceArmors[j]._equipDisplay = null;
		    	} 
		    } else {
		    	Debug.Log("No Race Armor Model Assigned");
		    }
		    
		    // The class icon comes from the icon entry equal to the item's class requirement; if
		    // several match, the last one wins. Items without _eData keep the prefab's icon.
		    for(int j = 0; j < _listEntry._classTypeIcons.Length; ++j)
		    {
		    	if(_itemData._eData != null && _itemData._eData._classRequirement == _listEntry._classTypeIcons[j])
		    	{
		    		_listEntry._ic_Class.sprite = _listEntry._classTypeIcons[j].baseIcon;
		    	}
		    }
		}
	}

	/// <summary>
	/// Destroys every list entry holding this exact item data reference. Destroy is deferred to the
	/// end of the frame, so childCount does not change during the loop.
	/// </summary>
	public void Destroy_ItemCells_SingleListData(ItemData _itemData)
	{
		for(int i = 0; i < _inventoryItemDatasRunTime.childCount; ++i)
		{
			Transform _listDataTransform = _inventoryItemDatasRunTime.GetChild(i);
			if(_listDataTransform == null) { continue; }
			
			ItemListDataEntry _listEntry = _listDataTransform.GetComponent<ItemListDataEntry>();
			if(_listEntry._itemData == _itemData)
			{
				Destroy(_listDataTransform.gameObject);
			}
		}
	}

  /// <summary>
  /// Picks the tooltip key for tabs 0 to 2 and shows it. Any other value shows the key left over
  /// from the previous call.
  /// </summary>
  public void Init_InventoryTooltip(int _tabValue)
	{
    switch(_tabValue)
    {
      case 0:
        _toolTipKey = "ITEM_TOOLTIP_INVENTORY_TAB_0";
        break;
      case 1:
        _toolTipKey = "ITEM_TOOLTIP_INVENTORY_TAB_1";
        break;
      case 2:
        _toolTipKey = "ITEM_TOOLTIP_INVENTORY_TAB_2";
        break;
    }
		this.Init_ItemTabToolTip(_tabValue);
	}

	/// <summary>
	/// Shows whatever _toolTipKey currently holds.
	/// </summary>
	public void Init_ItemTabToolTip(int _tabValue)
	{	
		ToolTipManager._current.Apply_GenericToolTip(_toolTipKey);
	}
	
	public void Disable_ItemTabToolTip()
	{
		ToolTipManager._current.Disable_AllTooltips();
	}

}
