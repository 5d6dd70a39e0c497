/*
 * Asset holding per-race armour render entries; ItemObjectVisual reads the first entry's display
 * type to pick a helm shape.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "armorRender_", menuName = "ScriptableObjects/Item/Equipment/RenderDisplayData", order = 0)]
public class ScriptableArmorRender : ScriptableObject
{
    [Header("Armor Render Display")]
    public RaceArmorRender[] _raceArmorRenders;

    #region OnValidate
    public void OnValidate()
    {
    }
    #endregion
}
