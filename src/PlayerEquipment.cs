/*
 * Tracks what a networked player wears and holds, and shares it through Mirror. On the owning
 * client, Init_EquipItem and Init_UnEquipItem update the _equips dictionary and the per-slot
 * arrays of _equipSyncStruct. They also ask the server to set the held weapon or shield, start
 * visuals, buffs and sound, and push the whole struct through Cmd_SyncEquipStruct. The server
 * stores it in the SyncVar, whose hook OnEquipSyncChanged runs on every copy that is not the local
 * player: it strips old buffs and rebuilds buffs and visuals from the struct. Transmog items fill
 * a second struct, _vanitySyncStruct, which Cmd_QueryEquipChange_VanityCheck clears when a vanity
 * or armour slot changes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Mirror;

public class PlayerEquipment : NetworkBehaviour
{
    #region VARIABLES
    /// <summary>
    /// OnEquipSyncChanged reads the armour visuals through this reference rather than through
    /// _pVisual.
    /// </summary>
    public Player _player;

    public PlayerInventory _pInventory;
    public PlayerStats _pStats;
    public PlayerVisual _pVisual;
    public PlayerSound _pSound;
    public PlayerCombat _pCombat;
    public ChatBehaviour _cBehaviour;

    /// <summary>
    /// Assigned by the server in Cmd_SyncEquipStruct, and each change runs OnEquipSyncChanged on
    /// clients; the vanity struct below has no hook, so its changes only show through code that
    /// reads it.
    /// </summary>
    [Header("Player Equipment")]
    [SyncVar(hook = nameof(OnEquipSyncChanged))] public EquipSyncStruct _equipSyncStruct;
    [SyncVar] public EquipSyncStruct _vanitySyncStruct;

    /// <summary>
    /// Keyed by the slot's enum name, or by _altWeaponKey for an alternative-set weapon;
    /// Init_EquipItem fills it and Init_UnEquipItem empties it on the owning client, and
    /// PlayerInteract reads its vanity entry.
    /// </summary>
    public Dictionary<string, EquipData> _equips = new Dictionary<string, EquipData>();
    /// <summary>
    /// Gate for the equip sound: Init_EquipItem plays a sound only while this is at or below zero,
    /// and then sets it to 0.1.
    /// </summary>
    public float _equipSoundInitBuffer;

    /// <summary>
    /// Both are written on the server by the commands below, read by isWeaponEquipped, and shown or
    /// hidden by Toggle_AllHotbarWeapons.
    /// </summary>
    [Header("Held Items")]
    public GameObject _attackingItem;
    public GameObject _defendingItem;
    #endregion

    #region HELD ITEMS
    // Server: the weapon held for attacking.
    [Command] public void Cmd_EquipAttackingItem(GameObject _item)
    {
        _attackingItem = _item;
    }

    // Server: the armour or shield held for defending.
    [Command] public void Cmd_EquipDefendingItem(GameObject _item)
    {
        _defendingItem = _item;
    }

    /// <summary>
    /// Clears only the defending item; the weapon is cleared by sending null to
    /// Cmd_EquipAttackingItem, as Init_UnEquipItem does.
    /// </summary>
    [Command] public void Cmd_UnEquipDefendingItem()
    {
        _defendingItem = null;
    }

    /// <summary>
    /// True while _attackingItem holds an object; Init_EquipItem sends null for a weapon whose
    /// ItemData has no item object, which leaves this false.
    /// </summary>
    public bool isWeaponEquipped => _attackingItem != null;

    // The alternative weapon set is in hand (the equipment menu shows that set's weapon).
    public bool _useHeavyShield => _pCombat != null && _pCombat._isUsingAltWeapon;
    // Key in _equips of a weapon put on while the alternative set is in hand.
    public const string _altWeaponKey = "AltWeapon";
    // Key in _equips of a piece: its slot's name, or _altWeaponKey for a weapon while that set is in hand.
    string Return_EquipKey(ItemData _itemData) => _itemData._eSlots == ItemEquipType.Weapon && _useHeavyShield ? _altWeaponKey : _itemData._eSlots.ToString();

    // The local player's equipment, and the icon its menu shows for an empty slot.
    public static PlayerEquipment _current => Player._mainPlayer != null ? Player._mainPlayer._pEquipment : null;
    public Sprite _noItemIcon;

    // Shows or hides the renderers of the held weapon and shield.
    public void Toggle_AllHotbarWeapons(bool _show)
    {
        // A two-element array lets both held objects share one loop; a slot holding nothing is
        // skipped.
        foreach (GameObject _held in new[] { _attackingItem, _defendingItem })
        {
            if (_held == null)
                continue;
            // Inactive children are included, so renderers under disabled objects are switched too
            // and keep that state when those objects turn back on.
            foreach (Renderer _render in _held.GetComponentsInChildren<Renderer>(true))
                _render.enabled = _show;
        }
    }

    // Hides the held weapon for a while (e.g. during an emote or a skill).
    public void Toggle_WeaponRendererForTime(float _time)
    {
        // Each call starts its own coroutine, so with two overlapping calls the weapon reappears
        // when the earlier one ends.
        StartCoroutine(HideWeapon_ForTime(_time));
    }

    public IEnumerator HideWeapon_ForTime(float _time)
    {
        Toggle_AllHotbarWeapons(false);
        yield return new WaitForSeconds(_time);
        // Shows both held items afterwards, whatever state they had before the hide.
        Toggle_AllHotbarWeapons(true);
    }
    #endregion

    #region SERVER PROCESS
    // ====================================== Handling Appearance Change Effects ====================================== //
    // Appearance Sync From Server //
    // Will sync our Character Appearance for Everyone.
    // Client.. Will change color if Not Localplayer.
    public void OnEquipSyncChanged(EquipSyncStruct _old, EquipSyncStruct _new){
        // Only remote copies rebuild here; the owner already applied its buffs and visuals in
        // Init_Equip when it equipped the items.
        if (!this.isLocalPlayer){
            // Removes the buffs of every item object currently shown in the armour visuals before
            // Set_EquipParams_BySyncStructs adds the new set, so a piece that stays on is not
            // counted twice.
            for (int i = 0; i < _player._pVisual._equipArmor.Length; i++){
                if (_player._pVisual._equipArmor[i] != null){
                    ItemObject _itemObj = _player._pVisual._equipArmor[i].GetComponent<ItemObject>();

                    if (_pStats){
                        _pStats.RemoveItemBuffs(_itemObj); 
                    }
                }
            }

            // Set Parameters
            this.Set_EquipParams_BySyncStructs();
        }
    }
    #endregion

    // [CLIENT-ONLY]
    #region CLIENT PREDICTION
    #region Appearance
    // [CLIENT-ONLY] Appearance Sync From Client //
    // * COMMON *
    // Will add or remove ingame attachment appearance.
    [ClientCallback]
    public void Init_EquipSfx(EquipSfx _setSfx)
    {
        // Maps the two values to PlayerSound's base equip and unequip sounds.
        switch(_setSfx) 
        {
            case EquipSfx.EQUIP: _pSound.Handle_ItemSound(SoundAction.Base_Equip); break;
            case EquipSfx.REMOVE: _pSound.Handle_ItemSound(SoundAction.Base_Unequip); break;
        }
    }
    #endregion

    public void Awake() { }

    public void Update() { }

    // EXTENDED //
    #region EXTENDED METHODS
    public enum EquipSfx : byte { EQUIP, REMOVE }

    // * SERVER
    public void Set_EquipParams_BySyncStructs()
    {
        // Walks every slot index of the synced struct: a slot with a key other than string.Empty
        // adds buffs and a visual, and an empty key removes that slot's visual.
        for (int i = 0; i < _equipSyncStruct._keys.Length; i++){
            if (_equipSyncStruct._keys[i] != string.Empty){
                // Item Object
                ItemObject _newObject = ItemObject.Create(_equipSyncStruct._items[i]);
                if (_newObject){
                    if (_pStats){
                        _pStats.InitBonusBuff(_newObject,
                            _equipSyncStruct._items[i].ItemBuffs._matkBonus, 
                            _equipSyncStruct._items[i].ItemBuffs._wAtkBonus, 
                            _equipSyncStruct._items[i].ItemBuffs._mAtkBonus, 
                            _equipSyncStruct._items[i].ItemBuffs._wdefBonus, 
                            _equipSyncStruct._items[i].ItemBuffs._mdefBonus,
                            _equipSyncStruct._items[i].ItemBuffs._hpBonus,
                            _equipSyncStruct._items[i].ItemBuffs._vigorBonus		     
                        );
                    }

                    // [Clients Part]
                    // Visual Equips
                    if (!_pVisual) {
                        Destroy(_newObject.gameObject);
                    }else{
                        if (!this.isLocalPlayer){
                            _pVisual.Init_SetEquipVisual_ByScriptable(_equipSyncStruct._items[i]);
                        }else{
                            Destroy(_newObject.gameObject);
                        }
                    }
                }
            }else{
                if (_pVisual){
                    // The asset still stored for the cleared slot tells PlayerVisual which visual
                    // to take off, which is why Init_UnEquipItem leaves _scrip untouched.
                    ScriptableEquipment _scriptEquip = _equipSyncStruct._scrip[i];
                    
                    _pVisual.Cmd_RemoveEquipsVisual(_scriptEquip);
                }
            }
        }
    }

    // * CLIENT
    #region Equip Exe
    [ClientCallback] public void Init_EquipItem(ItemData _itemData)
    {
        // A null item does nothing.
        if (_itemData != null){
            #region Armor
            // Only slot names listed in Definitions.GetEquipSlotsList count as equipment; that
            // list also gives the slot's index in the sync arrays.
            if (Definitions.GetEquipSlotsList.ContainsKey(_itemData._eSlots.ToString())){
                // Sends the struct as it stands before this change; Init_Equip sends it again once
                // the slot below has been written.
                Init_SendEquipStruct(); // Suppose to track this independantly of function
                EquipSfx equipSFX = EquipSfx.EQUIP;

                int key = Definitions.GetEquipSlotsList[_itemData._eSlots.ToString()];
                // A filled slot is emptied first through Init_UnEquipItem, with the old item
                // looked up in the inventory by that slot's stored key and 0, and the sound
                // becomes the unequip one.
                if (this._equipSyncStruct._items[key] != null){
                    Init_UnEquipItem(_pInventory.GetItemData(this._equipSyncStruct._keys[key], 0));
                    equipSFX = EquipSfx.REMOVE;
                }

                // Clients should handle their own stuff :) but for armor..
                _equips[Return_EquipKey(_itemData)] = new EquipData { _slot = (int)_itemData._eSlots, _item = _itemData, _scrip = _itemData._eData };
                // A piece with no item object is sent as null, so the server's held field is
                // cleared rather than left on the old object.
                GameObject _heldObject = _itemData._itemObject ? _itemData._itemObject.gameObject : null;
                // Weapons go to the attacking field, and every other slot goes to the defending
                // one.
                if (_itemData._eSlots == ItemEquipType.Weapon) Cmd_EquipAttackingItem(_heldObject); else Cmd_EquipDefendingItem(_heldObject);
                
                // The coroutine runs up to its first wait and then resumes after the lines below
                // have written the slot, so the struct it sends at its end already holds this
                // item.
                StartCoroutine(Init_Equip(_itemData._eSlots.ToString(), _itemData, _itemData._eData));
            
                this._equipSyncStruct._keys[key] = _itemData._eSlots.ToString();
                this._equipSyncStruct._items[key] = _itemData;

                ScriptableEquipment _scrEquip = _itemData._eData;

                // Without an equipment asset, the slot keeps whatever asset _scrip held before.
                if (_scrEquip)
                    this._equipSyncStruct._scrip[key] = _scrEquip;

                if (_pSound){
                    // Example: with the buffer at 0, the sound plays and the buffer becomes 0.1; a
                    // second equip while it is still above zero stays silent.
                    if (this._equipSoundInitBuffer <= 0){
                        this._equipSoundInitBuffer = 0.1f;
                        this.Init_EquipSfx(equipSFX);
                    }
                }

                Debug.Log("This is an Equipment");
            #endregion
            }else{
                Debug.Log("This is not an Equipment decode it later");
            }
        }
    }

    // * COMMON
    [ClientCallback] public IEnumerator Init_Equip(string _key, ItemData _itemData, ScriptableEquipment _scriptEquip)
    {
        // Clears the equip visual, waits 0.1 seconds, then applies the new asset, so the new
        // visual goes on after a clear.
        if (_pVisual){
            _pVisual.Cmd_HandleEquipVisual(null);
            yield return new WaitForSeconds(0.1f);
            _pVisual.Cmd_HandleEquipVisual(_scriptEquip);
        }

        // Buffs are tied to the item's own object, which is what Init_UnEquipItem later passes to
        // RemoveItemBuffs.
        if (_pStats){
            _pStats.InitBonusBuff(_itemData._itemObject, 
                _itemData.ItemBuffs._matkBonus, 
                _itemData.ItemBuffs._wAtkBonus, 
                _itemData.ItemBuffs._mAtkBonus, 
                _itemData.ItemBuffs._wdefBonus, 
                _itemData.ItemBuffs._mdefBonus,
                _itemData.ItemBuffs._hpBonus,
                _itemData.ItemBuffs._vigorBonus		     
            );
        }

        // A second 0.1-second wait; by then the caller has finished writing the slot arrays.
        yield return new WaitForSeconds(0.1f);

        // Any exception from the sends is logged and swallowed, so the coroutine still ends.
        try{
            this.Init_SendEquipStruct();
            // The slot name lets the server decide whether the vanity struct must be cleared.
            this.Cmd_QueryEquipChange_VanityCheck(_key);
        }catch (System.Exception _errMSG) {
            Debug.Log("Error: " + _errMSG.Message);
        }
    }

    [ClientCallback] public void Init_UnEquipItem(ItemData _itemData)
    {
        if (_itemData != null){
            // Acts only when _equips holds an entry under the slot's enum name.
            if (_equips.ContainsKey(_itemData._eSlots.ToString()))
            {
                this.Init_EquipSfx(EquipSfx.REMOVE);

                // Visual
                if (_pVisual)					
                    _pVisual.Init_RemoveIndividualVisual(_itemData);

                // Item Stats
                if (_pStats)
                    _pStats.RemoveItemBuffs(_itemData._itemObject);

                // Function Start
                int key = Definitions.GetEquipSlotsList[_itemData._eSlots.ToString()];
                // Empties key and item but keeps _scrip, which Set_EquipParams_BySyncStructs on
                // other clients uses to remove the matching visual.
                this._equipSyncStruct._keys[key] = string.Empty;
                this._equipSyncStruct._items[key] = null;
                _equips.Remove(Return_EquipKey(_itemData));
                // A weapon clears the attacking field through a null equip; every other slot
                // clears the defending field.
                if (_itemData._eSlots == ItemEquipType.Weapon) Cmd_EquipAttackingItem(null); else Cmd_UnEquipDefendingItem();

                this.Init_SendEquipStruct();
            }
        }
    }
    #endregion

    #region Reserved Task
    // * CLIENT
    [ClientCallback] public void Init_SendEquipStruct()
    {
        // Always sends the whole struct, every slot, not just the changed one.
        this.Cmd_SyncEquipStruct(_equipSyncStruct);
    }

    // * SERVER
    [Command] public void Cmd_SyncEquipStruct(EquipSyncStruct _newStruct)
    {
        // Writing the SyncVar on the server is what makes Mirror send it to clients, where
        // OnEquipSyncChanged runs.
        this._equipSyncStruct = _newStruct;
    }

    [Command] public void Cmd_SyncVanityStruct(EquipSyncStruct _newStruct)
    {
        this._vanitySyncStruct = _newStruct;
    }

    [Command] public void Cmd_QueryEquipChange_VanityCheck(string _key)
    {
        // Equipping the vanity slot clears every vanity entry.
        if (_key == Definitions.GetEquipSlotsDictionary[(int)Definitions.EquipEnums.VANITY])
        {
            // Remove Vanity from List
            for (int i = 0; i < this._vanitySyncStruct._keys.Length; i++)
            {
                if (this._vanitySyncStruct._keys[i] != string.Empty)
                {
                    this._vanitySyncStruct._keys[i] = string.Empty;
                    this._vanitySyncStruct._items[i] = null;
                    this._vanitySyncStruct._scrip[i] = null;
                }
            }

            // Update Vanity
            this.Cmd_SyncVanityStruct(this._vanitySyncStruct);
        }else if (_key == Definitions.GetEquipSlotsDictionary[(int)Definitions.EquipEnums.HELM] ||
            _key == Definitions.GetEquipSlotsDictionary[(int)Definitions.EquipEnums.CHEST] ||
            _key == Definitions.GetEquipSlotsDictionary[(int)Definitions.EquipEnums.GLOVES] ||
            _key == Definitions.GetEquipSlotsDictionary[(int)Definitions.EquipEnums.PANTS] ||
            _key == Definitions.GetEquipSlotsDictionary[(int)Definitions.EquipEnums.BOOTS])
        {	
            // For helm, chest, gloves, pants or boots, the vanity struct is cleared only when that
            // slot's own vanity key is empty or null; if that slot holds a mogged item, all vanity
            // entries stay.
            if (this._vanitySyncStruct._keys[Definitions.GetEquipSlotsList[_key]] == string.Empty || this._vanitySyncStruct._keys[Definitions.GetEquipSlotsList[_key]] == null)
            {
                // Remove Vanity from List
                for (int i = 0; i < this._vanitySyncStruct._keys.Length; i++)
                {
                    if (this._vanitySyncStruct._keys[i] != string.Empty)
                    {
                        this._vanitySyncStruct._keys[i] = string.Empty;
                        this._vanitySyncStruct._items[i] = null;
                        this._vanitySyncStruct._scrip[i] = null;
                    }
                }	

                this.Cmd_SyncVanityStruct(this._vanitySyncStruct);
            }
        }
    }

    [ClientCallback] public void Init_TransmogItem(ItemData _itemData)
    {
        if (_itemData != null){
            // Only items whose sub-category equals the transmog entry of
            // Definitions.ItemSubCategories are handled.
            if (_itemData._subCategory == Definitions.ItemSubCategories[(int)Definitions.ItemSubCategory.TRANSMOG])
            {

                // With a vanity piece equipped, the current vanity visual is removed and the
                // transmog applied, unless the player carries a consumable; with none equipped,
                // the asset becomes the vanity visual directly.
                if (_equips.ContainsKey(Definitions.GetEquipSlotsDictionary[(int)Definitions.EquipEnums.VANITY])){
                    if (!_pInventory.GetConsummableItem){
                        // Visual Change
                        if (_pVisual){
                            _pVisual.Cmd_RemoveEquipsVisual(_pVisual.equipVisual._vanityEquip);
                            _pVisual.equipVisual._vanityEquip = null;
                            
                            _pVisual.Init_SetEquip_TransmogByScriptable(_itemData._eData);
                        }
                    }else{
                        // Client
                        _cBehaviour.Event_ClientNotification("Must not carry an object");
                    }
                }else{
                    // Client
                    if (_pVisual){
                        _pVisual.equipVisual._vanityEquip = _itemData._eData;
                        _pVisual.Init_SetEquip_Vis_ByScriptable(_itemData._eData);
                    }
                }

                // Server
                Debug.Log("Call Itemization");
                // The struct is sent both before and after the mogged item is written, so the last
                // of the two updates holds the item.
                this.Init_SendVanityStruct();

                // We Add Mogged Items on Vanity Struct.
                if (_pVisual)
                {
                    // Indexed by the asset's equip type cast to int, which lines up with arrays
                    // sized from the values of ItemEquipType.
                    _vanitySyncStruct._scrip[(int)_itemData._eData._equipType] = _itemData._eData;
                    _vanitySyncStruct._items[(int)_itemData._eData._equipType] = _itemData;
                }

                this.Init_SendVanityStruct();
            }else{
                Debug.Log("This is not an transmog item, do something else with it");
            }
        }
    }

    [ClientCallback] public void Init_SendVanityStruct()
    {
        this.Cmd_SyncVanityStruct(this._vanitySyncStruct);
    }
    #endregion
    #endregion
    #endregion
}

//what a player wears, slot by slot: the slot key, the item data and the equipment asset
[System.Serializable]
public class EquipSyncStruct
{
    /// <summary>
    /// Worked out once from the number of ItemEquipType values; the three arrays share this length
    /// and index, so index i in each describes the same slot.
    /// </summary>
    public static readonly int _slotCount = System.Enum.GetValues(typeof(ItemEquipType)).Length;

    /// <summary>
    /// Entries start null, not string.Empty; the code above writes string.Empty to mark a slot
    /// cleared, and the vanity check treats both as empty.
    /// </summary>
    public string[] _keys = new string[_slotCount];
    public ItemData[] _items = new ItemData[_slotCount];
    public ScriptableEquipment[] _scrip = new ScriptableEquipment[_slotCount];
}

//item sounds a player makes
public enum SoundAction { Base_Equip, Base_Unequip }
