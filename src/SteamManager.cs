using Steamworks;
using UnityEngine;

/// <summary>
/// Keeps the Steam client session for the whole game: Initialized tells the rest of the game
/// whether Steam can be used; the instance holds the local user's Steam ID once ready.
/// </summary>
public class SteamManager : MonoBehaviour
{
    public static SteamManager Instance;
    public static bool _initialized;
    public static bool Initialized => _initialized;

    public bool _isReady;
    public ulong _steamId;

    public void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        _steamId = SteamUser.GetSteamID().m_SteamID;
        _initialized = _steamId != 0;
        _isReady = _initialized;
    }

    public void OnDestroy()
    {
        if (Instance != this)
            return;
        Instance = null;
        _initialized = false;
    }
}
