using UnityEngine;

/// <summary>
/// A named modifier that a unique or legendary item carries (the item's buff tag names it): flat
/// stats added on top of the item's own.
/// </summary>
[CreateAssetMenu(fileName = "modifier_", menuName = "ScriptableObjects/Item/Modifier Accessory", order = 6)]
public class ModifierAccessory : ScriptableObject
{
    [Header("Modifier Accessory")]
    public string _modifierTag;
    public StatStruct _modifierStats;
}
