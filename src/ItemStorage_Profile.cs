using System;

/// <summary>
/// One page of the shared item storage: the stored items, saved by SaveSystem for all characters.
/// </summary>
[Serializable]
public class ItemStorage_Profile
{
    public ItemData[] _heldItemStorage = new ItemData[0];
}
