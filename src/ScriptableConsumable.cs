using UnityEngine;

/// <summary>
/// Base for usable items; subclasses decide whether an item can be used and what using it does.
/// </summary>
public abstract class ScriptableConsumable : ScriptableItem
{
    #region Consumable General
    [Header("Scriptable Consumable")]
    public int _levelRequirement;
    public ScriptablePlayerBaseClass _baseClassRequirement;                 //used for dyes and transfering classes

    [Space]
    public float _consumableCooldown;
    public bool _useOnlyInTown;                 //used for vendor conjured items
    public ItemConsumableType _itemConsumableType;
    #endregion

    #region Item Object Spawn
    [Header("Consumable Object Spawn")]
    public GameObject _consumableObject;        //visual sphere or capsule to represent object being "consumed"
    public string _usageKeyTag;                 //resource path of the object spawned on use
    public int _usageAllSpawnCount = 1;         //objects spawned per use; more than one keeps a buffer running
    #endregion

    #region Abstract
    public abstract bool CanUseConsumable(StatusEntity _statusEntity, bool _isButtonPrompt);
    public abstract void Use_Consumable(StatusEntity _statusEntity);

    public void QuestTrigger_OnUse()
    {
        QuestManager._bInstance.Trigger_QuestTag(_questTriggerTag);
    }
    #endregion

    /// <summary>
    /// Forces the item type to Consumable in the editor, so the inspector cannot set anything else.
    /// </summary>
    public void OnValidate()
    {
        _itemType = ItemType.Consumable;
    }
}

//what kind of consumable an item is
public enum ItemConsumableType { Potion, Food, Scroll }
