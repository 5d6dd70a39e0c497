using System;
using UnityEngine;

/// <summary>
/// Shows the gear a race model wears (armour pieces held on the hotbar) and the facial expression
/// indices set by its animation events.
/// </summary>
public class RaceModelEquipDisplay : MonoBehaviour
{
    [Header("Armor Display")]
    public GameObject[] _armorDisplays = new GameObject[0];
    public bool _armorsShown = true;

    [Header("Facial Expression")]
    public SkinnedMeshRenderer _faceMesh;
    public int _facialEyeIndex;
    public int _facialMouthIndex;
    [SerializeField] public int _mouthBlendShapeOffset = 5;

    [Header("Creation / Select Display")]
    public PlayerRaceModel _rDM;                        // the race model shown on the creation / select screen
    public PartSet[] _d = new PartSet[0];               // per race: horn (t) and tail (a) displays
    public ClothSet _cloth = new ClothSet();
    public GameObject[] _weaponDisplays = new GameObject[0];   // index = outfit choice, 0: none
    public GameObject[] _chestDisplays = new GameObject[0];
    public GameObject[] _leggingsDisplays = new GameObject[0];

    [Serializable] public class PartSet { public GameObject[] t = new GameObject[0], a = new GameObject[0]; }

    /// The loose cloth of the outfit, one piece per chestpiece (0: none), fitted to body, head, hood and ears.
    [Serializable]
    public class ClothSet
    {
        public GameObject[] _clothPieces = new GameObject[0];
        public int _bodyID, _headID, _chestID, _hoodID, _earID;

        public void PrepareCloth(int _body, int _head, int _chest, int _hood, int _ear)
        {
            _bodyID = _body; _headID = _head; _chestID = _chest; _hoodID = _hood; _earID = _ear;
            for (int i = 0; i < _clothPieces.Length; i++)
                if (_clothPieces[i] != null) _clothPieces[i].SetActive(i > 0 && i == _chest);
        }
    }

    /// Shows the whole outfit and the horn and tail of the profile's race, undyed.
    public void Update_EquipDisplay() => Update_EquipDisplay(true, true, true);

    /// Shows the chosen chest, leggings and/or weapon. Choices come from the creation screen's current
    /// template (else the profile being made); a dye index dyes chest and leggings with that armour dye.
    public void Update_EquipDisplay(bool _chest, bool _legs, bool _weapon, int _dyeIndex = -1)
    {
        CharacterCreationManager _ccm = FindObjectOfType<CharacterCreationManager>();
        CharacterAppearance _pap = SelectedProfile._pap;
        byte[] _choice = _ccm != null && _ccm._currentRaceSelected < _ccm._dy._clssDrk.Length ? _ccm._dy._clssDrk[_ccm._currentRaceSelected]._tmRfTmpCst[_ccm._setArmorDyeIndex]._atChoice : null;
        if (_chest) Show(_chestDisplays, _choice != null ? _choice[17] : _pap.chest);
        if (_legs) Show(_leggingsDisplays, _choice != null ? _choice[18] : _pap.legging);
        if (_weapon) Show(_weaponDisplays, _choice != null ? _choice[16] : _pap.weapon);
        if (_chest && _legs && _weapon && _pap.raceID >= 0 && _pap.raceID < _d.Length)
        {
            Show(_d[_pap.raceID].t, _pap.hornID);
            Show(_d[_pap.raceID].a, _pap.tailID);
        }
        if (_dyeIndex < 0 || _ccm == null || _ccm._armorDyes == null || _dyeIndex >= _ccm._armorDyes.Length || _ccm._armorDyes[_dyeIndex] == null)
            return;
        ColorAdjustShader_Profile _dye = _ccm._armorDyes[_dyeIndex]._dyeParams;
        _dye.ApplyToRenderer(this, PlayerRaceModel._HUE, PlayerRaceModel._SATURATION, PlayerRaceModel._BRIGHTNESS, PlayerRaceModel._CONTRAST, PlayerRaceModel._TINT, _chestDisplays);
        _dye.ApplyToRenderer(this, PlayerRaceModel._HUE, PlayerRaceModel._SATURATION, PlayerRaceModel._BRIGHTNESS, PlayerRaceModel._CONTRAST, PlayerRaceModel._TINT, _leggingsDisplays);
    }

    static void Show(GameObject[] _displays, int _index)
    {
        for (int i = 0; i < _displays.Length; i++)
            if (_displays[i] != null) _displays[i].SetActive(i == _index);
    }

    /// Re-applies the shown race model: the under clothes setting, then the outfit.
    public void Refresh_PlayerRace()
    {
        if (_rDM == null) _rDM = GetComponentInParent<PlayerRaceModel>() ?? GetComponentInChildren<PlayerRaceModel>();
        if (_rDM != null && SettingsManager._current != null && SettingsManager._current._settingsProfile != null)
            _rDM._createUnderClothes = SettingsManager._current._settingsProfile._createUnderClothes;
        Update_EquipDisplay();
    }

    /// Shows or hides every armour piece on the model (hidden while weapons are put away, e.g. in vanity mode).
    public void Toggle_AllHotbarArmors(bool _show)
    {
        _armorsShown = _show;
        foreach (GameObject _armor in _armorDisplays)
        {
            if (_armor != null)
                _armor.SetActive(_show);
        }
    }

    public void LateUpdate()
    {
        // the eye shapes come first on the face mesh, then the mouth shapes; the chosen one of each is fully weighted.
        if (_faceMesh == null)
            return;

        for (int i = 0; i < _mouthBlendShapeOffset; i++)
            _faceMesh.SetBlendShapeWeight(i, i == _facialEyeIndex ? 100f : 0f);
        for (int i = 0; i < _mouthBlendShapeOffset; i++)
            _faceMesh.SetBlendShapeWeight(_mouthBlendShapeOffset + i, i == _facialMouthIndex ? 100f : 0f);
    }
}
