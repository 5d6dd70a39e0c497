/// <summary>
/// What one swing of a weapon type deals.
/// </summary>
[System.Serializable]
public struct SwingProperty
{
    public DamageType _damageType;
}

/// <summary>
/// Combat parameters of a weapon type: the swings of its main and alternative attack sets.
/// </summary>
[System.Serializable]
public class WeaponTypeCombatParams
{
    public SwingProperty[] _swingProperties;
    public SwingProperty[] _altSwingProperties;
}
