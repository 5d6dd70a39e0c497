using System;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine.EventSystems;
using UnityEngine;
using Xunit;

/// <summary>NPC services in a hosted game: talking to an NPC, buying from a shopkeep, item storage.</summary>
public class NpcTests : SceneTest
{
    readonly Player _player;

    public NpcTests()
    {
        InputFile("host-game.txt");
        _player = Player._mainPlayer;
        Grounded();
    }

    /// <summary>The prefab's gravity and reach, 0 in the start: with them the player stands grounded and reaches 4 units ahead.</summary>
    static void Grounded()
    {
        var player = Player._mainPlayer;
        player._pMove.gravityScale = player._pMove.defaultGravScale = player._pMove._gravMultiply = 1f;
        player._pTargeting._targeterCastLength = 2f;
    }

    /// <summary>A town NPC, as the map holds it: a networked friendly NPC with its dialog trigger and its body.</summary>
    static DialogTrigger Npc(string name, ScriptableDialogData dialog)
    {
        var go = new GameObject(name);
        go.AddComponent<NetworkIdentity>();
        go.AddComponent<NetNPC>()._npcName = name;
        go.AddComponent<CapsuleCollider>();
        var trigger = go.AddComponent<DialogTrigger>();
        trigger._scriptDialogData = dialog;
        SceneFill.FillObject(go);
        NetworkServer.Spawn(go);
        return trigger;
    }

    /// <summary>The local player stands facing the NPC, two units away, and presses its interact key.</summary>
    static void Interact(Component npc)
    {
        Transform player = Player._mainPlayer.transform;
        npc.transform.position = player.position + player.forward * 2f;
        Press(1);
    }

    static void Press(int framesAfter = 30) { Input("key " + InputControlManager.current._interact); EngineLoop.RunFrames(framesAfter); }


    /// <summary>A shopkeep NPC: its dialog data names the store, so talking to it opens the shop.</summary>
    static DialogTrigger Shopkeep()
    {
        var dialog = ScriptableObject.CreateInstance<ScriptableDialogData>();
        dialog._dialogBranches = FirstScene._assets._dialog._dialogBranches;
        dialog._scriptableShopkeep = FirstScene._assets._shopkeep;
        return Npc("Greeter", dialog);
    }

    /// <summary>A click on one of the shop window's tab buttons.</summary>
    static void Tab(string button) => Input("click ShopkeepManager." + button);

    /// <summary>A click on the shop's listing of the item: the first selects it, the second buys.</summary>
    static void ClickEntry(string item)
    {
        var entry = ShopkeepManager._current._listDataEntries.First(e => e._scriptableItem._itemName == item);
        entry.OnPointerDown(null);
        EngineLoop.RunFrames(1);
    }

    int Potions => _player._pInventory._heldItems.Where(i => i._itemName == "Health Potion").Sum(i => i._quantity);

    [Fact]
    public void TalkingToAnNpc_ShowsItsLinesOneAfterTheOther_AndClosesAtTheEnd()
    {
        var box = DialogManager._current;
        string errors = Errors(() =>
        {
            Interact(Npc("Greeter", FirstScene._assets._dialog));
            EngineLoop.RunFrames(30);
            Assert.True(box._isDialogEnabled && _player._inUI);
            Assert.Equal("Welcome to town!", box._dialogTextField.text);
            Assert.Equal("Greeter", box._characterNameText.text);

            Press(); Press();     // the first press after a line is typed completes it, the next goes on
            Assert.Equal("Safe travels.", box._dialogTextField.text);
            Press(); Input("key Return", "frames 30");   // the interact key would, in the same frame, talk to the NPC again
        });
        Assert.False(box._isDialogEnabled);
        Assert.False(_player._inUI);
        Assert.True(errors.Length == 0, errors);
    }

