/*
 * Serializable runtime record of one applied condition, holding its scriptable definition, effect
 * object, sender identity and stat block, plus the parameters supplied when it is applied and two
 * running counters. The full constructor copies every argument and seeds _currentDuration from
 * _duration and _currentRepeatRate from the definition's repeat rate, so both counters start at
 * their full values. The parameterless constructor leaves the counters and parameters at their
 * defaults, apart from _animateAppearance, which starts true.
 */
using System;
using Mirror;
using UnityEngine;

[Serializable]
public class ConditionData
{
	public ScriptableCondition _scriptableCondition;

	public GameObject _conditionEffectObject;

	public NetworkIdentity? _senderOfConditionID;

	public StatStruct _statStruct;

	[Space]
	public float _currentDuration;

	public float _currentRepeatRate;

	[Header("Applied Condition")]
	public string _tag;
	public DamageStructCondition _conditionParams;
	public float _duration;
	public TargetType _targetType;
	public GameObject _particlePrefab;
	public bool _storeParentTransform;
	public Vector3 _particleToXYZ;
	public int _rank;

	[Header("HUD Display")]
	public int _divisibilityValue;          // the HUD counts the duration in steps of 1 / this (1 when 0)
	public bool _animateAppearance = true;  // the HUD icon scales in when it appears

	public ConditionData() { }

	public ConditionData(string _tag, DamageStructCondition _conditionParams, float _duration, ScriptableCondition _scriptableCondition, TargetType _targetType,
		GameObject _particlePrefab, bool _storeParentTransform, Vector3 _particleToXYZ, int _rank)
	{
		this._tag = _tag;
		this._conditionParams = _conditionParams;
		this._duration = _duration;
		this._scriptableCondition = _scriptableCondition;
		this._targetType = _targetType;
		this._particlePrefab = _particlePrefab;
		this._storeParentTransform = _storeParentTransform;
		this._particleToXYZ = _particleToXYZ;
		this._rank = _rank;
		_currentDuration = _duration;
		// A null definition gives a repeat rate of 0 rather than throwing.
		_currentRepeatRate = _scriptableCondition != null ? _scriptableCondition._repeatRate : 0f;
	}
}

/// <summary>
/// Who a condition is applied to.
/// </summary>
public enum TargetType : byte { TargetSelf, TargetOther, TargetAll }
