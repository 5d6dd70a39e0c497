using UnityEngine;

public abstract class ScriptableEquipment : ScriptableItem
{
    #region (Player) Level Assignment

    [Header("Scriptable Equipment")]
    public int _equipmentLevel;                                         //level requirement to equip item
    public ScriptablePlayerBaseClass _classRequirement;

    [HideInInspector] public ItemEquipType _equipType;
    #endregion

    #region Stat Params

    [Header("Equip Stat Application")]
    public StatStruct _statArray;                                             //class card stats for early stats, i.e. starting weapon +24 (24 total on first equip)
    public ScriptableStatModifierTable _statModifierTable;                      //include toggles for each class card for removing or reducting cost with stat application, class hunter, bard, cleric, etc, toggles off matching cost for applyStatCost

    public StatModifierCost _statModifierCost;                              //default cost standard, allow modification of cost? - global params applied from manager?
    #endregion

    public virtual void OnValidate()
    {
    }

    /// <summary>
    /// A click prompt returns true only when the slot is filled; otherwise it returns true only
    /// when the slot is empty. The enum value of _equipType is the index into _equipArray.
    /// </summary>
    public bool CanEquipItem(bool _isClickPrompt)
    {
        // Always checks the local player's equipment, never any other entity's.
        PlayerStats _pStats = Player._mainPlayer._pStats;

        if (_isClickPrompt == true && _pStats._pEquipment._equipSyncStruct._scrip[(int)_equipType] == null)
            return false;

        else if (_isClickPrompt == true && _pStats._pEquipment._equipSyncStruct._scrip[(int)_equipType] != null)
            return true;

        if (_isClickPrompt == false && _pStats._pEquipment._equipSyncStruct._scrip[(int)_equipType] == null)
            return true;

        else if (_isClickPrompt == false && _pStats._pEquipment._equipSyncStruct._scrip[(int)_equipType] != null)
            return false;

        return false;
    }
}

//equipment slot; the value indexes the player's equip array
public enum ItemEquipType { Helm, Chest, Arms, Legs, RobeSkirt, Cape, Shield, Weapon, Ring }

//cost of applying an equipment's stats, before the class modifier table is taken into account
[System.Serializable]
public struct StatModifierCost
{
    public int _baseCost;
    public float _costPerLevel;
}
