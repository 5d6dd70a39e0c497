/*
 * Serializable condition paired with a chance from 0 to 1.
 */
using System;
using Mirror;
using UnityEngine;

[Serializable]
public class ConditionSlot
{
	public ScriptableCondition _scriptableCondition;

	[Range(0f, 1f)]
	public float _chance;
}
