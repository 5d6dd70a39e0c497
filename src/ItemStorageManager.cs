using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton for the storage screen: three item tabs, each with its own list container, and three
/// storage pages of slots.
/// </summary>
public class ItemStorageManager : MonoBehaviour
{
    public static ItemStorageManager _current;

    [Header("Storage UI Management")]
    [SerializeField]
    public MenuElement _storageWindowElement;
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

    public int _selectedStorageTab;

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

    public float _commandBuffer;

    public void Awake()
    {
        _current = this;
    }

    // Changes the item tab to gear.
    public void SetTab_Gear()
    {
        _currentItemTab = ItemType.GEAR;
        _itemTabHeaderText.text = "GEAR";
        _tabButtonHighlight.position = this._gearTabButton.GetComponent<RectTransform>().position;
        Init_InventoryTooltip((int)_currentItemTab);
    }

    // Changes the item tab to consumables.
    public void SetTab_Consumable()
    {
        _currentItemTab = ItemType.CONSUMABLE;
        _itemTabHeaderText.text = "CONSUMABLES";
        _tabButtonHighlight.position = this._consumableTabButton.GetComponent<RectTransform>().position;
        Init_InventoryTooltip((int)_currentItemTab);
    }

    // Changes the item tab to trade items.
    public void SetTab_Trade()
    {
        _currentItemTab = ItemType.TRADE;
        _itemTabHeaderText.text = "TRADE ITEMS";
        _tabButtonHighlight.position = this._tradeItemTabButton.GetComponent<RectTransform>().position;
        Init_InventoryTooltip((int)_currentItemTab);
    }

    public void SetStorageTab_00()
    {
        _selectedStorageTab = 0;
        _storageTabHighlight.position = this._storageTabButton_00.GetComponent<RectTransform>().position;

        // Page 0 shows slots 0 to 7, page 1 shows slots 8 to 14, and page 2 shows slots 15 to 20.
        // Any slot from 21 on stays hidden.
        for (int i = 0; i < _storageItemSlots.Length; i++)
        {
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
            if (i >= 15 && i < 21)
                _storageItemSlots[i].gameObject.SetActive(true);
            else
                _storageItemSlots[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens on storage page 0, the same as SetStorageTab_00.
    /// </summary>
    public void Start()
    {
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
        if (_storageListEntries.Count > 0)
        {
            for (int i = 0; i < _storageListEntries.Count; i++)
                Destroy(_storageListEntries[i].gameObject);

            _storageListEntries.Clear();
        }
    }

    /// <summary>
    /// The loop counts come from the local _itemDatas lists but index the player's storage lists,
    /// which must be at least that long. Null or empty ids are skipped.
    /// </summary>
    public void Begin_StorageListing()
    {
        Player _mainPlayer = NetworkClient.connection.identity.GetComponent<Player>();

        for (int i = 0; i < _itemDatas.Count; i++)
        {
            if (_mainPlayer._storageItems[i]._itemId != "" && _mainPlayer._storageItems[i]._itemId != null)
                this.Create_StorageEntry
                (_mainPlayer._storageItems[i],
                ScriptableItem._current.Find_ItemById(_mainPlayer._storageItems[i]._itemId), i, 0);
        }

        for (int i = 0; i < _itemDatas_01.Count; i++)
        {
            if (_mainPlayer._storageItems_01[i]._itemId != "" && _mainPlayer._storageItems_01[i]._itemId != null)
                this.Create_StorageEntry
                (_mainPlayer._storageItems_01[i],
                ScriptableItem._current.Find_ItemById(_mainPlayer._storageItems_01[i]._itemId), i, 1);
        }

        for (int i = 0; i < _itemDatas_02.Count; i++)
        {
            if (_mainPlayer._storageItems_02[i]._itemId != "" && _mainPlayer._storageItems_02[i]._itemId != null)
                this.Create_StorageEntry
                (_mainPlayer._storageItems_02[i],
                ScriptableItem._current.Find_ItemById(_mainPlayer._storageItems_02[i]._itemId), i, 2);
        }
    }

    public void Create_StorageEntry(ItemData _itemData, ScriptableItem _scriptItem, int _index, int _slotNumber)
    {
        // Created under _slotContainer and then moved to a tab container by _slotNumber. Any value
        // other than 1 or 2 goes to the gear tab.
        GameObject _listEntryObject = Instantiate
        (this._storageEntryPrefab,
        this._slotContainer);

        // Return the itemslot instance script.
        ItemListDataEntry _listEntry = _listEntryObject.GetComponent<ItemListDataEntry>();
        // Assign the index.
        _listEntry._entryIndex = _index;

        _listEntry._scriptItem = _scriptItem;
        _listEntry._itemData = _itemData;

        // Add this itemslot to the list record.
        _storageListEntries.Add(_listEntry);

        switch (_slotNumber)
        {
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
        for (int i = 0; i < _storageListEntries.Count; i++)
        {
            // Matched by reference, so only the same ItemData instance is removed, and only its
            // first entry.
            if (_storageListEntries[i]._itemData == _itemData)
            {
                _deleteEntry = _storageListEntries[i];
                break;
            }
        }

        if (_deleteEntry != null)
        {
            _storageListEntries.Remove(_deleteEntry);
            Destroy(_deleteEntry.gameObject);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // Runs every frame and needs a local player identity, or it throws.
        Player _mainPlayer = NetworkClient.connection.identity.GetComponent<Player>();

        this.Handle_TabVisibility();

        // Adjust the counters for the item sizes.
        _counter_gearItemSize.text = "" + _mainPlayer._currentStorageSize + "/" + _mainPlayer._maxStorageSize;
        _counter_consumableItemSize.text = "" + _mainPlayer._currentStorageSize_01 + "/" + _mainPlayer._maxStorageSize_01;
        _counter_tradeItemSize.text = "" + _mainPlayer._currentStorageSize_02 + "/" + _mainPlayer._maxStorageSize_02;
    }

    // Handle the behavior of the item tabs.
    public void Handle_TabVisibility()
    {
        switch (_currentItemTab)
        {
            case ItemType.GEAR:
                _gearTabGroup._Activate_GracefulCanvas();
                _consumableTabGroup._Deactivate_GracefulCanvas();
                _tradeItemGroup._Deactivate_GracefulCanvas();
                break;

            case ItemType.CONSUMABLE:
                _gearTabGroup._Deactivate_GracefulCanvas();
                _consumableTabGroup._Activate_GracefulCanvas();
                _tradeItemGroup._Deactivate_GracefulCanvas();
                break;

            case ItemType.TRADE:
                _gearTabGroup._Deactivate_GracefulCanvas();
                _consumableTabGroup._Deactivate_GracefulCanvas();
                _tradeItemGroup._Activate_GracefulCanvas();
                break;
        }
    }

    /// <summary>
    /// Resets the tooltip for gear (0) or consumables (1); any other value, trade included, does
    /// nothing.
    /// </summary>
    public void Init_InventoryTooltip(int _tabValue)
    {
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
}
