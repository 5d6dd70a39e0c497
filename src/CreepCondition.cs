/// <summary>How a creep enters the field when it spawns.</summary>
public enum CreepCondition { None, Float, Drop, Teleport, Dash }

/// <summary>What happens to a creep's body when it dies: nothing, or the default gib/blood death.</summary>
public enum DeathCondition { None, Default }
