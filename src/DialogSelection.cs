using UnityEngine;

/// <summary>
/// A choice button of a selection dialog; DialogManager.Select_DialogButton acts on the first flag
/// set.
/// </summary>
[System.Serializable]
public class DialogSelection
{
    public string _selectionText;
    public bool _skip;
    public int _skipSequenceIndex;
    public bool _attuner;
    public bool _enchanter;
    public ScriptableQuest _selectableQuest;
    public bool _returnToQuests;
    public bool _returnToPartyQuests;
    public bool _startPartyQuest;
    public ScriptablePlayerBaseClass _selectableClass;   // a class the NPC teaches, at this tier
    public int _selectableClassTier;
}
