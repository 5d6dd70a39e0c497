/*
 * Pays out loot and coins from a networked world object to the local player.
 * Interactable_DropItems walks _queriedItemDrops and decides for each entry whether it drops,
 * either by a percent roll or by counting down calls. It hands each winning entry to
 * Client_DropItems, which adds gear, consumable and trade items to the player's loaded inventory
 * data and sends that data to be saved. After the item pass it asks an attached chest to open and
 * starts Init_CoinRate, a coroutine that pays _currencyDrop out in timed pickups into
 * GameManager's held currency. Entries keep their _dropped, _dropTick and _refItem changes, so
 * each call sees the state that earlier calls left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Mirror;

public partial class ItemDropEntity : NetworkBehaviour
{
    /// <summary>
    /// Assigned in the inspector or found in Awake; when set, every interaction asks the server to
    /// open this chest after the item pass.
    /// </summary>
    public ItemDropEntity_Chest _itemDropEntity_chest;

    [Header("Loot Array")]
    public ItemDrop[] _itemDrops;
    /// <summary>
    /// Shared item pool used instead of an entry's own gear, consumable and trade arrays when that
    /// entry has _useLootTable set and its fixed _refItem is out of range for a category.
    /// </summary>
    public ScriptableLootTable _lootTableOverride;
    public bool _disableDropTimers;

    /// <summary>
    /// Entries Interactable_DropItems considers on each call; readonly fixes the list object, not
    /// its contents.
    /// </summary>
    public readonly List<ItemDrop> _queriedItemDrops = new List<ItemDrop>();

    [Header("Item Type Limiters")]
    [SerializeField] public int _gearItemDropLimit;
    [SerializeField] public int _consumableItemDropLimit;
    [SerializeField] public int _tradeItemDropLimit;
    
    public int _gearItemsDropped;
    public int _consumableItemsDropped;
    public int _tradeItemsDropped;

    [Header("Currency Parameters")]
    public int _currencyDrop;
    /// <summary>
    /// Inspector slider limited to 1 to 10; Interactable_DropItems passes _currentCoinRate, not
    /// this field, to the coin coroutine.
    /// </summary>
    [Range(1, 10)] public int _currencyRate;
    /// <summary>
    /// Coins per pickup, handed by Interactable_DropItems to Init_CoinRate, where it is the divisor
    /// for the pickup count.
    /// </summary>
    public int _currentCoinRate;

    /// <summary>
    /// Has no body and does not call the NetworkBehaviour version; the chest subclass extends it
    /// with base.OnValidate().
    /// </summary>
    public override void OnValidate()
    {
        
    }
    
    public void Awake()
    {
        // On a chest, GetComponent finds the ItemDropEntity_Chest on the same GameObject, which
        // can be this very component because ItemDropEntity_Chest derives from this class. On a
        // plain drop entity the field stays null and the chest step in Interactable_DropItems is
        // skipped.
        if (_itemDropEntity_chest == null)
        {
            _itemDropEntity_chest = GetComponent<ItemDropEntity_Chest>();
        }
    }
    
    /// <summary>
    /// Mirror's ClientCallback lets this run only where a client is active. Each call gives every
    /// not-yet-dropped entry one chance, opens the chest if there is one, and pays coins on every
    /// call, whether or not any item dropped.
    /// </summary>
    [ClientCallback]
    public void Interactable_DropItems()
    {
        // Items always go to the local player's data, whoever triggered the call.
        NetworkIdentity _netIDTag = NetworkClient.localPlayer;
        
        for (int i = 0; i < _queriedItemDrops.Count; i++)
        {
            ItemDrop _queryDrop = _queriedItemDrops[i];
            
            // Entries that have already paid out are skipped, but each one still starts the
            // temporary collider coroutine again.
            if (_queryDrop._dropped)
            {
                StartCoroutine(Init_TempCollider());

                Debug.Log("Item already dropped!");
                
                continue;
            }
            
            Debug.Log("Item Finally Dropped!");
            
            if (_queryDrop._dropMethod == DropMethod.DM_Chance)
            {
                // The roll is compared with _dropChance as a percent. With _dropChance 25, a roll
                // of 12.3 drops and 40.0 fails. A _dropChance of 100 or more always drops, and 0
                // or less never does.
                float _rngChance = UnityEngine.Random.Range(0f, 99.99999f);
                
                if (_rngChance < _queryDrop._dropChance)
                {
                    Debug.Log("Dropped! " + _queryDrop._itemData._refItem + "; " + _rngChance + " | " + _queryDrop._dropChance);
                    
                    // Marked before the payout so every later call skips this entry.
                    _queryDrop._dropped = true;
                    
                    Client_DropItems(_netIDTag, _queryDrop);
                }
                else
                {
                    Debug.LogWarning("Drop Failed! " + _queryDrop._itemData._refItem + "; " + _rngChance + " | " + _queryDrop._dropChance);
                }
            }
            else if (_queryDrop._dropMethod == DropMethod.DM_Threshold)
            {
                // Threshold entries count interactions down, so a _dropTick of 3 drops on the
                // third call. An entry whose _dropTick is already 0 or below, and that is not
                // marked dropped, is passed over on every call.
                if (_queryDrop._dropTick > 0)
                {
                    Debug.Log("Tick Count: " + _queryDrop._dropTick + " \\ " + _queryDrop._dropThreshold);
                    
                    _queryDrop._dropTick--;

                    if (_queryDrop._dropTick <= 0)
                    {
                        _queryDrop._dropTick = 0;
                        
                        _queryDrop._dropped = true;

                        Client_DropItems(_netIDTag, _queryDrop);
                    }
                }
            }
        }

        if (_itemDropEntity_chest != null)
        {
            // The chest command needs no authority, so any client's call asks the server to set
            // the chest open and restart its open timer.
            _itemDropEntity_chest.CmdOn_ToggleChestStatus(true);
            StartCoroutine(Init_TempCollider());
        }

        // The local player's personal percent bonus is read once here and applied to every pickup
        // in Init_CoinRate.
        Client_DropCurrency(_currentCoinRate, GameManager._current._personalCurrencyPercentBonus);
    }
    
    /// <summary>
    /// The coroutine runs on this component, so Unity stops it partway if this GameObject is
    /// deactivated or destroyed before all pickups are paid.
    /// </summary>
    [ClientCallback]
    public void Client_DropCurrency(int _setRate, float _currencyPercent)
    {
        StartCoroutine(Init_CoinRate(_setRate, _currencyPercent));
    }

    [ClientCallback]
    public IEnumerator Init_CoinRate(int _rate, float _currencyPercent)
    {
        GameManager _currentManager = GameManager._current;
        // The pickup count is the coin total divided by the rate and rounded up, so 25 coins at
        // rate 10 give 3 pickups.
        int _coinPickups = Mathf.CeilToInt((float)_currencyDrop / _rate);

        int _coinsRemainder = _currencyDrop;
        int _currenctPickupValue = 0;
        
        // A negative total in range gives zero or fewer pickups, so the loop adds nothing.
        if (_currencyDrop >= -999999 && _currencyDrop <= 999999)
        {
            Debug.Log("Pickup Quantity: " + _coinPickups + " \\ " + _coinsRemainder);

            for (int i = 0; i < _coinPickups; i++)
            {
                // Each pickup takes a full rate of coins until the remainder is smaller, so 25 at
                // rate 10 pays 10, 10, then 5.
                int _newCoinDrop = _coinsRemainder > _rate ? _rate : _coinsRemainder;
                
                _coinsRemainder -= _newCoinDrop;
                
                // The base amount is scaled by one plus the personal bonus plus the server party
                // bonus, then rounded. With bonuses of 0.2 and 0, pickups of 10, 10 and 5 add 12,
                // 12 and 6, which is 30 in all.
                _currenctPickupValue = Mathf.RoundToInt(_newCoinDrop * (1 + _currencyPercent + _currentManager._serverPartyBonus));
                _currentManager._personalCurrencyHeldServer += _currenctPickupValue;
                
                // A total below 0, or at 999999 or above, is set to exactly 999999, so the held
                // amount never goes past that value.
                if (_currentManager._personalCurrencyHeldServer < 0 || _currentManager._personalCurrencyHeldServer >= 999999) _currentManager._personalCurrencyHeldServer = 999999;

                Debug.Log("Currency Pickup! " + _newCoinDrop + " \\ " + _currentManager._personalCurrencyHeldServer + " @ " + i);
                // Waits 0.2 seconds after each pickup, so three pickups are paid at 0, 0.2 and 0.4
                // seconds.
                yield return new WaitForSeconds(.2f);
            }
        }
    }
    
    /// <summary>
    /// Adds the items of one drop entry to the player's data and sends that data to be saved. Only
    /// the inventory lists are changed. The game state sent back carries the room slots and
    /// currency count copied from what was loaded.
    /// </summary>
    [ClientCallback]
    public void Client_DropItems(NetworkIdentity _netIDTag, ItemDrop _drop)
    {
        // Returns a pair: Item1 is the player's persistent data, which is changed below, and Item2
        // is the game state whose fields are copied at the end.
        var _dataHandle = GameManager._current.Delegated_LoadLocalPlayerData(_netIDTag, true);
        PersistantData _playerData = _dataHandle.Item1;
        
        Vector3 _itemDropPos = transform.position;
        
        for (int i = 0; i < _itemDrops.Length; i++)
        {
            // The entry is found with ==, and its _itemData._quantity sets how many times the
            // gear, consumable and trade passes below run.
            if (_itemDrops[i] == _drop)
            {
                int _slotCount = _itemDrops[i]._itemData._quantity;

                // drop gear
                for (int c = 0; c < _slotCount; c++)
                {
                    // drop gear
                    {
                        // Gear pass: a _refItem inside GameManager's gear script range adds
                        // exactly that gear. Otherwise a random index is taken from the loot table
                        // override or from the entry's own gear array, whichever applies, and
                        // nothing is added if that array is empty.
                        if (_itemDrops[i]._itemData._refItem > -1 && _itemDrops[i]._itemData._refItem < GameManager._current._gearScripts.Length)
                        {
                            // The same rarity rule is used in every branch: an entry with
                            // _overrideItemRarity keeps its own rarity, a non-Common entry rarity
                            // is re-rolled by RNG_Tools.Calculate_RandomRarity, and a Common entry
                            // stays Common.
                            ItemRarity _setRarity = ItemRarity.Common;
                            if (_itemDrops[i]._overrideItemRarity)
                            {
                                _setRarity = _itemDrops[i]._itemData._itemRarity;
                            }
                            else if (_itemDrops[i]._itemData._itemRarity != ItemRarity.Common)
                            {
                                _setRarity = RNG_Tools.Calculate_RandomRarity();
                            }
                        
                            _playerData._inventoryData._inventoryGear.Add(new ItemData(_setRarity, ItemType.Gear, _itemDrops[i]._itemData._refItem));
                        }
                        else
                        {
                            // When the entry uses the loot table and an override is set, only the
                            // override is consulted, and the entry's own arrays are ignored.
                            if (_itemDrops[i]._itemData._useLootTable && _lootTableOverride != null)
                            {
                                if (_lootTableOverride._lootGear.Length > 0)
                                {
                                    int _rngDrop = ItemDrop._dropMethod_RNG_OneOfArray(_lootTableOverride._lootGear);
                                    // Writing -1 into the shared entry sends every later category
                                    // check, every later quantity slot and every later call for
                                    // this entry down the random branches instead of the fixed
                                    // item.
                                    _itemDrops[i]._itemData._refItem = -1;
                                    
                                    ItemRarity _setRarity = ItemRarity.Common;
                                    if (_itemDrops[i]._overrideItemRarity)
                                    {
                                        _setRarity = _itemDrops[i]._itemData._itemRarity;
                                    }
                                    else if (_itemDrops[i]._itemData._itemRarity != ItemRarity.Common)
                                    {
                                        _setRarity = RNG_Tools.Calculate_RandomRarity();
                                    }
                        
                                    _playerData._inventoryData._inventoryGear.Add(new ItemData(_setRarity, ItemType.Gear, _rngDrop));
                                }
                            }
                            else
                            {
                                // Without a loot table, the pick comes from the entry's own gear
                                // array.
                                if (_itemDrops[i]._itemGear.Length > 0)
                                {
                                    int _rngDrop = ItemDrop._dropMethod_RNG_OneOfArray(_itemDrops[i]._itemGear);
                                    _itemDrops[i]._itemData._refItem = -1;
                                    
                                    ItemRarity _setRarity = ItemRarity.Common;
                                    if (_itemDrops[i]._overrideItemRarity)
                                    {
                                        _setRarity = _itemDrops[i]._itemData._itemRarity;
                                    }
                                    else if (_itemDrops[i]._itemData._itemRarity != ItemRarity.Common)
                                    {
                                        _setRarity = RNG_Tools.Calculate_RandomRarity();
                                    }
                        
                                    _playerData._inventoryData._inventoryGear.Add(new ItemData(_setRarity, ItemType.Gear, _rngDrop));
                                }
                            }
                        }
                    }
                    
                    // drop consumable
                    if (_itemDrops[i]._itemData._refItem > -1 && _itemDrops[i]._itemData._refItem < GameManager._current._consumableScripts.Length)
                    {
                        // The consumable pass runs after gear for the same slot. The checks are
                        // independent, so a _refItem that falls inside both the gear and the
                        // consumable script ranges adds one of each.
                        ItemRarity _setRarity = ItemRarity.Common;
                        if (_itemDrops[i]._overrideItemRarity)
                        {
                            _setRarity = _itemDrops[i]._itemData._itemRarity;
                        }
                        else if (_itemDrops[i]._itemData._itemRarity != ItemRarity.Common)
                        {
                            _setRarity = RNG_Tools.Calculate_RandomRarity();
                        }
                        
                        _playerData._inventoryData._inventoryConsumable.Add(new ItemData(_setRarity, ItemType.Consumable, _itemDrops[i]._itemData._refItem));
                    }
                    else
                    {
                        // As with gear, a random pick here also clears _refItem, so later slots
                        // pick randomly too.
                        if (_itemDrops[i]._itemData._useLootTable && _lootTableOverride != null)
                        {
                            if (_lootTableOverride._lootConsumable.Length > 0)
                            {
                                int _rngDrop = ItemDrop._dropMethod_RNG_OneOfArray(_lootTableOverride._lootConsumable);
                                _itemDrops[i]._itemData._refItem = -1;
                                
                                ItemRarity _setRarity = ItemRarity.Common;
                                if (_itemDrops[i]._overrideItemRarity)
                                {
                                    _setRarity = _itemDrops[i]._itemData._itemRarity;
                                }
                                else if (_itemDrops[i]._itemData._itemRarity != ItemRarity.Common)
                                {
                                    _setRarity = RNG_Tools.Calculate_RandomRarity();
                                }
                        
                                _playerData._inventoryData._inventoryConsumable.Add(new ItemData(_setRarity, ItemType.Consumable, _rngDrop));
                            }
                        }
                        else
                        {
                            if (_itemDrops[i]._itemConsumable.Length > 0)
                            {
                                int _rngDrop = ItemDrop._dropMethod_RNG_OneOfArray(_itemDrops[i]._itemConsumable);
                                _itemDrops[i]._itemData._refItem = -1;
                                
                                ItemRarity _setRarity = ItemRarity.Common;
                                if (_itemDrops[i]._overrideItemRarity)
                                {
                                    _setRarity = _itemDrops[i]._itemData._itemRarity;
                                }
                                else if (_itemDrops[i]._itemData._itemRarity != ItemRarity.Common)
                                {
                                    _setRarity = RNG_Tools.Calculate_RandomRarity();
                                }
                        
                                _playerData._inventoryData._inventoryConsumable.Add(new ItemData(_setRarity, ItemType.Consumable, _rngDrop));
                            }
                        }
                    }
                    
                    // drop trade
                    if (_itemDrops[i]._itemData._refItem > -1 && _itemDrops[i]._itemData._refItem < GameManager._current._tradeScripts.Length)
                    {
                        // The trade pass works like the other two, using GameManager's trade
                        // script range. With the override in use, an empty _lootTrade adds no
                        // trade item even if the entry has trade items of its own.
                        ItemRarity _setRarity = ItemRarity.Common;
                        if (_itemDrops[i]._overrideItemRarity)
                        {
                            _setRarity = _itemDrops[i]._itemData._itemRarity;
                        }
                        else if (_itemDrops[i]._itemData._itemRarity != ItemRarity.Common)
                        {
                            _setRarity = RNG_Tools.Calculate_RandomRarity();
                        }
                        
                        _playerData._inventoryData._inventoryTrade.Add(new ItemData(_setRarity, ItemType.Trade, _itemDrops[i]._itemData._refItem));
                    }
                    else
                    {
                        if (_itemDrops[i]._itemData._useLootTable && _lootTableOverride != null)
                        {
                            if (_lootTableOverride._lootTrade.Length > 0)
                            {
                                int _rngDrop = ItemDrop._dropMethod_RNG_OneOfArray(_lootTableOverride._lootTrade);
                                _itemDrops[i]._itemData._refItem = -1;
                                
                                ItemRarity _setRarity = ItemRarity.Common;
                                if (_itemDrops[i]._overrideItemRarity)
                                {
                                    _setRarity = _itemDrops[i]._itemData._itemRarity;
                                }
                                else if (_itemDrops[i]._itemData._itemRarity != ItemRarity.Common)
                                {
                                    _setRarity = RNG_Tools.Calculate_RandomRarity();
                                }
                        
                                _playerData._inventoryData._inventoryTrade.Add(new ItemData(_setRarity, ItemType.Trade, _rngDrop));
                            }
                        }
                        else
                        {
                            if (_itemDrops[i]._itemTrade.Length > 0)
                            {
                                int _rngDrop = ItemDrop._dropMethod_RNG_OneOfArray(_itemDrops[i]._itemTrade);
                                _itemDrops[i]._itemData._refItem = -1;
                                
                                ItemRarity _setRarity = ItemRarity.Common;
                                if (_itemDrops[i]._overrideItemRarity)
                                {
                                    _setRarity = _itemDrops[i]._itemData._itemRarity;
                                }
                                else if (_itemDrops[i]._itemData._itemRarity != ItemRarity.Common)
                                {
                                    _setRarity = RNG_Tools.Calculate_RandomRarity();
                                }
                        
                                _playerData._inventoryData._inventoryTrade.Add(new ItemData(_setRarity, ItemType.Trade, _rngDrop));
                            }
                        }
                    }
                }
            }
        }
        
        
        // Only room slots and currency count are carried into the new state; any other GameState
        // members keep what the parameterless constructor gives them.
        GameState _gameState = new GameState()
        {
            _roomSlots = _dataHandle.Item2._roomSlots,
            _currencyCount = _dataHandle.Item2._currencyCount,
        };
        
        // This is the only save call, so all slots and categories of this drop are sent together
        // with the local player's GameObject.
        NetGameWrapper._NetGame.Cmd_SavePlayerDataLocal(_netIDTag.gameObject, _playerData, _gameState);
    }
}
