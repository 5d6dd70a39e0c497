/*
 * Serializable attribute entry holding a name, ID, value, tier and icon sprite.
 */
using System;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.UI;

[Serializable]
public struct AttributeStruct
{
	public string _attributeName;

	public int _attributeID;

	public int _attributeValue;

	public int attribTier;

	public Sprite attribIcon;
}
