/*
 * Armour dye consumable: using it recolours the user's worn armour with this asset's colour
 * profile. CanUseConsumable returns true for anyone, replacing the base level, class and town
 * checks.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "dyeConsumable_", menuName = "ScriptableObjects/Item/Consumables/Armor Dye", order = 1)]
public class ScriptableArmorDye : ScriptableConsumable
{
    [Header("Scriptable Armor Dye")]
    public ColorAdjustShader_Profile _dyeParams;
    public byte[] _atChoice = new byte[25];    // outfit template choices that go with this dye (indices as CustomTemplate._atChoice; 9: ear)

    #region Override Methods
    public override bool CanUseConsumable(StatusEntity _statusEntity, bool _isButtonPrompt)
    {
        return true;
    }
    #endregion

    #region Integrated Methods
    public override void Use_Consumable(StatusEntity _statusEntity)
    {
        PlayerStats _pStats = _statusEntity.GetComponent<PlayerStats>();

        if (_pStats != null)
        {
            // the worn armour pieces take the dye's colours
            PlayerVisual _pVisual = _statusEntity.GetComponent<PlayerVisual>();
            // Only runs for entities with PlayerStats. The same entity's PlayerVisual is passed
            // with PlayerRaceModel's shader IDs and its armour renderers.
            _dyeParams.ApplyToRenderer(_pVisual, PlayerRaceModel._HUE, PlayerRaceModel._SATURATION, PlayerRaceModel._BRIGHTNESS, PlayerRaceModel._CONTRAST, PlayerRaceModel._TINT, _pVisual._equipArmor);
        }
    }
    #endregion
}
