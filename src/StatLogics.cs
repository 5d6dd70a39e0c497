using UnityEngine;

/// <summary>
/// Stat bank and damage maths. The game manager holds one filled in the inspector with every
/// scriptable asset to cache; combat colliders make their own to work out a hit.
/// </summary>
[System.Serializable]
public class StatLogics
{
    [System.Serializable]
    public class EquipmentBank
    {
        public ScriptableItem[] _cachedItems = new ScriptableItem[0];
    }

    [Header("Cached Assets")]
    public EquipmentBank _equipment = new EquipmentBank();
    public ScriptableCreep[] _cachedCreeps = new ScriptableCreep[0];
    public ScriptableCondition[] _cachedConditions = new ScriptableCondition[0];
    public ScriptableStatModifier[] _cachedStatModifiers = new ScriptableStatModifier[0];
    public ScriptablePlayerBaseClass[] _cachedFactions = new ScriptablePlayerBaseClass[0];
    public ScriptableSkill[] cachedObjectSkills = new ScriptableSkill[0];
    public ScriptablePlayerRace[] _cachedRaces = new ScriptablePlayerRace[0];
    public ScriptableCombatElement[] _elementalTypes = new ScriptableCombatElement[0];
    public ScriptableQuest[] cachedQuests = new ScriptableQuest[0];

    [Header("Damage Result")]
    public int _dmgOutput;
    public int _levelDifference;
    public bool _isCriticalHit;
    [Range(0f, 1f)]
    public float _critChance = 0.05f;

    /// <summary>
    /// Damage of one hit: the base damage plus attack, cut down by defense (100 defense halves it),
    /// raised 2% per level the receiver is below the difference of attack and defense; at least 1.
    /// Rolls a critical hit. Writes the result into this object and returns it.
    /// </summary>
    public StatLogics CalculateDamagePhysical(int _attack, int _defense, int _recieverLevel, int _baseDamage)
    {
        _levelDifference = _attack - _defense;
        float _raw = (_baseDamage + Mathf.Max(0, _attack)) * (100f / (100f + Mathf.Max(0, _defense)));
        float _levelScale = 1f + Mathf.Clamp(_levelDifference - _recieverLevel, -25f, 25f) * 0.02f;
        _isCriticalHit = Random.value < _critChance;
        _dmgOutput = Mathf.Max(1, Mathf.RoundToInt(_raw * _levelScale));
        return this;
    }
}
