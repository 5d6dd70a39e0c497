using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

/// Inventory, equipment and consumables in a hosted game, through the handlers the game's
/// interface and interact key call.
public class ItemTests : SceneTest
{
    readonly Player _player;
    PlayerInventory Inv => _player._pInventory;
    static Assets A => FirstScene._assets;

    public ItemTests()
    {
        InputFile("host-game.txt");
        _player = Player._mainPlayer;
        // The prefab's gravity and reach, 0 in the start: with them the player stands grounded and reaches 4 units ahead.
        _player._pMove.gravityScale = _player._pMove.defaultGravScale = _player._pMove._gravMultiply = 1f;
        _player._pTargeting._targeterCastLength = 2f;
    }

    /// An item lying on the ground as the server spawns a dropped one.
    ItemObject Dropped(ScriptableItem item, int quantity)
    {
        var drop = Object.Instantiate(item._itemPrefab).GetComponent<ItemObject>();
        drop._isItemObjectPickUpable = true;
        drop.Client_SetLocalItemData(Inv.Create_ItemData(item._itemName, quantity));
        NetworkServer.Spawn(drop.gameObject);
        EngineLoop.RunFrames(1);
        return drop;
    }

    /// The player stands facing the thing, two units away, and presses the interact key.
    void Interact(Component thing)
    {
        thing.transform.position = _player.transform.position + _player.transform.forward * 2f;
        SceneTest.Input("key " + InputControlManager.current._interact, "frames 2");
    }

    void PickUp(ItemObject drop) => Interact(drop);

    ItemData Held(ScriptableItem item, int bonus = 0)
    {
        var data = Inv.Create_ItemData(item._itemName, 1);
        data.ItemBuffs._wAtkBonus = data.ItemBuffs._wdefBonus = bonus;   // rolled on the piece
        Inv._heldItems.Add(data);
        return data;
    }

    /// The item is chosen on the item page (its entry opens the prompt window), one of the prompt's buttons is clicked, then its cancel button.
    static void Prompt(ItemData data, System.Func<ItemMenuCell, UnityEngine.UI.Button> button, int frames = 2)
    {
        var page = Object.FindObjectOfType<ItemMenuCell>();
        var go = new GameObject("_inventoryEntry");
        go.SetActive(false);
        var entry = go.AddComponent<ItemListDataEntry>();
        (entry._itemData, entry._entryType) = (data, ItemListEntryType.Inventory_Entry);
        page.Init_ItemPromptWindow(entry);
        button(page).onClick.Invoke();
        EngineLoop.RunFrames(frames);
        page._cancelButton.onClick.Invoke();
    }

    static void Equip(ItemData data) => Prompt(data, p => p._equipButton, 30);

    void Drink() => Prompt(Inv._heldItems.Single(h => h._item == A._potion), p => p._useButton);

    void Wounded(int health) { _player._pStats._statStruct.maxHP = 100; _player._statusEntity._currentHealth = health; EngineLoop.RunFrames(2); }

    [Fact]
    public void PickingUpAnItemOnTheGround_PutsItIntoTheInventoryAndTakesItOutOfTheWorld()
    {
        var drop = Dropped(A._potion, 2);
        PickUp(drop);

        var held = Assert.Single(Inv._heldItems);
        Assert.Equal(("Health Potion", 2), (held._itemName, held._quantity));
        Assert.True(drop == null);
    }

    /// A kind already held stacks onto its stack, even on a full tab; a new kind needs a free slot of its tab, else it stays on the ground.
    [Fact]
    public void PickingUp_StacksOntoTheHeldKindOnAFullTab_AndLeavesANewKind()
    {
        for (int i = 0; i < 11; i++) Inv.Add_Item(new ItemData { _item = A._potion, _itemName = "Herb " + i, _itemType = ItemType.Consumable });
        PickUp(Dropped(A._potion, 2));
        PickUp(Dropped(A._potion, 1));
        Assert.Equal((3, 12), (Inv._heldItems.Single(h => h._itemName == "Health Potion")._quantity, Inv._usedConsumableItemSlots));

        var dye = Dropped(A._dye, 1);
        PickUp(dye);
        Assert.True(dye != null);
        Assert.DoesNotContain(Inv._heldItems, h => h._itemName == "Red Dye");
    }

