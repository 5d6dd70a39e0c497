using Mirror;

/// <summary>Threat one attacker has built up on a creep; the highest becomes its target.</summary>
[System.Serializable]
public class CreepThreatSlot
{
    public NetworkIdentity _netObj;
    public float _value;
}
