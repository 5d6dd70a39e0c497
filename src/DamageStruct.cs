using UnityEngine;

/// <summary>
/// One incoming hit as the receiving status entity handles it in Take_Damage.
/// </summary>
public struct DamageStruct
{
    public int _setDmg;
    public float _force;
    public DamageWeight _weight;
    public DamageType _dmgType;
    public string _combatElement;
    public int _projectedStamina;
    public bool _isBlocking;
    public bool _showParticle;
    public FloatTextColor _floatTextColor;
    public Vector3 _hitPoint;

    /// <summary>Status entity the hit was sent from (the command caller's own status).</summary>
    public StatusEntity _pStatus;
    /// <summary>Stats used for critical damage; those of the sender.</summary>
    public PlayerStats _pStats;
    public StatusEntity _Attacker;
    /// <summary>Entity that takes the hit; null means the receiving entity itself.</summary>
    public StatusEntity _Target;
    public StatusEntity _statusEntityTarget;

    public DamageStruct(int _value, float _force, DamageWeight _weight, StatusEntity _pStatus, StatusEntity _attacker, StatusEntity _target,
        DamageType _dmgType, bool _isBlocking, bool _showParticle, FloatTextColor _floatTextColor, Vector3 _hitPoint)
    {
        _setDmg = _value;
        this._force = _force;
        this._weight = _weight;
        this._pStatus = _pStatus;
        _pStats = _pStatus != null ? _pStatus._pStats : null;
        _Attacker = _attacker;
        _Target = _target;
        _statusEntityTarget = _target;
        this._dmgType = _dmgType;
        this._isBlocking = _isBlocking;
        this._showParticle = _showParticle;
        this._floatTextColor = _floatTextColor;
        this._hitPoint = _hitPoint;
        _combatElement = string.Empty;
        _projectedStamina = _pStatus != null ? _pStatus._currentStamina : 0;
    }
}

/// <summary>
/// Parameters of a condition raised by a hit: the part of the damage it carries, who received it,
/// and whether it was blocked or absorbed.
/// </summary>
[System.Serializable]
public class DamageStructCondition
{
    public float _value;
    public StatusEntity _statusEntity;
    public bool _successfulBlock;
    public bool _absorbHit;

    public DamageStructCondition(float _value, StatusEntity _statusEntity, bool _successfulBlock, bool _absorbHit)
    {
        this._value = _value;
        this._statusEntity = _statusEntity;
        this._successfulBlock = _successfulBlock;
        this._absorbHit = _absorbHit;
    }
}
