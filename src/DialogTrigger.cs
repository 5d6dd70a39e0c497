/*
 * Starts NPC conversations. Init_OpenDialog picks a branch, turns the actor toward the player,
 * marks the parent NetNPC, fills DialogManager's runtime fields and calls Start_Dialog, then opens
 * a shop window if the dialog data names a shopkeep. DialogManager.End_Dialog calls back
 * End_OpenDialog, which restores the rotation saved in Awake.
 */
using UnityEngine;

public class DialogTrigger : MonoBehaviour
{
    public Player _mainPlayer;
    public PlayerQuesting _pQuest;
    public DialogManager dialogManager;

    [Header("Actor Object")]
    [SerializeField]
    public Transform actorObject;
    [SerializeField]
    public Transform _cameraFocusTransform;
    [SerializeField]
    public Animator _animator;
    [SerializeField]
    public string _initAnimation;
    [SerializeField]
    public bool _localFacePlayer;
    /// <summary>
    /// Rotation saved in Awake and restored by End_OpenDialog after the actor has faced the player.
    /// </summary>
    public Quaternion _originRotation;

    [Header("Quest Visuals")]
    [SerializeField]
    public GameObject _questionMarkerMesh;

    [Header("Trigger Settings")]
    public bool triggerActive;

    [Header("Dialog")]
    public ScriptableDialogData _scriptDialogData;
    public AudioSource _voxAsrc;

    [Space]
    public DialogBranch _localDialogBranch;
    public bool _useLocalDialogBranch;

    public void Awake()
    {
        if (actorObject != null) _originRotation = actorObject.rotation;
    }

    /// <summary>
    /// Starts this NPC's dialog for the interacting player: an introduction branch not yet heard,
    /// else the NPC's first branch (or the local one). A shopkeep also opens its shop window.
    /// </summary>
    public void Init_OpenDialog(Player _player)
    {
        if (dialogManager == null) dialogManager = DialogManager._current;
        // Refused while any dialog runs, so talking to a second NPC cannot interrupt the first.
        if (dialogManager == null || dialogManager._isDialogEnabled || _player == null) return;

        _mainPlayer = _player;
        _pQuest = _player.GetComponent<PlayerQuesting>();
        triggerActive = true;

        DialogBranch _branch = _useLocalDialogBranch ? _localDialogBranch : Select_DialogBranch();
        // A missing or empty branch starts nothing.
        if (_branch == null || _branch._dialogHistory == null || _branch._dialogHistory.Length == 0) return;

        // LookAt keeps the actor's own height, so it turns only around the vertical axis.
        if (_localFacePlayer && actorObject != null)
            actorObject.LookAt(new Vector3(_player.transform.position.x, actorObject.position.y, _player.transform.position.z));
        if (_animator != null && !string.IsNullOrEmpty(_initAnimation))
            _animator.Play(_initAnimation, 0);

        NetNPC _npc = GetComponentInParent<NetNPC>();
        if (_npc != null)
        {
            _npc._localPlayerInteraction = _player;
            _npc._lookAtInteractedPeer = true;
        }

        // These fields are set before Start_Dialog, which reads the player and this trigger.
        dialogManager._mainPlayer = _player;
        dialogManager._scriptableDialog = _scriptDialogData;
        dialogManager._cachedNpc = _npc;
        dialogManager.Start_Dialog(_branch, this);

        if (_scriptDialogData != null && _scriptDialogData._scriptableShopkeep != null && ShopkeepManager._current != null)
            ShopkeepManager._current.Init_OpenShop(_npc, _scriptDialogData._scriptableShopkeep);
    }

    public DialogBranch Select_DialogBranch()
    {
        if (_scriptDialogData == null) return null;

        if (_scriptDialogData._introductionBranches != null)
        {
            foreach (DialogBranch _intro in _scriptDialogData._introductionBranches)
            {
                // Example: for dialog data named Guard with intro tags a and b, the first talk
                // returns a and records Guard_a, the second returns b, and later talks get
                // _dialogBranches[0].
                string _tag = _scriptDialogData.name + "_" + _intro._branchTag;
                if (dialogManager._dialogIntroductionTags == null) dialogManager._dialogIntroductionTags = new System.Collections.Generic.List<string>();
                if (dialogManager._dialogIntroductionTags.Contains(_tag)) continue;

                // Recorded before Init_OpenDialog checks the branch, so an intro with no entries
                // still counts as heard.
                dialogManager._dialogIntroductionTags.Add(_tag);
                return _intro;
            }
        }

        return _scriptDialogData._dialogBranches != null && _scriptDialogData._dialogBranches.Length > 0
            ? _scriptDialogData._dialogBranches[0] : null;
    }

    // Called when the dialog is over: the actor turns back.
    public void End_OpenDialog()
    {
        triggerActive = false;
        if (_localFacePlayer && actorObject != null) actorObject.rotation = _originRotation;
    }
}