    /// Gear picked up is held in the gear tab; equipped from there it is worn with its stats.
    [Fact]
    public void PickedUpGear_IsEquippedWithItsStats_UnequippingTakesThemOff()
    {
        var drop = Dropped(A._weapon, 1);
        drop._local_itemData.ItemBuffs._wAtkBonus = 4;   // rolled on the piece
        PickUp(drop);
        var sword = Assert.Single(Inv._heldItems);
        Assert.Equal(1, Inv._usedEquipmentSlots);
        Equip(sword);
        Assert.True(_player._pEquipment.isWeaponEquipped);
        Assert.Same(sword, _player._pEquipment._equipSyncStruct._items[(int)ItemEquipType.Weapon]);
        Assert.Equal(4, _player._pStats._statStruct._atk);

        Prompt(sword, p => p._removeButton);
        Assert.Null(_player._pEquipment._equipSyncStruct._items[(int)ItemEquipType.Weapon]);
        Assert.Equal(0, _player._pStats._statStruct._atk);
    }

    /// Putting a piece into a filled slot takes the worn one off first, whichever of them is held first.
    [Fact]
    public void EquippingIntoAFilledSlot_SwapsThePiecesAndTheirStats()
    {
        ItemData shirt = Held(A._armor, 3), better = Held(A._armor, 8);
        Equip(shirt);
        Equip(better);
        Assert.Equal(8, _player._pStats._statStruct._def);
        Equip(shirt);
        Assert.Same(shirt, _player._pEquipment._equipSyncStruct._items[(int)ItemEquipType.Chest]);
        Assert.Equal(3, _player._pStats._statStruct._def);
    }

    [Fact]
    public void UsingAHealthPotion_HealsThePlayerUpToTheMaximumAndUsesOneUp()
    {
        PickUp(Dropped(A._potion, 2));
        Wounded(40);
        Drink();
        Assert.Equal(90, _player._statusEntity._currentHealth);
        Drink();
        Assert.Equal(100, _player._statusEntity._currentHealth);
    }

    /// A potion whose level requirement the player doesn't meet does nothing; the last one used frees its slot.
    [Fact]
    public void APotionRefusedOrUsedUp_NeitherHealsNorIsUsed()
    {
        PickUp(Dropped(A._potion, 1));
        Wounded(10);
        A._potion._levelRequirement = 99;
        Drink();
        Assert.Equal((10, 1), (_player._statusEntity._currentHealth, Inv._heldItems[0]._quantity));

        A._potion._levelRequirement = 0;
        Drink();
        Assert.Equal((60, 0), (_player._statusEntity._currentHealth, Inv._usedConsumableItemSlots));
        Assert.Empty(Inv._heldItems);
    }

    /// The drop prompt lays the item in front of the player and takes it from the stack; dropped
    /// coins (no more than held) lie there as coins worth the amount.
    [Fact]
    public void DroppingAnItemAndCurrency_LaysThemInTheWorld()
    {
        PickUp(Dropped(A._potion, 3));
        Inv.Cmd_DropItem(Inv._heldItems[0], 2);
        Inv.Cmd_AddCurrency(10);
        Inv.Cmd_DropCurrency(50);
        EngineLoop.RunFrames(2);

        Assert.Equal((1, 0), (Inv._heldItems[0]._quantity, Inv._heldCurrency));
        var lying = Inv._droppedItemObjects.Where(o => o != null && NetworkServer.spawned.ContainsKey(o.GetComponent<NetworkIdentity>().netId)).ToArray();
        Assert.Equal(2, lying.Single(o => o._foundItem == A._potion)._local_itemData._quantity);
        Assert.Equal(10, lying.Single(o => o._foundItem == A._coins)._currencyDropAmount);
    }

    void Use(ScriptableConsumable item) { Inv.Add_Item(Inv.Create_ItemData(item._itemName, 1)); Prompt(Inv._heldItems.Single(h => h._item == item), p => p._useButton); }

    [Fact]
    public void ReadingASkillScroll_TeachesItsSkill()
    {
        Use(A._scroll);
        Assert.True(_player._statusEntity._Skills.Skill_NameExist("Fireball"));
        Assert.Empty(Inv._heldItems);
    }

