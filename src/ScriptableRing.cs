/*
 * Defines a ring armor asset whose validation pins its equip type to Ring.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ring_", menuName = "ScriptableObjects/Item/Equipment/Armor/Ring", order = 4)]
public class ScriptableRing : ScriptableArmor
{
	public override void OnValidate()
	{
		if (_equipType != ItemEquipType.Ring)
		{
			_equipType = ItemEquipType.Ring;
		}
		base.OnValidate();
	}
}
