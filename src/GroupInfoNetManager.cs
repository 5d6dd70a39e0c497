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

    public void Update()
    {
        if (!NetworkServer.active)
            return;
        // Each party object spawned on the server is a group session, named after its leader.
        List<NetworkIdentity> _data = Network_activeGroupSessionDataRefs.sessionData;
        List<string> _names = Network_activeGroupSessionNames.sessionNameData;
        _data.Clear();
        _names.Clear();
        foreach (PartyObjectBehavior _party in FindObjectsOfType<PartyObjectBehavior>())
        {
            _data.Add(_party.netIdentity);
            _names.Add(_party._partyLeaderPlayer != null ? _party._partyLeaderPlayer._nickname : _party.name);
        }
    }
}
