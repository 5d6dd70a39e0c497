using UnityEngine;

/// <summary>
/// Shared data for every item; _itemType decides which subclass fields the rest of the code reads,
/// for example the Equipment cast in ItemObjectVisual.
/// </summary>
public abstract class ScriptableItem : ScriptableObject
{
    #region Item Type Parameters
    [HideInInspector] public ItemType _itemType;                    //determines what params to parse for item template and events
    #endregion

    #region General Item Parameters
    [Header("General Item Parameters")]
    public string _itemName;                     //item name
    public Sprite _itemIcon;                    //item sprite icon
    public GameObject _itemPrefab;               //world object spawned for the item when dropped
    public ItemRarity _itemRarity;              //string color
    [TextArea(1, 15)] public string _itemDescription;     //text description

    /// <summary>
    /// Limited to 1 to 999 in the inspector, so a stack of zero cannot be set there.
    /// </summary>
    [Range(1, 999)] public int _maxStackAmount;     //equipment item max stack, otherwise 1
    public ScriptableQuest _scriptableQuest;
    public string _questTriggerTag;
    public bool _destroyOnDrop;                     //used for key items like mats

    [Space]
    public int _vendorCost;                     //cost to sell to vendor
    #endregion

    public void OnValidate()
    {
        switch(_itemType)
        {
            #region Consumable
            case ItemType.Consumable:
            {
                break;
            }
            #endregion

            #region Trinket
            case ItemType.Trinket:
            {
                break;
            }
            #endregion

            #region Weapon
            case ItemType.Weapon:
            {
                break;
            }
            #endregion

            #region Armor
            case ItemType.Armor:
            {
                break;
            }
            #endregion

            #region Key Item
            case ItemType.KeyItem:
            {
                break;
            }
            #endregion
        }
    }
}

//kind of item; decides which subclass parameters are read; Gear, Consumable and Trade are the item tabs' numbers (0, 1, 2)
public enum ItemType { Gear, Consumable, Trade, None, Trinket, Weapon, Armor, KeyItem, Currency }

//ordered from least to most rare; also indexes the rarity colour arrays
public enum ItemRarity { Common, Uncommon, Rare, Exotic, Unique, Legendary }
