/*
 * Trigger volume that sends Players, and NPCs when _allowCreeps is set, through
 * TeleportSourceCoroutine. _isEnabled gates every entry, and _teleportBuffer turns away new
 * entries from the moment one starts until Reset_TeleportBuffer is called. The effect object
 * mirrors _isEnabled once, at Start, and the visual container is switched off whenever the action
 * map is not active.
 */
using UnityEngine;
using Mirror;
using TMPro;

public partial class Teleporter : MonoBehaviour
{
    [Header("Local Teleporter Entity")]
    [SerializeField] public Transform _teleportPoint;
    [SerializeField] public GameObject _teleporterVisualContainer;
    [SerializeField] public ParticleSystem _teleporterEffect;
    [SerializeField] public bool _allowCreeps;
    public bool _isEnabled;
    public bool _teleportBuffer;

    public AudioSource _aSrc;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _aSrc = gameObject.GetComponent<AudioSource>();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (_isEnabled == true)
        {
            _teleporterEffect.gameObject.SetActive(true);
        }
        else
        {
            _teleporterEffect.gameObject.SetActive(false);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        // This method only ever hides the container; it never shows it again.
        if (ActionManager._current._isInActionMap == false && _teleporterVisualContainer.activeSelf == true)
        {
            _teleporterVisualContainer.SetActive(false);
        }

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [ContextMenu("Enable Teleporter")]
    public void Enable_Teleporter()
    {
        // Changes only the flag; the effect object's active state set in Start stays as it was.
        _isEnabled = true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [ContextMenu("Disable Teleporter")]
    public void Disable_Teleporter()
    {
        _isEnabled = false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider other)
    {
        if (_isEnabled == false)
            return;

        // The buffer is set before the coroutine starts, so a second collider entering in the same
        // frame is turned away.
        if (_teleportBuffer == true)
            return;

        if (other.gameObject.tag == "Player")
        {
            _teleportBuffer = true;
            StartCoroutine(TeleportSourceCoroutine(other.gameObject));
            return;
        }

        // Any other tag, or an NPC while _allowCreeps is off, is ignored and leaves the buffer
        // untouched.
        if (other.gameObject.tag == "NPC" && _allowCreeps == true)
        {
            _teleportBuffer = true;
            StartCoroutine(TeleportSourceCoroutine(other.gameObject));
            return;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Reset_TeleportBuffer()
    {
        _teleportBuffer = false;
    }
}
