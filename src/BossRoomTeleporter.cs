/*
 * A networked gate to the boss room. The server enables it once party and instance levels are high
 * enough, or directly through Server_BossTeleporter. It then counts the players standing in its
 * trigger and sets the synced _allPlayersInTeleporter once all of them are inside and each one
 * meets the level requirement. Every client's Update reacts to that flag in two steps.
 * Init_Teleport waits 0.75 s, and then the local player is moved to the first teleport point while
 * its network transform is off for one second.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class BossRoomTeleporter : NetworkBehaviour
{
    [Header("Boss Room Teleporter")]
    public PatternInstanceManager _patternInstanceManager;
    /// <summary>
    /// Server-side list of players inside the trigger; each player appears at most once.
    /// </summary>
    public List<Player> _playersWithinRadius;
    public int _levelReq_normal;
    public int _levelReq_hard;
    
    [Space]
    [SerializeField] public GameObject _visualContainer;
    [SerializeField] public Transform[] _teleportPoints;
    [SyncVar] public bool _allPlayersInTeleporter;
    [SyncVar] public bool _isEnabled;
    [SerializeField] public Teleporter _shortcutTeleporter;
    public bool _wentThroughTeleporter;
    /// <summary>
    /// Set by Init_Teleport to stop it being started again during its 0.75 s delay; cleared once
    /// the move happens.
    /// </summary>
    public bool _teleportBuffer;

    public void Update()
    {
        if(isServer && !_isEnabled)
        {
            // While the teleporter is disabled, the instance's level-up is switched off on every
            // frame; nothing here turns it back on.
            _patternInstanceManager._canLevelUpInstance = false;
            // Difficulty 0 uses the normal requirement and 1 the hard one; any other difficulty is
            // never enabled here. Example: _levelReq_normal 10, party level 10 and instance level
            // 6 enables it, but instance level 5 does not.
            switch(_patternInstanceManager._patternDifficulty)
            {
                case 0:
                    if(_patternInstanceManager._partyLevel >= _levelReq_normal && _patternInstanceManager._instanceLevel > 5)
                    {
                        _isEnabled = true;
                    }
                break;

                case 1:
                    if(_patternInstanceManager._partyLevel >= _levelReq_hard && _patternInstanceManager._instanceLevel > 5)
                    {
                        _isEnabled = true;
                    }
                break;

                default:

                break;
            }
        }

        // _isEnabled is a SyncVar, so clients show the visual too; it is never hidden again here.
        if(!_visualContainer.activeInHierarchy && _isEnabled)
        {
            _visualContainer.SetActive(true);
        }

        // Once every player in the instance stands in it, each client's player goes through.
        if(_allPlayersInTeleporter && !_teleportBuffer && !_wentThroughTeleporter)
        {
            Init_Teleport();
        }

        // Runs once per teleport: clearing the buffer makes the condition false on later frames.
        // The network transform is off while the position is set, so it does not act on the player
        // during the jump.
        if(_wentThroughTeleporter && _teleportBuffer)
        {
            _teleportBuffer = false;
            NetworkClient.localPlayer.GetComponent<NetworkTransformUnreliable>().enabled = false;
            NetworkClient.localPlayer.transform.position = _teleportPoints[0].position;

            // After one second the network transform comes back and _wentThroughTeleporter clears,
            // so a new teleport can start if _allPlayersInTeleporter is still set.
            LeanTween.delayedCall(1.00f, () => {
                NetworkClient.localPlayer.GetComponent<NetworkTransformUnreliable>().enabled = true;
                Reset_TeleportBuffer();
            });
        }
    }

    [ServerCallback]
    public void Server_BossTeleporter()
    {
        _isEnabled = true;
        _shortcutTeleporter._isEnabled = true;
    }

    public void OnTriggerStay(Collider other)
    {
        if(_isEnabled && other.GetComponent<Player>() && isServer)
        {
            // Removing before adding keeps each player in the list only once, however often
            // OnTriggerStay fires.
            if(_playersWithinRadius.Contains(other.GetComponent<Player>()))
            {
                _playersWithinRadius.Remove(other.GetComponent<Player>());
                _playersWithinRadius.Add(other.GetComponent<Player>());
            }
            else
            {   
                _playersWithinRadius.Add(other.GetComponent<Player>());
            }

            // Example: with 3 entries in the instance list, the check runs only once all 3 are
            // inside; each player's current level is compared with _levelReq_normal, whatever the
            // difficulty.
            if(_playersWithinRadius.Count == _patternInstanceManager._instanceList.Count)
            {
                bool _allPassedLevelReq = true;
                foreach(Player _pl in _playersWithinRadius)
                {
                    if(_pl._pStats._currentLevel < _levelReq_normal)
                    {
                        _allPassedLevelReq = false;
                    }
                }

                if(_allPassedLevelReq)
                {
                    // A failed level check leaves the flag as it was; only OnTriggerExit clears
                    // it.
                    _allPlayersInTeleporter = true;
                }
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if(_isEnabled && other.GetComponent<Player>() && isServer)
        {
            if(_playersWithinRadius.Contains(other.GetComponent<Player>()))
            {
                _playersWithinRadius.Remove(other.GetComponent<Player>());
            }

            // Any enabled player leaving clears the flag, which halts a teleport that has not
            // started yet on clients.
            if(_allPlayersInTeleporter)
            {
                _allPlayersInTeleporter = false;
            }
        }
    }

    [ClientCallback]
    public void Reset_TeleportBuffer()
    {
        _wentThroughTeleporter = false;
    }

    [ClientCallback]
    public void Init_Teleport()
    {
        // Marks the teleport as started so Update does not call this again during the 0.75 s
        // delay.
        _teleportBuffer = true;
        LeanTween.delayedCall(0.75f, () => {
            _wentThroughTeleporter = true;
        });
    }
}
