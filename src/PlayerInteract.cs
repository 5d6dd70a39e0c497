/*
 * Handles the interact key for the local player in a Mirror networked game. Each frame Update
 * decays a command buffer and, on a key press that passes the blocking checks, sphere-casts
 * forward, drops a reticle at the hit point and hands whatever was hit to a matching
 * InteractQueue_ handler. The handlers either open local menus and dialogs or send a Command so
 * the server does the work: opening chests, firing triggers, porting through portals, holding push
 * blocks and picking up items. Client-side checks such as inventory space run before any Command
 * is sent.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Mirror;

public class PlayerInteract : NetworkBehaviour
{
    #region Variables
    /// <summary>
    /// Sibling components fetched once in Awake; the handlers below reach other systems through
    /// these references.
    /// </summary>
    public Player _player;
    public PlayerMove _pMove;
    public PlayerCombat _pCombat;
    public PlayerCasting _pCasting;
    public PlayerInventory _pInventory;
    public PlayerVisual _pVisual;
    public PlayerSound _pSound;
    public PlayerTargeting _pTargeting;
    public PlayerQuesting _pQuest;
    public QuestPlayerController _pQuestCtrl;

    /// <summary>
    /// Timer that rises by deltaTime while _bufferCommandRequest is set and otherwise decays toward
    /// zero; IsInteractionInput treats a value of 1 or more as an interaction still in progress.
    /// </summary>
    public float _currentCommandBuffer;
    public bool _bufferCommandRequest;

    [Header("Interact Reticle")]
    [SerializeField] public Transform _interactReticleObject;
    [SerializeField] public GameObject _interactReticlePrefab;

    /// <summary>
    /// Transform the revive path reads as its look-at point; InteractQueue_RevivePlayer sets it on
    /// the revived player's component to point back at the reviver.
    /// </summary>
    public Transform _interactableObj;

    #endregion

    #region CLIENT PREDICTION
    #region GETTER SETTER
    public bool UnableToInteract {
        get { 
            // Any single condition blocks interaction. The singleton managers are null-checked, so
            // an absent tab menu, dialog or shop counts as closed. Active combat or consumable
            // buffers above zero, or any movement state other than NONE, also block.
            if (!this._player._initComponents || this._player._pCombat._isDead ||
                this._player._inUI || (TabMenu._current != null && TabMenu._current._isOpen) ||
                !this._pMove._playerController.isGrounded || this._pMove._isSkillAttackType || _player._inChat ||
                _pCombat._isAttacking || _pCasting._isCasting || _pCombat._commandBufferTimer > 0f || 
                (DialogManager._current != null && DialogManager._current._isDialogEnabled) || _pCasting._isChanneling || (ShopkeepManager._current != null && ShopkeepManager._current._isOpen) ||
                this._pInventory.GetConsummableItem || _pInventory._consumableUseBuffer > 0f || _player._movementState != PlayerMovement.MovementState.NONE
            )
                return true;

            return false;
        }
    }

    public bool IsInteractionInput {
		get { 
			// Example: a buffer of 1.2 decays at about 0.016 per frame at 60 fps and falls below 1
			// after roughly 0.2 seconds, so new interactions stay blocked until then.
			if (_currentCommandBuffer >= 1f)
				return true;

			return false; 
		}
	}
    #endregion

    public void Awake()
    {
        _player = GetComponent<Player>(); _pMove = GetComponent<PlayerMove>(); _pCombat = GetComponent<PlayerCombat>();
        _pCasting = GetComponent<PlayerCasting>(); _pInventory = GetComponent<PlayerInventory>(); _pVisual = GetComponent<PlayerVisual>();
        _pSound = GetComponent<PlayerSound>(); _pTargeting = GetComponent<PlayerTargeting>(); _pQuest = GetComponent<PlayerQuesting>();
        // The quest controller is added when the object lacks one, so quest triggers always have a
        // controller to send requests through.
        _pQuestCtrl = GetComponent<QuestPlayerController>() ?? gameObject.AddComponent<QuestPlayerController>();
    }

    // The local player interacts with what stands in front of it on the interact key.
    public void Update()
    {
        // Only the owning client reads input; the copies of other players on this machine skip all
        // interaction.
        if (!isLocalPlayer || _player == null || _pMove == null) return;
        // The buffer is updated before the key check so the guard in Handle_InteractControl sees
        // this frame's value.
        Handle_CommandBufferParams();
        if (InputControlManager.current != null && Input.GetKeyDown(InputControlManager.current._interact))
            Handle_InteractControl();
    }

    #region Character Interactions
    /// <summary>
    /// ClientCallback makes Mirror skip the body off-client, so on a dedicated server this returns
    /// false.
    /// </summary>
    [ClientCallback] public bool Check_HasSoulPearl()
    {
        // ContainsKey guards the indexer below, which would throw on an empty vanity slot.
        if (this._player._pEquipment._equips.ContainsKey(Definitions.GetEquipSlotsDictionary[(int)Definitions.EquipEnums.VANITY]))
        {
            if (this._player._pEquipment._equips[Definitions.GetEquipSlotsDictionary[(int)Definitions.EquipEnums.VANITY]]._item._itemName == Definitions.GetItemByVanity_Name(Definitions.VanityItemName.SOUL_PEARL))
                return true;
        }

        return false;
    }
    #endregion

    #region Queue Interaction Triggers
    /// <summary>
    /// The buffer is clamped at zero, so a long idle stretch does not build up a negative reserve
    /// that delays the next blocking window.
    /// </summary>
    [ClientCallback] public void Handle_CommandBufferParams()
    {
        if (_bufferCommandRequest){
            _currentCommandBuffer += Time.deltaTime;
        }else{
            _currentCommandBuffer -= Time.deltaTime;
        }

        if (_currentCommandBuffer < 0)
            _currentCommandBuffer = 0;
    }

    #region Interact Reticle Triggers
    [ClientCallback] public void Reset_Reticle()
    {
        // Visual (Interact Trigger)
        if (_interactReticleObject != null){
            _interactReticleObject.gameObject.SetActive(false);
        }
    }

    [ClientCallback] public void Handle_InteractReticleDisplay()
    {
        // Visual (Interact Trigger)
        if (_interactReticleObject != null){
            _interactReticleObject.gameObject.SetActive(true);
        }
    }
    #endregion

    [ClientCallback] public void Handle_InteractControl()
    {
        // Grounding is also checked inside UnableToInteract; the buffer check stops a second press
        // while the previous interaction window is still open.
        if (!_pMove._playerController.isGrounded || UnableToInteract || IsInteractionInput)
            return;

        // [INITIALIZE THE CAST DISTANCE, ABLE TO HANDLE DIFFERENT COMMANDS]
        // Buffer should be fixed 1.0f
        _bufferCommandRequest = true;
		// The forward dash plays whether or not anything is hit.
		_pMove.Event_AttackForwardDash();

        RaycastHit interactHit;
        // A 0.75-radius sphere swept from the player's position along its facing. Its reach is
        // twice the targeting length: a length of 5 gives 10 units.
        bool hasInteraction = Physics.SphereCast(transform.position, 0.75f, transform.forward, out interactHit, (_player._pTargeting._targeterCastLength * 2));
        if (hasInteraction)
        {
            // [Reticle Control]
            this.Reset_Reticle();
            // The reticle sits 0.25 above the hit point and copies the hit collider's rotation.
            // The previous reticle is only deactivated by Reset_Reticle, not destroyed.
            _interactReticleObject = Instantiate(_interactReticlePrefab, new Vector3(interactHit.point.x, interactHit.point.y + 0.25f, interactHit.point.z), interactHit.collider.transform.rotation).gameObject.transform;
            Handle_InteractReticleDisplay();

            // [INTERACT COMMANDS QUEUE]
            bool HasInteractObject = interactHit.transform.GetComponent<Creep>();
            // The checks are independent, so an object carrying several of these components fires
            // each matching handler in the order listed.
            if (!HasInteractObject){
                // Is this Players
                Player _foundPlayer = interactHit.transform.GetComponent<Player>();
                if (_foundPlayer)
                    InteractQueue_RevivePlayer(_foundPlayer);

                // Is this DialogTrigger?
                DialogTrigger _foundDialogTrigger = interactHit.transform.GetComponent<DialogTrigger>();
                if (_foundDialogTrigger)
                    InteractQueue_DialogTrigger(_foundDialogTrigger);

                // Is this QuestTrigger?
                QuestTrigger _foundQuestTrigger = interactHit.transform.GetComponent<QuestTrigger>();
                if (_foundQuestTrigger)
                    InteractQueue_QuestTrigger(_foundQuestTrigger);

                // Is this PushBlock?
                PushBlock _foundPushBlock = interactHit.transform.GetComponent<PushBlock>();
                if (_foundPushBlock)
                    InteractQueue_Pushblock(_foundPushBlock);

                // Is this NetTrigger?
                NetTrigger _foundNetTrigger = interactHit.transform.GetComponent<NetTrigger>();
                if (_foundNetTrigger)
                    InteractQueue_NetTrigger(_foundNetTrigger);

                // Is this Portal?
                Portal _foundPortal = interactHit.transform.GetComponent<Portal>();
                if (_foundPortal)
                    InteractQueue_Portal(_foundPortal);

                // Is this RecallPortal?
                RecallPortal _foundRecallPortal = interactHit.transform.GetComponent<RecallPortal>();
                if (_foundRecallPortal)
                    InteractQueue_RecallPortal(_foundRecallPortal);

                // Is this WorldPortal?
                WorldPortal _foundWorldPortal = interactHit.transform.GetComponent<WorldPortal>();
                if (_foundWorldPortal)
                    InteractQueue_WorldPortal(_foundWorldPortal);

                // Is this ItemDrop Chest?
                ItemDropEntity_Chest _foundChestEntityDrop = interactHit.transform.GetComponent<ItemDropEntity_Chest>();
                if (_foundChestEntityDrop)
                    InteractQueue_ItemChestEntity(_foundChestEntityDrop);

                // Is this ItemObject?
                ItemObject _foundItemObject = interactHit.transform.GetComponent<ItemObject>();
                if (_foundItemObject)
                    InteractQueue_ItemObject(_foundItemObject);
            }
        }
			
        // These resets run on every press that passes the guard, hit or miss, clearing the attack
        // animation and skill-attack flag the dash may have set.
        _bufferCommandRequest = false;
        _pMove._pVisual._visualAnimator.SetBool(Definitions.anim_isAttacking, false);
        _pMove._isSkillAttackType = false;
    }


    // * DESTINATIONS * Character Function
    [ClientCallback] public void InteractQueue_RevivePlayer(Player _foundPlayer)
    {
        // Only other players who are dead qualify; living players and the local player are
        // ignored.
        if (!_foundPlayer.isLocalPlayer){
            if (_foundPlayer._pCombat._isDead){
                // This call runs before the party check, so it fires even for players outside the
                // party.
                _foundPlayer._pTargeting.Cmd_TargetSyncCreep(NetworkClient.connection.identity);

                // Party objects are compared by reference; two players with no party object both
                // hold null and count as the same party.
                if (_foundPlayer._partyObject != this._player._partyObject)
                    return;

                if (this._player._pCombat != null){
                    if (this._player._pStats._class != null && this._player._pStats._class._className == "Warrior"){
                        // The look target comes from this component's _interactableObj, which
                        // another player's revive sets through the assignment pattern shown
                        // further down.
                        Vector3 _targetPos = _interactableObj.position;

                        transform.LookAt(_targetPos);
                        // Starts the cast with this identifier through the casting component; only
                        // players whose class name is exactly "Warrior" reach this point.
                        this._player._pCasting.Client_InitCastParams("S003");

                        _foundPlayer.GetComponent<PlayerInteract>()._interactableObj = this.transform;

                        // Player Target
                        this._player._pTargeting.Cmd_TargetSyncCreep(_foundPlayer.netIdentity);
                        this._player._pTargeting.Event_SetPlayerTargetOnly(_foundPlayer);
                    }
                }
            }
        }
    }

    [ClientCallback] public void InteractQueue_DialogTrigger(DialogTrigger _foundDialogTrigger)
    {
        if (_foundDialogTrigger)
            _foundDialogTrigger.Init_OpenDialog(this._player);
    }

	[ClientCallback] public void InteractQueue_QuestTrigger(QuestTrigger _foundQuestTrigger)
	{
		if (_foundQuestTrigger){
            // Initiate Quest Here, we should check who is using this by _QuestTrigger by NetState_Identity
            _pQuestCtrl.Init_ServerRequest_QuestArguments(_foundQuestTrigger.GetComponentInParent<NetworkIdentity>(), _foundQuestTrigger, _foundQuestTrigger._receiveQuest);
		}
	}
	
	[ClientCallback] public void InteractQueue_Pushblock(PushBlock _foundPushblock)
	{
        Vector3 _pushBlockPos = _foundPushblock.transform.position; Vector3 _dir = (_pushBlockPos - transform.position).normalized;
		
        // Mechanism Triggers or else
		_pMove.Event_DirectionMove(90f - (Mathf.Atan2(_dir.z, _dir.x) * Mathf.Rad2Deg));

        // Assign Parents
        Cmd_SetPushblockParent(_foundPushblock);

        // Push it away from the player
        _foundPushblock.Request_PushBlockAction(_dir, 0, false);

        // Clear all interacts
        _pMove._isPushblock = true;
        _pMove._pushBlockObj = _foundPushblock.gameObject;
	}

	[Command] public void Cmd_SetPushblockParent(PushBlock _foundPushblock)
    {
        if (_foundPushblock._parentPlayer != null && _foundPushblock._parentPlayer != _player) return; // a block another player holds stays with that player
        // Giving the calling client authority lets it drive the block's networked state.
        _foundPushblock.GetComponent<NetworkIdentity>().AssignClientAuthority(connectionToClient);
        _foundPushblock._parentPlayer = _player;
    }
	
	// Commands & RPC's
	[Command] public void Cmd_SetInteraction(NetworkIdentity _netID)
	{
	}
	
	[Command] public void Cmd_RemoveInteraction(NetworkIdentity _netID)
	{
	}
	
	[ClientCallback] public void InteractQueue_NetTrigger(NetTrigger _foundTrigger)
	{
		// Enables the trigger's cast locally before the server is asked to execute it.
		_foundTrigger._triggerCast.enabled = true;
		
		StartCoroutine(Queue_TriggerInteractionCommand(_foundTrigger));
	}

    public IEnumerator Queue_TriggerInteractionCommand(NetTrigger _foundTrigger)
	{
		// The Command is sent before the wait, so the half-second delay only holds the coroutine
		// open afterward.
		Cmd_InteractWithTrigger(_foundTrigger.GetComponentInParent<NetworkIdentity>());
		
		yield return new WaitForSeconds(0.5f);
	}
	
	[Command] public void Cmd_InteractWithTrigger(NetworkIdentity _triggerID)
	{
        NetworkIdentity _triggerParent = _triggerID.GetComponentInParent<NetworkIdentity>();
		// NetTrigger must sit on the same GameObject as its nearest NetworkIdentity, or this
		// lookup returns null.
		NetTrigger _trigger = _triggerParent.GetComponent<NetTrigger>();
		_trigger.Init_ExecuteTrigger(this.GetComponent<Player>());
	}
	
	// Portals
    [ClientCallback] public void InteractQueue_Portal(Portal _foundPortal)
    {
        // Regular portals open their menu with no player and the inventory's world level.
        _foundPortal.Init_OpenMenu(null, _pInventory.GetWorldLevel());
    }

    [ClientCallback] public void InteractQueue_RecallPortal(RecallPortal _foundPortal)
    {
        _foundPortal.Init_OpenMenu(this._player);
    }

    [ClientCallback] public void InteractQueue_WorldPortal(WorldPortal _foundWorldPortal)
    {
        _foundWorldPortal.Init_OpenMenu(this._player, _pInventory.GetWorldLevel());
    }

    [Command] public void Cmd_InteractWithPortal(Portal _portal, ZoneDifficulty _setDifficulty)
	{
		Portal _currPortal = _portal.GetComponent<Portal>();
		// Runs on the server; the difficulty chosen on the client is passed through unchanged to
		// the port call.
		_currPortal.Init_Port(_currPortal, this.GetComponent<Player>(), _setDifficulty);
	}

    // A zone chosen on the world portal's zone selection: the server sends this player to its map.
    [Command] public void Cmd_InteractWithWorldPortal(WorldPortal _worldPortal, int _portalEntry)
	{
		_worldPortal.Init_Port(this.GetComponent<Player>(), _portalEntry);
	}
	
    // ItemDrop Chest
    [ClientCallback] public void InteractQueue_ItemChestEntity(ItemDropEntity_Chest _foundChestEntity)
    {
        if (_foundChestEntity != null){
            // The interaction event runs locally first; a chest already marked interacted sends
            // nothing to the server.
            _foundChestEntity.Event_TriggerInteraction(this._player);

            if (_foundChestEntity._isInteracted)
                return;

            // Actual Code [Client Request to Server]
            StartCoroutine(Queue_TriggerInteractionCommand(_foundChestEntity));
        }
    }

    public IEnumerator Queue_TriggerInteractionCommand(ItemDropEntity_Chest _foundChestEntity)
    {
        Cmd_OpenChest(_foundChestEntity);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Mirror sends the chest by its network identity, so the server resolves it to its own
    /// instance.
    /// </summary>
    [Command] public void Cmd_OpenChest(ItemDropEntity_Chest _foundChestEntity)
    {
        if (_foundChestEntity != null){
            _foundChestEntity.Event_TriggerInteraction(this._player);

            if (_foundChestEntity._isInteracted)
                return;
        }
    }

    /// <summary>
    /// A ClientRpc runs on every client, playing the chest's visual interaction on each.
    /// </summary>
    [ClientRpc] public void Rpc_OpenChest(ItemDropEntity_Chest _foundChestEntity)
    {
        // Visual Entity
        _foundChestEntity.Event_InitiateInteraction();
    }

    // Consumables
    [ClientCallback] public void InteractQueue_ItemObject(ItemObject _foundItemObj)
    {
        // Only world drops that can be picked up are handled; objects already being destroyed or
        // already picked up are skipped.
        if (_foundItemObj._isItemObjectPickUpable){
            if (_foundItemObj._beginDestroy || _foundItemObj._isPickedUp)
                return;

            // Space is checked on the client with the local item data, and no Command is sent when
            // the inventory is full.
            if (!_pInventory.Init_CheckItemHasAvailableSpace(_foundItemObj._local_itemData)){
                _player._cB.Event_ClientNotification("Inventory is full");
            }else{
                this.Cmd_InteractNetItemObject(_foundItemObj.GetComponent<Net_ItemObject>(), this.GetComponent<NetworkIdentity>());
            }
        }else{
            Debug.Log("It's not a World Drop");
        }
    }

    [Command] public void Cmd_InteractNetItemObject(Net_ItemObject _netItemObj, NetworkIdentity _netID)
    {
        Debug.Log("I'm Temporary");
        // The item is added to the inventory of the identity passed in, before the drop's removal
        // is considered.
        _netID.GetComponent<PlayerInventory>().Cmd_AddInventoryItem(_netItemObj._itemObj._local_itemData, false);

        // This is used to destroy a world dropped item
        if (_netItemObj._canPickUp)
            _netItemObj.Init_RemovedSpawn();
    }
	#endregion
	#endregion
}
