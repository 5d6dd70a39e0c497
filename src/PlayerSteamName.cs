using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Steam side of a player's name tag: shows the developer badge for developer Steam IDs. The
/// badge stays hidden while the friend linkage of the peer is being processed (during a map move).
/// </summary>
public class PlayerSteamName : MonoBehaviour
{
    public Player _player;
    [SerializeField] public GameObject _devBadge;
    [SerializeField] public List<string> _devSteamIDs = new List<string>();
    public bool _processFriendLinkage;
    public bool _isDevBadgeShown;

    public void Awake()
    {
        _player = GetComponent<Player>();
    }

    public void Apply_DevBadge()
    {
        bool _isDev = _player != null && !string.IsNullOrEmpty(_player._steamID) && _devSteamIDs.Contains(_player._steamID);
        _isDevBadgeShown = _isDev && !_processFriendLinkage;
        if (_devBadge != null)
            _devBadge.SetActive(_isDevBadgeShown);
    }
}
