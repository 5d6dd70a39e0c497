/// <summary>
/// Byte-sized tag marking a Steam lobby as PvE, PvP or social.
/// </summary>
public enum AtlyssSteamLobbyTag : byte
{
	PVE_LOBBY,
	PVP_LOBBY,
	SOCIAL
}
