using Mirror;

/// <summary>
/// Race and class a client registers for its character with the server (handled by
/// AtlyssNetworkManager.OnServer_RegisterCharacter).
/// </summary>
public struct RegisterCharacterMessage : NetworkMessage
{
    public string _selectedRace;
    public string _selectedClass;
}
