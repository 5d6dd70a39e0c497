using UnityEngine;

/// <summary>
/// The character profile being edited in character creation, shared by the creation screen and
/// the profile data manager.
/// </summary>
public static class SelectedProfile
{
    public static CharacterProfile _cp = new CharacterProfile();
    public static CharacterAppearance _pap => _cp._pap;
    public static ProfileDataManager _pdm => ProfileDataManager._current;

    /// The race picked on the creation screen.
    public static ScriptablePlayerRace _scptPRce
    {
        get
        {
            CharacterCreationManager _ccm = Object.FindObjectOfType<CharacterCreationManager>();
            return _ccm != null && _ccm._currentRaceSelected < _ccm._scriptablePlayerRaces.Length ? _ccm._scriptablePlayerRaces[_ccm._currentRaceSelected] : null;
        }
    }

    /// Each attribute gets its base value and race boost, then the creation screen's unspent
    /// points are dealt out at random; the pool is left empty.
    public static void Randomize_AttributeValues()
    {
        CharacterCreationManager _ccm = Object.FindObjectOfType<CharacterCreationManager>();
        ScriptablePlayerRace _race = _scptPRce;
        int[] _values = { 1, 1, 1, 1 };
        if (_ccm != null)
            for (int i = 0; i < 4; i++) _values[i] = _ccm._attributeBaseValues[i];
        if (_race != null)
        {
            _values[0] += _race._strengthBoost; _values[1] += _race._mindBoost;
            _values[2] += _race._dexterityBoost; _values[3] += _race._vitalityBoost;
        }
        int _points = _ccm != null ? _ccm._availableAttributePoints : 5;
        for (; _points > 0; _points--)
            _values[Random.Range(0, 4)]++;
        if (_ccm != null)
            _ccm._availableAttributePoints = 0;

        _cp._strength = (byte)_values[0]; _cp._mind = (byte)_values[1];
        _cp._dexterity = (byte)_values[2]; _cp._vitality = (byte)_values[3];
    }
}
