/// <summary>
/// Tag names that scripts compare against, kept in one place.
/// </summary>
public static class Tags
{
    public const string maincamera = "MainCamera";
    public const string playerbody = "Player";
    public const string camhitbox = "CamHitbox";
    public const string mapvisuals = "MapVisuals";
}
