using UnityEngine;

/// <summary>What a creep's death hands its listeners: the creep and the object that killed it.</summary>
public class OnKilledBase
{
    public Creep _killedCreep;
    /// <summary>The killer (a player or anything else); null for a silent death.</summary>
    public GameObject _otherComponentSet;

    public OnKilledBase() { }

    public OnKilledBase(Creep _creep, GameObject _killer)
    {
        _killedCreep = _creep;
        _otherComponentSet = _killer;
    }
}
