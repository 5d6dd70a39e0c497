public partial class Creep
{
    /// <summary>
    /// Awareness roll a creep's line of sight needs to take a target it sees (compared with
    /// CreepAwareness._awarenessChance), and a percent it is raised by for players and clones.
    /// </summary>
    public float _aggroBias;
    public int _aggroBiasPremium;
}
