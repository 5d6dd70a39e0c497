/// <summary>
/// How a creep is scaled to the players of its map instance: levels added on top of theirs and the
/// share each level adds to its attack and health.
/// </summary>
public class OnLocalApplyBase
{
    public int _levelBonus;
    public float _statScalePerLevel = 0.1f;
}
