using System;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using Invector.vCharacterController;


/// <summary>
/// Server-side party state. Moves synced peers in front of their zone manager and marks them as
/// partied.
/// </summary>
public class PartyObjectBehavior : NetworkBehaviour
{
    [Header("Party Object")]
    [SyncVar] public Player _partyLeaderPlayer; // This is just refenece for ESC player
    [SyncVar] public bool _inPatternInstance;
    [SyncVar] public int _maxPartyLimit; // maximum party allowed on squad
    public readonly SyncList<Player> _syncPartyPeers = new SyncList<Player>(); // List that syncs all the party member those not on Char Class form

    // party setting
    public bool _beginListIteration;
    /// <summary>
    /// Throttle value. Each pass sets it to 0.1, so the list is walked at most about ten times a
    /// second.
    /// </summary>
    public float _iterationBuffer;

    // Run down the iteration buffer
    public void Update()
    {
        if (_iterationBuffer >= 0)
        {
            _iterationBuffer -= Time.deltaTime;
        }
    }

    // Joins a player to this party (up to the party limit); the first member leads it.
    [Command(requiresAuthority = false)]
    public void Cmd_AddPlayerToParty(Player _player)
    {
        if (_player == null || _syncPartyPeers.Contains(_player))
            return;
        if (_maxPartyLimit > 0 && _syncPartyPeers.Count >= _maxPartyLimit)
            return;

        _syncPartyPeers.Add(_player);
        _player._partyObject = this;
        if (_partyLeaderPlayer == null)
            _partyLeaderPlayer = _player;
    }

    // Takes a player out of this party; the next member leads, and an empty party is removed.
    [Command(requiresAuthority = false)]
    public void Cmd_RemovePlayerFromParty(Player _player)
    {
        if (_player == null)
            return;

        _syncPartyPeers.Remove(_player);
        if (_player._partyObject == this)
            _player._partyObject = null;
        if (_partyLeaderPlayer == _player)
            _partyLeaderPlayer = _syncPartyPeers.Count > 0 ? _syncPartyPeers[0] : null;

        if (_syncPartyPeers.Count == 0)
            NetworkServer.Destroy(gameObject);
    }

    /// <summary>
    /// Marks whether the party's leader stands in a pattern instance, and hands that instance's
    /// pattern manager this party when it has none yet.
    /// </summary>
    [ServerCallback]
    public void Server_UpdatePartyMapInstance()
    {
        MapInstance _map = _partyLeaderPlayer != null ? _partyLeaderPlayer._playerMapInstance : null;
        PatternInstanceManager _pattern = _map != null ? _map._patternInstance : null;
        _inPatternInstance = _pattern != null;
        if (_pattern != null && _pattern._instanceParty == null)
            _pattern._instanceParty = this;
    }

    [ServerCallback]
    public void Iterate_PartyPeerList()
    {
        // Dont allow High Volume Iteration
        if (_iterationBuffer <= 0f)
        {
            _iterationBuffer = 0.1f;

            for (int i = 0; i < _syncPartyPeers.Count; i++)
            {
                // check nullz
                if (_syncPartyPeers[i] != null)
                {
                    // Only peers whose object is active in the hierarchy are moved.
                    if (_syncPartyPeers[i].netIdentity != null && _syncPartyPeers[i].netIdentity.isClient == true && _syncPartyPeers[i].gameObject.activeInHierarchy == true)
                    {
                        // Get and Setup AI on Character Classes
                        if (_syncPartyPeers[i]._charClassForm != null)
                        {
                            _syncPartyPeers[i]._charClassForm.GetComponent<vThirdPersonController>().isStrafing = false;
                            _syncPartyPeers[i]._charClassForm.GetComponent<vThirdPersonController>().applyAiControl = true;
                        }

                        // Warp the player to followPartyLeader box
                        Vector3 newForwardPos = _syncPartyPeers[i]._playerMapInstance.transform.position + (_syncPartyPeers[i]._playerMapInstance.transform.forward * (12 - i));
                        // Peer i is placed 12 - i units ahead along the zone manager's forward:
                        // index 0 at 12, index 3 at 9. Height is flattened to the manager's y.
                        newForwardPos.y = _syncPartyPeers[i]._playerMapInstance.transform.position.y;
                        // Only a peer with a character class form has one to place.
                        if (_syncPartyPeers[i]._charClassForm != null)
                        {
                            _syncPartyPeers[i]._charClassForm.transform.position = newForwardPos;
                            _syncPartyPeers[i]._charClassForm.transform.rotation = _syncPartyPeers[i]._playerMapInstance.transform.rotation;
                        }

                        // Clear Broadcast
                        if (_syncPartyPeers[i]._cB != null)
                        {
                            _syncPartyPeers[i]._cB.Rpc_DisplayChatBubble(false);
                        }

                        // Enabled party status
                        _syncPartyPeers[i]._partyInviteStatus = PartyInviteStatus.AcceptedInvite;

                        // fire client RPC 
                        _syncPartyPeers[i]._cB.Target_GameLogicMessage("You joined the party.");
                    }
                }
            }
        }
    }
}
