using UnityEngine;

/// <summary>
/// One skill slot of the player's loadout: the skill, its rank, and the key press that selected it
/// this frame (KeyCode.None when none is waiting).
/// </summary>
[System.Serializable]
public class SkillLoadOutSlot
{
    public ScriptableSkill _scriptSkill;
    public int _currentRank;
    public string _currentSkillName;
    public bool _requireFriendlyTarget;
    public KeyCode _cachedInput;

    /// <summary>Slot N (1-based) is pressed with the number key N or keypad N.</summary>
    public void Client_PressToActivate(int _slotNumber)
    {
        if (_scriptSkill == null) return;
        KeyCode _alphaKey = KeyCode.Alpha0 + _slotNumber;
        KeyCode _keypadKey = KeyCode.Keypad0 + _slotNumber;
        if (Input.GetKeyDown(_alphaKey)) _cachedInput = _alphaKey;
        else if (Input.GetKeyDown(_keypadKey)) _cachedInput = _keypadKey;
    }

    /// <summary>Takes the name from the slotted skill and keeps the rank within its bounds.</summary>
    public void Update_SkillLoadoutSlot()
    {
        _currentSkillName = _scriptSkill != null ? _scriptSkill.name : "";
        _currentRank = _scriptSkill != null ? Mathf.Clamp(_currentRank, 0, _scriptSkill._maxRank) : 0;
    }

    public void Clear_Loadout()
    {
        _scriptSkill = null;
        _currentRank = 0;
        _currentSkillName = "";
        _requireFriendlyTarget = false;
        _cachedInput = KeyCode.None;
    }
}
