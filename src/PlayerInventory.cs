/*
 * Keeps a networked player's held items, currency and per-tab slot counts (gear, consumable,
 * trade), with Mirror commands doing the checks on the server and target RPCs changing the owning
 * client's list. Pickups go Cmd_AddInventoryItem → Target_AddItem → Add_Item. Add_Item stacks
 * consumables by name, or fills a free slot of the item's tab, or spawns the item back into the
 * world when that tab is full. Drops and sales go the other way: the server checks the quantity,
 * spawns a world object or credits currency, then Target_RemoveItem lowers the stack and frees its
 * slot at zero. Quest rewards and saved profiles build ItemData from GameManager's cached tables
 * and queue gear in _pendingEquips until Equip_GainEquipment puts it on. Update ages consumable
 * buffers and prunes emptied dropped objects every frame.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class PlayerInventory : NetworkBehaviour
{
    /// <summary>
    /// Awake does not fetch _player, _statusEntity or _cb, so they must already be set; messages
    /// and effects go through _player, while the dead check in Online_UseTearItem reads
    /// _statusEntity directly.
    /// </summary>
    public Player _player;
    public PlayerEquipment _pEquipment;
    public PlayerQuesting _pQuesting;
    public PlayerVisual _pVisual;
    public PlayerSound _pSound;
    public PlayerStats _pStats;

    public StatusEntity _statusEntity;
    public ChatBehaviour _cb;

    /// <summary>
    /// The three used counters go up in Add_Item and down in Remove_Item and
    /// Init_RemoveConsumableItemData, and Init_CheckItemHasAvailableSpace compares them against the
    /// matching maxima in _maxInventoryStruct.
    /// </summary>
    [Header("General Parameters")]
    public int _usedEquipmentSlots; // used equipment slot amount
    public int _usedConsumableItemSlots; // used consumable item slot amount
    public int _usedTradeItemSlots; // used trade item slot amount
    /// <summary>
    /// SyncVar, so the slot maxima are set on the server and read by every client.
    /// </summary>
    [SyncVar]
    public MaxInventorySlotStruct _maxInventoryStruct; // max inventory struct
    // slots the inventory menu shows: the three slot maxima together, until the menu sets its own count
    int _setInventAmount = -1;
    /// <summary>
    /// Any value of zero or more that is assigned overrides the sum, and assigning a negative value
    /// returns to the sum; with maxima 20, 10 and 5 and nothing assigned, this reads 35.
    /// </summary>
    public int _inventAmount { get => _setInventAmount >= 0 ? _setInventAmount : _maxInventoryStruct._equipmentInventorySlotMax + _maxInventoryStruct._consumableInventorySlotMax + _maxInventoryStruct._tradeInventorySlotMax; set => _setInventAmount = value; }

    [Header("Consumable Conditions")]
    public float _consumableUseBuffer; // consumable use buffer
    public List<ConsumableBuffer> _consumableBuffers; // consumable buffers

    [Header("Runtime Inventory")]
    [SyncVar]
    public int _heldCurrency; // currency amount held
    /// <summary>
    /// Entries are found by comparing with == against the ItemData a caller passes in, so callers
    /// must hand back the same entry they got from this list.
    /// </summary>
    public List<ItemData> _heldItems; // held items

    public List<ItemObject> _droppedItemObjects; // list dropped item objects
    public ScriptableItem _findScriptItem; // find the script item;

    // true while a used consumable is still running its buffer
    public bool GetConsummableItem => _consumableBuffers.Count > 0;

    // the _index-th held item worn in the equipment slot named _slotKey, or null
    public ItemData GetItemData(string _slotKey, int _index)
    {
        for (int i = 0; i < _heldItems.Count; i++)
        {
            // The short-circuit means _index is only counted down for entries that are equipment,
            // sit in _slotKey and appear in _equipSyncStruct._items. With _index 1, the first such
            // entry turns it to 0 and is skipped, and the second one is returned.
            if (_heldItems[i]._eData != null && _heldItems[i]._eSlots.ToString() == _slotKey && System.Array.IndexOf(_pEquipment._equipSyncStruct._items, _heldItems[i]) >= 0 && _index-- == 0)
                return _heldItems[i];
        }
        return null;
    }

    #region Currency
    // command - add currency
    [Command]
    public void Cmd_AddCurrency(int _value)
    {
        Add_Currency(_value);
    }

    // command - subtract currency
    [Command]
    public void Cmd_SubtractCurrency(int _value)
    {
        Subtract_Currency(_value);
    }

    // command - drop currency
    [Command]
    public void Cmd_DropCurrency(int _amount)
    {
        // A request larger than the balance is cut down, e.g. asking for 500 while holding 320
        // drops 320.
        _amount = Mathf.Min(_amount, _heldCurrency); // no more than is held
        if (_amount <= 0) return; // nothing to drop
        _player._statusEntity.Server_SendStatusMessage("$" + _amount.ToString() + " [Dropped...]", "default", _cb);
        Subtract_Currency(_amount);

        // the coins lie in the world as the currency item, worth the amount
        ScriptableItem _coin = new List<ScriptableItem>(GameManager._current._cachedScriptableItems.Values).Find(x => x._itemType == ItemType.Currency);
        // On pickup, Add_Item sees ItemType.Currency and credits _quantity, so the dropped value
        // comes back as currency and never takes a slot.
        Spawn_DroppedItem(new ItemData { _item = _coin, _itemName = _coin._itemName, _itemType = ItemType.Currency, _quantity = _amount })._currencyDropAmount = _amount;
    }

    // server - add currency
    [ServerCallback]
    public void Add_Currency(int _value)
    {
        // A negative _value lowers the balance. Callers that must not overdraw, such as
        // Cmd_DropCurrency and Init_PurchaseItem, compare against _heldCurrency first.
        _heldCurrency += _value;
    }

    // server - subtract currency
    [ServerCallback]
    public void Subtract_Currency(int _value)
    {
        _heldCurrency -= _value;
    }
    #endregion

    #region Unity Callback(s)
    public void Awake()
    {
        // Caches the sibling player components that the quest, equipment, sound and visual calls
        // below go through.
        _pEquipment = GetComponent<PlayerEquipment>();
        _pQuesting = GetComponent<PlayerQuesting>();
        _pVisual = GetComponent<PlayerVisual>();
        _pSound = GetComponent<PlayerSound>();
        _pStats = GetComponent<PlayerStats>();
    }

    /// <summary>
    /// Runs on every copy of the player; the dropped-item pass is marked ServerCallback, so only
    /// the server runs it.
    /// </summary>
    public void Update()
    {
        // consumable buffers
        Iterate_ConsumableBuffers();

        // drop item cache
        Iterate_DroppedItemObjectCache();
    }

    #region Consumable Buffers
    // iteration for consumable buffers
    public void Iterate_ConsumableBuffers()
    {
        if (_consumableBuffers.Count > 0)
        {
            for (int i = 0; i < _consumableBuffers.Count; i++)
            {
                // Unity's bool check on a component skips entries already destroyed, so spent
                // buffers left in the list are passed over.
                if (_consumableBuffers[i])
                {
                    if (_consumableBuffers[i]._bufferCompleted == false)
                    {
                        // A buffer takes at least three frames to end: its timer grows by frame
                        // time until it reaches _bufferMaxTimer, the next frame marks it
                        // completed, and the frame after that destroys it. With a 1 s max at 60
                        // fps this is about 60 frames, then one frame to flag and one to destroy.
                        if (_consumableBuffers[i]._bufferTimer < _consumableBuffers[i]._bufferMaxTimer)
                        {
                            _consumableBuffers[i]._bufferTimer += Time.deltaTime;
                        }
                        else { _consumableBuffers[i]._bufferCompleted = true; }
                    }
                    else { Destroy(_consumableBuffers[i]); }
                }
            }
        }
    }
    #endregion

    #region Item Drop Iterator
    // iteration for dropped item object check
    [ServerCallback]
    public void Iterate_DroppedItemObjectCache()
    {
        if (_droppedItemObjects.Count > 0)
        {
            for (int i = 0; i < _droppedItemObjects.Count; i++)
            {
                if (_droppedItemObjects[i])
                {
                    // stacking true
                    if (_droppedItemObjects[i]._consumableModule)
                    {
                        var _droppedItemData = _droppedItemObjects[i]._local_itemData;
                        if (_droppedItemData != null)
                        {
                            _droppedItemData._itemNameIndex = _droppedItemObjects[i]._consumableModule._scriptableConsumable.name;
                        }
                    }
                    // stacking false
                    else if(_droppedItemObjects[i]._equipmentModule)
                    {
                        var _droppedItemData = _droppedItemObjects[i]._local_itemData;
                        if(_droppedItemData != null)
                        {
                            _droppedItemData._itemNameIndex = _droppedItemObjects[i]._equipmentModule._scriptableEquipment.name;
                        }
                    }

                    // remove if no data or quantity attached
                    if(_droppedItemObjects[i]._local_itemData == null
                        || _droppedItemObjects[i]._local_itemData._quantity <= 0)
                    {
                        NetworkServer.Destroy(_droppedItemObjects[i].gameObject);
                    }
                }
            }
        }
    }
    #endregion
    #endregion

    #region Buyback Item
    // command - purchase buyback item via shop
    [Command]
    public void Cmd_PurchaseBuybackItem(NetworkIdentity _shopkeepNPC, int _quantity, string _key)
    {
        if (_pQuesting == null)
        {
            Local_PurchaseItem(_shopkeepNPC, _quantity, _key);
        }
        else
        {
            // Looks for the shop kept for this NPC, then for entries whose _partName equals _key.
            // Each match calls Init_PurchaseItem, so two entries with the same part name are each
            // charged.
            for (int i = 0; i < _pQuesting._playerShops.Count; i++)
            {
                if (_pQuesting._playerShops[i]._shopkeepNPC == _shopkeepNPC)
                {
                    for (int j = 0; j < _pQuesting._playerShops[i]._storedShopInfoList.Count; j++)
                    {
                        if (_pQuesting._playerShops[i]._storedShopInfoList[j]._partName == _key)
                        {
                            Init_PurchaseItem(_shopkeepNPC, _pQuesting._playerShops[i]._storedShopInfoList[j], _quantity, _key);
                        }
                    }
                }
            }
        }
    }

    // local - purchase buyback item via shop
    public void Local_PurchaseItem(NetworkIdentity _shopkeepNPC, int _quantity, string _key)
    {
        for (int i = 0; i < _pQuesting._playerShops.Count; i++)
        {
            if (_pQuesting._playerShops[i]._shopkeepNPC == _shopkeepNPC)
            {
                for (int j = 0; j < _pQuesting._playerShops[i]._storedShopInfoList.Count; j++)
                {
                    if (_pQuesting._playerShops[i]._storedShopInfoList[j]._partName == _key)
                    {
                        Init_PurchaseItem(_shopkeepNPC, _pQuesting._playerShops[i]._storedShopInfoList[j], _quantity, _key);
                    }
                }
            }
        }
    }

    // init - player buy item
    public void Init_PurchaseItem(NetworkIdentity _shopkeepNPC, ShopkeepItemStruct _shopItemStruct, int _quantity, string _key)
    {
        if (_shopItemStruct != null)
        {
            // Plain int product, e.g. price 15 × quantity 3 = 45.
            int _finalCost = (_shopItemStruct._itemPrice * _quantity);

            // A zero or negative quantity, or too little currency, sends a red refusal and clears
            // the entry's status text; nothing is charged.
            if (_quantity <= 0 || _heldCurrency < _finalCost)
            {
                _player._statusEntity.Server_SendStatusMessage(
                    _shopItemStruct._itemName +
                    " [x" + _quantity + "]" +
                    " has not been purchased", "red", _cb);

                _shopItemStruct._itemStatus = "";
            }
            else
            {
                _player._statusEntity.Server_SendStatusMessage(
                    _shopItemStruct._itemName +
                    " [x" + _quantity + "]" +
                    " has been purchased", "grey", _cb);

                // Charges through the player's _pInventory reference; the check above reads this
                // component's _heldCurrency.
                _player._pInventory.Subtract_Currency(_finalCost);

                _shopItemStruct._itemStatus = "Purchased " + _quantity + " times...";
                // The status is always shown through the first stored shop; the part name says
                // which entry it belongs to.
                _pQuesting._playerShops[0].Apply_StatusMessage(_shopItemStruct._itemName, _shopItemStruct._itemStatus, _shopItemStruct._partName);

                Cmd_InitBuyEffect();
            }
        }
    }
    #endregion

    #region Sell Item
    // command - sell an item
    [Command]
    public void Cmd_SellItem(NetworkIdentity _shopkeepNPC, ItemData _itemData, int _quantity)
    {
        if (_itemData != null)
        {
            // A sale needs a positive quantity no larger than the held stack; otherwise only a red
            // message is sent.
            if (_quantity <= 0 || _itemData._quantity < _quantity)
            {
                _player._statusEntity.Server_SendStatusMessage(
                    _itemData._itemName + " [x" + _itemData._quantity + "]" +
                    " has not been sold", "red", _cb);
            }
            else
            {
                _player._statusEntity.Server_SendStatusMessage(
                    _itemData._itemName + " [x" + _quantity + "]" +
                    " has been sold", "grey", _cb);

                // Credits value × quantity, e.g. an item worth 8 sold ×5 gives 40.
                Add_Currency(_itemData._itemValue * _quantity);

                // the shopkeep lists the sold item for buyback
                _shopkeepNPC.GetComponent<NetNPC>()._syncBuybackItems[_itemData._itemName] = new ShopkeepItemStruct
                    { _itemName = _itemData._itemName, _partName = _itemData._itemName, _itemPrice = _itemData._itemValue, _itemStatus = "Sold " + _quantity + " times..." };
                // The sold buyback entry is keyed by item name, so a later sale of the same name
                // replaces it. This call then runs on the owning client and lowers that client's
                // stack.
                Target_RemoveItem(_itemData, _quantity);

                for (int i = 0; i < _pQuesting._playerShops.Count; i++)
                {
                    if (_pQuesting._playerShops[i]._shopkeepNPC == _shopkeepNPC)
                    {
                        // Only the shop kept for this NPC records the stored item and plays the
                        // effect.
                        _pQuesting._playerShops[i].Apply_StorageInfo(_itemData, _quantity);
                        Cmd_InitBuyEffect();
                    }
                }
            }
        }
    }
    #endregion

    #region Buy/Sell Effect(s)
    [Command]
    public void Cmd_InitBuyEffect()
    {
        // Relays to every client; the RPC below then plays only on the machine that controls this
        // player.
        Rpc_PlayBuyEffect();
    }

    [ClientRpc]
    public void Rpc_PlayBuyEffect()
    {
        // Each client receives the RPC, but only the owner of this player object animates and
        // hears the gain sound.
        if (_player.isLocalPlayer)
        {
            _player._pVisual._visualAnimator.SetTrigger("Attack");
            _player._pVisual.Play_CombatAudio("Gain");
        }
    }

    [ClientRpc]
    public void Rpc_PlaySellEffect()
    {
        // Same gate as the buy effect, with the "Sell" audio cue.
        if (_player.isLocalPlayer)
        {
            _player._pVisual._visualAnimator.SetTrigger("Attack");
            _player._pVisual.Play_CombatAudio("Sell");
        }
    }
    #endregion

    #region Remove Item
    // target - remove held item
    [TargetRpc]
    public void Target_RemoveItem(ItemData _itemData, int _quantity)
    {
        // Runs on the client that owns this player, so the held list changes there.
        Remove_Item(_itemData, _quantity);
    }

    // client side - remove held item
    [ClientCallback]
    public void Remove_Item(ItemData _itemData, int _quantity)
    {
        if (_heldItems.Count > 0)
        {
            for (int i = 0; i < _heldItems.Count; i++)
            {
                if (_heldItems[i] == _itemData)
                {
                    ItemData _data = _heldItems[i];
                    // With a stack of 5, removing 2 leaves 3 in its slot; removing 5 reaches 0 and
                    // the entry is cleared and taken out.
                    _data._quantity -= _quantity;

                    // if there is no quantity left, the stack leaves its slot of its tab
                    if (_data._quantity <= 0)
                    {
                        // The slot is freed by the item's type, so this has to run before
                        // _itemType is reset to None below, or the item would be counted as gear.
                        if (_data._itemType == ItemType.Consumable)
                            _usedConsumableItemSlots--;
                        else if (_data._itemType == ItemType.Trade)
                            _usedTradeItemSlots--;
                        else
                            _usedEquipmentSlots--;

                        // Clears the shared ItemData object itself, so any other reference to it
                        // now sees an empty, typeless entry.
                        _data._itemDescription = "";
                        _data._itemSpill = "";
                        _data._itemName = "";
                        _data._itemBuff = "";

                        _data._itemTempererType = ItemTempererType.None;
                        _data._itemRarity = ItemRarity.Common;
                        _data._itemType = ItemType.None;

                        _itemData._quantity = 0;
                        _heldItems.RemoveAt(i);
                    }
                    // Only the first matching entry is changed.
                    return;
                }
            }
        }
    }
    #endregion

    #region Drop Item Dispense
    // Drop A Spawned Item
    [Command]
    public void Cmd_DropItem(ItemData _itemData, int _quantity)
    {
        // Any drop needs a positive quantity no larger than the held stack; Server_DropItem spawns
        // it and removes it.
        if (_heldItems.Count > 0 && _quantity > 0) // held items greater than 0, and a positive amount
        {
            for (int i = 0; i < _heldItems.Count; i++) // held items
            {
                if (_itemData == _heldItems[i]) // item data is held
                {
                    // Consumables and trade items only need the quantity check; gear also has to
                    // pass the used-slot or worn-item rule below, and weapons pass that rule at
                    // once.
                    if (_heldItems[i]._itemType == ItemType.Consumable) // its a consumable type
                    {
                        if (_itemData._quantity >= _quantity) // quantity check
                        {
                            Server_DropItem(_itemData, _quantity);
                        }
                    }
                    else if (_heldItems[i]._itemType == ItemType.Trade)
                    {
                        if (_itemData._quantity >= _quantity) // quantity check
                        {
                            Server_DropItem(_itemData, _quantity);
                        }
                    }
                    else
                    {
                        // if free item slots greater than 0 then drop normally
                        if (_usedEquipmentSlots > 0 || _heldItems[i]._itemType == ItemType.Weapon)
                        {
                            if (_itemData._quantity >= _quantity) // quantity check
                            {
                                Server_DropItem(_itemData, _quantity);
                            }
                        }
                        // otherwise if no free item slots greater than 0
                        // and if they are wearing an item, drop the item
                        else if (_usedEquipmentSlots <= 0 && _player._pEquipment._defendingItem)
                        {
                            _player._pEquipment.Cmd_UnEquipDefendingItem();

                            if (_itemData._quantity >= _quantity) // quantity check
                            {
                                Server_DropItem(_itemData, _quantity);
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Add Item
    // target - add held item
    [TargetRpc]
    public void Target_AddItem(ItemData _itemData)
    {
        // Quest progress is given the item's ScriptableItem after Add_Item returns, whether the
        // item was stacked, slotted, spilled back into the world or credited as coins.
        Add_Item(_itemData);
        _pQuesting.Apply_QuestItemProgress(_itemData._item);
    }

    // client side - add held item
    [ClientCallback]
    public void Add_Item(ItemData _itemData)
    {
        // picked up coins are currency
        if (_itemData._itemType == ItemType.Currency)
        {
            // Coins go to the server as currency and return early, so they never reach the slot
            // check.
            Cmd_AddCurrency(_itemData._quantity);
            return;
        }

        // add to the inventory itemslot: a held stack of it, or a free slot of its tab
        if (Init_CheckItemHasAvailableSpace(_itemData))
        {
            if (_itemData._itemType == ItemType.Consumable) // consumable?
            {
                // Stacks by display name: holding Potion ×3 and picking up ×2 gives ×5 with no new
                // slot. This is also why the space check lets a known consumable in even when its
                // tab is full.
                if(_heldItems.Count > 0)
                {
                    for (int i = 0; i < _heldItems.Count; i++)
                    {
                        if(_heldItems[i]._itemName == _itemData._itemName)
                        {
                            _heldItems[i]._quantity += _itemData._quantity;
                            return;
                        }
                    }
                }

                _heldItems.Add(_itemData);
                _usedConsumableItemSlots++;
            }
            else if(_itemData._itemType == ItemType.Trade) // trade?
            {
                // Trade items never stack; each one takes its own slot.
                _heldItems.Add(_itemData);
                _usedTradeItemSlots++;
            }
            else // weapon, armour or gear: held in the gear tab, worn once equipped
            {
                // Each gear item also takes its own slot.
                _heldItems.Add(_itemData);
                _usedEquipmentSlots++;
            }
        }
        else // drop it...
        {
            // When the item does not fit, it is put back into the world in front of the player.
            Spawn_DroppedItem(_itemData);
        }
    }

    // server - lays _quantity of a held item in the world in front of the player and takes it from the inventory
    [ServerCallback]
    public void Server_DropItem(ItemData _itemData, int _quantity)
    {
        // The world object gets a copy holding only the dropped amount: a stack of 10 with 4
        // dropped spawns ×4 and leaves 6 once Target_RemoveItem runs.
        Spawn_DroppedItem(new ItemData(_itemData) { _quantity = _quantity });
        Target_RemoveItem(_itemData, _quantity);
    }

    // server - spawns the world object of an item, to be picked up again
    [ServerCallback]
    public ItemObject Spawn_DroppedItem(ItemData _itemData)
    {
        // Spawns half a unit in front of the player and copies the player's local rotation.
        GameObject _setItem = Instantiate(_itemData._item._itemPrefab,
            transform.position + (transform.forward * 0.5f),
            transform.localRotation) as GameObject;

        ItemObject _setObject = _setItem.GetComponent<ItemObject>();
        // The object is made pick-up-able and given its data before NetworkServer.Spawn, so the
        // spawn carries the item state.
        _setObject._isItemObjectPickUpable = true;
        _setObject.Client_SetLocalItemData(_itemData);

        NetworkServer.Spawn(_setItem);

            // Recorded so the per-frame pass can destroy it once its data is gone or emptied; the
            // object is returned so Cmd_DropCurrency can mark the coin amount.
            _droppedItemObjects.Add(_setObject);
        return _setObject;
    }
    #endregion

    #region Use Consumable(s)
    // initializes the use of a consumable item
    [ClientCallback]
    public void Init_UseConsumable(ScriptableConsumable _scriptConsumable, ItemData _itemData)
    {
        if (_scriptConsumable != null)
        {
            if(_itemData == null)
            {
                return;
            }

            // Works only on a held consumable with a positive quantity; a null script or data does
            // nothing.
            if(_itemData._quantity > 0 &&
                _itemData._itemType == ItemType.Consumable)
            {
                for (int i = 0; i < _heldItems.Count; i++)
                {
                    if (_itemData == _heldItems[i])
                    {
                        if (_scriptConsumable._itemConsumableType == ItemConsumableType.Food)
                        {
                            if (_pQuesting._scriptObjective)
                            {
                                // Each use of a matching food counts one unit of every active
                                // cooking objective for it.
                                if (_pQuesting._scriptObjective._objectiveType == ObjectiveType.Cooking)
                                {
                                    for (int j = 0; j < _pQuesting._activelyHeldObjectives.Count; j++)
                                    {
                                        if (_pQuesting._activelyHeldObjectives[j]._scriptableObjective._objectiveScriptItem == _scriptConsumable)
                                        {
                                            _pQuesting._activelyHeldObjectives[j]._quantity -= 1;
                                            _pQuesting._activelyHeldObjectives[j]._spillText = "Cooked...";

                                            // loot bonus if cooking objective is complete
                                            if (_pQuesting._activelyHeldObjectives[j]._quantity <= 0)
                                            {
                                                // Random.Range with ints leaves out the upper bound,
                                                // so the roll is 1 or 2, giving 25 or 50.
                                                int _randomQuestLootCount = Random.Range(1, 3) * 25; // 25 / 50

                                                // The bonus is added only while it is 200 or less,
                                                // so its top value is 250 (200 + 50). An objective
                                                // already at 0 keeps counting down, so each later
                                                // use rolls again until the cap is passed.
                                                if (_pQuesting._questLootBonus <= 200)
                                                {
                                                    _pQuesting._questLootBonus += _randomQuestLootCount;
                                                    _pQuesting._spillText = " >>> Quest Loot Bonus: " + _pQuesting._questLootBonus.ToString() + "%";
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A non-cooking objective only gets its text marked; its count
                                    // is not changed.
                                    for (int j = 0; j < _pQuesting._activelyHeldObjectives.Count; j++)
                                    {
                                        if (_pQuesting._activelyHeldObjectives[j]._scriptableObjective._objectiveScriptItem == _scriptConsumable)
                                        {
                                            _pQuesting._activelyHeldObjectives[j]._spillText = "Consumed...";
                                        }
                                    }
                                }
                            }
                        }

                        // A buffer component is added only for consumables that spawn more than
                        // once; Update ages it and GetConsummableItem reports it.
                        if (_scriptConsumable._usageAllSpawnCount > 1)
                        {
                            ConsumableBuffer _setBuffer = gameObject.AddComponent<ConsumableBuffer>();
                            _setBuffer._setPlayerInventory = this;
                            _setBuffer._consumableTag = _scriptConsumable._usageKeyTag;
                            _consumableBuffers.Add(_setBuffer);
                        }

                        // cmd spawn usage object
                        Cmd_UseConsumable(_itemData);
                    }
                }
            }
        }
    }

    // init - remove consumable item data
    [ClientCallback]
    public void Init_RemoveConsumableItemData(ItemData _itemData)
    {
        // Takes one unit per call; at zero the entry's world object is destroyed for all clients,
        // the entry is cleared and its consumable slot is freed.
        if (_itemData != null)
        {
            for (int i = 0; i < _heldItems.Count; i++)
            {
                if (_itemData == _heldItems[i])
                {
                    ItemData _setItemData = _heldItems[i];
                    _setItemData._quantity -= 1;

                    if (_setItemData._quantity <= 0)
                    {
                        if (_setItemData._itemObject != null)
                        {
                            NetworkServer.Destroy(_setItemData._itemObject.gameObject);
                        }

                        _setItemData._itemDescription = "";
                        _setItemData._itemSpill = "";
                        _setItemData._itemName = "";
                        _setItemData._itemBuff = "";

                        _setItemData._itemTempererType = ItemTempererType.None;
                        _setItemData._itemRarity = ItemRarity.Common;
                        _setItemData._itemType = ItemType.None;

                        _itemData._quantity = 0;
                        _usedConsumableItemSlots--;
                        _heldItems.RemoveAt(i);
                    }
                    return;
                }
            }
        }
    }

    // death prompt - uses one held tear (a consumable whose name holds "Tear") to revive the dead player where it fell
    [ClientCallback]
    public void Online_UseTearItem()
    {
        // Takes the first held stack that is a ScriptableConsumable with a positive quantity and
        // an item name holding "Tear"; the match is case-sensitive.
        ItemData _tear = _heldItems?.Find(_i => _i != null && _i._quantity > 0 && _i._item is ScriptableConsumable && _i._item._itemName.Contains("Tear"));
        // Does nothing unless the player is marked dead and holds such an item.
        if (_tear == null || _statusEntity == null || !_statusEntity._syncIsDead)
            return;
        // One tear is spent on the server, then a revive is asked for the player where it lies.
        Cmd_UseConsumable(_tear);
        _statusEntity.Cmd_RevivePlayer(_player);
    }

    // command - upon using a consumable item
    [Command]
    public void Cmd_UseConsumable(ItemData _itemData)
    {
        if(_itemData != null)
        {
            if (_heldItems.Count > 0)
            {
                for (int i = 0; i < _heldItems.Count; i++)
                {
                    if (_itemData == _heldItems[i])
                    {
                        ItemData _setItem = _heldItems[i];

                        // The item's own rule decides whether it can be used here, and what using it does.
                        ScriptableConsumable _consumable = _setItem._item as ScriptableConsumable;
                        // The item's own rule can refuse before anything is spent. An item that is
                        // not a ScriptableConsumable skips this rule and still loses one unit
                        // below.
                        if (_consumable != null && !_consumable.CanUseConsumable(_player._statusEntity, true))
                            return;
                        if (_consumable != null)
                            _consumable.Use_Consumable(_player._statusEntity);

                        // The visual usage object is spawned on clients only when the item carries
                        // a world object with a consumable module, whose tag names the resource to
                        // load.
                        if (_itemData._itemObject
                            && _itemData._itemObject._consumableModule)
                        {
                            Rpc_Init_ConsumableObject(_player, _itemData._itemObject._consumableModule._consumableUsageKeyTag);
                        }

                        Init_RemoveConsumableItemData(_setItem);
                        // The message shows the count left after the unit is removed, e.g. 3 held
                        // gives "[x2]".
                        _player._statusEntity.Server_SendStatusMessage(_setItem._itemName + " [x" + _setItem._quantity + "]", "grey", _cb);
                    }
                }
            }
        }
    }
    #endregion

    #region Consumable Object
    // initializes spawning the consumable item that has been used...
    [ClientRpc]
    public void Rpc_Init_ConsumableObject(Player _setPlayer, string _consumableTag)
    {
        if (_player != null)
        {
            // The gate reads this component's _player, but the object is spawned for the player
            // passed in.
            Spawn_ConsumableObject(_setPlayer, _consumableTag);
        }
    }

    // method for spawning a consumable object
    public void Spawn_ConsumableObject(Player _setPlayer, string _consumableTag)
    {
        if(_setPlayer == null)
        {
            return;
        }

        if( _setPlayer._pVisual == null)
        {
            return;
        }

        // Path.Combine with a single part returns it unchanged, so the tag itself is the Resources
        // path.
        string _resourcePath = Path.Combine(_consumableTag);
        var _loadResource = Resources.Load<GameObject>(_resourcePath);

        if (_loadResource)
        {
            // Each client creates its own local copy; it is not spawned over the network.
            var _setEntity = Instantiate(_loadResource, _setPlayer.transform.position, Quaternion.identity).GetComponent<BaseEntity>();
            if (_setEntity)
            {
                _setEntity._attackPosition = _setPlayer.transform.forward;

                _setEntity._attackVelocity = _setPlayer.transform.forward;
                _setEntity._attackVelocity.y = 0.5f;

                // With forward (0,0,1), velocity becomes (0,0.5,1) and the target is (0,0,1) +
                // (0,75,150) = (0,75,151).
                _setEntity._targetPosition = _setEntity._attackPosition + (_setEntity._attackVelocity * 150.0f);

                _setEntity._objectSpawnOwner = _setPlayer.netIdentity.gameObject;
                _setEntity._orientation = _setPlayer._pVisual._visualAnimator.gameObject;
                _setEntity._character = _setPlayer.gameObject;

                // Owner, orientation and character are all set before Launch_Behaviour is called.
                _setEntity.Launch_Behaviour();
            }
        }
    }
    #endregion

    #region Pick Up
    // true when the item would fit: a stack of it is held, or its tab has a free slot
    public bool Init_CheckItemHasAvailableSpace(ItemData _itemData)
    {
        if (_itemData == null)
            return false;

        switch (_itemData._itemType)
        {
            case ItemType.Consumable:
                // With a consumable max of 6 and 6 slots used, a new name is refused but a name
                // already held still fits.
                return _heldItems.Exists(x => x._itemName == _itemData._itemName) || _usedConsumableItemSlots < _maxInventoryStruct._consumableInventorySlotMax;
            case ItemType.Trade:
                return _usedTradeItemSlots < _maxInventoryStruct._tradeInventorySlotMax;
            default:
                // Every other type, weapons and armour included, counts against the gear maximum.
                return _usedEquipmentSlots < _maxInventoryStruct._equipmentInventorySlotMax;
        }
    }

    // command - puts a picked up item into the inventory
    [Command]
    public void Cmd_AddInventoryItem(ItemData _itemData, bool _notify)
    {
        if (_itemData == null)
            return;
        if (_notify)
            _player._statusEntity.Server_SendStatusMessage(_itemData._itemName + " [x" + _itemData._quantity + "]", "grey", _cb);
        // The owning client adds the item; _notify only decides whether a status line is also
        // sent.
        Target_AddItem(_itemData);
    }

    // difficulty of the world the player is in, offered by portals
    public ZoneDifficulty GetWorldLevel() => _player._zoneDifficulty;
    #endregion

    #region Quest Rewards
    // coin denominations of the held currency, each worth 100 of the one before
    public static readonly string[] _coinTypes = { "copper", "silver", "gold", "platinum" };
    public int[] _coinLog = new int[4]; // held currency split into the denominations
    public List<ItemData> _pendingEquips = new List<ItemData>(); // gear gained, equipped by Equip_GainEquipment

    // splits the held currency into the coin log
    public void Refresh_MoneyLog()
    {
        int _rest = _heldCurrency;
        for (int i = 0; i < _coinLog.Length; i++)
        {
            // Each lower coin keeps the remainder under 100, and the top coin keeps whatever is
            // left. 1234567 gives copper 67, silver 45, gold 23 and platinum 1.
            _coinLog[i] = i < _coinLog.Length - 1 ? _rest % 100 : _rest;
            _rest /= 100;
        }
    }

    // gains coins of one denomination; _heldCount is how many of that coin were held before
    public void Gain_MoneyLog(string _coinType, int _amount, int _heldCount)
    {
        // An unknown coin name, or an amount of zero or less, is ignored.
        int _index = System.Array.IndexOf(_coinTypes, _coinType);
        if (_index < 0 || _amount <= 0)
            return;

        // Worth is amount × 100 per step up: 3 gold is 3 × 100 × 100 = 30000.
        int _value = _amount;
        for (int i = 0; i < _index; i++)
            _value *= 100;

        // Only this coin's log entry is set; the others stay until Refresh_MoneyLog splits the
        // balance again.
        _coinLog[_index] = _heldCount + _amount;
        Cmd_AddCurrency(_value);
    }

    // a new stack of the item named _itemTag, or null when no such item is known
    public ItemData Create_ItemData(string _itemTag, int _quantity)
    {
        // The tag is the key into GameManager's cached items; an empty or unknown tag gives null.
        if (string.IsNullOrEmpty(_itemTag) || !GameManager._current._cachedScriptableItems.TryGetValue(_itemTag, out ScriptableItem _scriptItem))
            return null;

        ItemData _data = new ItemData
        {
            _item = _scriptItem,
            _itemNameIndex = _scriptItem.name,
            _itemType = _scriptItem._itemType,
            _itemRarity = _scriptItem._itemRarity,
            _quantity = Mathf.Max(1, _quantity),
            _itemValue = _scriptItem._vendorCost,
            _itemName = _scriptItem._itemName,
            _itemDescription = _scriptItem._itemDescription
        };
        // Equipment also gets a world object from ItemObject.Create, which Equip_GainEquipment
        // hands to the equip commands.
        if (_scriptItem is ScriptableEquipment)
            _data._itemObject = ItemObject.Create(_data);
        return _data;
    }

    // server - hands the player an item; the remaining roll parameters are not used by this inventory
    [ServerCallback]
    public void ServerAdd_Item(string _itemTag, string _sourceName, int _quantity, params object[] _rollParams)
    {
        // Unknown tags are dropped silently; known ones go to the owning client through
        // Target_AddItem.
        ItemData _data = Create_ItemData(_itemTag, _quantity);
        if (_data != null)
            Target_AddItem(_data);
    }

    // gains a quest reward item; true when it is equipment, which Equip_GainEquipment then puts on
    public bool Gain_ItemLog(string _itemTag, int _quantity, int[] _rolls, int _slotIndex, string[] _modifierTags, string[] _modifierNames, bool _notify)
    {
        ItemData _data = Create_ItemData(_itemTag, _quantity);
        if (_data == null)
            return false;

        if (_notify && _player && _player._statusEntity)
            _player._statusEntity.Server_SendStatusMessage(_data._itemName + " [x" + _data._quantity + "]", "grey", _cb);

        // Items without equipment data go straight into the inventory; equipment waits in
        // _pendingEquips.
        if (_data._eData == null)
        {
            Add_Item(_data);
            return false;
        }
        _pendingEquips.Add(_data);
        return true;
    }

    // puts on the equipment gained by Gain_ItemLog
    public void Equip_GainEquipment()
    {
        // Without an equipment component nothing happens and the queue is kept.
        if (_pEquipment == null)
            return;

        foreach (ItemData _data in _pendingEquips)
        {
            // Each queued item joins the held list directly, without the slot counting that
            // Add_Item does.
            _heldItems.Add(_data);
            // An item without a world object stays held but is not worn.
            if (_data._itemObject == null)
                continue;

            // The weapon slot goes to the attacking item; every other slot goes to the defending
            // item.
            if (_data._eSlots == ItemEquipType.Weapon)
                _pEquipment.Cmd_EquipAttackingItem(_data._itemObject.gameObject);
            else
                _pEquipment.Cmd_EquipDefendingItem(_data._itemObject.gameObject);
        }
        // One equip sound per batch, played only when the batch had any items.
        if (_pendingEquips.Count > 0)
            _pEquipment.Init_EquipSfx(PlayerEquipment.EquipSfx.EQUIP);
        // Emptied so a later call does not equip the same items again.
        _pendingEquips.Clear();
    }

    // hands in the held item a quest asked to be gathered
    public void Equip_ItemProgressionKey(string _itemTag, ScriptableQuest _scriptQuest, int _index)
    {
        // Hands in the first held entry whose name matches, for the amount the quest's progression
        // step at _index asks for.
        for (int i = 0; i < _heldItems.Count; i++)
        {
            if (_heldItems[i]._itemName == _itemTag)
            {
                Remove_Item(_heldItems[i], _scriptQuest._questItemProgression[_index]._quantityForCompletion);
                return;
            }
        }
    }
    #endregion

    #region Saved Profile
    // the inventory as saved in a character profile: table indices (GameManager gear/consumable/trade tables) and counts
    [Header("Saved Profile")]
    public int[] _gearIDs = new int[(int)ItemEquipType.Ring + 1];     // gear table index + 1 per equip slot, 0 = none
    /// <summary>
    /// Set only for slots whose saved id built an item; other slots keep their old value.
    /// </summary>
    public int[] _currentGear = new int[(int)ItemEquipType.Ring + 1]; // gear actually put on by Init_InventoryEquip
    public int[] _inventoryIDs = new int[6];                           // consumable table index + 1 of the six shown slots
    /// <summary>
    /// Quantities go with _inventoryIDs slot by slot.
    /// </summary>
    public int[] _itemQuantity = new int[6];
    public int[] _itemDurabilityValues = new int[6];
    public int[] _quickSlotIDs = new int[4];
    public string _visuals;                                            // visual index of the character
    public List<GameObject> _armorVisualPrefabs = new List<GameObject>(); // world objects of the gear put on

    // held currency as saved text
    public string _coin
    {
        get => _heldCurrency.ToString();
        // Unparsable text gives 0: "250" loads 250 and "abc" loads 0.
        set => _heldCurrency = int.TryParse(value, out int _amount) ? _amount : 0;
    }

    // server - gears the player from the saved profile ids and fills the shown item slots
    [ServerCallback]
    public void Init_InventoryEquip()
    {
        // Saved ids start at 1 and 0 means empty; id 3 reads _table[2]. An id out of range or a
        // missing entry gives null.
        ItemData _Create(ScriptableItem[] _table, int _id, int _quantity)
        {
            if (_id <= 0 || _id > _table.Length || _table[_id - 1] == null)
                return null;
            // Built again by _itemName through the cache, so a table item's _itemName must equal
            // its cache key.
            return Create_ItemData(_table[_id - 1]._itemName, _quantity);
        }

        for (int i = 0; i < _gearIDs.Length; i++)
        {
            ItemData _gear = _Create(GameManager._current._gearScripts, _gearIDs[i], 1);
            if (_gear == null)
                continue;

            // Each built gear item is recorded as worn, queued, and its world object kept for the
            // armour visuals.
            _currentGear[i] = _gearIDs[i];
            _pendingEquips.Add(_gear);
            if (_gear._itemObject != null)
                _armorVisualPrefabs.Add(_gear._itemObject.gameObject);
        }
        // The whole gear batch is equipped at once, with one sound.
        Equip_GainEquipment();

        for (int i = 0; i < _inventoryIDs.Length; i++)
        {
            // A saved quantity of 0 still yields one item, because Create_ItemData lowers it to no
            // less than 1.
            ItemData _item = _Create(GameManager._current._consumableScripts, _inventoryIDs[i], _itemQuantity[i]);
            if (_item != null)
                Target_AddItem(_item);
        }
    }
    #endregion

    #region Load Profile
    // load player profile
    [TargetRpc]
    public void Target_LoadInventoryProfile()
    {
        // load held items
        if (_heldItems.Count > 0)
        {
            // Runs Add_Item again for each held weapon and armour entry, and sets each weapon's
            // type to Armor after adding it.
            for (int i = 0; i < _heldItems.Count; i++)
            {
                if (_heldItems[i]._itemType == ItemType.Weapon)
                {
                    Add_Item(_heldItems[i]);
                    _heldItems[i]._itemType = ItemType.Armor;
                }
                else if (_heldItems[i]._itemType == ItemType.Armor)
                {
                    Add_Item(_heldItems[i]);
                }
            }
        }
    }
    #endregion
}

//slot limits of the player's inventory tabs
[System.Serializable]
public struct MaxInventorySlotStruct
{
    /// <summary>
    /// Compared against the used counters in Init_CheckItemHasAvailableSpace, and added together by
    /// _inventAmount.
    /// </summary>
    public int _equipmentInventorySlotMax;
    public int _consumableInventorySlotMax;
    public int _tradeInventorySlotMax;
}
