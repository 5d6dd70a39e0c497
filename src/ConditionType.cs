/// <summary>
/// Byte-sized condition categories such as boon, bleed, curse, stun and dispel.
/// </summary>
public enum ConditionType : byte
{
	BOON,
	BLEED,
	CURE,
	CURSE,
	POISON,
	SNARE,
	STUN,
	DispelMagic
}
