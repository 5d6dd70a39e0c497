/// <summary>
/// Synced sheathe state of a player's weapon; UNARMED swaps in the unarmed weapon type.
/// </summary>
public enum WeaponSheatheCondition : byte
{
    SHEATHED,
    UNARMED
}
