using UnityEngine;

/// <summary>A stat modifier a spawner may put on its creeps, with the chance it is picked.</summary>
[System.Serializable]
public class StatModifierSlot
{
    public ScriptableStatModifier _statModifier;
    [Range(0f, 1f)] public float _chance = 1f;
}
