/// <summary>
/// OFFENSIVE is 0 and is the default. The underlying type is byte.
/// </summary>
public enum CombatColliderType : byte
{
	OFFENSIVE,
	SUPPORT,
	Untagged,
	Projectile,
	Skill,
	Environmental
}

/// <summary>
/// A projectile's hitbox is live while it flies; its hurtbox stays off until switched on.
/// </summary>
public enum DmgColliderType : byte
{
	HitBox,
	HurtBox
}

/// <summary>
/// What a status entity is, which decides how a projectile hit is worked out.
/// </summary>
public enum EntityType : byte
{
	Player,
	Creep,
	Object
}
