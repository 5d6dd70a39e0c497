using UnityEngine;

//#############################
// TEXT OBJECT FOR MANAGING NPC DIALOG SCREENS AND DIALOG DATA
//#############################

[CreateAssetMenu(fileName = "dialogData_", menuName = "ScriptableObjects/Game Logic/Dialog Data", order = 0)]
public class ScriptableDialogData : ScriptableObject
{
    /// <summary>
    /// Shown as typed; an empty string leaves the name area blank.
    /// </summary>
    public string _nameTag;                                      // the visible string appearing above the dialog text box
    [Space]
    public DialogBranch[] _introductionBranches;                 // the prologue branches 
    public DialogBranch[] _dialogBranches;                       // the branches of the NPC's dialog
    
    [Header("Shopkeep Parameters")]
    public ScriptableShopkeep _scriptableShopkeep;               // the script object assigned to any shopkeep NPCS, holding items and randomization behavior for the store
    /// <summary>
    /// Response arrays may be empty in an asset; picking a random entry needs a length check first.
    /// </summary>
    public string[] _shopkeepResponses;                           // array of responses for a shopkeep upon entering dialog and having 0 trade items selected
    public string[] _shopkeepRejections;                          // upon attempting to trade with the NPC when they don't have or want the items

    [Header("Quest Giver Parameters")]
    public ScriptableQuest[] _scriptableQuests;                  // the set of quests associated with the NPC that may be granted
    public string[] _questAcceptResponses;                        // responses for the NPC upon accepting the quests in their dialog window
    public string[] _questCompleteResponses;                      // upon task completion with the quest this NPC grants them 

    [Header("NPC Audio")]
    public AudioClip[] _voxSounds;
    /// <summary>
    /// No unit or range is enforced here; zero or negative values are accepted by the Inspector.
    /// </summary>
    public float _voxSpeed;
}
