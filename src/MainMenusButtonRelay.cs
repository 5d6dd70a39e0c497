/// <summary>
/// What the main menu's buttons pass on to the session they start: the map the host starts on.
/// </summary>
public static class MainMenusButtonRelay
{
    public static int _currentMapId;
}
