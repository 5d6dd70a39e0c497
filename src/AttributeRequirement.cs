/*
 * Serializable pair naming an attribute and the points it requires.
 */
using System;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.UI;

[Serializable]
public struct AttributeRequirement
{
	public ScriptableStatAttribute _scriptAttribute;

	public int _requiredAttributePoints;
}
