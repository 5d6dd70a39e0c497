/*
 * Holds inspector-set references for the action bar: the player's component set, slot transforms
 * and slot components, cast bar parts, icon sprites and colours, the tooltip anchor, highlight
 * state, and audio clips for slot press and cancel. It has no methods, so other code reads and
 * writes these fields directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionBarManager : MonoBehaviour
{
    public static ActionBarManager _current;
    public Player _player;
    public PlayerCasting _pCast;
    public PlayerCombat _pCombat;
    public PlayerInventory _pInventory;
    public PlayerMove _pMove;
    public StatusEntity _statusEntity;

    [Header("Actionbar Manager")]
    public RectTransform[] _actionSlotTransforms;
    [SerializeField] public ActionSlot[] _actionSlots;
    [SerializeField] public GameObject _castBarObject;
    [SerializeField] public Image _castBarImage;
    [SerializeField] public Text _castBarTag;
    public Sprite _emptySkillIcon;
    public Color _defaultIconColor;
    public Color _inactiveIconColor;
    public float castBarMaxFill;

    [Header("Tooltip Config")]
    [SerializeField] public Vector3 _skillToolTipAnchor;
    public int _currentHighlightedSlotIndex;
    public bool _isHighlightingSlot;

    [Header("Audio")]
    [SerializeField] public AudioSource _aSrc;
    [SerializeField] public AudioClip _actionSlotPress;
    [SerializeField] public AudioClip _actionSlotCancel;
}
