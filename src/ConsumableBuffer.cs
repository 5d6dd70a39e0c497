using System;
using Mirror;
using UnityEngine;

[Serializable]
public class ConsumableBuffer
{
	public ScriptableConsumable _scriptableConsumable;

	/// <summary>
	/// A timer with no limit applied in this class.
	/// </summary>
	public float _bufferTimer;
}
