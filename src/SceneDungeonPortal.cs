using System.Collections.Generic;

/// <summary>
/// Every portal of the loaded scenes, registered as it wakes; destroyed ones are dropped.
/// </summary>
public static class SceneDungeonPortal
{
    public static readonly List<Portal> _portals = new List<Portal>();

    public static void AddPortal(Portal _portal)
    {
        _portals.RemoveAll(_p => _p == null);
        if (_portal != null && !_portals.Contains(_portal))
            _portals.Add(_portal);
    }
}
