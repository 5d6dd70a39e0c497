using UnityEngine;
using Mirror;

/// <summary>
/// Base of the skill scripts (SkillBehavior_*). The SkillObject carrying it hands over itself and
/// the caster's components, then calls Init_SkillBehavior once, Update_SkillBehavior each frame
/// and End_SkillBehavior once when the skill ends.
/// </summary>
public abstract class SkillObjectBehavior : NetworkBehaviour
{
    [Header("Skill Object Behavior")]
    public SkillObject _skillObject;
    public Player _myPlayer;
    public PlayerVisual _pVisual;
    public PlayerCasting _pCasting;
    public StatusEntity _statusEntity;

    public abstract void Init_SkillBehavior();
    public abstract void Update_SkillBehavior();
    public abstract void End_SkillBehavior();

    /// <summary>Takes the skill object and its caster's components.</summary>
    public void Set_SkillObject(SkillObject _owner)
    {
        _skillObject = _owner;
        _myPlayer = _owner._pEntity;
        if (_myPlayer == null) return;
        _pVisual = _myPlayer._pVisual;
        _pCasting = _myPlayer._pCasting;
        _statusEntity = _myPlayer._statusEntity;
    }

    /// <summary>
    /// Removes a cast object: through its SkillObject (which ends its behaviours first) when it has
    /// one, on the network when it is spawned there, else locally.
    /// </summary>
    public void Destroy_CastObject(GameObject _castObject)
    {
        if (_castObject == null) return;
        SkillObject _owner = _castObject.GetComponent<SkillObject>();
        if (_owner != null) { _owner.Destroy_SkillObject(); return; }
        NetworkIdentity _identity = _castObject.GetComponent<NetworkIdentity>();
        if (NetworkServer.active && _identity != null && _identity.netId != 0) NetworkServer.Destroy(_castObject);
        else Destroy(_castObject);
    }
}
