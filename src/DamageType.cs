/// <summary>
/// Kind of damage a hitbox deals (physical / magical), the outcome of a hit as shown to players
/// (normal, crit, miss, block, absorb) and the enchant stone kinds.
/// </summary>
public enum DamageType : byte
{
    PhysicalDamage,
    MagicalDamage,
    Normal,
    Crit,
    Miss,
    Block,
    Absorb,
    STRENGTH,
    AGILITY,
    FLUX
}

/// <summary>
/// How hard a hit pushes its target; CombatCollider turns it into a force.
/// </summary>
public enum DamageWeight : byte
{
    Punchable,
    Knockable,
    Thrown
}
