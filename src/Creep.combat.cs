public partial class Creep
{
    /// <summary>The creep's combat side (weapon, combat stats, target); its hitboxes read it.</summary>
    public CombatCreep _combatScript;
}
