/*
 * Defines a trade item asset with no fields beyond the base item.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TRADEITEM_", menuName = "ScriptableObjects/Item/Trade Item", order = 1)]
public class ScriptableTradeItem : ScriptableItem
{
}
