/*
 * Runs a friendly NPC. On the server it walks a chain of waypoints and counts down a shop restock
 * timer; on every instance it turns to face a player it interacted with. Waypoint index, moving
 * flag and timer are SyncVars, and walk or idle animations reach clients through
 * Rpc_CrossFade_Anim. Init_ShopkeepListing builds the vendor list from a ScriptableShopkeep only
 * while the timer is at zero, then re-arms it through Init_ShopResetTimer, so a listing stays
 * fixed until the countdown ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using TMPro;
using Mirror;

public class NetNPC : NetworkBehaviour {
    [SerializeField] public MapInstance _setMapInstance;
    [Header("Friendly NPC Behavior")]
    [SerializeField] public string _npcName;
    [SerializeField] public Sprite _entityImageHeadpic;
    [SerializeField] public Collider _friendlyHitCollider;
    [SerializeField] public NameTagElement _nameTagElement;
    [Space] [SerializeField] DynamicBone[] _jiggleBones;
    public Animator _animator;
    public string _lastAnimName;

    [Header("Navigation")]
    [SerializeField] float _moveSpeed = 3.5f;
    [SerializeField] public bool _stopNavigation;
    [SerializeField] FriendlyNPCNavigationPoint[] _navigationWaypoints;
    [SerializeField] bool _hasNavigation;
    /// <summary>
    /// Index into _navigationWaypoints; any value outside the array halts navigation.
    /// </summary>
    [SyncVar] public int _currentWaypoint;
    [SyncVar] public bool _isMoving;
    /// <summary>
    /// Wait counter at a reached waypoint, decremented once per server frame rather than per
    /// second.
    /// </summary>
    float _bufferBetweenPoints;

    [Header("Peer Interaction")]
    public Player _localPlayerInteraction;
    [SyncVar] public Player _netSyncPlayerInteraction;
    [SerializeField] public bool _lookAtInteractedPeer;

    [Header("Shopkeep Parameters")]
    [SyncVar] public int _shopkeepResetTimer;
    [SerializeField] int _setShopKeepResetTimer = 5;
    [SerializeField] float _setShopKeepResetBuffer = 1;
    /// <summary>
    /// Per-category counters compared against the shopkeep maximums; Init_ShopResetTimer zeroes
    /// them.
    /// </summary>
    [Space] int _gearItems;
    int _consumableItems ;
    int _tradeItems;
    int _buybackItems;
    float _shopkeepResetTimerBuffer;
    /// <summary>
    /// Raised on the first server frame after the timer is armed, cleared once the timer reaches
    /// zero.
    /// </summary>
    bool _initShopReset;
    public bool _initShopkeepListing;
    /// <summary>
    /// Current stock keyed by item name, so each item appears once.
    /// </summary>
    public readonly Dictionary<string, ShopkeepItemStruct> _vendorItems = new Dictionary<string, ShopkeepItemStruct>();
    public readonly SyncDictionary<string, ShopkeepItemStruct> _syncBuybackItems = new SyncDictionary<string, ShopkeepItemStruct>();

    float _peerLookBuffer;

    /// <summary>
    /// Resets navigation and look-at state and subscribes OnShopkeepBuybackUpdated to buyback
    /// dictionary changes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() {
        _animator = GetComponent<Animator>();

        // NETWORK INIT 
        _currentWaypoint = 0;
        _isMoving = false;
        _stopNavigation = false;
        _syncBuybackItems.Callback += OnShopkeepBuybackUpdated;
        _lookAtInteractedPeer = false;
    }

    /// <summary>
    /// Navigation and the shop timer run only on the server; facing a player runs on every
    /// instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() {

        if (isServer) {
            Handle_Navigation();
            Handle_ShopkeepRuntime();
        }
        Handle_LookAtPeers();
    }
    
    /// <summary>
    /// While the flag is on and a player is set, the NPC faces that player each frame, then forgets
    /// them after 4 seconds of accumulated time. With no player set, the flag stays on and the
    /// timer does not advance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Handle_LookAtPeers() {
        if (_lookAtInteractedPeer) {
            if (_localPlayerInteraction != null) {
                transform.LookAt(_localPlayerInteraction.transform);

                _peerLookBuffer += Time.deltaTime;

                if (_peerLookBuffer >= 4) {
                    _localPlayerInteraction = null;
                    _lookAtInteractedPeer = false;
                    _peerLookBuffer = 0;
                }
            }
        }
    }

    /// <summary>
    /// Arms the restock countdown; the defaults of 5 steps at 1 second each hold the listing about
    /// five seconds once counting starts.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_ShopResetTimer() {
        _shopkeepResetTimer = _setShopKeepResetTimer;

        _gearItems = 0;
        _consumableItems = 0;
        _tradeItems = 0;
        _buybackItems = 0;

        _shopkeepResetTimerBuffer = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnShopkeepBuybackUpdated (SyncIDictionary<string, ShopkeepItemStruct>.Operation _op, string _key, ShopkeepItemStruct _shopStruct) {
    }

    /// <summary>
    /// Clears _initShopkeepListing one frame later through a coroutine that yields once.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_DelayedRefreshListing() {
        StartCoroutine (Reset_ListingAfterClear());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Reset_ListingAfterClear() {
        yield return null;

        _initShopkeepListing = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Handle_ShopkeepRuntime() {
        // Counts down one step every _setShopKeepResetBuffer seconds. At zero the countdown stops
        // and the timer stays at zero, so the next listing restocks (and re-arms it).
        if (_shopkeepResetTimer > 0 && _initShopReset) {
            _shopkeepResetTimerBuffer += Time.deltaTime;
            if (_shopkeepResetTimerBuffer >= _setShopKeepResetBuffer) {
                _shopkeepResetTimer -= 1;
                _shopkeepResetTimerBuffer = 0;
            }
        } else if (_shopkeepResetTimer <= 0) {
            if (_initShopReset) {
                _initShopReset = false;
            }
        } else if (_shopkeepResetTimer > 0) {
            // The first server frame after arming only raises _initShopReset; counting starts the
            // frame after.
            if (isServer) {
                _initShopReset = true;
            }
        }
    }

    /// <summary>
    /// Rebuilds _vendorItems only once the restock timer is at zero; otherwise the current stock is
    /// kept. Each table entry joins the first bucket it fits: special gear, always-available
    /// consumables, or always-available non-consumables. Each bucket needs the local player's
    /// completed-quest count to reach the entry's _requireEventID, e.g. 3 completed quests skip an
    /// entry requiring 4. With the counters at zero, a category whose maximum is 0 gets no
    /// candidates.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_ShopkeepListing (ScriptableShopkeep _scriptShopkeep) {
        if (_shopkeepResetTimer <= 0) {
            _vendorItems.Clear();
        } else {
            return;
        }

        List<ShopkeepItemTable> _availableGear = new List<ShopkeepItemTable>();
        List<ShopkeepItemTable> _availableCons = new List<ShopkeepItemTable>();
        List<ShopkeepItemTable> _availableTrade = new List<ShopkeepItemTable>();

        for (int g = 0; g < _scriptShopkeep._shopkeepItemTables.Length; ++g) {
            ShopkeepItemTable i = _scriptShopkeep._shopkeepItemTables[g];
            // Items are filtered by the local player's quest progress, so this must run where
            // Player._mainPlayer exists.
            if  (!_gearItems.Equals(_scriptShopkeep._maxGear) &&
            _scriptShopkeep._shopkeepItemTables[g]._isSpecial && 
            (Player._mainPlayer.GetComponent<PlayerQuesting>()._questsCompletedIDs.Length >= i._requireEventID)) {
                _availableGear.Add (i);
            } else if  (!_consumableItems.Equals(_scriptShopkeep._maxConsumables) &&
            (Player._mainPlayer.GetComponent<PlayerQuesting>()._questsCompletedIDs.Length >= i._requireEventID &&
            _scriptShopkeep._shopkeepItemTables[g]._alwaysAvailable &&
            _scriptShopkeep._shopkeepItemTables[g]._item._itemType.Equals(ItemType.Consumable))) {
                _availableCons.Add (i);
            } else if (!_tradeItems.Equals(_scriptShopkeep._maxTradeGoods) &&
            (Player._mainPlayer.GetComponent<PlayerQuesting>()._questsCompletedIDs.Length >= i._requireEventID &&
            _scriptShopkeep._shopkeepItemTables[g]._alwaysAvailable &&
            !_scriptShopkeep._shopkeepItemTables[g]._item._itemType.Equals(ItemType.Consumable))) {
                _availableTrade.Add (i);
            }
        }

        if (_availableGear.Count > 0) {
            // Up to _maxGear picks, stopping when the pick count reaches the candidate count, e.g.
            // 3 allowed with 2 candidates gives 2 picks. Picks are random with replacement, so a
            // repeat leaves fewer items.
            for (int i = 0; i < _scriptShopkeep._maxGear; ++i) {
                // No more picks than items available.
                if (i == _availableGear.Count) {
                    break;
                }

                ShopkeepItemTable _newGear = _availableGear[Random.Range(0, _availableGear.Count)];
                // _dataIndex is the stock size plus one at pick time: 1 for the first entry, 2 for
                // the second. A repeat overwrites its entry with the current size plus one.
                ShopkeepItemStruct _shopStruct = new ShopkeepItemStruct() {
                    _dataIndex = (_vendorItems.Count + 1),
                    _itemPrice = _newGear._item._vendorCost
                };
                // A repeated random pick lists the item once.
                _vendorItems[_newGear._item._itemName] = _shopStruct;
            }
        } else {
            // With no gear candidates the placeholder takes the gear slot; Add cannot collide
            // because the stock was just cleared.
            ShopkeepItemTable _placeholder = _scriptShopkeep._placeholder;
            ShopkeepItemStruct _placeholderStruct = new ShopkeepItemStruct() {
                _dataIndex = (_vendorItems.Count + 1),
                _itemPrice = _placeholder._item._vendorCost
            };
            _vendorItems.Add(_placeholder._item._itemName, _placeholderStruct);
        }

        // Consumables and trade goods use the same capped random picking but add nothing when they
        // have no candidates.
        if (_availableCons.Count > 0) {
            for (int i = 0; i < _scriptShopkeep._maxConsumables; ++i) {
                if (i == _availableCons.Count) {
                    break;
                }

                ShopkeepItemTable _newCons = _availableCons[Random.Range(0, _availableCons.Count)];
                ShopkeepItemStruct _shopStruct = new ShopkeepItemStruct() {
                    _dataIndex = (_vendorItems.Count + 1),
                    _itemPrice = _newCons._item._vendorCost
                };
                _vendorItems[_newCons._item._itemName] = _shopStruct;
            }
        }

        if (_availableTrade.Count > 0) {
            for (int i = 0; i < _scriptShopkeep._maxTradeGoods; ++i) {
                if (i == _availableTrade.Count) {
                    break;
                }

                ShopkeepItemTable _newTrade = _availableTrade[Random.Range(0, _availableTrade.Count)];
                ShopkeepItemStruct _shopStruct = new ShopkeepItemStruct() {
                    _dataIndex = (_vendorItems.Count + 1),
                    _itemPrice = _newTrade._item._vendorCost
                };
                _vendorItems[_newTrade._item._itemName] = _shopStruct;
            }
        }

        // Re-arming the timer blocks further rebuilds until the countdown ends.
        Init_ShopResetTimer();
    }

    /// <summary>
    /// Plays the cross-fade on this instance only; the Rpc version runs it on every client.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Local_CrossFade_Anim (string _animName, float _smoothTime, int _layer) {
        _animator.CrossFadeInFixedTime(_animName, _smoothTime, _layer);
    }

    [ClientRpc]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Rpc_CrossFade_Anim (string _animName, float _smoothTime, int _layer) {
        _animator.CrossFadeInFixedTime(_animName, _smoothTime, _layer);
    }

    [ServerCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Handle_Navigation() {
        // Also halts after the last point without a wait, since the index then moves past the end
        // of the array.
        if (_hasNavigation == false || _stopNavigation == true || _navigationWaypoints.Length <= 1 || _currentWaypoint < 0 || _currentWaypoint >= _navigationWaypoints.Length) {
            _isMoving = false;
            return;
        }

        FriendlyNPCNavigationPoint _currentNavPoint = _navigationWaypoints[_currentWaypoint];
        if (_currentNavPoint != null) {
            _isMoving = true;
            GetComponent<NetworkNavMeshAgent>()._isMoving = true;
            float _spacingFromTarget = Vector3.Distance(transform.position, _currentNavPoint._transformPoint);

            // Within 0.5 units the NPC counts as arrived and idles, and each server frame spent
            // here sends the idle cross-fade again.
            if (_spacingFromTarget <= 0.5f) {
                // A point with a wait holds the index until the wait has elapsed, when _nextWaypoint
                // replaces it; a point without one moves it forward at once.
                if (_currentNavPoint._bufferDelayTime <= 0) _currentWaypoint += 1;
                _isMoving = false;
                GetComponent<NetworkNavMeshAgent>()._isMoving = false;
                Rpc_CrossFade_Anim("shopkeepIdle", 0.05f, 0);

                // The arrival frame loads the point's wait, and later frames count it down. A wait
                // of 3 takes three more frames before the NPC is snapped onto the point and jumps
                // to _nextWaypoint.
                if (_bufferBetweenPoints > 0) {
                    _bufferBetweenPoints -= 1;

                    if (_bufferBetweenPoints <= 0) {
                        GetComponent<NetworkNavMeshAgent>().Server_Warp(_currentNavPoint._transformPoint, false, false);
                        _currentWaypoint = _currentNavPoint._nextWaypoint;
                    }
                } else {
                    _bufferBetweenPoints = _currentNavPoint._bufferDelayTime;
                }

                return;
            } else {
                // Otherwise the agent is steered toward the point at _moveSpeed, and clients get
                // the walk cross-fade each frame.
                _isMoving = true;
                GetComponent<NetworkNavMeshAgent>()._isMoving = true;
                GetComponent<NetworkNavMeshAgent>().speed = _moveSpeed;
                GetComponent<NetworkNavMeshAgent>().SetDestination(_currentNavPoint._transformPoint);
                Rpc_CrossFade_Anim("MaleWalk", 0.05f, 0);
            }
        }
    }

    // The NPC whose _npcName is the given id (dialog lines name their speaker this way), or null.
    public static NetNPC Find_NPCByID(string _npcId)
    {
        // Scans the active NetNPC objects on every call and returns the first match, so NPCs
        // sharing a name resolve to whichever the search yields first.
        foreach (NetNPC _npc in FindObjectsOfType<NetNPC>())
            if (_npc._npcName == _npcId) return _npc;
        return null;
    }
}