    [Fact]
    public void ReadingAClassTome_GivesItsClass()
    {
        Use(A._tome);
        Assert.Equal("Mage", _player._pStats._class._className);
    }

    [Fact]
    public void UsingAnArmorDye_ColoursTheWornArmour()
    {
        Equip(Held(A._armor));
        Use(A._dye);
        var chest = _player._pVisual._equipArmor[(int)ItemEquipType.Chest].GetComponentInChildren<Renderer>();
        Assert.Equal(120f, chest.material.GetFloat(PlayerRaceModel._HUE));
    }

    /// The inventory's hide toggle (from level 7) hides the worn piece and shows it again.
    [Fact]
    public void HidingAnArmorPiece_HidesItsModelAndShowingBringsItBack()
    {
        Equip(Held(A._armor));
        var chest = _player._pVisual._equipArmor[(int)ItemEquipType.Chest];
        _player._pStats._currentLevel = 7;
        SceneTest.Input("set ItemMenuCell._hideChestToggle true", "frames 2");
        Assert.False(chest.activeSelf);
        Assert.True(_player._pVisual._raceModelContainer.gameObject.activeSelf);
        SceneTest.Input("set ItemMenuCell._hideChestToggle false", "frames 2");
        Assert.True(chest.activeSelf);
    }

    /// A transmog piece lying in the world is picked up; chosen on the item page, its transmog button puts on its look over the worn armour.
    [Fact]
    public void ATransmogPiece_ChosenOnTheItemPage_ChangesTheLook()
    {
        Equip(Held(A._armor));
        var drop = Object.Instantiate(A._finery._itemPrefab).GetComponent<ItemObject>();
        drop._isItemObjectPickUpable = true;
        NetworkServer.Spawn(drop.gameObject);
        PickUp(drop);
        var finery = Inv._heldItems.Single(h => h._item == A._finery);

        Prompt(finery, p => p._transmogButton, 30);

        Assert.Same(A._finery, _player._pVisual.equipVisual._vanityEquip);
        Assert.Same(A._finery, _player._pEquipment._vanitySyncStruct._scrip[(int)ItemEquipType.Chest]);
        Assert.Same(A._armor, _player._pEquipment._equipSyncStruct._scrip[(int)ItemEquipType.Chest]);
    }

    /// A chest of the map, opened by the interact key, drops its loot to the player.
    [Fact]
    public void OpeningAChest_GivesItsLoot()
    {
        var go = new GameObject("Chest");
        go.AddComponent<NetworkIdentity>();
        go.AddComponent<BoxCollider>();
        var chest = go.AddComponent<ItemDropEntity_Chest>();
        chest._itemDrops = new[] { new ItemDrop { _itemData = new ItemData { _useLootTable = true } } };
        chest._lootTableOverride = A._loot;
        chest._currencyRate = 1;
        SceneFill.FillObject(go);
        NetworkServer.Spawn(go);
        EngineLoop.RunFrames(1);

        Interact(chest);
        Assert.True(chest._isChestOpen);
        var saved = NetGameWrapper._NetGame.Load_PlayerData(_player.netIdentity, false).Item1;
        Assert.Equal(ItemType.Gear, saved._inventoryData._inventoryGear.Single()._itemType);
    }

    /// Shift + click on a consumable's inventory entry puts it into the next quick slot; its key uses it.
    [Fact]
    public void AnItemInAQuickSlot_IsUsedByItsKey()
    {
        PickUp(Dropped(A._potion, 2));
        Wounded(40);
        var go = new GameObject("_inventoryEntry");
        go.SetActive(false);
        var entry = go.AddComponent<ItemListDataEntry>();
        (entry._itemData, entry._entryType, entry._holdingLeftShift) = (Inv._heldItems[0], ItemListEntryType.Inventory_Entry, true);
        entry.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
        EngineLoop.RunFrames(2);
        Assert.Equal("Health Potion", QuickItemActionBarGUI._current._quickItemSlots[0]._setItemName);

        SceneTest.Input("key F1");
        Assert.Equal((90, 1), (_player._statusEntity._currentHealth, Inv._heldItems[0]._quantity));
    }
}
