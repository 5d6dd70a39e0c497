using System;
using UnityEngine;

/// <summary>
/// Character creation's templates (CharacterCreationManager._dy), one set per race (_clssDrk):
/// name templates (_tmRfTmpNime) and customisation templates (_tmRfTmpCst). A customisation
/// template holds part choices (_atChoice: 0 horn, 1 hair, 2 beard, 3 glow, 4 tail, 5 face
/// piercing, 6 eye piercing, 7 body, 8 head, 9 ear, 10 eyes, 11 mouth, 12 left-handed, 14 texture,
/// 16 weapon, 17 chest, 18 leggings, 24 handedness), body values (_atValue: height, width, arm,
/// chest, belly, bottom, head width, muzzle) and flags (_bl: which colour groups may be edited).
/// </summary>
[Serializable]
public class CharacterTemplateData
{
    public RaceTemplateSet[] _clssDrk = new RaceTemplateSet[0];

    /// Gives every race a name template per sex (0 male, 1 female) and a customisation template per
    /// armour dye (at least one) where none was set.
    public void Init_Templates(int _raceCount, int _dyeCount)
    {
        if (_clssDrk.Length < _raceCount)
            Array.Resize(ref _clssDrk, _raceCount);
        for (int i = 0; i < _clssDrk.Length; i++)
        {
            if (_clssDrk[i] == null) _clssDrk[i] = new RaceTemplateSet();
            if (_clssDrk[i]._tmRfTmpNime.Length == 0) _clssDrk[i]._tmRfTmpNime = new[] { new NameTemplate(), new NameTemplate() };
            if (_clssDrk[i]._tmRfTmpCst.Length == 0) _clssDrk[i]._tmRfTmpCst = Array.ConvertAll(new CustomTemplate[Math.Max(1, _dyeCount)], _ => new CustomTemplate());
        }
    }
}

[Serializable]
public class RaceTemplateSet
{
    public NameTemplate[] _tmRfTmpNime = new NameTemplate[0];
    public CustomTemplate[] _tmRfTmpCst = new CustomTemplate[0];
}

/// A name template (one per sex): _bl 0 chosen, 1 outfit fits, 2 armour template set; _tmRtId is
/// the applied template (counted from 1) with which creating is allowed.
[Serializable]
public class NameTemplate
{
    public bool[] _bl = new bool[3];
    public int _tmRtId = 1;
    public ScriptableObject _scrpt;
}

[Serializable]
public class CustomTemplate
{
    public bool[] _bl = { true, true, true, false };
    public byte[] _atChoice = new byte[25];
    public byte[] _atValue = { 50, 50, 50, 0, 0, 0, 0, 0 };
    public bool[] _tApearnc = new bool[2];

    /// Copies the template's part choices and body values into the profile being created.
    public void Apply_TemplateChoice()
    {
        CharacterProfile _cp = SelectedProfile._cp;
        CharacterAppearance _pap = _cp._pap;
        _pap.hornID = _atChoice[0]; _pap.hairstyleID = _atChoice[1]; _pap.beardID = _atChoice[2];
        _pap.glowID = _atChoice[3]; _pap.tailID = _atChoice[4]; _pap.facepiercingID = _atChoice[5];
        _pap.eyepiercingID = _atChoice[6]; _pap.bodyID = _atChoice[7]; _pap.headID = _atChoice[8];
        _pap.earID = _atChoice[9]; _pap.eyesID = _atChoice[10]; _pap.mouthID = _atChoice[11]; _pap.textureID = _atChoice[14];
        _pap.weapon = _atChoice[16]; _pap.chest = _atChoice[17]; _pap.legging = _atChoice[18];
        _cp.leftHanded = _atChoice[12];
        _cp.chestId = _pap.chest; _cp.leggingId = _pap.legging;

        _cp.bodyHeight = _atValue[0]; _cp.bodyWidth = _atValue[1]; _cp.bodyArm = _atValue[2];
        _cp.bodyChest = _atValue[3]; _cp.bodyBelly = _atValue[4]; _cp.bodyBtm = _atValue[5];
        _cp.headSmoosh = _atValue[6]; _cp.headSnoot = _atValue[7];
    }
}

/// The outfit a creation display model wears with a two-handed weapon: weapon index and armour
/// template index (-1: none).
[Serializable]
public class TwoHandedOutfit
{
    public int _wIndx;
    public int _atIndx = -1;
}
