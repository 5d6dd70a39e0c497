using UnityEngine;

/// <summary>
/// Base class for armour; OnValidate defaults the slot to Helm, and subclasses override it after
/// calling base.
/// </summary>
public class ScriptableArmor : ScriptableEquipment
{
    #region Armor Visuals
    [Header("Armor Visuals")]
    public Texture _armorTexture;             //base texture default
    
    public bool _canDyeArmor;               //bool to enable use in armor dye consumable, toggle standard armor dye param
    public ColorAdjustShader_Profile _colorAdjustParams;
    #endregion

    #region editor validate
    public override void OnValidate()
    {
        base.OnValidate();
        // Subclasses call base first and then set their own slot, so this value holds only where
        // no subclass overrides it.
        _equipType = ItemEquipType.Helm;
    }
    #endregion
}
