using System.Collections.Generic;

/// <summary>
/// A player's saved data kept by the local game: the items held per inventory tab.
/// </summary>
[System.Serializable]
public class PersistantData
{
    public InventoryData _inventoryData = new InventoryData();
}

[System.Serializable]
public class InventoryData
{
    public List<ItemData> _inventoryGear = new List<ItemData>();
    public List<ItemData> _inventoryConsumable = new List<ItemData>();
    public List<ItemData> _inventoryTrade = new List<ItemData>();
}

//the saved state of the game around the player: storage room slots and currency
[System.Serializable]
public class GameState
{
    public int _roomSlots;
    public int _currencyCount;
}
