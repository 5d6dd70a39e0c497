/*
 * Serializable settings pairing a stat block with a base multiplier, a percentage increase and a
 * dampen value.
 */
using System;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.UI;

[Serializable]
public class AttributeModifierStruct
{
	public StatStruct _statStruct;

	[Space]
	public float _statBaseMultiplier;

	public float _statIncreasePercentage;

	public float _statDampen;
}
