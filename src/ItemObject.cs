using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dropped item in the world: spawns with a random upward throw, settles on the ground, can be
/// tagged and pulled toward a player, and unspawns after _destroyObjectTimer seconds unless
/// _dontDestroyOnTimer is set.
/// </summary>
public class ItemObject : MonoBehaviour, IInteractable
{
    #region General Params
    //Scripts
    public Net_ItemObject _netItemObj;
    public ItemObjectVisual _itemObjVisual;

    [Header("Item Object General Parameters")]
    public NetworkIdentity _local_taggedID;
    public NetworkIdentity _currency_taggedID;
    [Space]
    public Transform _pickupDestination;
    public Collider _interactableCollider;
    public CapsuleCollider _physicsCollider;

    //Bools
    public bool _canPickUp;
    public bool _isPickedUp;       //set bool if local player is the tagged player
    public bool _localPickup;       //bool for showing local visual effects of tagged player for picked up item
    #endregion

    #region Item Data Params
    [Header("Item Data")]
    public ScriptableItem _foundItem;
    public ItemData _local_itemData;
    public int _currencyDropAmount;
    public ConsumableModule _consumableModule;          //set on consumable items
    public EquipmentModule _equipmentModule;            //set on equipment items
    public bool _isItemObjectPickUpable;
    #endregion

    #region Physics Params
    [Header("Item Object Physics")]
    public Rigidbody _rb;
    [SerializeField] public float _gravityMultiplier;            //max velocity assignment
    [SerializeField] public float _jumpForceAtSpawn;
    public bool _canCheckGround;
    #endregion

    #region Timers
    [Header("Item Object Timers")]
    [SerializeField] public float _tagResetTimer;
    public float _currentTagResetTimer;
    [SerializeField] public float _destroyObjectTimer;
    public bool _dontDestroyOnTimer;                //during prompt for pickup, dont allow unspawn if timer elapses to 0
    public float _currentDestroyObjectTimer;
    public bool _beginDestroy;
    public bool _initUnspawn;
    #endregion

    #region Awake
    public void Awake()
    {
    }

    public void OnEnable()
    {
        //Apply visuals
        if (_itemObjVisual == null)
            _itemObjVisual = GetComponent<ItemObjectVisual>();

        if (_itemObjVisual != null)
            _itemObjVisual.Apply_ItemObjectVisual();

        // Random.Range with int arguments returns an int from 7 to 11; the upper bound is
        // exclusive, so 12 never occurs.
        _jumpForceAtSpawn = Random.Range(7, 12);
    }

    #endregion

    //makes a local item object for the item data (equipment shown on other players); null without a prefab
    public static ItemObject Create(ItemData _itemData)
    {
        if (_itemData == null || _itemData._item == null || _itemData._item._itemPrefab == null)
            return null;

        ItemObject _itemObj = Instantiate(_itemData._item._itemPrefab).GetComponent<ItemObject>();
        if (_itemObj == null)
            return null;

        _itemObj._foundItem = _itemData._item;
        _itemObj.Client_SetLocalItemData(_itemData);
        return _itemObj;
    }

    //set item data on client regardless of server spawning    //used for clients spawning item obj locally
    public void Client_SetLocalItemData(ItemData _setItemData)
    {
        _local_itemData = _setItemData;
    }

    /// <summary>
    /// Resets pickup state and timers, then starts the unspawn countdown; the countdown runs again
    /// on every call.
    /// </summary>
    public void Init_itemObject()
    {
        _netItemObj._taggedID = null;               //set to null - no assigned player
        _isPickedUp = false;
        _canPickUp = false;

        _currentTagResetTimer = _tagResetTimer;
        _currentDestroyObjectTimer = _destroyObjectTimer;
        _dontDestroyOnTimer = false;

        _beginDestroy = false;

        _currencyDropAmount = 0;

        _interactableCollider.enabled = true;

        //Non local
        _localPickup = false;                                       //visual effect pickup - destroy
        _itemObjVisual._followPlayerOnPickup = false;

        //Destroy pickup destination when unspawning
        if (_pickupDestination != null)
            Destroy(_pickupDestination.gameObject);   //destroy object when set for destruction

        IEnumerator _coroutine = Init_UnspawnObject();
        StartCoroutine(_coroutine);
    }
    #region Update+Unspawn

    public void Update()
    {
        return;
    }

    /// <summary>
    /// Init_itemObject runs first so state is cleared and the pickup destination is destroyed
    /// before the object leaves the network and is destroyed.
    /// </summary>
    public void UnspawnObject()
    {
        Init_itemObject();
        NetworkServer.UnSpawn(this.gameObject);
        Destroy(this.gameObject);
    }

    public IEnumerator Init_UnspawnObject()
    {
        // Reads _destroyObjectTimer when the coroutine starts; a pickup sets it to 2, which only
        // affects coroutines started afterwards.
        yield return new WaitForSeconds(_destroyObjectTimer);

        // The flag is checked only once, when the wait ends; clearing it later does not restart
        // the countdown.
        if (_dontDestroyOnTimer == false)
            UnspawnObject();
    }

    #endregion

