using UnityEngine;

/// <summary>
/// Per-class toggles for equipment stat costs: a class listed here has the cost removed or reduced
/// when the equipment's stats are applied.
/// </summary>
[CreateAssetMenu(fileName = "statModTable_", menuName = "ScriptableObjects/Item/Stat Modifier Table", order = 4)]
public class ScriptableStatModifierTable : ScriptableObject
{
}
