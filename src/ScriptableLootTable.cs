using UnityEngine;

/// <summary>
/// Plain data asset: a list of item drops plus a flat currency amount, read by other code.
/// </summary>
[CreateAssetMenu(fileName = "lootTable_", menuName = "ScriptableObjects/Item/Loot Table", order = 5)]
public class ScriptableLootTable : ScriptableObject
{
	public ItemDrop[] _itemDrops;

	// Indices into the manager's gear, consumable and trade tables that a drop picks one of.
	public int[] _lootGear = new int[0];
	public int[] _lootConsumable = new int[0];
	public int[] _lootTrade = new int[0];

	public int _currencyAmount;
}
