/// <summary>Which nearby creeps a creep joins in fighting when they are engaged.</summary>
public enum CreepAssistType { None, SameSpawner, SameCreep, Any }
