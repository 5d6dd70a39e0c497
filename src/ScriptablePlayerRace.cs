/*
 * Race asset holding names, starting gear and skills, stat boosts, material indices, display
 * meshes and textures, appearance templates, character creation switches and audio.
 * Init_ParamsCheck fills a PlayerAppearance_Profile's _set values once. For each group whose
 * modified flag is clear it takes the race default (a first list entry, a range's lower bound, or
 * a random roll inside a range), and otherwise it copies the profile's own stored values. It then
 * marks the profile initialised, so later calls return it untouched. The three texture group
 * classes each pair a name with a texture array.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "playerRace_", menuName = "ScriptableObjects/Game Logic/Playable Race", order = 0)]
public class ScriptablePlayerRace : ScriptableObject
{
    [Header("Scriptable Player Race")]
    public string _raceName;
    public Sprite _raceAvatar;
    public Sprite _raceEmblemIcon;
    [TextArea(3, 8)] public string _raceDescription;
    public string[] _raceDefaultNames;

    [Header("Inventory")]
    public ScriptableItem[] _startingItems;
    public ScriptableWeapon[] _startingWeapons;
    public ScriptableChestpiece[] _startingChestpieces;
    public ScriptableLeggings[] _startingLeggings;

    [Header("Starting Skills")]
    public ScriptableSkill[] _racialSkills;

    [Header("Character Creation")]
    public int _raceID;
    public bool _allowBoobs;
    public int _strengthBoost, _mindBoost, _dexterityBoost, _vitalityBoost;

    [Header("Material")]
    public int _headMaterialIndex;
    public int _bodyMaterialIndex;
    public int _armMaterialIndex;
    public int _upperLegMaterialIndex;
    public int _lowerLegMaterialIndex;

    [Header("Display")]
    public GameObject _raceModel;
    public CharacterParamsGroup _raceDisplayParams;
    [Space]
    public Mesh[] _hairStyleMeshes;
    public Mesh _helmHairMesh;
    public bool _muzzleWeightIsHead;

    [Space]
    public SkinTextureGroup[] _skinTextureGroups;
    public EyeTextureGroup[] _eyeTextures;
    public MouthTextureGroup[] _mouthTextures;

    [Space]
    public PlayerAppearanceStruct[] _appearanceTemplates;

    [Header("Character Creation Parameters")]
    public string _miscName;
    public bool _disableEarSelector, _disableMouthSelector, _randomizeHairStylesOnCC, _defaultHairColorToBodyValue, _defaultMiscColorValues;

    [Header("Audio")]
    [Range(-3f, 3f)] public float _footstepPitch;
    public AudioClip[] _chatVoiceClips;

    public PlayerAppearance_Profile Init_ParamsCheck(PlayerAppearance_Profile _aP)
    {
        if (_aP == null)
        {
            // CreateInstance makes an in-memory profile; callers must keep the returned reference,
            // because the variable they passed stays null.
            _aP = ScriptableObject.CreateInstance<PlayerAppearance_Profile>();
        }

        // Once paramsInit is set nothing below runs again, so the random rolls happen only once
        // per profile.
        if (_aP.paramsInit)
        {
            return _aP;
        }

        // We do not want this ever re-refreshed when swapping empyrean body types
        if (!_aP._hairMeshIsModified)
        {
            // Default hair is the first style; with no styles the hair mesh is cleared.
            if (_hairStyleMeshes.Length > 0)
            {
                _aP._hairMesh = _hairStyleMeshes[0];
            }
            else
            {
                _aP._hairMesh = null;
            }
        }

        // The name is reset to the first default name whenever the race has any, and no modified
        // flag guards this.
        if (_raceDefaultNames.Length > 0)
        {
            _aP._characterName = _raceDefaultNames[0];
        }

        if (!_aP._bodyColorIsModified)
        {
            // Unmodified body colour takes the lower bound (x) of the hue, saturation and
            // brightness ranges, packed as (hue, saturation, brightness).
            _aP._bodyColor = new Vector3(_raceDisplayParams._bodyHueRange.x, _raceDisplayParams._bodySaturationRange.x, _raceDisplayParams._bodyBrightnessRange.x);
        }
        else
        {
            _aP._bodyColor = new Vector3(_aP._bodyHue, _aP._bodySaturation, _aP._bodyBrightness);
        }

        if (!_aP._hairColorIsModified)
        {
            // Body colour is settled above before hair may copy it, and hair is settled before
            // misc may copy it, so these three blocks must stay in this order.
            if (!_defaultHairColorToBodyValue)
            {
                _aP._hairColor = new Vector3(_raceDisplayParams._bodyHueRange.x, _raceDisplayParams._bodySaturationRange.x, _raceDisplayParams._bodyBrightnessRange.x);
            }
            else
            {
                _aP._hairColor = _aP._bodyColor;
            }
        }
        else
        {
            _aP._hairColor = new Vector3(_aP._hairHue, _aP._hairSaturation, _aP._hairBrightness);
        }

        if (!_aP._miscColorIsModified)
        {
            if (_defaultMiscColorValues)
            {
                _aP._miscColor = _aP._hairColor;
            }
            else
            {
                _aP._miscColor = new Vector3(_raceDisplayParams._bodyHueRange.x, _raceDisplayParams._bodySaturationRange.x, _raceDisplayParams._bodyBrightnessRange.x);
            }
        }
        else
        {
            _aP._miscColor = new Vector3(_aP._miscHue, _aP._miscSaturation, _aP._miscBrightness);
        }


        // Height and Width
        if (!_aP._vitalsModified)
        {
            // Random.Range on floats includes both bounds, so a height range of (0.9, 1.1) can
            // give any value from 0.9 to 1.1.
            _aP._setHeightWeight = Random.Range(_raceDisplayParams._heightRange.x, _raceDisplayParams._heightRange.y);
            _aP._setWidthWeight = Random.Range(_raceDisplayParams._widthRange.x, _raceDisplayParams._widthRange.y);
        }
        else
        {
            _aP._setHeightWeight = _aP._heightWeight;
            _aP._setWidthWeight = _aP._widthWeight;
        }

        // Head and Tail Head
        if (!_aP._muzzleModified)
        {
            if (!_muzzleWeightIsHead)
            {
                _aP._setHeadWidthWeight = Random.Range(_raceDisplayParams._headWidthRange.x, _raceDisplayParams._headWidthRange.y);
                _aP._setMuzzleWeight = Random.Range(_raceDisplayParams._headModRange.x, _raceDisplayParams._headModRange.y);
            }
            else
            {
                // With _muzzleWeightIsHead, a single roll from the head modifier range drives both
                // head width and muzzle.
                float _headMuzzleSize = Random.Range(_raceDisplayParams._headModRange.x, _raceDisplayParams._headModRange.y);
                _aP._setHeadWidthWeight = _headMuzzleSize;
                _aP._setMuzzleWeight = _headMuzzleSize;
            }
            if (_muzzleWeightIsHead)
            {
                _aP._setMuzzleWeight = _aP._setHeadWidthWeight;
            }
        }
        else
        {
            _aP._setHeadWidthWeight = _aP._headWidthWeight;
            _aP._setMuzzleWeight = _aP._muzzleWeight;
            if (_muzzleWeightIsHead)
            {
                // Even for an edited profile, these races have the stored muzzle weight replaced
                // by the head width.
                _aP._setMuzzleWeight = _aP._setHeadWidthWeight;
            }
        }

        // Arms, Torso, Boobs, Belly, Bottom
        if (!_aP._bodyModified)
        {
            // Each body part is rolled separately, so the parts do not follow one another.
            _aP._setTorsoWeight = Random.Range(_raceDisplayParams._torsoRange.x, _raceDisplayParams._torsoRange.y);
            _aP._setBoobWeight = Random.Range(_raceDisplayParams._boobRange.x, _raceDisplayParams._boobRange.y);
            _aP._setArmWeight = Random.Range(_raceDisplayParams._armRange.x, _raceDisplayParams._armRange.y);
            _aP._setBellyWeight = Random.Range(_raceDisplayParams._bellyRange.x, _raceDisplayParams._bellyRange.y);
            _aP._setBottomWeight = Random.Range(_raceDisplayParams._bottomRange.x, _raceDisplayParams._bottomRange.y);
        }
        else
        {
            _aP._setTorsoWeight = _aP._torsoWeight;
            _aP._setBoobWeight = _aP._boobWeight;
            _aP._setArmWeight = _aP._armWeight;
            _aP._setBellyWeight = _aP._bellyWeight;
            _aP._setBottomWeight = _aP._bottomWeight;
        }

        // Voice
        if (!_aP._voiceModified)
        {
            // Voice pitch follows the same rule: it is rolled within _pitchRange unless
            // _voiceModified is set.
            _aP._setVoicePitch = Random.Range(_raceDisplayParams._pitchRange.x, _raceDisplayParams._pitchRange.y);
        }
        else
        {
            _aP._setVoicePitch = _aP._voicePitch;
        }

        _aP.paramsInit = true;
        return _aP;
    }
}

/// Texture sets a race offers for skin, eyes and mouth; one group per selectable variation.
[System.Serializable]
public class SkinTextureGroup
{
    public string _groupName;
    public Texture[] _textures;
}

/// <summary>
/// Eye and mouth groups have the same shape as SkinTextureGroup: a display name and its textures.
/// </summary>
[System.Serializable]
public class EyeTextureGroup
{
    public string _groupName;
    public Texture[] _textures;
}

[System.Serializable]
public class MouthTextureGroup
{
    public string _groupName;
    public Texture[] _textures;
}
