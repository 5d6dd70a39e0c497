using UnityEngine;

/// <summary>Status types a player can carry; a creep's glow follows its target's status.</summary>
public enum StatusName { None, Novice, Royal, Marine, Polter }

/// <summary>How an entity's faction treats creeps, shown on the nameplate of a creep it tagged.</summary>
public enum FactionAggressionType { Passive, Neutral, Aggressive }

public partial class StatusEntity
{
    /// <summary>Attack build-up of an entity: the first swing of an attack and the sound it makes.</summary>
    [System.Serializable]
    public class AttackEntity
    {
        public bool _isAttackInitial;
        public float _attackBuildUp;
        public AudioSource _attackEntityASrc;

        public void Reset_AttackBuildUp()
        {
            _isAttackInitial = false;
            _attackBuildUp = 0f;
        }
    }

    /// <summary>Movement sounds of an entity (steps, jumps, ...).</summary>
    [System.Serializable]
    public class MotorEntity
    {
        public AudioSource[] _motorAsrc = new AudioSource[0];
    }

    /// <summary>How an entity's body goes when it dies.</summary>
    [System.Serializable]
    public class DecayEntity
    {
        public bool _isGibbed;
    }

    /// <summary>Ground and jump settings the entity moves by.</summary>
    [System.Serializable]
    public class GroundSettings
    {
        public LayerMask _environmentMask;
        public float _maxCreepJumpForce = 8f;
    }

    /// <summary>The faction side of an entity.</summary>
    [System.Serializable]
    public class StatusFaction
    {
        public FactionAggressionType _factionAggressionType;
    }

    [Header("Entity Parts")]
    public StatusName _statusName;
    public StatusFaction _sFaction = new StatusFaction();
    public AttackEntity _attackEntity = new AttackEntity();
    public MotorEntity _motorEntity = new MotorEntity();
    public DecayEntity _decayEntity = new DecayEntity();
    public GroundSettings _gSettings = new GroundSettings();

    public bool _isGrounded;
}
