using Mirror;

public partial class PlayerStats
{
    // Difficulty of the zone the player is in; saved with the profile.
    [SyncVar] public ZoneDifficulty _zoneDifficulty;
}
