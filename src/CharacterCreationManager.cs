/*
 * Runs the character creation screen: the player picks a race and a sex, applies a race template,
 * adjusts colour, body, head, voice and outfit, spends attribute points, and then saves a new
 * character. Choices are written into the shared SelectedProfile state, in _cp and _pap. Most of
 * them are also mirrored into _dy, the per-race template data, at _clssDrk[race]._tmRfTmpCst[dye
 * index]._atChoice slots. ApplyRaceTemplate later copies those slots back into the profile. Nearly
 * every handler ends with Handle_InterfaceParameters, which pushes profile values back into the
 * sliders and toggles. Create_Character saves the profile and then rebuilds the templates, so the
 * next character starts from empty data.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using Steamworks;
using TMPro;

public class CharacterCreationManager : MonoBehaviour {



    /// <summary>
    /// Create_Character reads currentProfileIndex from this manager, and after saving it writes
    /// back the new index and switches the pose.
    /// </summary>
    public CharacterSelectManager _charSelectManager;

    [Header("Character Creation Manager")]
    public ScriptablePlayerRace[]       _scriptablePlayerRaces;
    /// <summary>
    /// SelectRace leaves only the entry at the selected index active, and Update reads that entry's
    /// _twoHandedOutfit every frame.
    /// </summary>
    public PlayerRaceModel[]            _raceDisplayModels;
    /// <summary>
    /// Set by SelectRace and also handed to _eD._rDM, so both refer to the visible model.
    /// </summary>
    public PlayerRaceModel              _currentRaceModel;
    public RaceModelEquipDisplay        _eD;
    /// <summary>
    /// Holds no templates until Awake calls Init_Templates, and every indexed access before that
    /// would fail. Create_Character swaps in a fresh instance.
    /// </summary>
    public CharacterTemplateData        _dy = new CharacterTemplateData();

    public Animator                     _raceModelAnim;

    [Space]
    public ParticleSystem               _characterRefreshEffect;
    public AudioSource                  _characterRefreshSound;

    /// <summary>
    /// Stays non-interactable for editing until ApplyRaceTemplate enables it.
    /// </summary>
    [SerializeField] public InputField _characterNameInputField;
    /// <summary>
    /// Enabled by ApplyRaceTemplate only when _currentTemplateIndex matches the name template's
    /// _tmRtId.
    /// </summary>
    [SerializeField] public Button _createCharacterButton;

    // The sex picked (0 male, 1 female): the index of the race's name template.
    public int _setTemplateNameIndex;
    /// <summary>
    /// The setter writes into the name template of the current race, so _currentRaceSelected must
    /// already be set, and the value must index inside _tmRfTmpNime. The presets pass 0 and 1.
    /// </summary>
    public int SetTemplateNameIndex
    {
        get { return _setTemplateNameIndex; }
        set
        {
            _setTemplateNameIndex = value;
            _dy._clssDrk[_currentRaceSelected]._tmRfTmpNime[_setTemplateNameIndex]._bl[0] = true;

        }
    }


    #region Classic a
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------

    [Header("Race Selection Tab")]
    [SerializeField] public int _currentRaceSelected;
    [SerializeField] public Image              _raceEmblemIcon;
    /// <summary>
    /// SelectRace and Handle_InterfaceParameters both recolour these: the icon at the selected
    /// index gets the highlight colour and all others get a light grey.
    /// </summary>
    [SerializeField] public Image[]            _raceIcons;

    [Space]
    [SerializeField] public Text               _raceDescriptionHeader;
    [SerializeField] public Text               _raceDescriptorField;

    [Space]
    [SerializeField] public Image              _raceInitialSkillIcon;
    [SerializeField] public Text               _raceInitialSkillTag;
    [SerializeField] public Text               _raceInitialSkillDescriptor;


    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------

    #endregion
    [Header("Customization Tabs")]
    [SerializeField] public MenuElement[]      _customizationTabs;
    [SerializeField] public int                _currentCustomizationTab;

    #region Color tab
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------


    [Header("Color Customization")]
    [SerializeField] public Image              _bodyHueSliderImage;
    [SerializeField] public Image              _hairHueSliderImage;

    [SerializeField] public Text               _colorMiscTag;

    /// <summary>
    /// Filled from _cp body colour values. They are enabled only while flag 0 of the current dye
    /// template is set.
    /// </summary>
    [SerializeField] public Slider             _hueSlider;
    [SerializeField] public Slider             _brightnessSlider;
    [SerializeField] public Slider             _contrastSlider;
    [SerializeField] public Slider             _saturationSlider;

    [Space]
    [SerializeField] public Toggle             _hairIsBodyColorToggle;
    [SerializeField] public Slider             _hairHueSlider;
    [SerializeField] public Slider             _hairBrightnessSlider;
    [SerializeField] public Slider             _hairContrastSlider;
    [SerializeField] public Slider             _hairSaturationSlider;


    /// <summary>
    /// Take their values from the _cp tail values, except hue for races whose _raceID is 2. They
    /// are enabled by flag 2 of the current dye template.
    /// </summary>
    [SerializeField] public Slider             _miscHueSlider;
    [SerializeField] public Slider             _miscBrightnessSlider;
    [SerializeField] public Slider             _miscContrastSlider;
    [SerializeField] public Slider             _miscSaturationSlider;

    /// <summary>
    /// Shader.PropertyToID turns each property name into the integer ID that Unity's material APIs
    /// accept. Storing the IDs in static readonly fields means the lookup happens once per class
    /// load rather than on each use.
    /// </summary>
    public static readonly int _HUE                        = Shader.PropertyToID("Vector1_3d3aa34bb0384ce593bd7f86552ad576");
    public static readonly int _SATURATION                 = Shader.PropertyToID("Vector1_5faf5fb1f0c640f7afa60bf67d0fdf3f");
    public static readonly int _BRIGHTNESS                 = Shader.PropertyToID("Vector1_cc0580005de244dc9f58cf350a1c5c5a");
    public static readonly int _CONTRAST                   = Shader.PropertyToID("Vector1_c5fe847a7b7f4a0e80b922ce815cc241");
    public static readonly int _TINT                       = Shader.PropertyToID("Vector4_c34a0ecc536e4fe78dbed44d806de334");

    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    #endregion
    #region Body tab
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------

    [Header("Body Customization")]
    [SerializeField] public Slider             _bodySlider_height;
    [SerializeField] public Slider             _bodySlider_width;
    [SerializeField] public Slider             _bodySlider_armWidth;

    [SerializeField] public Slider             _bodySlider_chestSize;
    [SerializeField] public Slider             _bodySlider_bellySize;
    [SerializeField] public Slider             _bodySlider_bottomWidth;

    /// <summary>
    /// Shows one of the two sprites below. The choice depends on the race's _allowBoobs flag, and
    /// in ToggleBoobs also on whether the chest slider is interactable.
    /// </summary>
    [SerializeField] public Image              _chestIcon;
    [SerializeField] public Sprite             _boobIcoSprite;
    [SerializeField] public Sprite             _torsoIcoSprite;

    /// <summary>
    /// Shown as on when _cp.leftHanded equals 1.
    /// </summary>
    [SerializeField] public Toggle             _leftHandedToggle;

    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    #endregion
    #region Head tab
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------

    [Header("Head Customization")]
    [SerializeField] public GameObject _earSelectorObj;
    [SerializeField] public GameObject _mouthSelectorObj;
    
    /// <summary>
    /// Hidden for _raceID 0, and labelled "TAIL" or "TUSKS" for the other races.
    /// </summary>
    [SerializeField] public Text               _miscTag;
    [SerializeField] public Slider             _headSlider_headWidth;
    [SerializeField] public Slider             _headSlider_muzzle;

    /// <summary>
    /// Set by Handle_CharacterCreationDisplay to an offset of -0.25 on x when the muzzle value is
    /// non-zero, and to zero otherwise.
    /// </summary>
    [SerializeField] public Vector3            _cameraHeadPosition;

    #endregion
    #region Audio tab
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------


    [Header("Audio")]
    [SerializeField] public Slider             _voicePitchSlider;
    [SerializeField] public AudioSource        _aSrcCharacterVoice;

 

    #endregion
    #region Attribute tab
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------

    [Header("Trait Customization")]
    [SerializeField] public Text               _unspentPointsCounter;

    /// <summary>
    /// Written as plain text by Handle_AttributeSetParams after every change to points.
    /// </summary>
    [SerializeField] public Text               _strengthCounter;
    [SerializeField] public Text               _mindCounter;
    [SerializeField] public Text               _dexterityCounter;
    [SerializeField] public Text               _vitalityCounter;

    [SerializeField] public Button             _statResetPointButton;
    [SerializeField] public Button             _statRollButton;

    [SerializeField] public Button[]           _addPointButtons;
    [SerializeField] public Button[]           _subtractPointButtons;

    #endregion


    //OUTFIT TAB
    [SerializeField] public Toggle             _clothesOffToggle;

    /// <summary>
    /// Its length sets how many dye templates Awake creates per race, and dye indices index into
    /// those templates.
    /// </summary>
    public ScriptableArmorDye[]         _armorDyes;


    /// <summary>
    /// True from Roll_AttributePoints until Stop_StatRoll, including after DefaultAll, which starts
    /// a roll.
    /// </summary>
    public bool                         _isRollingStats;

    public bool                         _clothesOff;
    /// <summary>
    /// Add spends these, Subtract refunds them, and Reset_AttributePoints sets them back to 5.
    /// </summary>
    public int                          _availableAttributePoints;
    /// <summary>
    /// Floors per attribute, in the switch order strength, mind, dexterity, vitality. The race's
    /// boost is added to each floor. readonly protects only the reference, so the elements
    /// themselves can still be changed.
    /// </summary>
    public readonly int[]              _attributeBaseValues = new int[]
    {
        1,
        1,
        1,
        1,
    };


    public int _setArmorDyeIndex;
    public int _setWeaponIndex;
    public int _setChestpieceIndex;
    public int _setLeggingsIndex;

    /// <summary>
    /// Selecting a dye index sets flag 0 of that dye's template. Handle_InterfaceParameters uses
    /// that flag to enable the body colour sliders.
    /// </summary>
    public int SetArmorDyeIndex
    {
        get { return _setArmorDyeIndex; }
        set
        {
            _setArmorDyeIndex = value;
            _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[0] = true;

        }
    }
    /// <summary>
    /// Flag 1 is set on the template whose index equals the weapon value, not on the current dye's
    /// template. The value must therefore be below _armorDyes.Length.
    /// </summary>
    public int SetWeaponIndex
    {
        get { return _setWeaponIndex; }
        set
        {
            _setWeaponIndex = value;
            _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setWeaponIndex]._bl[1] = true;

        }
    }
    /// <summary>
    /// Sets flag 2 on the template indexed by the chestpiece value, which carries the same range
    /// requirement as the weapon index.
    /// </summary>
    public int SetChestpieceIndex
    {
        get { return _setChestpieceIndex; }
        set
        {
            _setChestpieceIndex = value;
            _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setChestpieceIndex]._bl[2] = true;

        }
    }
    /// <summary>
    /// Sets flag 3 on the template indexed by the leggings value. Apply_ArmorDyeValue reads flag 3
    /// of the current dye template to decide whether chest and leggings reset to 0.
    /// </summary>
    public int SetLeggingsIndex
    {
        get { return _setLeggingsIndex; }
        set
        {
            _setLeggingsIndex = value;
            _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setLeggingsIndex]._bl[3] = true;

        }
    }






    /// <summary>
    /// Zero until ApplyRaceTemplate sets it to 1. It gates the name field and the create button,
    /// and Create_Character puts it back to 0.
    /// </summary>
    public int                          _currentTemplateIndex;
    public int                          _maxTemplateIndex;

    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------
    //----------------------------------------------------------------------------------




    public void Awake()
    {
        // Every race gets its templates (one per sex and one per armour dye), and the typed name goes to the profile.
        _dy.Init_Templates(_scriptablePlayerRaces.Length, _armorDyes.Length);
        // The lambda copies every edit of the name field into the profile's nickname, so the
        // profile holds whatever text the field currently shows.
        _characterNameInputField.onValueChanged.AddListener(_name => SelectedProfile._cp._nickName = _name);
    }

    /// Scales an int and clamps it into a byte (0 to 255).
    public static class Convert
    {
        /// <summary>
        /// Multiplies, rounds with Mathf.RoundToInt and clamps to 0 to 255. For example (300, 1f)
        /// gives 255, (-5, 1f) gives 0, and (42, 0.5f) gives 21. This nested class hides
        /// System.Convert inside this class, so Convert here always means this helper.
        /// </summary>
        public static byte IntTo_Byte(int _value, float _factor) => (byte)Mathf.Clamp(Mathf.RoundToInt(_value * _factor), 0, 255);
    }

    /// <summary>
    /// Recomputes two flags of the current name template every frame, so they follow outfit changes
    /// without any handler setting them.
    /// </summary>
    public void Update()
    {
        // Flag 1 depends on the display model's weapon index. If _wIndx is 0, the flag is true
        // only when chestId and leggingId are both 0. If _wIndx is 2 or more, both must be at
        // least 2. For any other _wIndx, both must be at least 0. For example, _wIndx 3 with
        // chestId 2 and leggingId 1 gives false.
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpNime[_setTemplateNameIndex]._bl[1] = _raceDisplayModels[_currentRaceSelected]._twoHandedOutfit._wIndx == 0 ? SelectedProfile._cp.chestId == 0 && SelectedProfile._cp.leggingId == 0 : _raceDisplayModels[_currentRaceSelected]._twoHandedOutfit._wIndx >= 2 ? SelectedProfile._cp.chestId >= 2 && SelectedProfile._cp.leggingId >= 2 : SelectedProfile._cp.chestId >= 0 && SelectedProfile._cp.leggingId >= 0;
        // Flag 2 is true whenever the display model's _atIndx is zero or positive.
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpNime[_setTemplateNameIndex]._bl[2] = _raceDisplayModels[_currentRaceSelected]._twoHandedOutfit._atIndx >= 0;

    }


    /// <summary>
    /// Brings the whole panel back in line with the current race, tab and profile. Most randomize
    /// and default handlers call it after changing profile values, so anything new shown here
    /// appears after those handlers run.
    /// </summary>
    public void Handle_InterfaceParameters()
    {
        _raceEmblemIcon.sprite = _scriptablePlayerRaces[_currentRaceSelected]._raceEmblemIcon;
        for (int i = 0; i < _raceIcons.Length; i++)
        {
            if (i == _currentRaceSelected)
                _raceIcons[i].color = new Color32((byte)115, (byte)46, (byte)157, (byte)255);
            else
                _raceIcons[i].color = new Color32((byte)232, (byte)232, (byte)232, (byte)255);
        }

        _hairHueSliderImage.sprite = _scriptablePlayerRaces[_currentRaceSelected]._raceDisplayParams._miscHueSliderSprite;
        _bodyHueSliderImage.sprite = _scriptablePlayerRaces[_currentRaceSelected]._raceDisplayParams._bodyHueSliderSprite;

        MenuPanel _ele;
        // Enables the chosen tab and disables every other tab.
        for (int i = 0; i < _customizationTabs.Length; i++)
        {
            if (i == _currentCustomizationTab)
            {
                _customizationTabs[i].EnableElement(true);
                if (_customizationTabs[i]._baseCanvasBoost)
                {
                    // Walks to the last child of the tab's last child and expects a MenuPanel
                    // there. Its canvas gets overrideSorting so it draws by its own sort order
                    // rather than its parent's.
                    _ele = _customizationTabs[i].transform.GetChild(_customizationTabs[i].transform.childCount - 1).GetChild(_customizationTabs[i].transform.GetChild(_customizationTabs[i].transform.childCount - 1).childCount - 1).GetComponent<MenuPanel>();
                    _ele._canvas.overrideSorting = true;
                }
            }
            else
                _customizationTabs[i].EnableElement(false);
        }
        
        //Misc customization
        if (_scriptablePlayerRaces[_currentRaceSelected]._raceID == 0)
        {
            // The race with _raceID 0 hides the misc label and shows both selectors. Its tail ID
            // is forced to 0.
            _miscTag.enabled = false;
            _miscTag.text = "";
            _mouthSelectorObj.SetActive(true);
            _earSelectorObj.SetActive(true);
            SelectedProfile._pap.tailID = 0;      }
        else if (_scriptablePlayerRaces[_currentRaceSelected]._raceID == 1)
        {
            // The race with _raceID 1 labels the misc controls "TAIL" and keeps both selectors.
            _miscTag.enabled = true;
            _miscTag.text = "TAIL";
            _mouthSelectorObj.SetActive(true);
            _earSelectorObj.SetActive(true);
        }
        else
        {
            // Every other race labels the misc controls "TUSKS", hides the ear selector and forces
            // its glow ID to 0.
            _miscTag.text = "TUSKS";
            _miscTag.enabled = true;
            _mouthSelectorObj.SetActive(true);
            _earSelectorObj.SetActive(false);
            SelectedProfile._pap.glowID = 0;
        }



        //Color Slider Values
        _hueSlider.value = SelectedProfile._cp._bodyHue;
        _brightnessSlider.value = SelectedProfile._cp._bodyBness;
        _contrastSlider.value = SelectedProfile._cp._bodyConst;
        _saturationSlider.value = SelectedProfile._cp._bodySat;


        //Hair Color Slider Values
        _hairIsBodyColorToggle.isOn = (SelectedProfile._cp._isHairBodyColor == 1);
        _hairHueSlider.value = SelectedProfile._cp._hairHue;
        _hairBrightnessSlider.value = SelectedProfile._cp._hairBness;
        _hairContrastSlider.value = SelectedProfile._cp._hairConst;
        _hairSaturationSlider.value = SelectedProfile._cp._hairSat;

        // For _raceID 2, the misc hue slider shows (body hue + raceID * 1970) mod 10 rather than
        // _tailHue. With body hue 37 and raceID 2, that is 3977 mod 10, which is 7.
        if (_scriptablePlayerRaces[_currentRaceSelected]._raceID == 2)
            _miscHueSlider.value = (SelectedProfile._cp._bodyHue + SelectedProfile._pap.raceID * 1970) % 10;
        else
            _miscHueSlider.value = SelectedProfile._cp._tailHue;
        _miscBrightnessSlider.value = SelectedProfile._cp._tailBness;
        _miscContrastSlider.value = SelectedProfile._cp._tailConst;
        _miscSaturationSlider.value = SelectedProfile._cp._tailSat;

        //Body Customization Values
        _bodySlider_height.value = SelectedProfile._cp.bodyHeight;
        _bodySlider_width.value = SelectedProfile._cp.bodyWidth;
        _bodySlider_armWidth.value = SelectedProfile._cp.bodyArm;

        _bodySlider_chestSize.value = SelectedProfile._cp.bodyChest;
        _bodySlider_bellySize.value = SelectedProfile._cp.bodyBelly;
        _bodySlider_bottomWidth.value = SelectedProfile._cp.bodyBtm;

        // The chest icon follows only the race's _allowBoobs flag here. ToggleBoobs also considers
        // the slider state.
        _chestIcon.sprite = (_scriptablePlayerRaces[_currentRaceSelected]._allowBoobs) == true ? _boobIcoSprite : _torsoIcoSprite;

        _leftHandedToggle.isOn = SelectedProfile._cp.leftHanded == 1;

        //Head Customization Values
        _headSlider_headWidth.value = SelectedProfile._cp.headSmoosh;
        _headSlider_muzzle.value = SelectedProfile._cp.headSnoot;

		

        // The voice pitch slider goes back to 1 on every refresh, whatever the profile's
        // voicePitch holds.
        _voicePitchSlider.value = 1f;


        // Each group of colour sliders is enabled by one flag of the current dye template: flag 0
        // for body, flag 1 for hair and flag 2 for misc.
        _hueSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[0];
        _brightnessSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[0];
        _contrastSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[0];
        _saturationSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[0];

        _hairHueSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[1];
        _hairBrightnessSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[1];
        _hairContrastSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[1];
        _hairSaturationSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[1];

        _miscHueSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[2];
        _miscBrightnessSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[2];
        _miscContrastSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[2];
        _miscSaturationSlider.enabled = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[2];


    }


    /// <summary>
    /// Index 0 to 3 selects strength, mind, dexterity or vitality, matching _attributeBaseValues.
    /// </summary>
    public void Add_PointToAttribute(int _index)
    {
        // With no unspent points the call does nothing, so an attribute can never be raised past
        // the pool.
        if (_availableAttributePoints <= 0)
            return;
        switch(_index)
        {
            case 0:
                SelectedProfile._cp._strength++;
                break;
            case 1:
                SelectedProfile._cp._mind++;
                break;
            case 2:
                SelectedProfile._cp._dexterity++;
                break;
            case 3:
                SelectedProfile._cp._vitality++;
                break;
        }

        _availableAttributePoints--;

        Handle_AttributeSetParams();
    }
    /// <summary>
    /// Lowers an attribute and refunds a point, but never below its floor of base value plus race
    /// boost.
    /// </summary>
    public void Subtract_PointToAttribute(int _index)
    {
        switch (_index)
        {
            case 0:
                // The floor is the base of 1 plus the race boost. With _strengthBoost 2, strength
                // 4 drops to 3, and at 3 the method returns before any refund.
                if (SelectedProfile._cp._strength <= (byte)(_attributeBaseValues[0] + _scriptablePlayerRaces[_currentRaceSelected]._strengthBoost)) return;
                SelectedProfile._cp._strength--;
                break;
            case 1:
                if (SelectedProfile._cp._mind <= (byte)(_attributeBaseValues[1] + _scriptablePlayerRaces[_currentRaceSelected]._mindBoost)) return;
                SelectedProfile._cp._mind--;
                break;
            case 2:
                if (SelectedProfile._cp._dexterity <= (byte)(_attributeBaseValues[2] + _scriptablePlayerRaces[_currentRaceSelected]._dexterityBoost)) return;
                SelectedProfile._cp._dexterity--;
                break;
            case 3:
                if (SelectedProfile._cp._vitality <= (byte)(_attributeBaseValues[3] + _scriptablePlayerRaces[_currentRaceSelected]._vitalityBoost)) return;
                SelectedProfile._cp._vitality--;
                break;
        }

        _availableAttributePoints++;

        Handle_AttributeSetParams();
    }

    /// <summary>
    /// The attribute values are randomized by SelectedProfile. The flag stays set until
    /// Stop_StatRoll, which also refreshes the counters.
    /// </summary>
    public void Roll_AttributePoints()
    {
        SelectedProfile.Randomize_AttributeValues();
        _isRollingStats = true;
    }

    public void Stop_StatRoll()
    {
        _isRollingStats = false;
        Handle_AttributeSetParams();
    }

    /// <summary>
    /// Sets each attribute to its floor of base plus race boost and restores the full pool of 5, so
    /// a later Subtract cannot go below these values.
    /// </summary>
    public void Reset_AttributePoints()
    {
        SelectedProfile._cp._strength = (byte)(_attributeBaseValues[0] + _scriptablePlayerRaces[_currentRaceSelected]._strengthBoost);
        SelectedProfile._cp._mind = (byte)(_attributeBaseValues[1] + _scriptablePlayerRaces[_currentRaceSelected]._mindBoost);
        SelectedProfile._cp._dexterity = (byte)(_attributeBaseValues[2] + _scriptablePlayerRaces[_currentRaceSelected]._dexterityBoost);
        SelectedProfile._cp._vitality = (byte)(_attributeBaseValues[3] + _scriptablePlayerRaces[_currentRaceSelected]._vitalityBoost);

        _availableAttributePoints = 5;
        Handle_AttributeSetParams();
    }




    /// <summary>
    /// Writes the unspent pool and the four attribute values into their text counters.
    /// Concatenating with "" converts each number to a string.
    /// </summary>
    public void Handle_AttributeSetParams()
    {
        _unspentPointsCounter.text = "" + _availableAttributePoints;

        _strengthCounter.text = "" + SelectedProfile._cp._strength;
        _mindCounter.text = "" + SelectedProfile._cp._mind;
        _dexterityCounter.text = "" + SelectedProfile._cp._dexterity;
        _vitalityCounter.text = "" + SelectedProfile._cp._vitality;
    }





    public void ClearCharacterNameInputField()
    {
        _characterNameInputField.text = "";
    }

    public void RandomizeCharacterName()
    {
    }



    /// <summary>
    /// Switches the selected race. It updates icons, description texts, the first racial skill and
    /// the visible model, but does not call Handle_InterfaceParameters. _racialSkills must have at
    /// least one entry.
    /// </summary>
    public void SelectRace(int _i)
    {
        _currentRaceSelected = _i;

        for (int i = 0; i < _raceIcons.Length; i++)
        {
            if (i == _currentRaceSelected)
                _raceIcons[i].color = new Color32((byte)115, (byte)46, (byte)157, (byte)255);
            else
                _raceIcons[i].color = new Color32((byte)232, (byte)232, (byte)232, (byte)255);
        }

        _raceDescriptionHeader.text = _scriptablePlayerRaces[_currentRaceSelected]._raceName;
        _raceDescriptorField.text = _scriptablePlayerRaces[_currentRaceSelected]._raceDescription;

        _raceInitialSkillIcon.sprite = _scriptablePlayerRaces[_currentRaceSelected]._racialSkills[0]._skillIcon;
        _raceInitialSkillTag.text = _scriptablePlayerRaces[_currentRaceSelected]._racialSkills[0]._skillName;
        _raceInitialSkillDescriptor.text = _scriptablePlayerRaces[_currentRaceSelected]._racialSkills[0]._skillDescription;

        // Activates only the model at the selected index and makes it the current model in both
        // this class and _eD.
        for (int i = 0; i < _raceDisplayModels.Length; i++)
        {
            if (i == _currentRaceSelected)
            {
                _raceDisplayModels[i].gameObject.SetActive(true);
                _currentRaceModel = _raceDisplayModels[i];
                _eD._rDM = _currentRaceModel;
            }
            else
                _raceDisplayModels[i].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Loads the template stored for the current race and dye index into the profile, then enables
    /// the name field and refreshes the display.
    /// </summary>
    public void ApplyRaceTemplate()
    {
        // Sets appearance flag 1 of the current dye template before the copies below.
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._tApearnc[1] = true;

        // Stop then Play restarts both the particle effect and the sound from the beginning, even
        // if they are still playing.
        _characterRefreshEffect.Stop();
        _characterRefreshEffect.Play();

        _characterRefreshSound.Stop();
        _characterRefreshSound.Play();



        // Runs before the template copies below, so any field that call sets is overwritten if a
        // copy below also sets it.
        SelectedProfile._cp.Set__AppearanceProfileFromRaceSex(_setTemplateNameIndex);

        // Stores the race's array index, not its _raceID.
        SelectedProfile._pap.raceID = _currentRaceSelected;

        // _atChoice slots 0 to 11 map in order to horn, hairstyle, beard, glow, tail, face
        // piercing, eye piercing, body, head, ear, eyes and mouth. The Apply_Ear, Apply_Eye and
        // Apply_Mouth handlers write slots 9 to 11, so those edits come back here.
        SelectedProfile._pap.hornID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[0];
        SelectedProfile._pap.hairstyleID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[1];
        SelectedProfile._pap.beardID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[2];
        SelectedProfile._pap.glowID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[3];
        SelectedProfile._pap.tailID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[4];
        SelectedProfile._pap.facepiercingID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[5];
        SelectedProfile._pap.eyepiercingID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[6];

        SelectedProfile._pap.bodyID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[7];
        SelectedProfile._pap.headID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[8];

        SelectedProfile._pap.earID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[9];
        SelectedProfile._pap.eyesID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[10];
        SelectedProfile._pap.mouthID = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[11];


        // Slot 12 holds the left-handed choice. Apply_ArmorDyeValue writes leftHanded into slot 24
        // instead.
        SelectedProfile._cp.leftHanded = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[12];


        // _atValue slots 0 to 7 fill the six body sliders and then the two head sliders, in the
        // order the sliders are declared.
        SelectedProfile._cp.bodyHeight = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atValue[0];
        SelectedProfile._cp.bodyWidth = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atValue[1];
        SelectedProfile._cp.bodyArm = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atValue[2];
        SelectedProfile._cp.bodyChest = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atValue[3];
        SelectedProfile._cp.bodyBelly = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atValue[4];
        SelectedProfile._cp.bodyBtm = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atValue[5];
        SelectedProfile._cp.headSmoosh = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atValue[6];
        SelectedProfile._cp.headSnoot = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atValue[7];



 
        RandomizeCharacterName();

        // Marks the profile as new. Create_Character uses this marker to give _PrflShf a random
        // value from 1 to 39.
        SelectedProfile._cp._isFirstTime = 1;

        // Applying the template (template 1, the name template's _tmRtId, whatever the dye) unlocks the name field.
        _currentTemplateIndex = 1;


        _characterNameInputField.interactable = _currentTemplateIndex > 0;
        // The create button unlocks only if 1 equals the name template's _tmRtId for the current
        // race and sex.
        _createCharacterButton.interactable = _currentTemplateIndex == _dy._clssDrk[_currentRaceSelected]._tmRfTmpNime[_setTemplateNameIndex]._tmRtId;

        

        // The equipment display is refreshed before Handle_CharacterCreationDisplay applies the
        // template choice and syncs the sliders.
        _eD.Update_EquipDisplay();



        Handle_CharacterCreationDisplay();

    }








    /// <summary>
    /// Body colour runs before misc colour inside Randomize_ColorSliders, because the misc colour
    /// branch for _raceID 2 builds its values from the body's saturation, contrast and brightness.
    /// </summary>
    public void RandomizeAll()
    {
        Randomize_ColorSliders();
        Randomize_HairStyle();
        Randomize_Misc();
        Randomize_BodySliders();
        // Runs after Randomize_HairStyle, so the head ID chosen here replaces the one that method
        // picked.
        Randomize_HeadSettings();

        // Picks an eyelID from 0 to 4, because Random.Range with ints excludes the upper bound.
        SelectedProfile._pap.eyelID = (byte)UnityEngine.Random.Range(0, 5);
    }
    /// <summary>
    /// Resets colours and body sizes. It also starts an attribute roll, which leaves
    /// _isRollingStats true until Stop_StatRoll.
    /// </summary>
    public void DefaultAll()
    {
        DefaultColorSliders();
        Roll_AttributePoints();
        DefaultBodyColorSliders();
        DefaultBodySliders();
    }




    //-------------------------//
    //-------------------------//
    //-------------------------//
    //------CUSTOMIZATION------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//
    //-------------------------//

    public void SelectCustomizationTab(int _i)
    {
        // Switching tabs triggers a full interface refresh, which re-enables only the chosen tab.
        _currentCustomizationTab = _i;
        Handle_InterfaceParameters();
    }





    //-----COLOR CUSTOMIZATION-----

    public void SelectBodyPreset_Male()
    {
        // Set the template index first: the setter marks the sex's name template for the current
        // race.
        SetTemplateNameIndex = 0;
        SelectedProfile._pap.sex = 0;

        SelectedProfile._cp.headSmoosh = 0;
        SelectedProfile._cp.headSnoot = 0;

        // The male preset uses fixed mid values for height, width and arms, zero for the other
        // shapes, and a voicePitch of 100.
        SelectedProfile._cp.bodyHeight = 50;

        SelectedProfile._cp.bodyWidth = 50;
        SelectedProfile._cp.bodyArm = 50;

        SelectedProfile._cp.bodyChest = 0;
        SelectedProfile._cp.bodyBelly = 0;
        SelectedProfile._cp.bodyBtm = 0;

        SelectedProfile._cp.voicePitch = 100;

        Handle_InterfaceParameters();
    }


    public void SelectBodyPreset_Female()
    {
        // The female preset picks random shapes instead of fixed ones. Each Random.Range(a, b)
        // with ints gives a to b - 1, for example 25 to 74 for height.
        SetTemplateNameIndex = 1;
        SelectedProfile._pap.sex = 1;

        SelectedProfile._cp.headSmoosh = Convert.IntTo_Byte(UnityEngine.Random.Range(10, 50), 1f);
        SelectedProfile._cp.headSnoot = Convert.IntTo_Byte(UnityEngine.Random.Range(10, 50), 1f);

        SelectedProfile._cp.bodyHeight = Convert.IntTo_Byte(UnityEngine.Random.Range(25, 75), 1f);

        SelectedProfile._cp.bodyWidth = Convert.IntTo_Byte(UnityEngine.Random.Range(10, 50), 1f);
        SelectedProfile._cp.bodyArm = Convert.IntTo_Byte(UnityEngine.Random.Range(10, 50), 1f);

        SelectedProfile._cp.bodyChest = Convert.IntTo_Byte(UnityEngine.Random.Range(25, 75), 1f);
        SelectedProfile._cp.bodyBelly = Convert.IntTo_Byte(UnityEngine.Random.Range(25, 75), 1f);
        SelectedProfile._cp.bodyBtm = Convert.IntTo_Byte(UnityEngine.Random.Range(25, 75), 1f);

        // Random.Range(100, 200) times 0.01 gives 1.00 to 1.99, which RoundToInt turns into 1 or
        // 2. For example, 149 gives 1 and 160 gives 2.
        SelectedProfile._cp.voicePitch = Convert.IntTo_Byte(UnityEngine.Random.Range(100, 200), 0.01f);

        Handle_InterfaceParameters();
    }




    /// <summary>
    /// Body must be randomized before misc, because the misc branch for _raceID 2 reads the new
    /// body values.
    /// </summary>
    public void Randomize_ColorSliders()
    {
        Randomize_BodyColor();
        Randomize_HairColor();
        Randomize_MiscColor();
    }



    public void Randomize_BodyColor()
    {
        int _randValue = UnityEngine.Random.Range(0, 100);
        // The factor 0.5 - 0.04 × |r - 50| peaks at 0.5 when r is 50, giving 25. It falls to 0.02
        // at r = 38 or 62, giving 1. Further from 50 the factor turns negative and the byte clamps
        // to 0, so saturation lands from 0 to 25.
        SelectedProfile._cp._bodySat = Convert.IntTo_Byte(_randValue, 0.5f + 0.04f * -Mathf.Abs(_randValue - 50));

        _randValue = UnityEngine.Random.Range(0, 100);
        // The distance from 50 is capped at 25, which gives a factor from 0.5 to 1. For example, r
        // = 50 gives 50, r = 60 gives a factor of 0.8 and a value of 48, and r = 80 gives 40.
        SelectedProfile._cp._bodyConst = Convert.IntTo_Byte(_randValue, (Mathf.Clamp(-Mathf.Abs(_randValue - 50), -25, 25) + 25f) * 0.02f + 0.5f);

        _randValue = UnityEngine.Random.Range(0, 100);
        // The distance from 50 is capped at 10, which gives a factor from 0.5 to 1.5. For example,
        // r = 50 gives 75, r = 45 gives a factor of 1.0 and a value of 45, and r = 20 gives 10.
        SelectedProfile._cp._bodyBness = Convert.IntTo_Byte(_randValue, (Mathf.Clamp(-Mathf.Abs(_randValue - 50), -10, 10) + 10f) * 0.1f + 0.5f);

        Handle_InterfaceParameters();
    }

    public void Randomize_HairColor()
    {
        int _randValue = UnityEngine.Random.Range(0, 100);
        SelectedProfile._cp._hairSat = Convert.IntTo_Byte(_randValue, 0.5f + 0.04f * -Mathf.Abs(_randValue - 50));

        // The hue branch reuses the roll that drove saturation. Rolls from 81 to 99 give hue 50,
        // 56 to 80 give any hue from 0 to 99, 36 to 55 give 20 to 49, and 0 to 35 give 55 to 89.
        if (_randValue > 80)
            SelectedProfile._cp._hairHue = 50;
        else if (_randValue <= 80 && _randValue > 55)
            SelectedProfile._cp._hairHue = Convert.IntTo_Byte(UnityEngine.Random.Range(0, 100), 1f);
        else if(_randValue <= 55 && _randValue > 35)
            SelectedProfile._cp._hairHue = Convert.IntTo_Byte(UnityEngine.Random.Range(20, 50), 1f);
        else
            SelectedProfile._cp._hairHue = Convert.IntTo_Byte(UnityEngine.Random.Range(55, 90), 1f);

        // Contrast and brightness use the same curves as the body, with fresh rolls.
        _randValue = UnityEngine.Random.Range(0, 100);
        SelectedProfile._cp._hairConst = Convert.IntTo_Byte(_randValue, (Mathf.Clamp(-Mathf.Abs(_randValue - 50), -25, 25) + 25f) * 0.02f + 0.5f);

        _randValue = UnityEngine.Random.Range(0, 100);
        SelectedProfile._cp._hairBness = Convert.IntTo_Byte(_randValue, (Mathf.Clamp(-Mathf.Abs(_randValue - 50), -10, 10) + 10f) * 0.1f + 0.5f);

        Handle_InterfaceParameters();
    }


    public void Randomize_MiscColor()
    {
        // For _raceID 2, the misc colour is derived from the body colour rather than rolled
        // freely.
        if(_scriptablePlayerRaces[_currentRaceSelected]._raceID == 2)
        {
            // The hue is (body hue + raceID × 1970) mod 10, scaled by 10. With body hue 37 and
            // raceID 2, that gives 7 and then 70.
            SelectedProfile._cp._tailHue = Convert.IntTo_Byte((SelectedProfile._cp._bodyHue + SelectedProfile._pap.raceID * 1970) % 10, 10f);
            // Random.Range(-13, 13) gives -13 to 12, and IntTo_Byte turns negatives into 0. The
            // added offset is therefore 0 to 12, and the sum is clamped to 0 to 25. Contrast and
            // brightness below follow the same pattern, clamped to 25 to 75.
            SelectedProfile._cp._tailSat = (byte)Mathf.Clamp(SelectedProfile._cp._bodySat + Convert.IntTo_Byte(UnityEngine.Random.Range(-13, 13), 1f), 0, 25);
            SelectedProfile._cp._tailConst = (byte)Mathf.Clamp(SelectedProfile._cp._bodyConst + Convert.IntTo_Byte(UnityEngine.Random.Range(-17, 17), 1f), 25, 75);
            SelectedProfile._cp._tailBness = (byte)Mathf.Clamp(SelectedProfile._cp._bodyBness + Convert.IntTo_Byte(UnityEngine.Random.Range(-33, 33), 1f), 25, 75);
        }
        else
        {
            // Every other race rolls misc saturation, contrast and brightness on the body curves.
            // The hue is any value from 0 to 99.
            int _randValue = UnityEngine.Random.Range(0, 100);
            SelectedProfile._cp._tailSat = Convert.IntTo_Byte(_randValue, 0.5f + 0.04f * -Mathf.Abs(_randValue - 50));

            _randValue = UnityEngine.Random.Range(0, 100);
            SelectedProfile._cp._tailHue = Convert.IntTo_Byte(_randValue, 1f);

            _randValue = UnityEngine.Random.Range(0, 100);
            SelectedProfile._cp._tailConst = Convert.IntTo_Byte(_randValue, (Mathf.Clamp(-Mathf.Abs(_randValue - 50), -25, 25) + 25f) * 0.02f + 0.5f);

            _randValue = UnityEngine.Random.Range(0, 100);
            SelectedProfile._cp._tailBness = Convert.IntTo_Byte(_randValue, (Mathf.Clamp(-Mathf.Abs(_randValue - 50), -10, 10) + 10f) * 0.1f + 0.5f);
        }


        Handle_InterfaceParameters();
    }


    /// <summary>
    /// _bodySat is written to _cp and the rest to _pap. The refresh at the end fills the sliders
    /// from _cp, and _isHairBodyColor 0 shows the hair toggle as off.
    /// </summary>
    public void DefaultColorSliders()
    {
        SelectedProfile._cp._bodySat = 50;
        SelectedProfile._pap.skinColor_Hue = 0;
        SelectedProfile._pap.skinColor_Brightness = 0;
        SelectedProfile._pap.skinColor_Contrast = 0;
        SelectedProfile._pap.skinColor_Saturation = 0;


        SelectedProfile._pap.hairColor_Hue = 0;
        SelectedProfile._pap.hairColor_Brightness = 0;
        SelectedProfile._pap.hairColor_Contrast = 0;
        SelectedProfile._pap.hairColor_Saturation = 0;


        SelectedProfile._pap.miscColor_Hue = 0;
        SelectedProfile._pap.miscColor_Brightness = 0;
        SelectedProfile._pap.miscColor_Contrast = 0;
        SelectedProfile._pap.miscColor_Saturation = 0;
        SelectedProfile._cp._isHairBodyColor = 0;


        Handle_InterfaceParameters();
    }
    /// <summary>
    /// Resets only the body colour part of DefaultColorSliders and leaves the hair and misc colours
    /// alone.
    /// </summary>
    public void DefaultBodyColorSliders()
    {
        SelectedProfile._cp._bodySat = 50;
        SelectedProfile._pap.skinColor_Hue = 0;
        SelectedProfile._pap.skinColor_Brightness = 0;
        SelectedProfile._pap.skinColor_Contrast = 0;
        SelectedProfile._pap.skinColor_Saturation = 0;

        Handle_InterfaceParameters();
    }

    //-----BODY CUSTOMIZATION-----

    public void Randomize_BodySliders()
    {
        // Each body value is a byte from 25 to 74, written to _pap. The refresh then fills the
        // sliders from _cp.
        SelectedProfile._pap.bodyHeight = (byte)UnityEngine.Random.Range(25, 75);
        SelectedProfile._pap.bodyWidth = (byte)UnityEngine.Random.Range(25, 75);
        SelectedProfile._pap.bodyArmWidth = (byte)UnityEngine.Random.Range(25, 75);

        SelectedProfile._pap.bodyChestSize = (byte)UnityEngine.Random.Range(25, 75);
        SelectedProfile._pap.bodyBellySize = (byte)UnityEngine.Random.Range(25, 75);
        SelectedProfile._pap.bodyButtSize = (byte)UnityEngine.Random.Range(25, 75);



        Handle_InterfaceParameters();
    }

    /// <summary>
    /// Puts all six body sizes in _pap back to 50 and refreshes.
    /// </summary>
    public void DefaultBodySliders()
    {
        SelectedProfile._pap.bodyHeight = 50;
        SelectedProfile._pap.bodyWidth = 50;
        SelectedProfile._pap.bodyArmWidth = 50;

        SelectedProfile._pap.bodyChestSize = 50;
        SelectedProfile._pap.bodyBellySize = 50;
        SelectedProfile._pap.bodyButtSize = 50;



        Handle_InterfaceParameters();
    }



    /// <summary>
    /// Shows the chest sprite only when the race allows it and the chest slider is currently not
    /// interactable. Every handler below sets interactable before calling this, so the icon reads
    /// the new state.
    /// </summary>
    public void ToggleBoobs()
    {
        _chestIcon.sprite = (_scriptablePlayerRaces[_currentRaceSelected]._allowBoobs && !_bodySlider_chestSize.interactable) == true ? _boobIcoSprite : _torsoIcoSprite;

    }
    /// <summary>
    /// Random.Range with floats includes both ends, so the value is -50 to 50. The slider then
    /// clamps it to its own range.
    /// </summary>
    public void BoobSurpriseEffect()
    {
        _bodySlider_chestSize.value = UnityEngine.Random.Range(-50f, 50f);

        _bodySlider_bellySize.interactable = false;
        _bodySlider_chestSize.interactable = true;
        ToggleBoobs();
        _bodySlider_bottomWidth.interactable = false;
    }
    /// <summary>
    /// While the chest slider is held, the chest slider becomes non-interactable and the belly
    /// slider interactable. The icon is updated from that state.
    /// </summary>
    public void OnBoobSliderHold()
    {
        _bodySlider_chestSize.interactable = false;
        _bodySlider_bellySize.interactable = true;
        ToggleBoobs();
        _bodySlider_bottomWidth.interactable = false;
    }
    /// <summary>
    /// Releasing the chest slider makes it interactable again and locks belly and bottom.
    /// </summary>
    public void OnBoobSliderRelease()
    {
        _bodySlider_chestSize.interactable = true;
        _bodySlider_bellySize.interactable = false;
        ToggleBoobs();
        _bodySlider_bottomWidth.interactable = false;
    }



    /// <summary>
    /// Sets a random bottom width and leaves only the bottom slider interactable.
    /// </summary>
    public void BottomSurpriseEffect()
    {
        _bodySlider_bottomWidth.value = UnityEngine.Random.Range(-50f, 50f);

        _bodySlider_bellySize.interactable = false;
        _bodySlider_chestSize.interactable = false;
        ToggleBoobs();
        _bodySlider_bottomWidth.interactable = true;

    }
    /// <summary>
    /// Holding the bottom slider locks chest and belly.
    /// </summary>
    public void OnBottomSliderHold()
    {
        _bodySlider_chestSize.interactable = false;
        _bodySlider_bellySize.interactable = false;
        ToggleBoobs();
        _bodySlider_bottomWidth.interactable = true;

    }
    /// <summary>
    /// Releasing the bottom slider unlocks chest, belly and bottom.
    /// </summary>
    public void OnBottomSliderRelease()
    {
        _bodySlider_chestSize.interactable = true;
        _bodySlider_bellySize.interactable = true;
        ToggleBoobs();
        _bodySlider_bottomWidth.interactable = true;
    }


    /// <summary>
    /// Holding the arm slider locks the other three shape sliders, and releasing it unlocks them.
    /// </summary>
    public void OnArmSliderHold()
    {
        _bodySlider_bellySize.interactable = false;
        _bodySlider_bottomWidth.interactable = false;
        _bodySlider_chestSize.interactable = false;
        ToggleBoobs();

    }
    public void OnArmSliderRelease()
    {
        _bodySlider_bellySize.interactable = true;
        _bodySlider_bottomWidth.interactable = true;
        _bodySlider_chestSize.interactable = true;
        ToggleBoobs();

    }









    /// <summary>
    /// The slider value is mapped through GameManager's pitch curve. PlayOneShot plays the clip at
    /// the pitch just set.
    /// </summary>
    public void OnVoiceSliderRelease()
    {
        _aSrcCharacterVoice.pitch = GameManager._current._voicePitchCurve.Evaluate(_voicePitchSlider.value);
        _aSrcCharacterVoice.PlayOneShot(_aSrcCharacterVoice.clip);
    }



    //-----HEAD CUSTOMIZATION-----

    public void Randomize_HeadSettings()
    {
        // Shows or hides the ear selector by race in the same way as Handle_InterfaceParameters,
        // then rolls the head.
        if (_scriptablePlayerRaces[_currentRaceSelected]._raceID == 0)
            { _earSelectorObj.SetActive(true); _mouthSelectorObj.SetActive(true); }
        else if (_scriptablePlayerRaces[_currentRaceSelected]._raceID == 1)
            { _earSelectorObj.SetActive(true); _mouthSelectorObj.SetActive(true); }
        else
            { _earSelectorObj.SetActive(false); _mouthSelectorObj.SetActive(true); }

        // Head ID is 0 to 5.
        SelectedProfile._pap.headID = Convert.IntTo_Byte(UnityEngine.Random.Range(0, 6), 1f);
        // Horn ID is drawn from 0 up to the length of the race's entry in _eD._d, its t array.
        // With a length of 0, Random.Range(0, 0) returns 0.
        SelectedProfile._pap.hornID = Convert.IntTo_Byte(UnityEngine.Random.Range(0, _eD._d[_currentRaceSelected].t.Length), 1f);
        Randomize_Face();

        Handle_InterfaceParameters();
    }

    /// <summary>
    /// Each Apply handler writes the choice both into the current dye template's slot and into the
    /// profile. Here texture uses slot 14.
    /// </summary>
    public void Apply_TextureValue(int _value)
    {
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[14] = Convert.IntTo_Byte(_value, 1f);
        SelectedProfile._pap.textureID = Convert.IntTo_Byte(_value, 1f);
    }
    /// <summary>
    /// The ear uses slot 9, which ApplyRaceTemplate reads back into earID.
    /// </summary>
    public void Apply_EarValue(int _value)
    {
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[9] = Convert.IntTo_Byte(_value, 1f);
        SelectedProfile._pap.earID = Convert.IntTo_Byte(_value, 1f);
    }
    /// <summary>
    /// The eyes use slot 10, read back into eyesID.
    /// </summary>
    public void Apply_EyeValue(int _value)
    {
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[10] = Convert.IntTo_Byte(_value, 1f);
        SelectedProfile._pap.eyesID = Convert.IntTo_Byte(_value, 1f);
    }
    /// <summary>
    /// The mouth uses slot 11, read back into mouthID.
    /// </summary>
    public void Apply_MouthValue(int _value)
    {
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[11] = Convert.IntTo_Byte(_value, 1f);
        SelectedProfile._pap.mouthID = Convert.IntTo_Byte(_value, 1f);
    }







    /// <summary>
    /// Rolls hair colour linking (0 or 1), hairstyle 0 to 7, head 0 to 5, face piercing 0 to 5 and
    /// eye piercing 0 to 3.
    /// </summary>
    public void Randomize_HairStyle()
    {
        SelectedProfile._cp._isHairBodyColor = (byte)UnityEngine.Random.Range(0, 2);
        SelectedProfile._pap.hairstyleID = (byte)UnityEngine.Random.Range(0, 8);
        SelectedProfile._pap.headID = (byte)UnityEngine.Random.Range(0, 6);
        SelectedProfile._pap.facepiercingID = (byte)UnityEngine.Random.Range(0, 6);
        SelectedProfile._pap.eyepiercingID = (byte)UnityEngine.Random.Range(0, 4);
    }

    public void Randomize_Misc()
    {
        SelectedProfile._pap.eyelID = (byte)UnityEngine.Random.Range(0, 5);

        // Tail ID is drawn from 0 up to the length of the race's entry in _eD._d, its a array.
        // Glow is 0 to 2 and left-handedness 0 or 1.
        SelectedProfile._pap.tailID = Convert.IntTo_Byte(UnityEngine.Random.Range(0, _eD._d[_currentRaceSelected].a.Length), 1f);
        SelectedProfile._pap.glowID = Convert.IntTo_Byte(UnityEngine.Random.Range(0, 3), 1f);

        SelectedProfile._cp.leftHanded = (byte)UnityEngine.Random.Range(0, 2);
    }

    /// <summary>
    /// Upper bounds per race: _raceID 0 gives ears, eyes and mouth 0 to 3; _raceID 1 gives ears 0
    /// to 3 and eyes and mouth 0 to 4; any other race gives ears 0 to 1 and eyes and mouth 0 to 3.
    /// </summary>
    public void Randomize_Face()
    {
        if (_scriptablePlayerRaces[_currentRaceSelected]._raceID == 0)
        {
            SelectedProfile._pap.earID = (byte)UnityEngine.Random.Range(0, 4);
            SelectedProfile._pap.eyesID = (byte)UnityEngine.Random.Range(0, 4);
            SelectedProfile._pap.mouthID = (byte)UnityEngine.Random.Range(0, 4);
        }
        else if (_scriptablePlayerRaces[_currentRaceSelected]._raceID == 1)
        {
            SelectedProfile._pap.earID = (byte)UnityEngine.Random.Range(0, 4);
            SelectedProfile._pap.eyesID = (byte)UnityEngine.Random.Range(0, 5);
            SelectedProfile._pap.mouthID = (byte)UnityEngine.Random.Range(0, 5);
        }
        else
        {
            SelectedProfile._pap.earID = (byte)UnityEngine.Random.Range(0, 2);
            SelectedProfile._pap.eyesID = (byte)UnityEngine.Random.Range(0, 4);
            SelectedProfile._pap.mouthID = (byte)UnityEngine.Random.Range(0, 4);
        }
    }




    //-----OUTFIT TAB-----

    public void Apply_WeaponValue(int _value)
    {
        // The weapon goes into slot 16. Appearance flag 0 becomes true only for weapon values
        // above 1.
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[16] = Convert.IntTo_Byte(_value, 1f);
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._tApearnc[0] = _value > 1;

        // Each outfit handler refreshes the equipment display with a different flag pattern:
        // weapon passes (false, false, true).
        _eD.Update_EquipDisplay(false, false, true);

        SelectedProfile._pap.weapon = (byte)_value;



    }

    /// <summary>
    /// The chestpiece goes into slot 17 and sets appearance flag 0 for any value above 0. The
    /// display is refreshed with (true, false, false).
    /// </summary>
    public void Apply_ChestpieceValue(int _value)
    {
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[17] = Convert.IntTo_Byte(_value, 1f);
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._tApearnc[0] = _value > 0;

        _eD.Update_EquipDisplay(true, false, false);

        SelectedProfile._pap.chest = (byte)_value;
    }


    /// <summary>
    /// The leggings go into slot 18 and follow the same rule. The display is refreshed with (false,
    /// true, false).
    /// </summary>
    public void Apply_LeggingsValue(int _value)
    {
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[18] = Convert.IntTo_Byte(_value, 1f);
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._tApearnc[0] = _value > 0;

        _eD.Update_EquipDisplay(false, true, false);

        SelectedProfile._pap.legging = (byte)_value;
    }

    /// <summary>
    /// Switches to another dye template and carries the outfit over. Its template data drives the
    /// equipment refresh and the chest, leggings and weapon indices. The current profile outfit is
    /// then written back into it.
    /// </summary>
    public void Apply_ArmorDyeValue(int _value)
    {
        SetArmorDyeIndex = _value;

        // A non-zero slot 0 in the chosen template uses the dye-aware refresh. Otherwise the four
        // armour dye values are zeroed first and the plain refresh runs.
        if (_dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_value]._atChoice[0] != 0)
        {
            _eD.Update_EquipDisplay(true, true, false, _setArmorDyeIndex);
        }
        else
        {
            SelectedProfile._pap.armorDye_Hue = 0;
            SelectedProfile._pap.armorDye_Bness = 0;
            SelectedProfile._pap.armorDye_Const = 0;
            SelectedProfile._pap.armorDye_Sat = 0;
            _eD.Update_EquipDisplay();
        }


        // When flag 3 of the chosen template is set, chest and leggings reset to 0. Otherwise they
        // take the template's slots 17 and 18. Each setter marks a flag on the template at the new
        // index.
        SetChestpieceIndex = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[3] ? 0 : Convert.IntTo_Byte(_dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_value]._atChoice[17], 1f);
        SetLeggingsIndex = _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._bl[3] ? 0 : Convert.IntTo_Byte(_dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_value]._atChoice[18], 1f);
        // The weapon index comes from slot 16 of the chosen template, so it must also be a valid
        // template index.
        SetWeaponIndex = Convert.IntTo_Byte(_dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_value]._atChoice[16], 1f);

        // The cloth is prepared from the profile's body, head and chest, with slot 9 of the first
        // armour dye.
        _eD._cloth.PrepareCloth(SelectedProfile._pap.bodyID, SelectedProfile._pap.headID, SelectedProfile._pap.chest, SelectedProfile._pap.headID, _armorDyes[0]._atChoice[9]);

        // Slots 7, 16, 17 and 18 of the chosen template now hold the profile's body, weapon, chest
        // and leggings. ApplyRaceTemplate reads slot 7 back into bodyID.
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[ 7] = Convert.IntTo_Byte(SelectedProfile._pap.bodyID, 1f);
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[16] = Convert.IntTo_Byte(SelectedProfile._pap.weapon, 1f);
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[17] = Convert.IntTo_Byte(SelectedProfile._pap.chest, 1f);
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex]._atChoice[18] = Convert.IntTo_Byte(SelectedProfile._pap.legging, 1f);

        // The left-handed byte is copied into slot 24 of every template of every race. For
        // example, leftHanded 1 sets slot 24 to 1 everywhere.
        byte _byte = Convert.IntTo_Byte(SelectedProfile._pap.leftHanded, 1f);
        for (int i = 0; i < _dy._clssDrk.Length; i++)
        {
            for (int j = 0; j < _dy._clssDrk[i]._tmRfTmpCst.Length; j++)
            {
                _dy._clssDrk[i]._tmRfTmpCst[j]._atChoice[24] = _byte;
            }
        }
    }

    /// <summary>
    /// Applies the current dye template's choices and then syncs the sliders from the profile. It
    /// is called at the end of ApplyRaceTemplate.
    /// </summary>
    public void Handle_CharacterCreationDisplay()
    {
        _dy._clssDrk[_currentRaceSelected]._tmRfTmpCst[_setArmorDyeIndex].Apply_TemplateChoice();


        _bodySlider_height.value = SelectedProfile._cp.bodyHeight;
        _bodySlider_width.value = SelectedProfile._cp.bodyWidth;
        _bodySlider_armWidth.value = SelectedProfile._cp.bodyArm;

        _bodySlider_chestSize.value = SelectedProfile._cp.bodyChest;
        _bodySlider_bellySize.value = SelectedProfile._cp.bodyBelly;
        _bodySlider_bottomWidth.value = SelectedProfile._cp.bodyBtm;


        // The hair-as-body-colour toggle is forced off here, unlike Handle_InterfaceParameters,
        // which reads it from the profile.
        _hairIsBodyColorToggle.isOn = false;



        // The misc sliders are filled from the _pap misc colour values, not from the _cp tail
        // values used elsewhere.
        _miscHueSlider.value = SelectedProfile._pap.miscColor_Hue;
        _miscBrightnessSlider.value = SelectedProfile._pap.miscColor_Brightness;
        _miscContrastSlider.value = SelectedProfile._pap.miscColor_Contrast;
        _miscSaturationSlider.value = SelectedProfile._pap.miscColor_Saturation;



        _headSlider_headWidth.value = SelectedProfile._cp.headSmoosh;
        _headSlider_muzzle.value = SelectedProfile._cp.headSnoot;

        // Any non-zero muzzle value shifts the head camera position to -0.25 on x. Zero keeps it
        // at the origin.
        if (SelectedProfile._cp.headSnoot == 0)
            _cameraHeadPosition = new Vector3(0, 0f, 0f);
        else
            _cameraHeadPosition = new Vector3(-0.25f, 0, 0f);

    }


    /// <summary>
    /// Finalizes the profile, writes it through Change_CharacterStats, updates and saves the
    /// character list keyed by the Steam ID, then resets this screen for another character.
    /// </summary>
    public void Create_Character()
    {
        UnityEngine.Debug.Log("Creating character profile; Race: " + SelectedProfile._pap.raceID + "; Sex: " + SelectedProfile._pap.sex);

        // Copies the race asset reference into the character profile before
        // Transfer_CharacterProfile runs.
        SelectedProfile._cp._scrptPRce = SelectedProfile._scptPRce;
        SelectedProfile._cp.Transfer_CharacterProfile();

        // A first-time profile gets a value from 1 to 39, because the upper bound is excluded. Any
        // other profile gets 0.
        SelectedProfile._cp._PrflShf = SelectedProfile._cp._isFirstTime == 1 ? (byte)UnityEngine.Random.Range(1, 40) : (byte)0;
        SelectedProfile._cp._PrflStss = 1;

        // Starting state: place and checkpoint scene 0, full health 100, scale and breath 1,
        // energy pool 10 and no shared energy.
        SelectedProfile._cp.place = 0;
        SelectedProfile._cp.health = 100;
        SelectedProfile._cp.checkpointScene = 0;

        SelectedProfile._cp.scale = 1f;
        SelectedProfile._cp.breath = 1f;
        SelectedProfile._cp.energyPool = 10;
        SelectedProfile._cp.energyShare = 0;

        UnityEngine.Debug.Log("Creating character, if scenario: " + SelectedProfile._cp.scenario + ", adventuringLevel: " + SelectedProfile._cp.adventuringLevel + ", hordeWins: " + SelectedProfile._cp.hordeWins);

        // Change_CharacterStats writes the profile at the current profile index, and its result
        // then runs Init_ApplyProfileData.
        SelectedProfile._cp.Change_CharacterStats(_charSelectManager.currentProfileIndex, true).Init_ApplyProfileData();




        // The list is loaded and saved under the Steam ID as a string, so the index change below
        // is saved at once.
        SelectedProfile._pdm.Load_CharacterDataList(SteamUser.GetSteamID().ToString());

        // If the first list entry is 3 or more, the new index is that entry plus 1, so 4 gives 5.
        // If it is 0, the index stays 0. Any other value, such as 1 or 2, gives 3.
        _charSelectManager.currentProfileIndex = SelectedProfile._pdm._SlctdPrfDtLst[0] >= 3 ? SelectedProfile._pdm._SlctdPrfDtLst[0] + 1 : SelectedProfile._pdm._SlctdPrfDtLst[0] == 0 ? 0 : 3;
        SelectedProfile._pdm.Save_CharacterDataList(SteamUser.GetSteamID().ToString());




        // The character select manager is moved to view index 2 and its pose is refreshed.
        _charSelectManager.currentIndex = 2;
        _charSelectManager.Change_VisualizeCorPose();

        // The next character starts afresh: a new profile, blank templates, male, the name field
        // cleared and the attribute points back to their base.
        SelectedProfile._cp = new CharacterProfile();
        _dy = new CharacterTemplateData();
        _dy.Init_Templates(_scriptablePlayerRaces.Length, _armorDyes.Length);
        _setTemplateNameIndex = _setArmorDyeIndex = _currentTemplateIndex = 0;
        ClearCharacterNameInputField();
        Reset_AttributePoints();

    }








    /// <summary>
    /// Fills the shared tooltip with the name and description of attribute 0 to 3. Any other index
    /// leaves the tooltip as it was.
    /// </summary>
    public void Init_AttributeToolTip(int _index)
    {
        switch(_index)
        {
            case 0: ToolTipManager._current._genericToolTip._toolTipName.text = "STR"; ToolTipManager._current._genericToolTip._toolTipDescription.text = "Strength influences the physical strength of a player, enhancing the damage dealt by physical attacks and improving one’s fitness in combat. A tougher player can take a few more hits. Horde Mode waves with physical Daemons would be easier.";break;
            case 1: ToolTipManager._current._genericToolTip._toolTipName.text = "MND"; ToolTipManager._current._genericToolTip._toolTipDescription.text = "Mind influences the magical potency of a player, enhancing the damage dealt by magical attacks, and naturally regenerating Synergy. Horde Mode waves with magical-resistant Daemons would be easier.";break;
            case 2: ToolTipManager._current._genericToolTip._toolTipName.text = "DEX"; ToolTipManager._current._genericToolTip._toolTipDescription.text = "Dexterity influences the agility of a player, increasing the balance and reaction time of a player toward attacks, slightly improving attack speed and also allows for slightly higher movespeeds. Bosses dodge attacks with higher chance.";break;
            case 3: ToolTipManager._current._genericToolTip._toolTipName.text = "VIT"; ToolTipManager._current._genericToolTip._toolTipDescription.text = "Vitality influences the general health of a player, increasing maximum Health and Stamina, causing drinks and food to recharge greater amounts of Well. Drinks and food last longer, and become empty at a slower rate."; break;
        }
    }

    /// <summary>
    /// Empties both tooltip texts. Init_AttributeToolTip fills them again.
    /// </summary>
    public void Disable_Tooltip()
    {
        ToolTipManager._current._genericToolTip._toolTipName.text = "";
        ToolTipManager._current._genericToolTip._toolTipDescription.text = "";
    }
}