    #region Pickup Item Obj on Client
    //called by server initially when a player proximity prompts -> sent to and received by player client on SetTag_OnSprint function - single network trigger -> player pickup cmd to server -> server updates tag w/ cmd -> calls this
    public void Init_PickupItem(NetworkIdentity _netId)
    {
        _canPickUp = false;
        _interactableCollider.enabled = false;

        //if assigned netId is local player, set local bools and begin locally firing pickup timers, fires once on local client
        //all clients will eventually get this local item data regardless of distance
        if (_netId == _local_taggedID)
        {
            _localPickup = true;
        }

        // Only the server writes the SyncVar; Mirror then copies the currency amount to the
        // clients.
        if (_netItemObj.isServer)
        {
            if (_foundItem._itemType == ItemType.Currency)
            {
                _netItemObj._currencyDropAmount = _currencyDropAmount;     //server sets 
            }
        }
    }
    #endregion

    public void Reset_LocalItemPickup()
    {
        _localPickup = false;
        Init_itemObject();
    }

    #region Fixed Update
    public void FixedUpdate()
    {
        #region Y-Velocity Zero on Ground Check
        if (_canCheckGround)
        {
            // Impulse applied every physics step while airborne; with a jump force of 7 to 11 that
            // is about 19 to 30 units of downward impulse each step until the ground ray hits.
            _rb.AddForce(0, -_jumpForceAtSpawn * 2.75f, 0, ForceMode.Impulse);              //strict downward force during airborn
            Enable_GroundCheckToVelocityZero();
        }
        #endregion
    }

    public void Enable_GroundCheckToVelocityZero()
    {
        RaycastHit _hit;
        float _maxRayDistance = 0.65f;

        // The ray starts 0.25 above the pivot and reaches 0.65, so ground up to 0.4 below the
        // pivot counts as landed.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.25f, 0), -transform.up, out _hit, _maxRayDistance))
        {
            Debug.DrawRay(transform.position + new Vector3(0, 0.25f, 0), -transform.up * _hit.distance, Color.yellow);
            var velocity = _rb.linearVelocity;
            velocity.y = 0;                                                                     //item falls to ground after initial throw
            _rb.linearVelocity = velocity;
            // Ground checking stops after the first hit, so the extra downward impulse is no
            // longer applied once the item has settled.
            _canCheckGround = false;
        }
    }
    #endregion

    #region Item Obj Processes
    //Trigger on "nonLocal" item objects to check if player collider intersects, "isPicked"
    public void Handle_CheckItemObjectCollider()
    {
        RaycastHit hit1;
        // Only hits on the player layer count; the start 0.15 above the pivot lets a player
        // standing on or over the item register.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.15f, 0), -transform.up, out hit1, 0.65f, LayerMask.GetMask("Player"))) //if raycast down towards player layer mask
        {
            if (hit1.collider.gameObject.TryGetComponent<NetworkIdentity>(out NetworkIdentity _netObj))
                if (_netObj.isLocalPlayer == true)
                {
                    // Setting the timer to 0 lets Handle_ItemObjectTimer clear _localPickup on its
                    // next call.
                    _currentTagResetTimer = 0;
                    Init_PickupItem(_netObj);
                    _netItemObj.Rpc_NetItemObjectPickup(_local_taggedID);                                   //triggers clients to pickup item
                }
        }
    }

    //pickup timer to tag player, triggers immediately for tag data and then local effects are set after timer
    public void Handle_ItemObjectTimer()
    {
        // Counts down only while this client owns the pickup; when it reaches zero, _localPickup
        // is cleared once.
        if (_currentTagResetTimer > 0 && _localPickup)
        {
            _currentTagResetTimer -= Time.deltaTime;
        }

        else if (_currentTagResetTimer <= 0 && _localPickup)
        {
            _localPickup = false;           //turn off ability to give tag data - visuals remain until item object unspawns
        }
    }
    #endregion

    #region Item Object Follow Pickup
    //called from player tagging when item is pickedUp on server - triggers local sound effects
    //Sets item object to follow a position, a pickup destination instantiated within the tagged player, below recticle and arms
    public void Init_ItemObjectPickup(Transform _parentTransform)
    {
        _itemObjVisual.Handle_ItemObjAudio();
        _itemObjVisual._followPlayerOnPickup = true;

        // Shortens the lifetime so the unspawn started by the next Init_itemObject waits only 2
        // seconds after a pickup.
        _destroyObjectTimer = 2;

        // On clients, gravity is removed and the item gets a small lift; server physics are left
        // unchanged.
        if (!_netItemObj.isServer)
        {
            _rb.useGravity = false;
            _rb.linearVelocity = default;
            _rb.AddForce(0, 325 * Time.deltaTime, 0, ForceMode.Impulse);
        }

        if (_pickupDestination == null)
        {
            _pickupDestination = new GameObject("_pickupDest").transform;               //init to unspawn 
        }

        // worldPositionStays is false, so the destination sits exactly at the parent origin once
        // localPosition is zeroed.
        _pickupDestination.transform.SetParent(_parentTransform, false);         //apply pickup destination to player
        _pickupDestination.transform.localPosition = default;
    }

    public void Init_FollowPlayerOnPickup()
    {
        //if local, follow destination at its world position
        if (_localPickup)
        {
            transform.position = Vector3.MoveTowards(transform.position, _pickupDestination.transform.position, Time.deltaTime * 50);       //towards player
        }

        //else on remote clients follow player
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, _pickupDestination.transform.position, Time.deltaTime * 50);       //towards player
        }
    }
    #endregion
}
