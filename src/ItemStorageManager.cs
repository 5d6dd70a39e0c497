/*
 * Runs the item storage window. Open_StorageWindow takes the three stored lists (gear,
 * consumables, everything else) from the saved storage profile and builds one list entry per
 * non-empty stack under the matching tab container. Store_Item and Take_Item move a stack between
 * the local player's inventory and those lists, keep the entries in step, and save the profile
 * after each move; both are refused while the 0.15-second _commandBuffer runs. Each list's
 * capacity is the length of its _storageSizes array, and Update shows count/capacity per tab every
 * frame. Tab buttons only change which canvas group or slot range is visible.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class ItemStorageManager : MonoBehaviour
{
    public static ItemStorageManager _current;

    [Header("Storage UI Management")]
    [SerializeField]
    public MenuElement _storageWindowElement;
    /// <summary>
    /// Prefab for one storage entry; it must carry an ItemListDataEntry.
    /// </summary>
    public GameObject _storageEntryPrefab;

    public bool _isOpen;

    [Space]
    public List<ItemListDataEntry> _storageListEntries;

    [SerializeField]
    public CanvasGroup _gearTabGroup;
    [SerializeField]
    public CanvasGroup _consumableTabGroup;
    [SerializeField]
    public CanvasGroup _tradeItemGroup;

    public Transform _gearTabContainer;
    public Transform _consumableTabContainer;
    public Transform _tradeItemTabContainer;

    [Space]
    [SerializeField]
    public ItemType _currentItemTab;
    [SerializeField]
    public Button _gearTabButton;
    [SerializeField]
    public Button _consumableTabButton;
    [SerializeField]
    public Button _tradeItemTabButton;
    [SerializeField]
    public Text _itemTabHeaderText;

    [Header("Storage Item Slots")]
    [SerializeField]
    public Transform _slotContainer;
    public ItemSlotUI _currentHighlightedItemSlot;
    public ItemSlotUI[] _storageItemSlots;

    [Space]
    [SerializeField]
    public RectTransform _storageTabHighlight;
    [SerializeField]
    public Button _storageTabButton_00;
    [SerializeField]
    public Button _storageTabButton_01;
    [SerializeField]
    public Button _storageTabButton_02;

    /// <summary>
    /// Set to 0, 1 or 2 by the SetStorageTab methods, each of which shows its own range of
    /// _storageItemSlots.
    /// </summary>
    public int _selectedStorageTab;

    /// <summary>
    /// Only the Length of _storageSizes, _storageSizes_01 and _storageSizes_02 is read: it is the
    /// capacity of gear, consumable and other storage.
    /// </summary>
    [Space]
    public int[] _storageSizes;
    public int[] _storageSizes_01;
    public int[] _storageSizes_02;

    [SerializeField]
    public Text _counter_gearItemSize;
    [SerializeField]
    public Text _counter_consumableItemSize;
    [SerializeField]
    public Text _counter_tradeItemSize;

    /// <summary>
    /// Stored stacks: _itemDatas for gear, _itemDatas_01 for consumables, _itemDatas_02 for the
    /// rest; replaced by the profile's lists on open.
    /// </summary>
    [Space]
    public List<ItemData> _itemDatas;
    public List<ItemData> _itemDatas_01;
    public List<ItemData> _itemDatas_02;

    [Header("Prompt Window")]
    public MenuElement _promptWindowElement;
    [SerializeField]
    public RectTransform _tabButtonHighlight;
    [SerializeField]
    public Button _takeItemButton;
    [SerializeField]
    public Button _storeItemButton;
    [SerializeField]
    public Button _cancelButton;

    /// <summary>
    /// Seconds before another store or take is accepted; each move sets it to 0.15, and Update
    /// counts it down.
    /// </summary>
    public float _commandBuffer;

    public void Awake()
    {
        _current = this;
    }

    // Changes the item tab to gear.
    public void SetTab_Gear()
    {
        _currentItemTab = ItemType.Gear;
        _itemTabHeaderText.text = "GEAR";
        _tabButtonHighlight.position = this._gearTabButton.GetComponent<RectTransform>().position;
        // Resets that tab's tooltip target through Init_InventoryTooltip.
        Init_InventoryTooltip((int)_currentItemTab);
    }

    // Changes the item tab to consumables.
    public void SetTab_Consumable()
    {
        _currentItemTab = ItemType.Consumable;
        _itemTabHeaderText.text = "CONSUMABLES";
        _tabButtonHighlight.position = this._consumableTabButton.GetComponent<RectTransform>().position;
        Init_InventoryTooltip((int)_currentItemTab);
    }

    // Changes the item tab to trade items.
    public void SetTab_Trade()
    {
        _currentItemTab = ItemType.Trade;
        _itemTabHeaderText.text = "TRADE ITEMS";
        _tabButtonHighlight.position = this._tradeItemTabButton.GetComponent<RectTransform>().position;
        Init_InventoryTooltip((int)_currentItemTab);
    }

    public void SetStorageTab_00()
    {
        _selectedStorageTab = 0;
        _storageTabHighlight.position = this._storageTabButton_00.GetComponent<RectTransform>().position;

        for (int i = 0; i < _storageItemSlots.Length; i++)
        {
            // Tab 0 shows slots 0 to 7, eight in all, and hides the rest.
            if (i >= 0 && i <= 7)
                _storageItemSlots[i].gameObject.SetActive(true);
            else
                _storageItemSlots[i].gameObject.SetActive(false);
        }
    }

    public void SetStorageTab_01()
    {
        _selectedStorageTab = 1;
        _storageTabHighlight.position = this._storageTabButton_01.GetComponent<RectTransform>().position;

        for (int i = 0; i < _storageItemSlots.Length; i++)
        {
            // Tab 1 shows slots 8 to 14, seven in all.
            if (i >= 8 && i < 15)
                _storageItemSlots[i].gameObject.SetActive(true);
            else
                _storageItemSlots[i].gameObject.SetActive(false);
        }
    }

    public void SetStorageTab_02()
    {
        _selectedStorageTab = 2;
        _storageTabHighlight.position = this._storageTabButton_02.GetComponent<RectTransform>().position;

        for (int i = 0; i < _storageItemSlots.Length; i++)
        {
            // Tab 2 shows slots 15 to 20, six in all; any slot past 20 stays hidden on every tab.
            if (i >= 15 && i < 21)
                _storageItemSlots[i].gameObject.SetActive(true);
            else
                _storageItemSlots[i].gameObject.SetActive(false);
        }
    }

    public void Start()
    {
        // Starts on storage tab 0, the same as SetStorageTab_00.
        _selectedStorageTab = 0;
        _storageTabHighlight.position = this._storageTabButton_00.GetComponent<RectTransform>().position;
        for (int i = 0; i < _storageItemSlots.Length; i++)
        {
            if (i >= 0 && i <= 7)
                _storageItemSlots[i].gameObject.SetActive(true);
            else
                _storageItemSlots[i].gameObject.SetActive(false);
        }
    }

    public void Init_StorageListing()
    {
        // Destroys the entries of a previous opening before Begin_StorageListing builds new ones.
        if (_storageListEntries.Count > 0)
        {
            for (int i = 0; i < _storageListEntries.Count; i++)
                Destroy(_storageListEntries[i].gameObject);

            _storageListEntries.Clear();
        }
    }

    public void Begin_StorageListing()
    {
        Player _mainPlayer = NetworkClient.connection.identity.GetComponent<Player>();

        for (int i = 0; i < _itemDatas.Count; i++)
        {
            // Blank or null names are slots with no stack and get no entry; i is the stack's
            // position in its own list.
            if (_itemDatas[i]._itemName != "" && _itemDatas[i]._itemName != null)
                this.Create_StorageEntry
                (_itemDatas[i],
                GameManager._current.LocateItem(_itemDatas[i]._itemName), i, 0);
        }

        for (int i = 0; i < _itemDatas_01.Count; i++)
        {
            if (_itemDatas_01[i]._itemName != "" && _itemDatas_01[i]._itemName != null)
                this.Create_StorageEntry
                (_itemDatas_01[i],
                GameManager._current.LocateItem(_itemDatas_01[i]._itemName), i, 1);
        }

        for (int i = 0; i < _itemDatas_02.Count; i++)
        {
            if (_itemDatas_02[i]._itemName != "" && _itemDatas_02[i]._itemName != null)
                this.Create_StorageEntry
                (_itemDatas_02[i],
                GameManager._current.LocateItem(_itemDatas_02[i]._itemName), i, 2);
        }
    }

    public void Create_StorageEntry(ItemData _itemData, ScriptableItem _scriptItem, int _index, int _slotNumber)
    {
        // Created under _slotContainer, then moved to its tab container by slot number below.
        GameObject _listEntryObject = Instantiate
        (this._storageEntryPrefab,
        this._slotContainer);

        // Return the itemslot instance script.
        ItemListDataEntry _listEntry = _listEntryObject.GetComponent<ItemListDataEntry>();
        // Assign the index.
        _listEntry._originSlotNumber = _index;

        _listEntry._scriptableItem = _scriptItem;
        _listEntry._itemData = _itemData;
        _itemData._item = _scriptItem;   // a loaded stack knows its item by name only

        // Add this itemslot to the list record.
        _storageListEntries.Add(_listEntry);

        switch (_slotNumber)
        {
            // Slot number 1 goes to consumables, 2 to trade, and 0 or any other value to gear.
            default: _listEntry.transform.SetParent(this._gearTabContainer); break;
            case 1: _listEntry.transform.SetParent(this._consumableTabContainer); break;
            case 2: _listEntry.transform.SetParent(this._tradeItemTabContainer); break;
        }
    }

    public void Clear_StorageEntries()
    {
        if (_storageListEntries.Count > 0)
        {
            foreach (ItemListDataEntry _listEntry in _storageListEntries)
                Destroy(_listEntry.gameObject);

            _storageListEntries.Clear();
        }
    }

    public void Delete_StorageEntry(ItemData _itemData)
    {
        ItemListDataEntry _deleteEntry = null;
        // Matched by reference, so only the exact ItemData object given is found.
        for (int i = 0; i < _storageListEntries.Count; i++)
        {
            if (_storageListEntries[i]._itemData == _itemData)
            {
                _deleteEntry = _storageListEntries[i];
                break;
            }
        }

        // An item without an entry is ignored.
        if (_deleteEntry != null)
        {
            _storageListEntries.Remove(_deleteEntry);
            Destroy(_deleteEntry.gameObject);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        Player _mainPlayer = Player._mainPlayer;

        if (_commandBuffer > 0f) _commandBuffer -= Time.deltaTime;
        this.Handle_TabVisibility();

        // Adjust the counters for the item sizes.
        _counter_gearItemSize.text = "" + _itemDatas.Count + "/" + _storageSizes.Length;
        // Each counter reads stored/capacity for its tab, e.g. 3 stacks in a capacity of 8 shows
        // 3/8.
        _counter_consumableItemSize.text = "" + _itemDatas_01.Count + "/" + _storageSizes_01.Length;
        _counter_tradeItemSize.text = "" + _itemDatas_02.Count + "/" + _storageSizes_02.Length;
    }

    // Handle the behavior of the item tabs.
    public void Handle_TabVisibility()
    {
        // Exactly one of the three groups is activated according to _currentItemTab; any other
        // item type leaves the groups unchanged.
        switch (_currentItemTab)
        {
            case ItemType.Gear:
                _gearTabGroup._Activate_GracefulCanvas();
                _consumableTabGroup._Deactivate_GracefulCanvas();
                _tradeItemGroup._Deactivate_GracefulCanvas();
                break;

            case ItemType.Consumable:
                _gearTabGroup._Deactivate_GracefulCanvas();
                _consumableTabGroup._Activate_GracefulCanvas();
                _tradeItemGroup._Deactivate_GracefulCanvas();
                break;

            case ItemType.Trade:
                _gearTabGroup._Deactivate_GracefulCanvas();
                _consumableTabGroup._Deactivate_GracefulCanvas();
                _tradeItemGroup._Activate_GracefulCanvas();
                break;
        }
    }

    public void Init_InventoryTooltip(int _tabValue)
    {
        // Value 0 resets the gear tab's tooltip slot and 1 the consumable tab's, each followed by
        // a direct Update call; other values do nothing.
        switch (_tabValue)
        {
            case 0:
                _gearTabGroup.GetComponent<ItemStorageTab>()._itemSlotUI = null;
                _gearTabGroup.GetComponent<ItemStorageTab>().Update();
                break;

            case 1:
                _consumableTabGroup.GetComponent<ItemStorageTab>()._itemSlotUI = null;
                _consumableTabGroup.GetComponent<ItemStorageTab>().Update();
                break;
        }
    }

    public void Disable_ItemTabToolTip()
    {
        _gearTabGroup.GetComponent<ItemStorageTab>()._itemSlotUI = null;
        _gearTabGroup.GetComponent<ItemStorageTab>().Update();
        _gearTabGroup.GetComponent<ItemStorageTab>().Update();
    }

    // The storage list an item goes to: gear in tab 0, consumables in tab 1, everything else in tab 2.
    public List<ItemData> Get_StorageList(ItemType _type, out int _maxSize)
    {
        // Weapon, armor and trinket share the gear list; _maxSize returns that list's capacity for
        // the caller's check.
        switch (_type)
        {
            case ItemType.Consumable: _maxSize = _storageSizes_01.Length; return _itemDatas_01;
            case ItemType.Gear: case ItemType.Weapon: case ItemType.Armor: case ItemType.Trinket:
                _maxSize = _storageSizes.Length; return _itemDatas;
            default: _maxSize = _storageSizes_02.Length; return _itemDatas_02;
        }
    }

    public void Open_StorageWindow()
    {
        _isOpen = true;
        _storageWindowElement.EnableElement(true);

        // the stored stacks are the saved storage profile's
        ItemStorage_Profile _profile = ProfileDataManager._current._itemStorageProfile;
        (_itemDatas, _itemDatas_01, _itemDatas_02) = (_profile._itemDatas, _profile._itemDatas_01, _profile._itemDatas_02);
        // Old entries are destroyed before the new listing is built, so reopening does not
        // duplicate them.
        Init_StorageListing();
        Begin_StorageListing();
    }

    public void Close_StorageWindow()
    {
        _isOpen = false;
        _storageWindowElement.EnableElement(false);
        _promptWindowElement.EnableElement(false);
        // Closing destroys all entries; the lists keep their stacks for the next opening.
        Clear_StorageEntries();
    }

    /// <summary>
    /// Moves a held item of the local player into storage; false when that storage tab is full.
    /// </summary>
    public bool Store_Item(ItemData _itemData)
    {
        PlayerInventory _pInventory = NetworkClient.connection.identity.GetComponent<PlayerInventory>();
        // Refused for a null item, while the command buffer runs, or when the stack is not among
        // the held items.
        if (_itemData == null || _commandBuffer > 0f || !_pInventory._heldItems.Contains(_itemData)) return false;

        List<ItemData> _storage = Get_StorageList(_itemData._itemType, out int _maxSize);
        // A full list refuses the item: with a capacity of 8, the 9th stack is refused.
        if (_storage.Count >= _maxSize) return false;

        _commandBuffer = 0.15f;
        ItemData _stored = new ItemData(_itemData);   // Remove_Item blanks the held stack in place
        _pInventory.Remove_Item(_itemData, _itemData._quantity);
        _storage.Add(_stored);
        // The entry's index is the copy's position in its list, and its tab follows the list it
        // joined.
        Create_StorageEntry(_stored, _stored._item, _storage.IndexOf(_stored),
            _storage == _itemDatas ? 0 : _storage == _itemDatas_01 ? 1 : 2);
        ProfileDataManager._current.Save_ItemStorageData();
        return true;
    }

    /// <summary>
    /// Moves a stored item back into the local player's inventory.
    /// </summary>
    public bool Take_Item(ItemData _itemData)
    {
        PlayerInventory _pInventory = NetworkClient.connection.identity.GetComponent<PlayerInventory>();
        if (_itemData == null || _commandBuffer > 0f) return false;

        List<ItemData> _storage = Get_StorageList(_itemData._itemType, out int _maxSize);
        // The stack must be in the list for its own item type; otherwise nothing changes.
        if (!_storage.Remove(_itemData)) return false;

        _commandBuffer = 0.15f;
        // Added back to the inventory before its entry is removed and storage is saved.
        _pInventory.Add_Item(_itemData);
        Delete_StorageEntry(_itemData);
        ProfileDataManager._current.Save_ItemStorageData();
        return true;
    }
}
