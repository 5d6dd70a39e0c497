using System.Collections.Generic;
using Mirror;
using UnityEngine;

// What the menu rows (stats cell, attribute rows, quest list) read off the player's stats.
public partial class PlayerStats
{
    public GameManager _gm => GameManager._current;

    // The attribute values by the stat they stand for, in the order of _playerAttributes.
    public AttributeBlock _attributeBlock => new AttributeBlock(_playerAttributes);

    // Names of the quests this player finished, and the quests it holds (from its PlayerQuesting).
    public List<string> _completedQuests
    {
        get
        {
            List<string> _names = new List<string>();
            PlayerQuesting _pQuest = GetComponent<PlayerQuesting>();
            if (_pQuest != null && _pQuest._finishedQuests != null)
                foreach (ScriptableQuest _quest in _pQuest._finishedQuests.Values)
                    if (_quest != null) _names.Add(_quest.name);
            return _names;
        }
    }
    public List<ScriptableQuest> _inProgressQuests
    {
        get { PlayerQuesting _pQuest = GetComponent<PlayerQuesting>(); return _pQuest != null && _pQuest._scriptableQuests != null ? _pQuest._scriptableQuests : new List<ScriptableQuest>(); }
    }

    // The stats cell's view of this player.
    public PlayerStatsInfo _statsInfo => new PlayerStatsInfo(this);

    // Set while the points of the stats cell rows are on their way to the server.
    public bool _isApplyingAttributeChange;

    // Puts the points the attribute rows hold (row i -> attribute i) onto the attributes, with the max health
    // and mana they give as the stats cell projects them (10 per point per whole modifier), and clears the rows.
    public void NEW_Apply_AttributeProjection(List<ListDataEntry> _entries)
    {
        int[] _points = new int[_syncAttributes.Count];
        int _healthGain = 0, _manaGain = 0;
        for (int i = 0; i < _entries.Count && i < _points.Length; i++)
        {
            if (_entries[i] is AttributeListDataEntry _row)
            {
                _points[i] = _row._pointsPutIn;
                _healthGain += 10 * _row._pointsPutIn * (int)_row._scriptableAttribute._attributeMod_MaxHealth;
                _manaGain += 10 * _row._pointsPutIn * (int)_row._scriptableAttribute._attributeMod_MaxMana;
                _row._pointsPutIn = 0;
            }
        }
        _isApplyingAttributeChange = true;
        Cmd_AddAttributePoints(_points, _healthGain, _manaGain);
    }

    [Command]
    public void Cmd_AddAttributePoints(int[] _points, int _healthGain, int _manaGain)
    {
        _statStruct.maxHP += _healthGain;
        _statStruct.maxMP += _manaGain;
        for (int i = 0; i < _points.Length && i < _syncAttributes.Count; i++)
        {
            if (_points[i] <= 0) continue;
            AttributeStruct _attribute = _syncAttributes[i];
            _attribute._attributeValue += _points[i];
            _syncAttributes[i] = _attribute;
        }
        _isApplyingAttributeChange = false;
    }
}

// Attribute values by stat; index i of the player's attributes gives the i-th field (0 where the player has fewer).
public struct AttributeBlock
{
    public int _STRENGTH, _COORDINATION, _FOCUS, _FITNESS, _VITALITY;

    public AttributeBlock(List<AttributeStruct> _attributes)
    {
        int Get(int i) => _attributes != null && i < _attributes.Count ? _attributes[i]._attributeValue : 0;
        _STRENGTH = Get(0); _COORDINATION = Get(1); _FOCUS = Get(2); _FITNESS = Get(3); _VITALITY = Get(4);
    }
}

// Snapshot of the texts and stats the stats cell shows for a player.
public class PlayerStatsInfo
{
    public StatStruct _statStruct;
    public string _nicknameTag, _raceTag, _classTag;
    public int _currentLevel, _currentLevelExperience, _currentLevelExperienceMax;

    public PlayerStatsInfo(PlayerStats _pStats)
    {
        Player _player = _pStats.GetComponent<Player>();
        PlayerVisual _pVisual = _pStats.GetComponent<PlayerVisual>();
        _statStruct = _pStats._statStruct;
        // The pools as the vitals count them.
        _statStruct._maxHealth = _pStats.Stat_Health;
        _statStruct._maxMana = _pStats.Stat_Mana;
        _nicknameTag = _player != null ? _player._nickname : "";
        _raceTag = _pVisual != null ? _pVisual._playerAppearanceStruct._raceName : "";
        _classTag = _pStats._class != null ? _pStats._class._className : "Novice";
        _currentLevel = _pStats._currentLevel;
        _currentLevelExperience = _pStats._currentExp;
        _currentLevelExperienceMax = _pStats._statStruct.currentEXPToNextLevel;
    }
}
