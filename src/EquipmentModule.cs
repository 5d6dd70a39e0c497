using UnityEngine;

/// <summary>
/// Part of an equipment item's world object: the equipment it stands for.
/// </summary>
public class EquipmentModule : MonoBehaviour
{
    public ScriptableEquipment _scriptableEquipment;
}
