/// The kind of a race model; the under clothes setting applies to humans.
public enum PlayerRaceSpecies
{
    Human,
    Other
}
