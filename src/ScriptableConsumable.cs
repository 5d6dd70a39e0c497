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
    [TextArea(1, 5)] public string _consumptionDescription;   //what using the item does, shown on its tooltip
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
    // Base rules: the user's level and base class meet the requirements; town-only items only in a safe zone.
    public virtual bool CanUseConsumable(StatusEntity _statusEntity, bool _isButtonPrompt)
    {
        PlayerStats _pStats = _statusEntity != null ? _statusEntity._pStats : null;
        if (_pStats == null) return _statusEntity != null;
        if (_pStats._currentLevel < _levelRequirement) return false;
        if (_baseClassRequirement != null && _pStats._class != _baseClassRequirement) return false;
        return !_useOnlyInTown || (_statusEntity._isPlayer != null && _statusEntity._isPlayer._playerZoneType == ZoneType.Safe);
    }
    // Base use: the item's quest tag counts as reached.
    public virtual void Use_Consumable(StatusEntity _statusEntity)
    {
        if (!string.IsNullOrEmpty(_questTriggerTag) && Player._mainPlayer != null) QuestTrigger_OnUse();
    }

    public void QuestTrigger_OnUse()
    {
        Player._mainPlayer._pInventory._pQuesting.Apply_QuestTriggerProgress(_questTriggerTag);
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
