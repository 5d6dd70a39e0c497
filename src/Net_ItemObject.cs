using Mirror;
using UnityEngine;

/// <summary>
/// Server-side network state of a dropped item; the SyncVars are written by the server and copied
/// to clients by Mirror.
/// </summary>
public class Net_ItemObject : NetworkBehaviour
{
    #region Server Controlled Parameters
    public NetworkTransformUnreliable _netTransform;
    public ItemObject _itemObj;

    //network data - set by server
    [Header("Network Item Object")]
    [SyncVar] public NetworkIdentity _taggedID;     //player id as owner of object (item picked up)
    [SyncVar] public bool _isPickedUp;
    [SyncVar] public bool _canPickUp;

    [Header("Item Data")]
    [SyncVar] public int _currencyDropAmount;
    [SyncVar] public ItemData _syncItemData;
    #endregion

    //server - takes a world-dropped item out of the world once it is picked up
    [ServerCallback]
    public void Init_RemovedSpawn() => NetworkServer.Destroy(gameObject);

    //server - a spawned item can be picked up (and is then taken out of the world) until its unspawn countdown, started here, turns this off
    public override void OnStartServer() { _canPickUp = true; _itemObj.Init_itemObject(); }

    public void Awake()
    {
        if (_netTransform == null)
            _netTransform = GetComponent<NetworkTransformUnreliable>();

        if (_itemObj == null)
            _itemObj = GetComponent<ItemObject>();
    }

    public void Update()
    {
        if (_itemObj == null)
            return;

        if (isServer)
        {
            // Once the destroy countdown drops below its full value, pickup and both colliders are
            // turned off.
            if (_itemObj._currentDestroyObjectTimer < _itemObj._destroyObjectTimer)
            {
                //set item unabled to be picked up - reset proximity collider, visual, all, when timer < destroy time
                _itemObj._interactableCollider.enabled = false;
                _itemObj._physicsCollider.enabled = false;
                _canPickUp = false;
            }

            // In the last 0.15 s before unspawn, gravity is turned off and the item gets a lift
            // each frame so it rises as it disappears.
            if (_itemObj._currentDestroyObjectTimer < 0.15)
            {
                _itemObj._interactableCollider.enabled = false;
                _itemObj._physicsCollider.enabled = false;
                _itemObj._rb.useGravity = false;
                _itemObj._rb.linearVelocity = default;
                _itemObj._rb.AddForce(0, 400 * Time.deltaTime, 0, ForceMode.Impulse);
            }
        }
    }

    //client rpc called when a player interacts locally and is picked up - sets tag and local effects on client collider prompt - only once
    [Mirror.ClientRpc(includeOwner = true, channel = Channels.Reliable)]
    public void Rpc_NetItemObjectPickup(NetworkIdentity _netID)                 //sets item obj q local bools on all - sets item tagged by player
    {
        _itemObj._local_taggedID = _netID;
        _itemObj.Init_PickupItem(_netID);
    }
}
