public partial class PlayerStats
{
    /// <summary>Charge level of the weapon attack being charged, as shown by the stats display.</summary>
    public decimal _currentChargeLevel;
}
