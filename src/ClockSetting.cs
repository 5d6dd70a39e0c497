/// <summary>
/// Byte-sized AM or PM marker for a twelve-hour clock value.
/// </summary>
public enum ClockSetting : byte
{
	AM,
	PM
}
