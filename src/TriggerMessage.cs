using UnityEngine;
using TMPro;

/// <summary>
/// Text a trigger shows or announces: the message before its requirements are met, the one after,
/// their colour, and the world text that displays them.
/// </summary>
[System.Serializable]
public class TriggerMessage
{
    [TextArea] public string _message = "";
    [TextArea] public string _completedMessage = "";
    public Color _textColor = Color.white;
    public TextMeshPro _triggerText;
    public bool _isCompleted;

    [HideInInspector] public Player _interactingPlayer;

    /// <summary>Rewrites the world text from the current message and colour.</summary>
    public void Refresh_Message()
    {
        if (_triggerText == null) return;

        _triggerText.text = _isCompleted && _completedMessage != "" ? _completedMessage : _message;
        _triggerText.color = _textColor;
    }
}
