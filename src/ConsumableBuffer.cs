using System;
using Mirror;
using UnityEngine;

/// <summary>
/// Added to the player while a used consumable keeps spawning its objects; the inventory counts
/// _bufferTimer up to _bufferMaxTimer, then marks it completed and destroys it.
/// </summary>
[Serializable]
public class ConsumableBuffer : MonoBehaviour
{
	public ScriptableConsumable _scriptableConsumable;
	public PlayerInventory _setPlayerInventory;
	public string _consumableTag;

	/// <summary>
	/// A timer with no limit applied in this class.
	/// </summary>
	public float _bufferTimer;
	public float _bufferMaxTimer = 1f;
	public bool _bufferCompleted;
}
