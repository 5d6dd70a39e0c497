using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// Server-side record of the active group sessions (the parties' network objects and their
/// names), kept on the runtime scene controls; _nativeContext is its networked object.
/// </summary>
public class GroupInfoNetManager : MonoBehaviour
{
    [System.Serializable]
    public class GroupSessionDataRefs { public List<NetworkIdentity> sessionData = new List<NetworkIdentity>(); }

    [System.Serializable]
    public class GroupSessionNames { public List<string> sessionNameData = new List<string>(); }

    [Header("Group Sessions")]
    public GroupSessionDataRefs Network_activeGroupSessionDataRefs = new GroupSessionDataRefs();
    public GroupSessionNames Network_activeGroupSessionNames = new GroupSessionNames();
    [SerializeField] public GameObject _nativeContext;
}
