using UnityEngine;

/// <summary>
/// Per-NPC dialog settings read by DialogManager; the trigger passed to Start_Dialog becomes
/// _currentDialogTrigger.
/// </summary>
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
}
