/*
 * Stats page of the tab menu. Once a player is handed to it, it lists one attribute row per
 * attribute asset and fills its labels each frame from the live stats. It also keeps a projected
 * copy of the stat struct showing what pending points would give. The rows change the player's
 * point pool directly. Project_PhantomAttributeStats recomputes the projection from the rows,
 * Reset_AttributeProjection rebuilds it from the live stats, and Apply_AttributePoints hands the
 * rows to the player stats. Applying checks the projection's point count, so a projection must be
 * made after points are put in.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatsMenuCell : TabMenuCell
{
    [Header("Stats Cell")]
    public Transform _statsInfoPanel;

    [SerializeField] public Text _statsCell_attributePointCounter;
    [SerializeField] public Text _statsCell_nicknameTag;
    [SerializeField] public Text _statsCell_raceTag;
    [SerializeField] public Text _statsCell_levelCounter;
    [SerializeField] public Text _statsCell_baseClassTag;
    [SerializeField] public Text _statsCell_experience;
    [SerializeField] public Text _statsCell_maxHealthCounter;
    [SerializeField] public Text _statsCell_maxManaCounter;
    [SerializeField] public Text _statsCell_maxStaminaCounter;
    [SerializeField] public Text _statsCell_attackCounter;
    [SerializeField] public Text _statsCell_rangePowerCounter;
    [SerializeField] public Text _statsCell_magicPowerCounter;
    [SerializeField] public Text _statsCell_critCounter;
    [SerializeField] public Text _statsCell_magicCritCounter;
    [SerializeField] public Text _statsCell_defenseCounter;
    [SerializeField] public Text _statsCell_magicDefenseCounter;
    [SerializeField] public Text _statsCell_evasionCounter;
    [SerializeField] public Text _statsCell_movementSpeedCounter;

    [SerializeField] public Button _statsCell_applyAttributePointsButton;

    /// <summary>
    /// Copy of the live stats plus the gains from pending points; its _pointsInUse counts those
    /// points.
    /// </summary>
    public StatStruct _projectionStatStruct;

    [Header("Attributes / Audio")]
    [SerializeField] public ScriptableStatAttribute[] _scriptableStatAttributes = new ScriptableStatAttribute[0];  // one row each
    [SerializeField] public AudioSource _audioSource_888;   // projection reset
    [SerializeField] public AudioSource _audioSource_999;   // points applied
    public bool _globalApplyingAttributePoints;
    /// <summary>
    /// Pool count shown on the page. It is refreshed only by a reset or a projection, not by each
    /// row button press.
    /// </summary>
    public int _phantomAtbPoints;

    // The projection is copied from the live stats when it is reset or projected (Reset_AttributeProjection,
    // Project_PhantomAttributeStats): the cell awakes before a player is handed to it.
    public override void Cell_OnAwake()
    {
    }

    public void ToolTip_DisplayBaseStat(string _statTag)
    {
        string _scriptBaseStat_Desc = "...";
        switch (_statTag)
        {
            case "HP":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_MaxHealthDesc";
                break;
            case "MP":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_MaxManaDesc";
                break;
            case "SP":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_MaxStaminaDesc";
                break;
            case "ATK":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_AttackStat";
                break;
            case "RNG":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_RangePower";
                break;
            case "MAG":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_MagicPower";
                break;
            case "CRT":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_Critical";
                break;
            case "MCRT":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_MagicCritical";
                break;
            case "DEF":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_Defense";
                break;
            case "MDEF":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_MagicDefense";
                break;
            case "EVA":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_Evasion";
                break;
            case "MV":
                _scriptBaseStat_Desc = "SCRIPT_BaseStat_Movespeed";
                break;
        }

    }

    /// <summary>
    /// The reset sound plays only when the old projection counted pending points. The rows' own
    /// pending points are not cleared here.
    /// </summary>
    public void Reset_AttributeProjection()
    {
        PlayerStats _pStats = _mainPlayer._pStats;

        if (_projectionStatStruct._pointsInUse != 0)
        {
            AudioSource _aSrc = _audioSource_888;
            _aSrc.Play();
        }

        _projectionStatStruct = new StatStruct(_pStats._statsInfo._statStruct);
        _phantomAtbPoints = _pStats._currentAttributePoints;
    }

    public override void Handle_CellUpdate()
    {
        if (_mainPlayer != null)
        {
            // The rows are listed once the page has its player.
            if (_listDataEntries.Count == 0) Create_StatListData(default);
            // Eases the cell toward unit scale by a tenth of the remaining gap each frame, e.g.
            // 0.5 becomes 0.55. The speed therefore depends on frame rate.
            _menuCellRect.localScale = Vector3.Lerp(_menuCellRect.localScale, new Vector3(1, 1, 1), 0.1f);
            Apply_StatsCellData();
        }
    }

    public void Apply_StatsCellData()
    {
        PlayerStats _pStats = _mainPlayer._pStats;

        _statsCell_attributePointCounter.text = "PlayerAttribute: " + _phantomAtbPoints + " points left";
        _statsCell_nicknameTag.text = _pStats._statsInfo._nicknameTag;
        _statsCell_raceTag.text = _pStats._statsInfo._raceTag;
        _statsCell_levelCounter.text = "" + _pStats._statsInfo._currentLevel;
        _statsCell_baseClassTag.text = _pStats._statsInfo._classTag;
        // Experience and its maximum are both divided by 100 for display, e.g. 2500 of 10000 shows
        // 25/100.
        _statsCell_experience.text = "" + (_pStats._statsInfo._currentLevelExperience / 100) + "/" + (_pStats._statsInfo._currentLevelExperienceMax / 100);
        // These labels show live values, not the projection.
        _statsCell_maxHealthCounter.text = "" + _pStats._statsInfo._statStruct._maxHealth;
        _statsCell_maxManaCounter.text = "" + _pStats._statsInfo._statStruct._maxMana;
        _statsCell_maxStaminaCounter.text = "" + _pStats._statsInfo._statStruct._maxStamina;
        _statsCell_attackCounter.text = "" + _pStats._statsInfo._statStruct._attack;
        _statsCell_rangePowerCounter.text = "" + _pStats._statsInfo._statStruct._rangeP;
        _statsCell_magicPowerCounter.text = "" + _pStats._statsInfo._statStruct._magicP;
        _statsCell_critCounter.text = "" + _pStats._statsInfo._statStruct._critical;
        _statsCell_magicCritCounter.text = "" + _pStats._statsInfo._statStruct._magicCritical;
        _statsCell_defenseCounter.text = "" + _pStats._statsInfo._statStruct._defense;
        _statsCell_magicDefenseCounter.text = "" + _pStats._statsInfo._statStruct._magicDefense;
        _statsCell_evasionCounter.text = "" + _pStats._statsInfo._statStruct._evasion;
        _statsCell_movementSpeedCounter.text = "" + _pStats._statsInfo._statStruct._movespeed;
        // The cast holds for rows added by Create_StatListData; any other entry type in the list
        // would throw an InvalidCastException.
        foreach (AttributeListDataEntry _atbStat in _listDataEntries) _atbStat.Handle_AttributeData();
    }

    /// <summary>
    /// Starts from a fresh copy of the live stats each time, so repeated calls do not stack. Each
    /// row adds its pending points times each modifier, with the modifier cast to int first, which
    /// drops any fraction. The three pools (health, mana, stamina) take ten times that amount. E.g.
    /// 3 points in an attribute with health modifier 2 and attack modifier 1 add 60 max health and
    /// 3 attack.
    /// </summary>
    public void Project_PhantomAttributeStats() // check for attribute projection, does not apply to actual stat values
    {
        PlayerStats _pStats = _mainPlayer._pStats;

        _projectionStatStruct = new StatStruct(_pStats._statsInfo._statStruct);
        _phantomAtbPoints = _pStats._currentAttributePoints;

        foreach (AttributeListDataEntry _atbStat in _listDataEntries)
        {
            ScriptableStatAttribute _attributeData = _atbStat._scriptableAttribute;

            _projectionStatStruct._maxHealth += 10 * _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_MaxHealth);
            _projectionStatStruct._maxMana += 10 * _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_MaxMana);
            _projectionStatStruct._maxStamina += 10 * _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_MaxStamina);
            _projectionStatStruct._attack += _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_Attack);
            _projectionStatStruct._rangeP += _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_RangePower);
            _projectionStatStruct._magicP += _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_MagicPower);
            _projectionStatStruct._critical += _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_Critical);
            _projectionStatStruct._magicCritical += _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_MagicCritical);
            _projectionStatStruct._defense += _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_Defense);
            _projectionStatStruct._magicDefense += _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_MagicDefense);
            _projectionStatStruct._evasion += _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_Evasion);
            _projectionStatStruct._movespeed += _atbStat._pointsPutIn * (int)(_attributeData._attributeMod_Movespeed);
            // This total is what Apply_AttributePoints requires to be above zero.
            _projectionStatStruct._pointsInUse += _atbStat._pointsPutIn;
        }
    }

    public void Apply_AttributePoints() // actually dishes out the attribute points among the stat structs
    {
        PlayerStats _pStats = _mainPlayer._pStats;
        GameManager _gm = _pStats._gm;

        // Refused while the player stats are still applying a change, or when the last projection
        // counted no pending points. A refusal plays the button's error trigger and posts a chat
        // message.
        if (!_pStats._isApplyingAttributeChange && _projectionStatStruct._pointsInUse > 0)
        {
            // The rows themselves are passed on, not the projected struct.
            _pStats.NEW_Apply_AttributeProjection(_listDataEntries);
            AudioSource _aSrc = _audioSource_999;
            _aSrc.Play();
        }
        else
        {
            _statsCell_applyAttributePointsButton.gameObject.GetComponent<Animator>().SetTrigger("error"); // for UI feedback
            string _stringToPrint = "No attributes to apply";
            _mainPlayer._cB.New_ChatMessage(_stringToPrint);
        }
    }

    public void Create_StatListData(AttributeStruct _attributeStruct)
    {
        PlayerStats _pStats = _mainPlayer._pStats;
        GameManager _gm = _pStats._gm;

        // One row per attribute asset, in array order. An empty array lists nothing, and
        // Handle_CellUpdate then tries again each frame.
        foreach (ScriptableStatAttribute _attribute in _scriptableStatAttributes)
        {
            // The prefab must carry an AttributeListDataEntry, or GetComponent returns null.
            AttributeListDataEntry _statListDataHandler = Instantiate(_listDataObject_prefab, _cell_ScrollViewContent).GetComponent<AttributeListDataEntry>();
            _statListDataHandler._scriptableAttribute = _attribute;
            _statListDataHandler._gm = _gm;
            _statListDataHandler._pStats = _pStats;
            _statListDataHandler.Handle_AttributeData();

            _statListDataHandler._pointsPutIn = 0;

            _listDataEntries.Add(_statListDataHandler);
        }
    }

    public void Disable_Tooltip()
    {
    }
}
