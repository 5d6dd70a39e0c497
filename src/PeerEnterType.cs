/// <summary>
/// Why a peer is announced to a map instance: it starts loading the map, it has finished loading,
/// or it was pinged by a party invite.
/// </summary>
public enum PeerEnterType
{
    OnLoadMap,
    OnMapFinishLoad,
    PingInvite
}
