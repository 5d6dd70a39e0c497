/*
 * Helm armour asset. OnValidate only calls the armour base, so the slot stays Helm.
 * ItemObjectVisual scales _blendHelmValue (0 to 100) into a material alpha, e.g. 40 becomes 0.4.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "helm_", menuName = "ScriptableObjects/Item/Equipment/Armor/Helm", order = 0)]
public class ScriptableHelm : ScriptableArmor
{
    [Header("Helm Params")]
    public ScriptableArmorRender _helmRender;
    public Mesh _helmOverrideMesh;
    [Range(0, 100)] public float _blendHelmValue;

    #region Helm Display
    public bool _useHelmHairDisplay;
    public bool _hideHair;
    public bool _hideEars;
    public bool _hideMisc;          //for debug
    #endregion

    #region OnValidate
    public override void OnValidate()
    {
        base.OnValidate();
    }
    #endregion
}
