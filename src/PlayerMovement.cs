/// <summary>
/// Movement states a player can be set to from outside the controller, such as by an emote.
/// </summary>
public static class PlayerMovement
{
    public enum MovementState : byte
    {
        NONE,
        SPIN
    }
}
