/*
 * Cape armour asset with a cape mesh. OnValidate runs the armour validation and then sets the
 * equip slot to Cape.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "cape_", menuName = "ScriptableObjects/Item/Equipment/Armor/Cape", order = 3)]
public class ScriptableCape : ScriptableArmor
{
    [Header("Cape Params")]
    public Mesh _capeMesh;

    #region OnValidate
    public override void OnValidate()
    {
        base.OnValidate();
        _equipType = ItemEquipType.Cape;
    }
    #endregion
}
