// Stand-in for Mirror (networking library): NetworkManager; host, server and client run in this one process.
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public class NetworkManager : MonoBehaviour
    {
        static NetworkManager _singleton;
        // Set in Awake; found in the scene where a subclass's Awake does not call the base.
        public static NetworkManager singleton
        {
            get { if (_singleton == null) _singleton = FindObjectOfType<NetworkManager>(); return _singleton; }
            internal set => _singleton = value;
        }

        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        /// <summary>
        /// This stub never loads it. Mirror changes to this scene when the client or server stops.
        /// </summary>
        [Scene] public string offlineScene = "";
        public List<GameObject> spawnPrefabs = new List<GameObject>();
        public string networkAddress = "localhost";
        /// <summary>
        /// This stub never checks it. Mirror refuses connections beyond this limit.
        /// </summary>
        public int maxConnections = 100;
        public static List<Transform> startPositions = new List<Transform>();
        static int startPositionIndex;

        public virtual void Awake() { singleton = this; }
        public virtual void Update() { }

        public void StartServer()
        {
            if (NetworkServer.active) return;
            singleton = this;
            NetworkServer.active = true;
            OnStartServer();
            NetworkServer.SpawnObjects();
        }

        public void StartClient()
        {
            if (NetworkClient.active) return;
            singleton = this;
            NetworkClient.active = true;
            // Only a server in this process can be reached; without one the client stays unconnected.
            if (NetworkServer.active) NetworkClient.connection = new NetworkConnectionToServer();
            OnStartClient();
            if (!NetworkClient.isConnected) return;
            NetworkServer.Connect(0);
            OnClientConnect();
        }

        public void StartHost()
        {
            StartServer();
            OnStartHost();
            StartClient();
        }

        public void StopClient()
        {
            if (!NetworkClient.active) return;
            OnStopClient();
            if (NetworkServer.localConnection != null)
            {
                NetworkServer.connections.Remove(0);
                NetworkServer.localConnection = null;
            }
            NetworkClient.Shutdown();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
        }

        public void StopHost()
        {
            OnStopHost();
            StopClient();
            StopServer();
        }

        /// <summary>
        /// Always round robin in this stub: with three positions, calls return 0, 1, 2, then 0
        /// again. Mirror's NetworkManager picks a random position by default.
        /// </summary>
        public Transform GetStartPosition()
        {
            startPositions.RemoveAll(t => t == null);
            return startPositions.Count == 0 ? null : startPositions[startPositionIndex++ % startPositions.Count];
        }

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnServerConnect(NetworkConnectionToClient conn) { }
        public virtual void OnServerReady(NetworkConnectionToClient conn) => NetworkServer.SetClientReady(conn);

        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            if (playerPrefab == null) { Debug.LogError("NetworkManager has no playerPrefab"); return; }
            Transform start = GetStartPosition();
            GameObject player = start != null ? Instantiate(playerPrefab, start.position, start.rotation) : Instantiate(playerPrefab);
            player.name = $"{playerPrefab.name} [connId={conn.connectionId}]";
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        // The default leaves the connection's player and owned objects with the server gone.
        public virtual void OnServerDisconnect(NetworkConnectionToClient conn)
        {
            foreach (var identity in new List<NetworkIdentity>(conn.owned)) NetworkServer.Destroy(identity.gameObject);
            if (conn.identity != null) NetworkServer.Destroy(conn.identity.gameObject);
        }

        public virtual void OnClientConnect()
        {
            NetworkClient.Ready();
            if (autoCreatePlayer) NetworkClient.AddPlayer();
        }
    }

    public abstract class Transport : MonoBehaviour { public static Transport active; }
}
