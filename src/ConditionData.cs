using System;
using Mirror;
using UnityEngine;

[Serializable]
public class ConditionData
{
	public ScriptableCondition _scriptableCondition;

	public GameObject _conditionEffectObject;

	/// <summary>
	/// Marked nullable because a condition may have no sending identity.
	/// </summary>
	public NetworkIdentity? _senderOfConditionID;

	public StatStruct _statStruct;

	[Space]
	public float _currentDuration;

	public float _currentRepeatRate;
}
