using UnityEngine;

/// <summary>
/// Plain data asset: a list of item drops plus a flat currency amount, read by other code.
/// </summary>
[CreateAssetMenu(fileName = "lootTable_", menuName = "ScriptableObjects/Item/Loot Table", order = 5)]
public class ScriptableLootTable : ScriptableObject
{
	public ItemDrop[] _itemDrops;

	public int _currencyAmount;
}
