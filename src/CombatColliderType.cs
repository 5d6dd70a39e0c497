/// <summary>
/// OFFENSIVE is 0 and is the default. The underlying type is byte.
/// </summary>
public enum CombatColliderType : byte
{
	OFFENSIVE,
	SUPPORT
}
