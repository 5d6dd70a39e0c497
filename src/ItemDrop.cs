using UnityEngine;

//how a drop entry decides to drop: by a chance roll, or after a number of interactions
public enum DropMethod { DM_Chance, DM_Threshold }

/// <summary>
/// One entry of a loot list: the item (or the table indices to pick one from), how it drops and
/// whether it already has.
/// </summary>
[System.Serializable]
public class ItemDrop
{
    [Header("Item Drop")]
    public ItemData _itemData = new ItemData();
    public bool _overrideItemRarity;

    [Header("Drop Method")]
    public DropMethod _dropMethod;
    [Range(0f, 100f)] public float _dropChance;
    public int _dropThreshold;
    public int _dropTick;
    public bool _dropped;

    [Header("Random Pools (table indices)")]
    public int[] _itemGear = new int[0];
    public int[] _itemConsumable = new int[0];
    public int[] _itemTrade = new int[0];

    //picks one entry of the array at random
    public static int _dropMethod_RNG_OneOfArray(int[] _array)
    {
        return _array[Random.Range(0, _array.Length)];
    }
}
