// Stand-in for the Steam client API (Steamworks.NET): one local user, lobbies, stats and achievements in memory, callbacks delivered on the next frame of the engine loop; no network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public static bool operator ==(CSteamID a, CSteamID b) => a.m_SteamID == b.m_SteamID;
        public static bool operator !=(CSteamID a, CSteamID b) => a.m_SteamID != b.m_SteamID;
        public override string ToString() => m_SteamID.ToString();
    }

    public enum ELobbyType { k_ELobbyTypePrivate = 0, k_ELobbyTypePublic = 2, k_ELobbyTypeInvisible = 3 }
    public enum EResult { k_EResultOK = 1 }

    public struct LobbyCreated_t { public EResult m_eResult; public ulong m_ulSteamIDLobby; }
    public struct LobbyEnter_t { public ulong m_ulSteamIDLobby; }
    public struct LobbyDataUpdate_t { public ulong m_ulSteamIDLobby; }
    public struct LobbyMatchList_t { public uint m_nLobbiesMatching; }
    public struct LobbyKicked_t { }
    public struct GameLobbyJoinRequested_t { public CSteamID m_steamIDLobby; }
    public struct GameRichPresenceJoinRequested_t { public CSteamID m_steamIDFriend; }
    public struct FriendGameInfo_t { public CSteamID m_steamIDLobby; }

    // A registered handler for callbacks of type T; every live one gets each delivery.
    public sealed class Callback<T> where T : struct
    {
        static readonly List<Callback<T>> _live = new List<Callback<T>>();
        static Callback() { EngineLoop.ResetDone += _live.Clear; }
        Action<T> _handler;
        /// <summary>
        /// A handler stays registered until the engine loop's reset, since there is no Dispose or
        /// Unregister as Steamworks.NET offers for releasing a Callback.
        /// </summary>
        public static Callback<T> Create(Action<T> handler)
        {
            var c = new Callback<T> { _handler = handler };
            _live.Add(c);
            return c;
        }
        internal static void Dispatch(T data)
        {
            foreach (var c in _live.ToArray())
                try { c._handler(data); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    // Posted callbacks wait for the end of the frame after the one they were posted in.
    static class CallbackQueue
    {
        static readonly Queue<(int frame, Action deliver)> _queue = new Queue<(int, Action)>();
        static int _frameEnds;
        /// <summary>
        /// Delivery happens by itself at each frame end, whereas Steamworks.NET delivers callbacks
        /// only when SteamAPI.RunCallbacks is called.
        /// </summary>
        static CallbackQueue() { EngineLoop.FrameEnd += Flush; EngineLoop.ResetDone += _queue.Clear; }
        public static void Post<T>(T data) where T : struct => _queue.Enqueue((_frameEnds, () => Callback<T>.Dispatch(data)));
        static void Flush()
        {
            while (_queue.Count > 0 && _queue.Peek().frame < _frameEnds) _queue.Dequeue().deliver();
            _frameEnds++;
        }
    }

    public static class SteamUser
    {
        internal static readonly CSteamID LocalUser = new CSteamID(76561197960265729UL);
        public static CSteamID GetSteamID() => LocalUser;
    }

    public static class SteamFriends
    {
        static readonly Dictionary<string, string> _richPresence = new Dictionary<string, string>();
        static SteamFriends() { EngineLoop.ResetDone += _richPresence.Clear; }
        /// <summary>
        /// Always this fixed name, not the signed-in user's name as Steam gives.
        /// </summary>
        public static string GetPersonaName() => "Player";
        public static bool SetRichPresence(string key, string value) { _richPresence[key] = value; return true; }
        public static void ActivateGameOverlayInviteDialog(CSteamID lobby) => Debug.Log("Steam overlay: invite friends to lobby " + lobby);
        // A friend is in a game while it is a member of one of the lobbies held in memory.
        public static bool GetFriendGamePlayed(CSteamID friend, out FriendGameInfo_t info) => SteamMatchmaking.FindMemberLobby(friend, out info);
    }

    public static class SteamMatchmaking
    {
        class Lobby { public ELobbyType type; public int maxMembers; public readonly List<CSteamID> members = new List<CSteamID>(); public readonly Dictionary<string, string> data = new Dictionary<string, string>(); }
        static readonly Dictionary<ulong, Lobby> _lobbies = new Dictionary<ulong, Lobby>();
        static ulong _nextLobbyId = 109775240917000001UL;
        static SteamMatchmaking() { EngineLoop.ResetDone += () => { _lobbies.Clear(); _matchList.Clear(); _countFilter = 50; }; }

        public static void CreateLobby(ELobbyType type, int maxMembers)
        {
            ulong id = _nextLobbyId++;
            var lobby = new Lobby { type = type, maxMembers = maxMembers };
            lobby.members.Add(SteamUser.LocalUser);
            _lobbies[id] = lobby;
            CallbackQueue.Post(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = id });
            CallbackQueue.Post(new LobbyEnter_t { m_ulSteamIDLobby = id });
        }

        // Entering an unknown or full lobby delivers nothing.
        public static void JoinLobby(CSteamID lobbyId)
        {
            if (!_lobbies.TryGetValue(lobbyId.m_SteamID, out var lobby) || lobby.members.Count >= lobby.maxMembers) return;
            if (!lobby.members.Contains(SteamUser.LocalUser)) lobby.members.Add(SteamUser.LocalUser);
            CallbackQueue.Post(new LobbyEnter_t { m_ulSteamIDLobby = lobbyId.m_SteamID });
        }

        /// <summary>
        /// Any member may write lobby data here, while Steam lets only the lobby owner do so.
        /// </summary>
        public static bool SetLobbyData(CSteamID lobbyId, string key, string value)
        {
            if (!_lobbies.TryGetValue(lobbyId.m_SteamID, out var lobby)) return false;
            lobby.data[key] = value;
            CallbackQueue.Post(new LobbyDataUpdate_t { m_ulSteamIDLobby = lobbyId.m_SteamID });
            return true;
        }

        public static string GetLobbyData(CSteamID lobbyId, string key) =>
            _lobbies.TryGetValue(lobbyId.m_SteamID, out var lobby) && lobby.data.TryGetValue(key, out var v) ? v : "";

        internal static bool FindMemberLobby(CSteamID member, out FriendGameInfo_t info)
        {
            foreach (var pair in _lobbies)
                if (pair.Value.members.Contains(member)) { info = new FriendGameInfo_t { m_steamIDLobby = new CSteamID(pair.Key) }; return true; }
            info = default;
            return false;
        }

        public static int GetNumLobbyMembers(CSteamID lobbyId) => _lobbies.TryGetValue(lobbyId.m_SteamID, out var lobby) ? lobby.members.Count : 0;

        // The list holds the public lobbies, at most the count the filter set for this one request.
        static readonly List<CSteamID> _matchList = new List<CSteamID>();
        static int _countFilter = 50;
        public static void AddRequestLobbyListResultCountFilter(int maxResults) => _countFilter = maxResults;

        public static void RequestLobbyList()
        {
            _matchList.Clear();
            foreach (var pair in _lobbies)
                if (pair.Value.type == ELobbyType.k_ELobbyTypePublic && _matchList.Count < _countFilter) _matchList.Add(new CSteamID(pair.Key));
            _countFilter = 50;
            CallbackQueue.Post(new LobbyMatchList_t { m_nLobbiesMatching = (uint)_matchList.Count });
        }

        public static CSteamID GetLobbyByIndex(int index) => index >= 0 && index < _matchList.Count ? _matchList[index] : new CSteamID(0);

        public static bool RequestLobbyData(CSteamID lobbyId)
        {
            if (!_lobbies.ContainsKey(lobbyId.m_SteamID)) return false;
            CallbackQueue.Post(new LobbyDataUpdate_t { m_ulSteamIDLobby = lobbyId.m_SteamID });
            return true;
        }
    }

    public static class SteamUserStats
    {
        static readonly Dictionary<string, float> _stats = new Dictionary<string, float>();
        static SteamUserStats() { EngineLoop.ResetDone += () => { _stats.Clear(); _achievements.Clear(); }; }
        /// <summary>
        /// Returns true but posts no stats-received callback, which Steam sends once stats are
        /// loaded; here stats and achievements can be used at once.
        /// </summary>
        public static bool RequestCurrentStats() => true;
        /// <summary>
        /// Any name can be set and read back, while Steam accepts only stats defined for the app.
        /// </summary>
        public static bool GetStat(string name, out float value) => _stats.TryGetValue(name, out value);
        public static bool SetStat(string name, float value) { _stats[name] = value; return true; }
        static readonly HashSet<string> _achievements = new HashSet<string>();
        public static bool SetAchievement(string name) { _achievements.Add(name); return true; }
        /// <summary>
        /// Nothing outlives the process and no stored callback is posted, unlike Steam, which saves
        /// the values and reports the result.
        /// </summary>
        public static bool StoreStats() => true;
        public static bool ResetAllStats(bool achievementsToo) { _stats.Clear(); if (achievementsToo) _achievements.Clear(); return true; }
    }
}
