/*
 * Defines a shield asset with a block threshold, a combat element and visuals, checked when
 * edited.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "shield_", menuName = "ScriptableObjects/Item/Equipment/Shield", order = 5)]
public class ScriptableShield : ScriptableEquipment
{
	[Header("Shield Parameters")]
	public int _blockDamageThreshold;

	public ScriptableCombatElement _elementType;

	[Header("Shield Visuals")]
	public Mesh _shieldMesh;

	public Texture _shieldTexture;

	public ColorAdjustShader_Profile _textureColorAdjust;

	public override void OnValidate()
	{
		// A negative threshold is raised to 0 before the base validation runs.
		if (_blockDamageThreshold < 0)
		{
			_blockDamageThreshold = 0;
		}
		base.OnValidate();
	}
}
