[UnityEngine.RequireComponent(typeof(MainGUI))]
public partial class TutorialManager
{
    // A tag of a tutorial the game registered (a trigger of it still waits to be shown).
    public bool IsSelectUITag(string _tutorialTag) => !string.IsNullOrEmpty(_tutorialTag) && _tutorialInputDict.ContainsKey(_tutorialTag);
}
