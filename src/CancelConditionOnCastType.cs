/// <summary>
/// Byte-sized enum of cast categories: none, any, offensive, support and skill attack.
/// </summary>
public enum CancelConditionOnCastType : byte
{
	NONE,
	ANY,
	OFFENSIVE,
	SUPPORT,
	SkillAttack
}
