/*
 * A data asset made only of serialized fields grouped under inspector headers. Nothing here
 * computes, checks or clamps a value, so the ranges and meanings come from the code that fills and
 * reads the asset.
 */
using UnityEngine;

/// <summary>
/// A character's chosen look: what the player set in character creation (the raw values and which
/// parts were modified) and the values in use, filled by ScriptablePlayerRace.Init_ParamsCheck.
/// </summary>
[CreateAssetMenu(fileName = "appearanceProfile_", menuName = "ScriptableObjects/Game Logic/Appearance Profile", order = 1)]
public class PlayerAppearance_Profile : ScriptableObject
{
    [Header("Initialisation")]
    public bool paramsInit;
    public string _characterName;

    [Header("Hair")]
    public bool _hairMeshIsModified;
    public Mesh _hairMesh;

    [Header("Part variations (indices into the race's displays and texture groups)")]
    public byte _textureVariation, _earVariation, _eyeVariation, _mouthVariation, _miscVariation, _tailVariation;

    [Header("Colours (hue, saturation, brightness, contrast)")]
    public bool _bodyColorIsModified;
    public float _bodyHue, _bodySaturation, _bodyBrightness, _bodyContrast;
    /// <summary>
    /// Kept next to the four separate hue, saturation, brightness and contrast floats of the same
    /// group. No code in this class links them.
    /// </summary>
    public Vector3 _bodyColor;
    [Space]
    public bool _hairColorIsModified;
    public float _hairHue, _hairSaturation, _hairBrightness, _hairContrast;
    public Vector3 _hairColor;
    [Space]
    public bool _miscColorIsModified;
    public float _miscHue, _miscSaturation, _miscBrightness, _miscContrast;
    public Vector3 _miscColor;

    [Header("Height / Width")]
    public bool _vitalsModified;
    public float _heightWeight, _widthWeight;
    /// <summary>
    /// Each _set field sits beside the field with the same name without the prefix. This class
    /// never copies one into the other.
    /// </summary>
    public float _setHeightWeight, _setWidthWeight;

    [Header("Head / Muzzle")]
    public bool _muzzleModified;
    public float _headWidthWeight, _muzzleWeight;
    /// <summary>
    /// These are paired in the same way as height and width, with an unprefixed value and a _set
    /// value for each.
    /// </summary>
    public float _setHeadWidthWeight, _setMuzzleWeight;

    [Header("Body")]
    public bool _bodyModified;
    public float _torsoWeight, _boobWeight, _armWeight, _bellyWeight, _bottomWeight;
    /// <summary>
    /// The five body weights each have a matching _set field, in the same order.
    /// </summary>
    public float _setTorsoWeight, _setBoobWeight, _setArmWeight, _setBellyWeight, _setBottomWeight;

    [Header("Voice")]
    public bool _voiceModified;
    public float _voicePitch;
    /// <summary>
    /// The voice pitch pairs with _voicePitch in the same way as the weights above.
    /// </summary>
    public float _setVoicePitch;
}
