/// <summary>
/// Layer names that scripts build masks from, kept in one place.
/// </summary>
public static class Layers
{
    public const string obstacleLayer = "Obstacle";
}
