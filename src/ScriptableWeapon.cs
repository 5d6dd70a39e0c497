/*
 * Defines a weapon asset and, when edited, keeps its damage values and its type-dependent fields
 * consistent.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "weapon_", menuName = "ScriptableObjects/Item/Equipment/Weapon", order = 4)]
public class ScriptableWeapon : ScriptableEquipment
{
	[Header("Weapon Parameters")]
	public int _weaponDamage;

	public int _damageBonus;

	public int _maxFloorDamageCap;

	public int _maxCeilingDamageCap;

	[Space]
	public Vector2Int _readonlyDamageRange;

	[Space]
	public ScriptableWeaponType weaponType;

	public ScriptableCombatElement _combatElement;

	public ScriptableWeaponProjectileSet _weaponProjectileSet;

	public ConditionSlot _weaponConditionSlot;

	[Header("Weapon Visuals")]
	public Mesh weaponMesh;

	public Texture weaponTexture;

	public ColorAdjustShader_Profile _textureColorAdjust;

	public Color[] trailColors = new Color[2]
	{
		new Color(0.95f, 0.9f, 0.9f, 1f),
		new Color(0.95f, 0.9f, 0.9f, 0f)
	};

	[Header("Weapon Audio")]
	public int _weaponTakeOutSfxIndex;

	public AudioClip _setWeaponTakeOutSfx;

	[Space]
	public int _weaponSwingSfxIndex;

	public AudioClip _setWeaponSwingSfx;

	public override void OnValidate()
	{
		// The shown range is damage plus or minus a third, with integer division: 30 gives 20 to
		// 40. It is computed before the clamps below, from the value as entered.
		_readonlyDamageRange = new Vector2Int(_weaponDamage - _weaponDamage / 3, _weaponDamage + _weaponDamage / 3);
		// The bonus is capped at the damage before a negative damage is raised to 0.
		if (_damageBonus > _weaponDamage)
		{
			_damageBonus = _weaponDamage;
		}
		if (_weaponDamage < 0)
		{
			_weaponDamage = 0;
		}
		// The floor cap becomes at least the damage and the ceiling cap at least damage plus 1:
		// damage 30 with caps 10 and 30 ends with 30 and 31.
		if (_maxFloorDamageCap < _weaponDamage)
		{
			_maxFloorDamageCap = _weaponDamage;
		}
		if (_maxCeilingDamageCap <= _weaponDamage)
		{
			_maxCeilingDamageCap = _weaponDamage + 1;
		}
		// Only weapon types whose name contains Strike keep a condition slot, and types whose name
		// contains UNARMED lose their combat element.
		if (!weaponType.name.Contains("Strike"))
		{
			_weaponConditionSlot = null;
		}
		if (weaponType.name.Contains("UNARMED") && _combatElement != null)
		{
			_combatElement = null;
		}
		base.OnValidate();
	}
}
