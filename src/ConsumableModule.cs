using UnityEngine;

/// <summary>
/// Part of a consumable item's world object: the consumable it stands for and the tag of the
/// object spawned when it is used.
/// </summary>
public class ConsumableModule : MonoBehaviour
{
    public ScriptableConsumable _scriptableConsumable;

    public string _consumableUsageKeyTag => _scriptableConsumable != null ? _scriptableConsumable._usageKeyTag : string.Empty;
}
