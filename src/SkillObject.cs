using System.Collections.Generic;
using UnityEngine;
using Mirror;

/// <summary>
/// Object a skill spawns (or a passive skill keeps on its caster). It wires its hitboxes and its
/// SkillObjectBehavior scripts to the caster, starts them, updates them each frame, and ends them
/// once when its lifetime runs out or when it is destroyed.
/// </summary>
public class SkillObject : MonoBehaviour
{
    [System.Serializable]
    public struct SkillData
    {
        public int _skillAttack;
        public int _skillRank;
    }

    [Header("Skill Object")]
    public Player _pEntity;
    public ScriptableSkill _scriptSkill;
    public SkillData _skillData;
    [Tooltip("Seconds before the object ends and removes itself; 0 keeps it until destroyed.")]
    public float _skillObjectLifetime;
    public float _currentLifetime;

    public List<SkillObjectBehavior> _skillBehaviors = new List<SkillObjectBehavior>();
    public bool _isInitialized;
    public bool _isEnded;
    [Tooltip("Set when the cast that made this object was interrupted.")]
    public bool _interrupted;

    public void Start()
    {
        Init_SkillObject();
    }

    /// <summary>Finds the caster (set by the spawner, else the player above it) and starts the behaviours.</summary>
    public void Init_SkillObject()
    {
        if (_isInitialized) return;
        _isInitialized = true;
        if (_pEntity == null) _pEntity = GetComponentInParent<Player>();

        // The caster's attack is used when the skill has no attack of its own.
        if (_skillData._skillAttack == 0 && _pEntity != null && _pEntity._pStats != null)
            _skillData._skillAttack = _pEntity._pStats._statStruct._atk;

        foreach (CombatCollider _collider in GetComponentsInChildren<CombatCollider>())
            _collider._skillObject = this;

        _skillBehaviors.Clear();
        _skillBehaviors.AddRange(GetComponentsInChildren<SkillObjectBehavior>());
        _currentLifetime = _skillObjectLifetime;
        foreach (SkillObjectBehavior _behavior in _skillBehaviors)
        {
            _behavior.Set_SkillObject(this);
            _behavior.Init_SkillBehavior();
        }
    }

    public void Update()
    {
        if (!_isInitialized || _isEnded) return;
        foreach (SkillObjectBehavior _behavior in _skillBehaviors.ToArray())
            if (_behavior != null && _behavior.isActiveAndEnabled) _behavior.Update_SkillBehavior();

        if (_skillObjectLifetime <= 0) return;
        _currentLifetime -= Time.deltaTime;
        if (_currentLifetime <= 0) Destroy_SkillObject();
    }

    /// <summary>Ends every behaviour, once.</summary>
    public void End_SkillObject()
    {
        if (!_isInitialized || _isEnded) return;
        _isEnded = true;
        foreach (SkillObjectBehavior _behavior in _skillBehaviors)
            if (_behavior != null) _behavior.End_SkillBehavior();
    }

    /// <summary>Ends the behaviours and removes the object, on the network when it is spawned there.</summary>
    public void Destroy_SkillObject()
    {
        End_SkillObject();
        NetworkIdentity _identity = GetComponent<NetworkIdentity>();
        if (NetworkServer.active && _identity != null && _identity.netId != 0) NetworkServer.Destroy(gameObject);
        else Destroy(gameObject);
    }

    public void OnDestroy()
    {
        End_SkillObject();
    }
}
