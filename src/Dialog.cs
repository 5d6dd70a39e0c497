using UnityEngine;

/// <summary>
/// One entry of a dialog branch: the line shown, who speaks it, and whether it ends the talk or
/// offers choices.
/// </summary>
[System.Serializable]
public class Dialog
{
    [TextArea] public string _dialogText;
    public string _npcId;                               // NPC whose headpic / name is shown (NPCManager lookup)

    [Header("Speaker")]
    public bool _isNarration;
    public bool _speakerIsNarrator;
    public string _overrideCharacterNameText;
    public string _overrideSpeakerName;
    public string _overrideHeadpicPath;                 // under Resources/Image_Actor_Headpics/
    public bool _overrideFacePicASync;
    public string _overrideFacePicPath;                 // under Resources/Image_Actor_Faces/
    public string _setVoxSfx;                           // under Resources/Audio/Voice/

    [Header("Flow")]
    public bool _isEndDialog;
    public float _endDialogDelay;
    public bool _isSelectionDialog;
    public DialogSelection[] _dialogSelections = new DialogSelection[0];
}
