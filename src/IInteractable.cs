using Mirror;

/// <summary>
/// Something in the world a player can interact with or pick up: items, triggers, portals.
/// </summary>
public interface IInteractable
{
    void Init_PickupItem(NetworkIdentity _netID);
}
