// Stand-in for Mirror (networking library): NetworkIdentity and NetworkBehaviour, in one process; [SyncVar] hooks fire from the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    public class NetworkIdentity : MonoBehaviour
    {
        // Spawned state lives in NetworkServer.spawned / NetworkClient.spawned, so a copy made by Instantiate is never spawned.
        public uint netId { get; internal set; }
        public NetworkConnectionToClient connectionToClient { get; internal set; }
        public bool isServer => netId != 0 && NetworkServer.spawned.TryGetValue(netId, out var i) && ReferenceEquals(i, this);
        public bool isClient => netId != 0 && NetworkClient.spawned.TryGetValue(netId, out var i) && ReferenceEquals(i, this);
        public bool isLocalPlayer => ReferenceEquals(NetworkClient.localPlayer, this) && isClient;
        public bool isOwned => isClient && connectionToClient != null && connectionToClient == NetworkServer.localConnection;
        public bool hasAuthority => isOwned;
        public bool isServerOnly => isServer && !isClient;
        public bool isClientOnly => isClient && !isServer;
        internal bool sceneObject;

        internal List<NetworkBehaviour> Behaviours =>
            new List<NetworkBehaviour>(GetComponentsInChildren<NetworkBehaviour>(true)).FindAll(b => ReferenceEquals(b.netIdentity, this));

        public bool AssignClientAuthority(NetworkConnectionToClient conn)
        {
            if (!isServer || conn == null || connectionToClient != null) return false;
            connectionToClient = conn;
            conn.owned.Add(this);
            if (isOwned) foreach (var b in Behaviours) b.OnStartAuthority();
            return true;
        }

        public void RemoveClientAuthority()
        {
            // This stub returns silently for a player object and does not check isServer. Mirror
            // logs an error in both cases.
            if (connectionToClient == null || connectionToClient.identity == this) return;
            connectionToClient.owned.Remove(this);
            connectionToClient = null;
        }

        // The host's client sees the object: authority, client start, then local player, as Mirror's host spawn does.
        internal void StartOnClient()
        {
            if (isClient) return;
            NetworkClient.spawned[netId] = this;
            var behaviours = Behaviours;
            if (isOwned) foreach (var b in behaviours) b.OnStartAuthority();
            foreach (var b in behaviours) b.OnStartClient();
            if (isLocalPlayer) foreach (var b in behaviours) b.OnStartLocalPlayer();
        }

        internal void Reset()
        {
            if (isServer) NetworkServer.spawned.Remove(netId);
            if (isClient) NetworkClient.spawned.Remove(netId);
            if (ReferenceEquals(NetworkClient.localPlayer, this)) NetworkClient.localPlayer = null;
            if (connectionToClient != null) { connectionToClient.owned.Remove(this); if (connectionToClient.identity == this) connectionToClient.identity = null; }
            netId = 0; connectionToClient = null; sceneObject = false;
        }

        void OnDestroy() { if (isServer || isClient) Reset(); }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity _identity;
        NetworkBehaviour _identityCachedBy; // not this on a copy made by Instantiate: look again
        public NetworkIdentity netIdentity
        {
            get
            {
                if (_identity == null || !ReferenceEquals(_identityCachedBy, this)) { _identity = GetComponentInParent<NetworkIdentity>(true); _identityCachedBy = this; }
                return _identity;
            }
        }
        public uint netId => netIdentity != null ? netIdentity.netId : 0;
        public bool isServer => netIdentity != null && netIdentity.isServer;
        public bool isClient => netIdentity != null && netIdentity.isClient;
        public bool isLocalPlayer => netIdentity != null && netIdentity.isLocalPlayer;
        public bool isOwned => netIdentity != null && netIdentity.isOwned;
        public bool hasAuthority => isOwned;
        public bool isServerOnly => isServer && !isClient;
        public bool isClientOnly => isClient && !isServer;
        public NetworkConnectionToClient connectionToClient => netIdentity != null ? netIdentity.connectionToClient : null;

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnValidate() { }

        // [SyncVar] bookkeeping: at each frame end the fields of every spawned behaviour are compared with the values
        // seen the frame before, and the hook(old, new) runs on change where the object is on the (host's) client.
        sealed class SyncVar { public FieldInfo field; public MethodInfo hook; }
        static readonly Dictionary<Type, SyncVar[]> syncVarsByType = new Dictionary<Type, SyncVar[]>();
        static Dictionary<NetworkBehaviour, object[]> lastValues = new Dictionary<NetworkBehaviour, object[]>(ReferenceEqualityComparer.Instance);

        static NetworkBehaviour() { EngineLoop.FrameEnd += CheckSyncVars; }

        static SyncVar[] SyncVarsOf(Type type)
        {
            if (syncVarsByType.TryGetValue(type, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var list = new List<SyncVar>();
            for (var t = type; t != typeof(NetworkBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                {
                    var attr = f.GetCustomAttribute<SyncVarAttribute>();
                    if (attr == null) continue;
                    MethodInfo hook = null;
                    for (var h = type; hook == null && attr.hook != null && h != typeof(NetworkBehaviour); h = h.BaseType)
                        hook = Array.Find(h.GetMethods(flags), m => m.Name == attr.hook && m.GetParameters().Length == 2);
                    if (attr.hook != null && hook == null) Debug.LogError($"SyncVar hook {attr.hook} not found on {type.Name}");
                    list.Add(new SyncVar { field = f, hook = hook });
                }
            return syncVarsByType[type] = list.ToArray();
        }

        // What the weaver's generated setter (Network_<field>) calls: on the host (server and client in one) the hook runs
        // at once, and the frame-end check then takes the new value as seen.
        protected void GeneratedSyncVarSetter<T>(T value, ref T field, ulong dirtyBit, Action<T, T> OnChanged)
        {
            if (Equals(value, field)) return;
            T old = field;
            field = value;
            if (OnChanged == null || !NetworkServer.active || !NetworkClient.active) return;
            OnChanged(old, value);
            var vars = SyncVarsOf(GetType());
            if (lastValues.TryGetValue(this, out var seen))
                for (int i = 0; i < vars.Length; i++) if (vars[i].hook == OnChanged.Method) seen[i] = vars[i].field.GetValue(this);
        }

        /// <summary>
        /// In this stub a change made by plain assignment fires its hook only here, once per field,
        /// with the previous frame's value and the current one. Two writes in one frame give one
        /// call, and a write undone within the frame gives none. In Mirror, the woven setter runs
        /// the host's hook at every assignment.
        /// </summary>
        static void CheckSyncVars()
        {
            var seen = new Dictionary<NetworkBehaviour, object[]>(ReferenceEqualityComparer.Instance);
            foreach (var identity in new List<NetworkIdentity>(NetworkServer.spawned.Values))
            {
                if (identity == null) continue;
                foreach (var b in identity.Behaviours)
                {
                    var vars = SyncVarsOf(b.GetType());
                    var now = Array.ConvertAll(vars, v => v.field.GetValue(b));
                    seen[b] = now;
                    if (!lastValues.TryGetValue(b, out var old)) continue;
                    for (int i = 0; i < vars.Length; i++)
                    {
                        if (Equals(old[i], now[i]) || vars[i].hook == null || !identity.isClient) continue;
                        try { vars[i].hook.Invoke(b, new[] { old[i], now[i] }); }
                        catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
                    }
                }
            }
            lastValues = seen;
        }
    }
}