    [Fact]
    public void AnNpcOnItsRoute_WaitsAtEachPoint_ThenGoesOnToItsNextPoint_AndRoundAgain()
    {
        // A town NPC walking a route of two points 0.3 apart (each reached where it stands), waiting 20 frames at each.
        var go = new GameObject("Walker");
        go.SetActive(false);
        go.AddComponent<NetworkIdentity>();
        var npc = go.AddComponent<NetNPC>();
        go.AddComponent<Animator>();
        go.AddComponent<UnityEngine.AI.NavMeshAgent>();
        go.AddComponent<NetworkNavMeshAgent>();
        SceneFill.FillObject(go);
        go.transform.position = new Vector3(20, 0, 20);
        var route = new[] { new Vector3(20, 0, 20), new Vector3(20.3f, 0, 20) }.Select((at, i) =>
        {
            var point = new GameObject("Waypoint " + i).AddComponent<FriendlyNPCNavigationPoint>();
            point.transform.position = at;
            (point._nextWaypoint, point._bufferDelayTime) = (1 - i, 20);
            return point;
        }).ToArray();
        typeof(NetNPC).GetField("_navigationWaypoints", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(npc, route);
        typeof(NetNPC).GetField("_hasNavigation", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(npc, true);
        go.SetActive(true);
        NetworkServer.Spawn(go);

        EngineLoop.RunFrames(5);
        Assert.Equal((0, false), (npc._currentWaypoint, npc._isMoving));   // waiting at the first point
        EngineLoop.RunFrames(25);
        Assert.Equal(1, npc._currentWaypoint);                               // then on to the second
        EngineLoop.RunFrames(20);
        Assert.Equal(0, npc._currentWaypoint);                               // and, its wait there over, back to the first
        Assert.Equal(route[1].transform.position, go.transform.position);
    }

    [Fact]
    public void BuyingFromAShopkeep_TakesThePriceAndPutsTheItemInTheInventory()
    {
        var shop = ShopkeepManager._current;
        _player._pInventory.Cmd_AddCurrency(25);
        string errors = Errors(() =>
        {
            Interact(Shopkeep());
            Assert.True(shop._isOpen);
            Assert.Empty(shop._listDataEntries);          // the gear tab: the store has no gear
            Tab("_consumableTabButton");
            Assert.Equal(new[] { "Health Potion" }, shop._listDataEntries.Select(e => e._scriptableItem._itemName));
            Assert.Equal(10, shop._listDataEntries[0]._itemData._itemValue);

            ClickEntry("Health Potion"); ClickEntry("Health Potion");
            EngineLoop.RunFrames(10);
        });
        Assert.Equal(15, _player._pInventory._heldCurrency);
        Assert.Equal(1, Potions);
        Assert.True(errors.Length == 0, errors);
    }

    /// <summary>With 10 coins the player talks to a shopkeep and buys its one potion on the consumable tab.</summary>
    DialogTrigger BuyTheOnlyPotion()
    {
        _player._pInventory.Cmd_AddCurrency(10);
        var npc = Shopkeep();
        Interact(npc);
        Tab("_consumableTabButton");
        ClickEntry("Health Potion");
        Input("click ShopkeepManager._purchaseButton");
        return npc;
    }

    /// <summary>Talking on to the end of the greeter's lines, as in the first test.</summary>
    static void TalkToTheEnd() { EngineLoop.RunFrames(30); Press(); Press(); Press(); Input("key Return", "frames 30"); }

    [Fact]
    public void EndingAShopkeepsDialog_ClosesTheShop_AndTheInteractKeyTalksAgain()
    {
        var npc = Shopkeep();
        Interact(npc);
        Assert.True(ShopkeepManager._current._isOpen);
        TalkToTheEnd();
        Assert.False(ShopkeepManager._current._isOpen);
        Interact(npc);
        Assert.True(DialogManager._current._isDialogEnabled && ShopkeepManager._current._isOpen);
    }

    [Fact]
    public void ASoldOutItem_IsBackInStock_AfterTheShopsTimer()
    {
        var shop = ShopkeepManager._current;
        var npc = BuyTheOnlyPotion();
        TalkToTheEnd();
        EngineLoop.RunSeconds(11);
        Interact(npc);
        Tab("_consumableTabButton");
        Assert.Equal(1, shop._listDataEntries.Single()._itemData._quantity);
    }

    [Fact]
    public void PressingWhileALineIsTyped_AndAfterIt_LogsNoError()
    {
        string errors = Errors(() =>
        {
            Interact(Npc("Greeter", FirstScene._assets._dialog));
            Press(2);     // "Welcome to town!" is still being typed
            for (int i = 0; i < 4; i++) Press();
        });
        Assert.True(errors.Length == 0, errors);
    }

    [Fact]
    public void BuyingWithoutEnoughCurrency_IsRefused()
    {
        _player._pInventory.Cmd_AddCurrency(5);
        Interact(Shopkeep());
        Tab("_consumableTabButton");
        ClickEntry("Health Potion"); ClickEntry("Health Potion");
        Assert.Equal(5, _player._pInventory._heldCurrency);
        Assert.Equal(0, Potions);
    }

    /// <summary>A service of the map (a storage keeper, a vanity mirror), as the map holds it: an interact trigger whose event opens its window; the player interacts with it.</summary>
    static void UseService(string name, UnityEngine.Events.UnityAction open)
    {
        var go = new GameObject(name);
        go.AddComponent<NetworkIdentity>();
        go.AddComponent<BoxCollider>();
        var service = go.AddComponent<NetTrigger>();
        SceneFill.FillObject(go);
        service._triggerEnabled = service._requireInteractionKey = true;
        service._OnTriggerEvent.AddListener(open);
        NetworkServer.Spawn(go);
        Interact(service);
    }

    static ItemStorageManager Storage()
    {
        UseService("Storage Keeper", ItemStorageManager._current.Open_StorageWindow);
        Assert.True(ItemStorageManager._current._isOpen);
        return ItemStorageManager._current;
    }

    ItemData GivePotion()
    {
        _player._pInventory.Add_Item(_player._pInventory.Create_ItemData("Health Potion", 1));
        return _player._pInventory._heldItems.Last(i => i._itemName == "Health Potion");
    }

    [Fact]
    public void StoringAnItem_MovesItIntoStorage_AndTakingItMovesItBack()
    {
        ItemStorageManager storage = null;
        string errors = Errors(() =>
        {
            storage = Storage();
            Assert.True(storage.Store_Item(GivePotion()));
            EngineLoop.RunFrames(30);
            Assert.Equal(0, Potions);
            ItemData stored = Assert.Single(storage._itemDatas_01);
            Assert.Equal("Health Potion", stored._itemName);
            Assert.Single(storage._storageListEntries);

            Assert.True(storage.Take_Item(stored));
            EngineLoop.RunFrames(30);
        });
        Assert.Equal(1, Potions);
        Assert.Empty(storage._itemDatas_01);
        Assert.Empty(storage._storageListEntries);
        Assert.True(errors.Length == 0, errors);
    }

    [Fact]
    public void StoringIntoAFullStorageTab_IsRefused_AndKeepsTheItemHeld()
    {
        var storage = Storage();
        for (int i = 0; i < 7; i++) { storage.Store_Item(GivePotion()); EngineLoop.RunFrames(30); }   // the consumables' page holds 7
        Assert.False(storage.Store_Item(GivePotion()));
        Assert.Equal(1, Potions);
        Assert.Equal(7, storage._itemDatas_01.Count);
    }

    /// <summary>A left click on a held item's entry of the item page (key C opens the tab menu, E twice pages on to the items), in its kind's tab.</summary>
    static void ClickInventoryEntry(ItemData item, int pointerId = -1)
    {
        Input("key C", "frames 25", "key E", "frames 25", "key E", ItemTab(item));
        var page = UnityEngine.Object.FindObjectOfType<ItemMenuCell>();
        page._slotContainer.GetComponentsInChildren<ItemListDataEntry>().Single(e => e._itemData == item).OnPointerDown(new PointerEventData(null) { pointerId = pointerId });
    }

    [Fact]
    public void BuyingLowersTheStock_SellingPays_AndTheSoldItemIsBoughtBack()
    {
        var shop = ShopkeepManager._current;
        var npc = BuyTheOnlyPotion();
        Assert.Equal(0, shop._listDataEntries.Single()._itemData._quantity);      // sold out
        Assert.DoesNotContain("Health Potion", npc.GetComponent<NetNPC>()._vendorItems.Keys);

        ClickInventoryEntry(_player._pInventory._heldItems.Single());
        Input("click ShopkeepManager._sellQuantityOneButton");
        Assert.Equal((0, 10), (Potions, _player._pInventory._heldCurrency));

        Tab("_buybackButton");
        ClickEntry("Health Potion"); ClickEntry("Health Potion");
        Assert.Equal((1, 0), (Potions, _player._pInventory._heldCurrency));
        Assert.Empty(npc.GetComponent<NetNPC>()._syncBuybackItems);
    }

    /// <summary>The program ends and starts again; the same character hosts a game.</summary>
    static void Restart()
    {
        NetworkManager.singleton.StopHost();
        EngineLoop.Reset();
        FirstScene.Build();
        EngineLoop.RunFrames(2);
        Input("call CharacterSelectListDataEntry.Select_CharacterData", "call MainMenuManager.Init_SingleplayerHost", "frames 120");
        Grounded();
    }

    [Fact]
    public void StoredItems_AreKeptOverARestart()
    {
        Storage().Store_Item(GivePotion());
        EngineLoop.RunFrames(30);
        Restart();

        var storage = Storage();
        Assert.True(storage.Take_Item(Assert.Single(storage._itemDatas_01)));
        Assert.Equal(1, Player._mainPlayer._pInventory._heldItems.Where(i => i._itemName == "Health Potion").Sum(i => i._quantity));
    }

    /// <summary>Shift + a right press (pointer -2) on a held gear piece's entry of the item page, with the storage open, stores it; three are kept over a restart.</summary>
    [Fact]
    public void StoringFromTheItemPage_PutsTheItemIntoStorage_KeptOverARestart()
    {
        string[] gear = { "Iron Sword", "Bow", "Festive Finery" };
        foreach (var name in gear) _player._pInventory.Add_Item(_player._pInventory.Create_ItemData(name, 1));
        Storage();
        string errors = Errors(() =>
        {
            UnityEngine.Input.Press(KeyCode.LeftShift);
            foreach (var item in _player._pInventory._heldItems.ToArray()) { ClickInventoryEntry(item, -2); Input("key C", "frames 30"); }
            UnityEngine.Input.Release(KeyCode.LeftShift);
        });
        Assert.True(errors.Length == 0, errors);
        Assert.Empty(_player._pInventory._heldItems);
        Restart();
        Assert.Equal(gear, Storage()._itemDatas.Select(i => i._itemName));
    }

    /// <summary>The enchanter NPC's second dialog choice opens the enchanter; an inventory item put in its slot is enchanted for its price.</summary>
    [Fact]
    public void EnchantingAnItem_ChargesItsPrice_AndIsRefusedWithoutIt()
    {
        var sword = _player._pInventory.Create_ItemData("Iron Sword", 1);
        _player._pInventory.Add_Item(sword);
        var dialog = ScriptableObject.CreateInstance<ScriptableDialogData>();
        dialog._dialogBranches = new[] { new DialogBranch { _branchTag = "enchant", _dialogHistory = new[] {
            new Dialog { _npcId = "Enchanter", _dialogText = "Shall I enchant?", _isSelectionDialog = true, _dialogSelections = new[] { new DialogSelection { _selectionText = "Later" }, new DialogSelection { _selectionText = "Enchant", _enchanter = true } } } } } };
        Interact(Npc("Enchanter", dialog));
        Input("click DialogManager._selectionButtons[1]");
        Assert.True(EnchanterManager._current._isOpen);

        ClickInventoryEntry(sword);
        _player._pInventory.Cmd_AddCurrency(99);
        EngineLoop.RunFrames(1);
        Input("click EnchanterManager._enchantItemButton");
        Assert.Empty(sword._itemStatus._status);                            // 100 asked, 99 held
        _player._pInventory.Cmd_AddCurrency(1);
        Input("frames 1", "click EnchanterManager._enchantItemButton");
        Assert.Equal((1, 0), (sword._itemStatus._status.Count, _player._pInventory._heldCurrency));
    }

    /// <summary>The storage window's gear, consumables and trade tabs each switch to their items.</summary>
    [Fact]
    public void TheStorageWindowsItemTabs_EachSwitch()
    {
        var storage = Storage();
        foreach (var (tab, type) in new[] { ("_consumableTabButton", ItemType.Consumable), ("_tradeItemTabButton", ItemType.Trade), ("_gearTabButton", ItemType.Gear) })
        {
            Assert.Equal("", Errors(() => Input("click ItemStorageManager." + tab)));
            Assert.Equal(type, storage._currentItemTab);
        }
    }

    /// <summary>A vanity mirror of the map (its trigger opens the mirror) changes the player's look by its part and apply buttons; its close button closes it.</summary>
    [Fact]
    public void TheVanityMirror_Opens_ChangesTheLook_AndCloses()
    {
        var mirror = VanityMirrorManager._current;
        UseService("Vanity Mirror", mirror.Open_VanityMirror);
        EngineLoop.RunFrames(30);
        Assert.True(mirror._isOpen);
        Input("click VanityMirrorManager._earSelectorObj/Ear 2", "click VanityMirrorManager._mouthSelectorObj/Mouth 1", "click VanityMirrorManager._applyAppearanceButton", "frames 5");
        Assert.Equal((2, 1), (_player._pVisual._pProfile._earVariation, _player._pVisual._pProfile._mouthVariation));
        Assert.True(mirror._isOpen);
        Input("click VanityMirrorManager._menuElement/_closeButton");
        Assert.False(mirror._isOpen);
    }
}
