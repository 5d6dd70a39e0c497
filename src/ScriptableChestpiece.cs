/*
 * Chestpiece armour asset: body textures and bone toggles, an optional neck collar, render data
 * for the chest, robe skirt and arm cuffs, and shoulderpad settings. OnValidate calls the armour
 * base, which sets the slot to Helm, and then sets it to Chest, so Chest is the value kept.
 * ItemObjectVisual turns on the collar child only when _neckCollarMesh is set.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "chestPiece_", menuName = "ScriptableObjects/Item/Equipment/Armor/Chestpiece", order = 1)]
public class ScriptableChestpiece : ScriptableArmor
{
    [Header("Chestpiece Params")]

    #region Leg Params
    public Texture _legOverlayTexture;          //toggled on and off applied per character on 1st | 2nd toggle on and off character
    public Texture _boobOverrideTexture;
    public bool _lockBoobs;                     //toggle bool for boob bones
    public bool _disableJiggleBoobBones;
    #endregion

    #region Collar Display
    [Header("Collar Display")]
    public Mesh _neckCollarMesh;                    //collar mesh object
    public Texture _neckCollarTexture;                  //collar material
    #endregion

    #region Render Display
    [Header("Chestpiece Render Display")]
    public ScriptableArmorRender _chestRenderDisplay;
    public Texture _chestRenderTexture;
    public Texture _chestRenderBoobTexture;
    #endregion

    #region Robeskirt Display
    [Header("Robeskirt Display")]
    public ScriptableArmorRender _robeSkirtRender;
    public Texture _robeSkirtTexture;
    #endregion

    #region Arms Render
    [Header("Arms Display")]
    public ScriptableArmorRender _armCuffRender;
    public bool _textureArms;
    #endregion

    #region Shoulderpad Display
    [Header("Shoulderpad Display")]
    public ShoulderPadDisplayType _shoulderPadDisplayType;
    public Mesh _shoulderpadMesh;
    public Texture _shoulderpadTexture;

    /// <summary>
    /// Which shoulders get the pad mesh; it is stored as a byte from 0 to 3.
    /// </summary>
    public enum ShoulderPadDisplayType : byte
    {
        None = 0,
        Both = 1,
        Left = 2,
        Right = 3
    }
    #endregion

    #region OnValidate
    public override void OnValidate()
    {
        base.OnValidate();
        _equipType = ItemEquipType.Chest;
    }
    #endregion
}
