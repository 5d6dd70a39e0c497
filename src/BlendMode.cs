/// <summary>
/// Byte-sized choice among multiply, overlay and screen colour blending.
/// </summary>
public enum BlendMode : byte
{
	Multiply,
	Overlay,
	Screen
}
