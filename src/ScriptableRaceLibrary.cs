using UnityEngine;

/// <summary>
/// The playable races, loaded from Resources ("RaceLibrary") to rebuild a player's skill library.
/// </summary>
[CreateAssetMenu(fileName = "RaceLibrary", menuName = "ScriptableObjects/Game Logic/Race Library", order = 0)]
public class ScriptableRaceLibrary : ScriptableObject
{
    public ScriptablePlayerRace[] _races;

    /// <summary>Race whose name or asset name matches the tag; null when there is none.</summary>
    public ScriptablePlayerRace Find_ScriptRace(string _raceTag)
    {
        if (_races == null || string.IsNullOrEmpty(_raceTag)) return null;
        foreach (ScriptablePlayerRace _race in _races)
            if (_race != null && (_race._raceName == _raceTag || _race.name == _raceTag)) return _race;
        return null;
    }
}
