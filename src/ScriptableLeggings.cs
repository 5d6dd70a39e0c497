/*
 * Defines a leggings armor asset with up to four leg piece renders and textures, and keeps its
 * equip slot fixed to legs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "leggings_", menuName = "ScriptableObjects/Item/Equipment/Armor/Leggings", order = 2)]
public class ScriptableLeggings : ScriptableArmor
{
	[Header("Leggings Params")]
	public ScriptableArmorRender _legPieceRender_01;

	public Texture _legPieceTexture_01;

	[Space]
	public ScriptableArmorRender _legPieceRender_02;

	public Texture _legPieceTexture_02;

	[Space]
	public ScriptableArmorRender _legPieceRender_03;

	public Texture _legPieceTexture_03;

	[Space]
	public ScriptableArmorRender _legPieceRender_04;

	public Texture _legPieceTexture_04;

	[Space]
	public bool _textureUpperLegOnly;

	public bool _textureFeet;

	public override void OnValidate()
	{
		// Any other equip type set in the inspector is put back to Legs before the base validation
		// runs.
		if (_equipType != ItemEquipType.Legs)
		{
			_equipType = ItemEquipType.Legs;
		}
		base.OnValidate();
	}
}
