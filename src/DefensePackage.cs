/// <summary>
/// Defensive stats of the receiver of a hit, read while blocking.
/// </summary>
[System.Serializable]
public class DefensePackage
{
    /// <summary>Chance in percent (0-100) to absorb a blocked hit with the shield.</summary>
    public float _shieldChanceStat;
    public int _defense;
    public int _magicDefense;
    public float _evasion;
}
