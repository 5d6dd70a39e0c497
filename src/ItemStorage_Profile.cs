using System;
using System.Collections.Generic;

/// <summary>
/// One page of the shared item storage, saved by SaveSystem for all characters.
/// </summary>
[Serializable]
public class ItemStorage_Profile
{
    // the stored stacks of each tab (gear, consumables, trade items), as ItemStorageManager keeps them
    public List<ItemData> _itemDatas = new List<ItemData>();
    public List<ItemData> _itemDatas_01 = new List<ItemData>();
    public List<ItemData> _itemDatas_02 = new List<ItemData>();
}
