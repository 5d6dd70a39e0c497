// Stand-in for Mirror (networking library): attributes, which here only mark methods and fields; [SyncVar] hooks are run by NetworkBehaviour.
using System;
using UnityEngine;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { public string hook; }
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { public bool requiresAuthority = true; }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { public bool includeOwner = true; public int channel = Channels.Reliable; }
    [AttributeUsage(AttributeTargets.Method)] public class TargetRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerAttribute : Attribute { }
    /// <summary>
    /// This stub adds no check, so the method runs even with no client active. Mirror's weaver
    /// makes it return early there.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)] public class ClientCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SceneAttribute : PropertyAttribute { }

    public static class Channels { public const int Reliable = 0; }
}
