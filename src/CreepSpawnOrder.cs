/// <summary>How a spawner walks its spawn positions: in turn, or at random.</summary>
public enum CreepSpawnOrder { Queue, Random }
