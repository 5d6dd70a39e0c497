using UnityEngine;

/// <summary>
/// Tells whether the local player is in an action map: a map instance that is not a hub.
/// Teleporters and world portals hide their visuals outside one.
/// </summary>
public class ActionManager : MonoBehaviour
{
    public static ActionManager _current;

    public bool _isInActionMap
    {
        get
        {
            Player _p = Player._mainPlayer;
            return _p != null && _p._playerMapInstance != null && !_p._playerMapInstance._isHubMap;
        }
    }

    public void Awake()
    {
        _current = this;
    }
}
