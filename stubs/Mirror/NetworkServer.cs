// Stand-in for Mirror (networking library): server, client and connections in one process; messages go to the handlers
// (a client's to the server at the server's next update).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Mirror
{
    public interface NetworkMessage { }

    public abstract class NetworkConnection
    {
        public readonly int connectionId;
        public bool isReady;
        public NetworkIdentity identity;
        public readonly HashSet<NetworkIdentity> owned = new HashSet<NetworkIdentity>();
        protected NetworkConnection(int connectionId) { this.connectionId = connectionId; }
        public abstract void Send<T>(T message) where T : NetworkMessage;
        public abstract void Disconnect();
    }

    // The server's side of a client. Only the in-process client (NetworkServer.localConnection) receives what is sent.
    public class NetworkConnectionToClient : NetworkConnection
    {
        public NetworkConnectionToClient(int connectionId) : base(connectionId) { }
        public override void Send<T>(T message) { if (this == NetworkServer.localConnection) NetworkClient.Handle(message); }
        // As with a transport, the connection goes at the end of the frame.
        public override void Disconnect() { isReady = false; NetworkServer.disconnecting.Add(this); }
    }

    public class NetworkConnectionToServer : NetworkConnection
    {
        public NetworkConnectionToServer() : base(0) { }
        // As over a transport, the server handles the message at its next update (the frame after it is sent).
        public override void Send<T>(T message) { var from = NetworkClient._clientOf ?? NetworkServer.localConnection; if (from != null) NetworkManager.singleton.StartCoroutine(Deliver(from, message)); }
        static System.Collections.IEnumerator Deliver<T>(NetworkConnectionToClient from, T message) where T : NetworkMessage { yield return null; NetworkServer.Handle(from, message); }
        public override void Disconnect() => NetworkManager.singleton?.StopClient();
    }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }
        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
        public static NetworkConnectionToClient localConnection { get; internal set; }
        static readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();
        internal static readonly List<NetworkConnectionToClient> disconnecting = new List<NetworkConnectionToClient>();
        static uint nextNetId;
        static int nextConnectionId;

        static NetworkServer() { EngineLoop.FrameEnd += ProcessDisconnects; }

        public static void ReplaceHandler<T>(Action<NetworkConnectionToClient, T> handler) where T : NetworkMessage => handlers[typeof(T)] = handler;
        internal static void Handle<T>(NetworkConnectionToClient conn, T message) where T : NetworkMessage
        {
            if (active && handlers.TryGetValue(typeof(T), out var h)) ((Action<NetworkConnectionToClient, T>)h)(conn, message);
        }

        // Stand-in only: a further in-process connection standing for another player; it joins as a client would
        // (connect, ready and, with autoCreatePlayer, OnServerAddPlayer), so conn.identity is its player.
        public static NetworkConnectionToClient AddLocalConnection()
        {
            if (!active) return null;
            var conn = Connect(++nextConnectionId);
            var manager = NetworkManager.singleton;
            manager?.OnServerReady(conn);
            if (manager != null && manager.autoCreatePlayer) manager.OnServerAddPlayer(conn);
            return conn;
        }

        internal static NetworkConnectionToClient Connect(int connectionId)
        {
            var conn = new NetworkConnectionToClient(connectionId);
            connections[connectionId] = conn;
            if (connectionId == 0) localConnection = conn; // the host's own client
            NetworkManager.singleton?.OnServerConnect(conn);
            return conn;
        }

        public static void SetClientReady(NetworkConnectionToClient conn)
        {
            conn.isReady = true;
            if (conn == localConnection) foreach (var identity in new List<NetworkIdentity>(spawned.Values)) identity.StartOnClient();
        }

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            var identity = player.GetComponent<NetworkIdentity>();
            // A connection that already has a player, or an object without a NetworkIdentity,
            // gives false here with nothing logged. Mirror logs a message in both cases.
            if (identity == null || conn.identity != null) return false;
            conn.identity = identity;
            identity.connectionToClient = conn;
            if (conn == localConnection) NetworkClient.localPlayer = identity;
            if (conn == localConnection && NetworkClient.connection != null) NetworkClient.connection.identity = identity;   // the client's own player
            if (!conn.isReady) SetClientReady(conn);
            Spawn(player, conn);
            return true;
        }

        public static void Spawn(GameObject obj, NetworkConnectionToClient ownerConnection = null) => Spawn(obj, ownerConnection, false);

        internal static void Spawn(GameObject obj, NetworkConnectionToClient ownerConnection, bool sceneObject)
        {
            var identity = obj.GetComponent<NetworkIdentity>();
            if (!active || identity == null || identity.isServer) { Debug.LogError($"Cannot spawn {obj.name}"); return; }
            identity.netId = ++nextNetId;
            identity.sceneObject = sceneObject;
            identity.connectionToClient = ownerConnection;
            spawned[identity.netId] = identity;
            ownerConnection?.owned.Add(identity);
            // Spawned objects are active, as an instance of a prefab is (templates are kept inactive here).
            if (!obj.activeSelf) obj.SetActive(true);
            foreach (var b in identity.Behaviours) b.OnStartServer();
            if (localConnection != null && localConnection.isReady) identity.StartOnClient();
        }

        // On start and after a scene change: the active objects of the scene that carry a NetworkIdentity.
        internal static void SpawnObjects()
        {
            foreach (var identity in Object.FindObjectsOfType<NetworkIdentity>())
                if (!identity.isServer) Spawn(identity.gameObject, null, true);
        }

        public static void UnSpawn(GameObject obj) { var identity = obj.GetComponent<NetworkIdentity>(); if (identity != null) identity.Reset(); }

        public static void Destroy(GameObject obj) { UnSpawn(obj); Object.Destroy(obj); }

        static void ProcessDisconnects()
        {
            foreach (var conn in disconnecting.ToArray())
            {
                if (!connections.Remove(conn.connectionId)) continue;
                if (conn == localConnection) localConnection = null;
                NetworkManager.singleton?.OnServerDisconnect(conn);
            }
            disconnecting.Clear();
        }

        internal static void Shutdown()
        {
            foreach (var identity in new List<NetworkIdentity>(spawned.Values))
            {
                if (identity == null) continue;
                bool destroy = !identity.sceneObject;
                identity.Reset();
                if (destroy) Object.Destroy(identity.gameObject);
            }
            spawned.Clear(); connections.Clear(); disconnecting.Clear();
            localConnection = null; active = false; nextConnectionId = 0;
        }
    }

    public static class NetworkClient
    {
        public static bool active { get; internal set; }
        public static bool isConnected => connection != null;
        public static bool ready => connection != null && connection.isReady;
        public static NetworkConnection connection { get; internal set; }
        public static NetworkIdentity localPlayer { get; internal set; }
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
        static readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();

        public static void ReplaceHandler<T>(Action<T> handler) where T : NetworkMessage => handlers[typeof(T)] = handler;
        internal static void Handle<T>(T message) where T : NetworkMessage
        {
            if (active && handlers.TryGetValue(typeof(T), out var h)) ((Action<T>)h)(message);
        }

        public static void Send<T>(T message) where T : NetworkMessage => connection?.Send(message);

        // Stand-in only: runs what the client of a further in-process connection does on its own machine: that
        // connection's player is the local player, and what the client sends reaches the server from that connection.
        internal static NetworkConnectionToClient _clientOf;
        public static void AsClientOf(NetworkConnectionToClient conn, Action client)
        {
            var (player, clientOf) = (localPlayer, _clientOf);
            (localPlayer, _clientOf) = (conn.identity, conn);
            try { client(); } finally { (localPlayer, _clientOf) = (player, clientOf); }
        }

        public static bool Ready()
        {
            if (connection == null || connection.isReady || NetworkServer.localConnection == null) return false;
            connection.isReady = true;
            NetworkManager.singleton?.OnServerReady(NetworkServer.localConnection);
            return true;
        }

        /// <summary>
        /// This stub has no ready check, so a client that never called Ready can still add its
        /// player, and AddPlayerForConnection then readies it. Mirror's AddPlayer returns false
        /// with an error when the client is not ready.
        /// </summary>
        public static bool AddPlayer()
        {
            if (connection == null || localPlayer != null || NetworkServer.localConnection == null) return false;
            NetworkManager.singleton?.OnServerAddPlayer(NetworkServer.localConnection);
            return true;
        }

        internal static void Shutdown()
        {
            spawned.Clear();
            localPlayer = null; connection = null; active = false;
        }
    }

    // The older static API for the local client.
    public static class ClientScene
    {
        /// <summary>
        /// Both ignore conn and act on NetworkClient.connection. Mirror's old ClientScene calls
        /// used the connection passed in.
        /// </summary>
        public static bool Ready(NetworkConnection conn) => NetworkClient.Ready();
        public static bool AddPlayer(NetworkConnection conn) => NetworkClient.AddPlayer();
    }

    /// <summary>
    /// Always 0 in this stub. Mirror reports the measured round-trip time in seconds.
    /// </summary>
    public static class NetworkTime { public static double rtt => 0; }
}
