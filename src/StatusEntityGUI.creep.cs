using UnityEngine;

public partial class StatusEntityGUI
{
    [Header("Creep Nameplate")]
    public Color _passiveTagColor = Color.white;
    public Color _neutralTagColor = Color.yellow;
    public Color _aggressiveTagColor = Color.red;

    /// <summary>
    /// Draws a creep's nameplate at the given point: its name, coloured by how the faction of the
    /// player it has tagged treats creeps.
    /// </summary>
    public void GUI_Creep_Tag(Transform _tagPosition, string _creepName, FactionAggressionType _aggressionType)
    {
        if (_nameTagElement == null) return;

        _nameTagElement.transform.position = _tagPosition.position;
        if (_nameTagElement._nicknameText == null) return;

        _nameTagElement._nicknameText.text = _creepName;
        switch (_aggressionType)
        {
            case FactionAggressionType.Aggressive: _nameTagElement._nicknameText.color = _aggressiveTagColor; break;
            case FactionAggressionType.Neutral: _nameTagElement._nicknameText.color = _neutralTagColor; break;
            default: _nameTagElement._nicknameText.color = _passiveTagColor; break;
        }
    }
}
