using System.Collections.Generic;

/// <summary>
/// Entry of the central list of every network trigger that has woken in the loaded scenes.
/// </summary>
[System.Serializable]
public class AllNetTriggers
{
    public static readonly List<AllNetTriggers> m_netTriggers = new List<AllNetTriggers>();

    public NetTrigger _netTrigger;
}
