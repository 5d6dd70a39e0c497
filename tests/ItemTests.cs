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

    static ItemMenuCell Page => Object.FindObjectOfType<ItemMenuCell>();

    /// The item page (key C opens the tab menu, E twice pages on to the items) lists the held items, each in the tab of its kind
    /// (the gear tab for gear); the item's entry there.
    static ItemListDataEntry Entry(ItemData data)
    {
        if (TabMenu._current == null) SceneTest.Input("key C", "frames 25", "key E", "frames 25", "key E");
        SceneTest.Input(ItemTab(data), "frames 1");
        return Page._slotContainer.GetComponentsInChildren<ItemListDataEntry>().Single(e => e._itemData == data);
    }

    /// A left click on the item's entry of the item page.
    static void Click(ItemData data) { Entry(data).OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null)); EngineLoop.RunFrames(1); }

    /// A click on a shown, clickable button.
    static void Click(UnityEngine.UI.Button button) { Assert.True(button.gameObject.activeSelf && button.interactable, button.name); button.onClick.Invoke(); }

    /// The item is chosen on the item page (a click on its entry opens the prompt window), one of the prompt's buttons is clicked, then its cancel button.
    static void Prompt(ItemData data, System.Func<ItemMenuCell, UnityEngine.UI.Button> button, int frames = 2)
    {
        Click(data);
        Click(button(Page));
        EngineLoop.RunFrames(frames);
        Click(Page._cancelButton);
    }

    static void Equip(ItemData data) => Prompt(data, p => p._equipButton, 30);

    void Drink() => Prompt(Inv._heldItems.Single(h => h._item == A._potion), p => p._useButton);

    void Wounded(int health) { _player._pStats._statStruct.maxHP = 100; _player._statusEntity._currentHealth = health; EngineLoop.RunFrames(2); }

    /// The item page opens on its gear tab, listing the sword held and not the potion; its consumables tab lists the potion only, its trade tab neither; an entry shows its tooltip while hovered.
    [Fact]
    public void TheItemPage_OpensOnTheGearTab_AndEachTabListsOnlyTheHeldItemsOfItsKind()
    {
        PickUp(Dropped(A._ironSword, 1));
        PickUp(Dropped(A._potion, 1));
        ItemData sword = Inv._heldItems[0], potion = Inv._heldItems[1];
        ItemData[] Listed(params string[] lines) { SceneTest.Input(lines.Append("frames 1").ToArray()); return Page._slotContainer.GetComponentsInChildren<ItemListDataEntry>().Select(e => e._itemData).ToArray(); }
        Assert.Equal(new[] { sword }, Listed("key C", "frames 25", "key E", "frames 25", "key E"));
        Assert.Same(Page._itemCell_gearContent, Page._slotContainer);
        Assert.True(Page._itemCellTabObject.activeSelf);
        Assert.Equal(new[] { potion }, Listed("click ItemMenuCell._inventoryTabButtons[1]"));
        Assert.Empty(Listed("click ItemMenuCell._inventoryTabButtons[2]"));
        Assert.Same(Page._itemCell_tradeContent, Page._slotContainer);

        // hovering the potion's entry shows the item tooltip; leaving it hides it
        SceneTest.Input("click ItemMenuCell._inventoryTabButtons[1]", "frames 1");
        var entry = Page._slotContainer.GetComponentInChildren<ItemListDataEntry>();
        entry.OnPointerEnter(null);
        Assert.Equal(1, ToolTipManager._current._itemToolTip._toolTipMenuElement._canvasGroup.alpha);
        entry.OnPointerExit(null);
        Assert.Equal(0, ToolTipManager._current._itemToolTip._toolTipMenuElement._canvasGroup.alpha);
    }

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

    /// The item page's drop button lays the chosen amount (typed in the quantity prompt, opened by its button) of the clicked item
    /// in front of the player and takes it from the stack; coins dropped by their button (no more than held) lie there as coins worth the amount; a negative amount drops nothing;
    /// the quantity prompt's apply button drops the typed amount too, and its cancel button closes it.
    [Fact]
    public void DroppingAnItemAndCurrency_LaysThemInTheWorld()
    {
        PickUp(Dropped(A._potion, 3));
        Inv.Cmd_AddCurrency(10);
        Click(Inv._heldItems[0]);
        Click(Page._itemPromptWindowElement.transform.Find("_quantityButton").GetComponent<UnityEngine.UI.Button>());
        SceneTest.Input("type ItemMenuCell._itemCell_quantityDropInputField -2");
        Click(Page._dropButton);
        SceneTest.Input("type ItemMenuCell._itemCell_quantityDropInputField -5");
        Click(Page.transform.Find("_dropCurrencyButton").GetComponent<UnityEngine.UI.Button>());
        Assert.Equal((3, 10), (Inv._heldItems[0]._quantity, Inv._heldCurrency));   // a negative amount drops nothing
        SceneTest.Input("type ItemMenuCell._itemCell_quantityDropInputField 2");
        Click(Page._dropButton);
        SceneTest.Input("type ItemMenuCell._itemCell_quantityDropInputField 50");
        Click(Page.transform.Find("_dropCurrencyButton").GetComponent<UnityEngine.UI.Button>());
        EngineLoop.RunFrames(2);

        Assert.Equal((1, 0), (Inv._heldItems[0]._quantity, Inv._heldCurrency));
        var lying = Inv._droppedItemObjects.Where(o => o != null && NetworkServer.spawned.ContainsKey(o.GetComponent<NetworkIdentity>().netId)).ToArray();
        Assert.Equal(2, lying.Single(o => o._foundItem == A._potion)._local_itemData._quantity);
        Assert.Equal(10, lying.Single(o => o._foundItem == A._coins)._currencyDropAmount);

        // the quantity prompt's apply drops the typed amount, and its cancel closes it
        SceneTest.Input("type ItemMenuCell._itemCell_quantityDropInputField 1", "click ItemMenuCell._applyQuantityButton", "click ItemMenuCell._cancelQuantityButton", "frames 2");
        Assert.Empty(Inv._heldItems);
        Assert.False(Page._itemCell_quantityPromptElement.isEnabled);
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

    /// A transmog piece lying in the world (its prefab's item data is of the transmog kind), picked up.
    ItemData Finery()
    {
        var drop = Object.Instantiate(A._finery._itemPrefab).GetComponent<ItemObject>();
        drop._isItemObjectPickUpable = true;
        NetworkServer.Spawn(drop.gameObject);
        PickUp(drop);
        return Inv._heldItems.Last(h => h._item == A._finery);
    }

    /// A transmog piece lying in the world is picked up; chosen on the item page, its transmog button puts on its look over the worn armour.
    [Fact]
    public void ATransmogPiece_ChosenOnTheItemPage_ChangesTheLook()
    {
        var finery = Finery();
        Equip(Held(A._armor));

        Prompt(finery, p => p._transmogButton, 30);

        Assert.Same(A._finery, _player._pVisual.equipVisual._vanityEquip);
        Assert.Same(A._finery, _player._pEquipment._vanitySyncStruct._scrip[(int)ItemEquipType.Chest]);
        Assert.Same(A._armor, _player._pEquipment._equipSyncStruct._scrip[(int)ItemEquipType.Chest]);
    }

    /// A potion's prompt hides the gear buttons; a sword's prompt shows them again: it is equipped and removed, and a transmog piece put on.
    [Fact]
    public void AfterAPotion_GearIsEquippedRemovedAndTransmogged()
    {
        PickUp(Dropped(A._potion, 1));
        var finery = Finery();
        Drink();
        var sword = Held(A._weapon);
        Equip(sword);
        Assert.Same(sword, _player._pEquipment._equipSyncStruct._items[(int)ItemEquipType.Weapon]);
        Prompt(sword, p => p._removeButton);
        Assert.Null(_player._pEquipment._equipSyncStruct._items[(int)ItemEquipType.Weapon]);
        Equip(Held(A._armor));
        Prompt(finery, p => p._transmogButton, 30);
        Assert.Same(A._finery, _player._pVisual.equipVisual._vanityEquip);
    }

    /// The worn transmog piece has no gear buttons; an unworn copy of it is still put on.
    [Fact]
    public void AnUnwornCopyOfTheWornTransmogPiece_IsStillPutOn()
    {
        ItemData first = Finery(), second = Finery();
        Equip(Held(A._armor));
        Prompt(first, p => p._transmogButton, 30);
        Click(first);
        Assert.False(Page._transmogButton.gameObject.activeSelf);
        Click(Page._cancelButton);
        Prompt(second, p => p._transmogButton, 30);
        Assert.Same(second, _player._pEquipment._vanitySyncStruct._items[(int)ItemEquipType.Chest]);
    }

    /// Below level 7 a hide toggle is put back and hides nothing; the program goes on.
    [Fact]
    public void AHideToggleBelowLevel7_IsRefused()
    {
        Equip(Held(A._armor));
        SceneTest.Input("set ItemMenuCell._hideChestToggle true", "frames 2");
        Assert.False(Page._hideChestToggle.isOn);
        Assert.True(_player._pVisual._equipArmor[(int)ItemEquipType.Chest].activeSelf);
    }

    /// The start's uncommon Iron Sword lies in the world, is picked up and worn, coloured by its rarity.
    [Fact]
    public void TheUncommonIronSword_IsPickedUpAndWorn_WithoutAnError()
    {
        string errors = Errors(() => { PickUp(Dropped(A._ironSword, 1)); Equip(Inv._heldItems.Single()); });
        Assert.Same(A._ironSword, _player._pEquipment._equipSyncStruct._scrip[(int)ItemEquipType.Weapon]);
        Assert.True(errors.Length == 0, errors);
    }

    /// A chest of the map, opened by the interact key, drops its loot to the player, each entry once and only
    /// from the table's gear, and its coins in full; two seconds later it hides, and once its reset time has passed it stands closed again.
    [Fact]
    public void OpeningAChest_GivesItsLoot()
    {
        var go = new GameObject("Chest");
        go.AddComponent<NetworkIdentity>();
        go.AddComponent<BoxCollider>();
        var chest = go.AddComponent<ItemDropEntity_Chest>();
        chest._itemDrops = new[] { new ItemDrop { _itemData = new ItemData { _useLootTable = true }, _dropChance = 100 },
            new ItemDrop { _itemData = new ItemData { _useLootTable = true }, _dropChance = 100 } };
        chest._lootTableOverride = A._loot;
        chest._currencyRate = 1;
        (chest._currencyDrop, chest._currentCoinRate) = (5, 2);   // two pickups of 2 and one of 1
        chest._currentResetTimer = 1;
        GameManager._current._consumableScripts = new ScriptableItem[] { A._potion };
        SceneFill.FillObject(go);
        NetworkServer.Spawn(go);
        EngineLoop.RunFrames(1);

        Interact(chest);
        Assert.True(chest._isChestOpen);
        var saved = NetGameWrapper._NetGame.Load_PlayerData(_player.netIdentity, false).Item1;
        Assert.Equal(new[] { ItemType.Gear, ItemType.Gear }, saved._inventoryData._inventoryGear.Select(g => g._itemType));
        Assert.Empty(saved._inventoryData._inventoryConsumable);

        EngineLoop.RunSeconds(2.5f);
        Assert.Equal(5, GameManager._current._personalCurrencyHeldServer);
        Assert.True(chest._isChestHidden);
        EngineLoop.RunSeconds(1);
        Assert.False(chest._isChestHidden || chest._isChestOpen);
        Assert.Equal(Vector3.one, chest.GetComponentInChildren<LerpScale>(true).setScale);
    }

    /// Shift + click on a consumable's entry of the item page puts it into the next quick slot; its key uses it.
    [Fact]
    public void AnItemInAQuickSlot_IsUsedByItsKey()
    {
        PickUp(Dropped(A._potion, 2));
        Wounded(40);
        Entry(Inv._heldItems[0]);
        UnityEngine.Input.Press(KeyCode.LeftShift);
        EngineLoop.RunFrames(1);
        Click(Inv._heldItems[0]);
        UnityEngine.Input.Release(KeyCode.LeftShift);
        EngineLoop.RunFrames(2);
        Assert.Equal("Health Potion", QuickItemActionBarGUI._current._quickItemSlots[0]._setItemName);

        SceneTest.Input("key F1");
        Assert.Equal((90, 1), (_player._statusEntity._currentHealth, Inv._heldItems[0]._quantity));
    }
}
