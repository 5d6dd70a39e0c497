/*
 * Serializable pair of a condition type and a time dampen amount.
 */
using System;
using Mirror;
using UnityEngine;

[Serializable]
public class ConditionDampenSlot
{
	public ConditionType conditionType;

	public float _timeDampen;
}
