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

    /// The interact key found the item in front of the player.
    void PickUp(ItemObject drop) { _player.GetComponent<PlayerInteract>().InteractQueue_ItemObject(drop); EngineLoop.RunFrames(2); }

    ItemData Held(ScriptableItem item, int bonus = 0)
    {
        var data = Inv.Create_ItemData(item._itemName, 1);
        data.ItemBuffs._wAtkBonus = data.ItemBuffs._wdefBonus = bonus;   // rolled on the piece
        Inv._heldItems.Add(data);
        return data;
    }

    void Equip(ItemData data) { _player._pEquipment.Init_EquipItem(data); EngineLoop.RunFrames(30); }

    void Drink() { Inv.Init_UseConsumable(A._potion, Inv._heldItems.Single(h => h._item == A._potion)); EngineLoop.RunFrames(2); }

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

    /// A kind already held stacks onto its stack; a new kind needs a free slot of its tab, else it stays on the ground.
    [Fact]
    public void PickingUp_StacksOntoTheHeldKind_AndLeavesANewKindWhenItsTabIsFull()
    {
        PickUp(Dropped(A._potion, 2));
        PickUp(Dropped(A._potion, 1));
        Assert.Equal(3, Assert.Single(Inv._heldItems)._quantity);

        Inv._heldItems.Clear(); Inv._usedConsumableItemSlots = 0;
        for (int i = 0; i < 12; i++) Inv.Add_Item(new ItemData { _item = A._potion, _itemName = "Herb " + i, _itemType = ItemType.Consumable });
        var drop = Dropped(A._potion, 1);
        PickUp(drop);
        Assert.True(drop != null);
        Assert.DoesNotContain(Inv._heldItems, h => h._itemName == "Health Potion");
    }

    [Fact]
    public void EquippingAWeaponFromTheInventory_PutsItInItsSlotWithItsStats_UnequippingTakesThemOff()
    {
        var sword = Held(A._weapon, 4);
        Equip(sword);
        Assert.Same(sword, _player._pEquipment._equipSyncStruct._items[(int)ItemEquipType.Weapon]);
        Assert.Equal(4, _player._pStats._statStruct._atk);

        _player._pEquipment.Init_UnEquipItem(sword);
        EngineLoop.RunFrames(2);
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
    public void UsingAHealthPotion_HealsThePlayerAndUsesOneUp()
    {
        PickUp(Dropped(A._potion, 2));
        Wounded(40);
        Drink();

        Assert.Equal(90, _player._statusEntity._currentHealth);
        Assert.Equal(1, Inv._heldItems[0]._quantity);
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
}
