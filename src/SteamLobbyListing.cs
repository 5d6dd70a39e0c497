using Steamworks;

/// <summary>
/// Writes the server's listing into the current Steam lobby's data, under the keys the lobby list
/// reads back: name, whether a password is needed, the lobby tag ("Focus"), MOTD and player count.
/// </summary>
public static class SteamLobbyListing
{
    public static void Init_ServerListing(this AtlyssSteamLobbyTag _lobbyTag, string _serverName, string _serverPassword, string _sentPassword, string _serverMotd, int _connections)
    {
        if (!SteamManager.Initialized || SteamLobby._current == null || SteamLobby._current._currentLobbyID == 0)
            return;

        CSteamID _lobby = new CSteamID(SteamLobby._current._currentLobbyID);
        SteamMatchmaking.SetLobbyData(_lobby, "name", _serverName);
        // A lobby asks for a password when the host set one; the last password a peer sent is
        // never published.
        SteamMatchmaking.SetLobbyData(_lobby, "Password", (!string.IsNullOrEmpty(_serverPassword)).ToString());
        SteamMatchmaking.SetLobbyData(_lobby, "Focus", ((int)_lobbyTag).ToString());
        SteamMatchmaking.SetLobbyData(_lobby, "motd", _serverMotd);
        SteamMatchmaking.SetLobbyData(_lobby, "connections", _connections.ToString());
    }
}
