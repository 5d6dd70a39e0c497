/// <summary>
/// Difficulty a zone or dungeon instance runs at. The value indexes the per-difficulty loot tables
/// and is stored as an int in saved profiles; Normal (0) is the overworld default, None means "no
/// requirement" for triggers.
/// </summary>
public enum ZoneDifficulty
{
    Normal,
    Basic,
    Advance,
    Expert,
    None
}
