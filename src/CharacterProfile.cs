using System;
using UnityEngine;

/// <summary>
/// The character being made in character creation (SelectedProfile._cp): body, colour and
/// attribute values as bytes, its appearance choices (_pap) and the first stats. Transfer and
/// Init_ApplyProfileData turn it into the CharacterFile that ProfileDataManager saves; the copy kept
/// there is the file's _saveData.
/// </summary>
[Serializable]
public class CharacterProfile
{
    public string _nickName;
    public string _raceTag;
    public string _classTag;
    public int _level;
    [NonSerialized] public ScriptablePlayerRace _scrptPRce;
    public CharacterAppearance _pap = new CharacterAppearance();

    [Header("Colour")]
    public byte _bodyHue, _bodyBness, _bodyConst, _bodySat = 50;
    public byte _isHairBodyColor, _hairHue, _hairBness, _hairConst, _hairSat;
    public byte _tailHue, _tailBness, _tailConst, _tailSat;

    [Header("Body / Head / Voice")]
    public byte bodyHeight = 50, bodyWidth = 50, bodyArm = 50, bodyChest, bodyBelly, bodyBtm;
    public byte headSmoosh, headSnoot, voicePitch = 100, leftHanded;
    public byte chestId, leggingId;

    [Header("Attributes")]
    public byte _strength = 1, _mind = 1, _dexterity = 1, _vitality = 1;

    [Header("State")]
    public byte _isFirstTime, _PrflShf, _PrflStss;
    public int place, health, checkpointScene, energyPool, energyShare;
    public int scenario, adventuringLevel, hordeWins;
    public float scale = 1f, breath = 1f;

    /// Sex 0 takes the male body preset, any other the female one; the template values applied
    /// after this override what they share with it.
    public void Set__AppearanceProfileFromRaceSex(int _sex)
    {
        _pap.sex = (byte)_sex;
        bodyHeight = 50; bodyWidth = 50; bodyArm = 50;
        bodyChest = (byte)(_sex == 0 ? 0 : 50);
        bodyBelly = 0;
        bodyBtm = (byte)(_sex == 0 ? 0 : 50);
        voicePitch = (byte)(_sex == 0 ? 100 : 150);
    }

    /// Makes this profile the set character file of ProfileDataManager, as a new character.
    public void Transfer_CharacterProfile()
    {
        if (_scrptPRce != null)
            _raceTag = _scrptPRce._raceName;
        chestId = _pap.chest;
        leggingId = _pap.legging;

        ProfileDataManager _pdm = ProfileDataManager._current;
        _pdm._characterFile = new CharacterFile
        {
            _nickName = string.IsNullOrEmpty(_nickName) ? "Adventurer" : _nickName,
            _version = Application.version,
            _isNewCharacter = true,
        };
        _pdm._charSelectManager._newCharacter = true;
    }

    /// Sets the starting stats of the character made for the given slot; a new character starts
    /// at level 1.
    public CharacterProfile Change_CharacterStats(int _slot, bool _isNew)
    {
        if (_isNew || _level < 1)
            _level = 1;
        return this;
    }

    /// The look chosen in creation as the appearance profile a player's race model shows.
    public PlayerAppearance_Profile To_AppearanceProfile()
    {
        PlayerAppearance_Profile _aP = ScriptableObject.CreateInstance<PlayerAppearance_Profile>();
        _aP.paramsInit = _aP._bodyColorIsModified = _aP._hairColorIsModified = _aP._miscColorIsModified = true;
        _aP._vitalsModified = _aP._muzzleModified = _aP._bodyModified = _aP._voiceModified = true;
        _aP._characterName = _nickName;
        (_aP._bodyHue, _aP._bodySaturation, _aP._bodyBrightness, _aP._bodyContrast) = (_bodyHue, _bodySat, _bodyBness, _bodyConst);
        (_aP._hairHue, _aP._hairSaturation, _aP._hairBrightness, _aP._hairContrast) = (_hairHue, _hairSat, _hairBness, _hairConst);
        (_aP._miscHue, _aP._miscSaturation, _aP._miscBrightness, _aP._miscContrast) = (_tailHue, _tailSat, _tailBness, _tailConst);
        (_aP._heightWeight, _aP._widthWeight, _aP._armWeight) = (bodyHeight, bodyWidth, bodyArm);
        (_aP._boobWeight, _aP._bellyWeight, _aP._bottomWeight) = (bodyChest, bodyBelly, bodyBtm);
        (_aP._headWidthWeight, _aP._muzzleWeight, _aP._voicePitch) = (headSmoosh, headSnoot, voicePitch);
        (_aP._textureVariation, _aP._earVariation, _aP._eyeVariation, _aP._mouthVariation) = (_pap.textureID, _pap.earID, _pap.eyesID, _pap.mouthID);
        (_aP._miscVariation, _aP._tailVariation) = (_pap.hornID, _pap.tailID);
        return _aP;
    }

    /// Stores a copy of this profile into the set character file, so later edits in creation
    /// don't change it.
    public void Init_ApplyProfileData()
    {
        CharacterFile _file = ProfileDataManager._current._characterFile;
        _file._saveData = JsonUtility.FromJson<CharacterProfile>(JsonUtility.ToJson(this));
        _file._saveData._nickName = _file._nickName;
    }
}

/// <summary>
/// The appearance choices of the character in creation (SelectedProfile._pap): part indices,
/// colour and body values, outfit and armour dye.
/// </summary>
[Serializable]
public class CharacterAppearance
{
    public int raceID;
    public byte sex;
    public byte hairstyleID, bodyID, headID, hornID, beardID, glowID, tailID;
    public byte facepiercingID, eyepiercingID, earID, eyesID, eyelID, mouthID, textureID;
    public byte skinColor_Hue, skinColor_Brightness, skinColor_Contrast, skinColor_Saturation;
    public byte hairColor_Hue, hairColor_Brightness, hairColor_Contrast, hairColor_Saturation;
    public byte miscColor_Hue, miscColor_Brightness, miscColor_Contrast, miscColor_Saturation;
    public byte bodyHeight = 50, bodyWidth = 50, bodyArmWidth = 50, bodyChestSize = 50, bodyBellySize = 50, bodyButtSize = 50;
    public byte weapon, chest, legging, leftHanded;
    public byte armorDye_Hue, armorDye_Bness, armorDye_Const, armorDye_Sat;
}
