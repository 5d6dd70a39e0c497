using UnityEngine;

/// <summary>
/// An element that attacks, weapons and creeps carry (fire, ice, ...), looked up by name.
/// </summary>
[CreateAssetMenu(fileName = "element_", menuName = "ScriptableObjects/Combat/Combat Element", order = 0)]
public class ScriptableCombatElement : ScriptableObject
{
    [Header("Combat Element")]
    public string _elementName;
    public Color _elementColor = Color.white;
}
