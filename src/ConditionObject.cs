/*
 * Runs the visual object of a condition on an entity. When created it finds the StatusEntity above
 * it, each time it is enabled it replays its cached audio, and every frame it copies the entity's
 * position and rotation. A timer counted from enable hides the visual container two seconds before
 * _setReturnToPoolTimer, or at once when _returnToPoolEarly is set. Subclasses hook in through
 * Init_ConditionObjectBehavior and ConditionObject_OnUpdate.
 */
using UnityEngine;
using UnityEngine.AI;
using Mirror;
using TMPro;

public class ConditionObject : MonoBehaviour
{
    public StatusEntity _statusEntity;

    [Header("Condition Object Display")]
    [SerializeField] public GameObject _visualContainer;
    [SerializeField] public float _setReturnToPoolTimer;
    [SerializeField] public bool _returnToPoolEarly;
    public AudioSource[] _aSrcCache;
    public float _returnToPoolTimer;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // The timer restarts on every enable, so a pooled object reused later counts from zero
        // again.
        _returnToPoolTimer = 0;

        if (_aSrcCache != null)
        {
            foreach (AudioSource _aSrc in _aSrcCache)
            {
                _aSrc.Play();
            }
        }

        Init_ConditionObjectBehavior();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Example: with _setReturnToPoolTimer 5 the container shows while the timer is below 3 and
        // hides from 3 on; a setting under 2 makes the threshold negative, so the container hides
        // from the first frame.
        if (_returnToPoolEarly == true || _returnToPoolTimer >= _setReturnToPoolTimer- 2f)
        {
            Cull_ConditionObject(false);
        }
        else
        {
            Cull_ConditionObject(true);
        }

        if (_statusEntity != null)
        {
            transform.position = _statusEntity.transform.position;
            transform.rotation = _statusEntity.transform.rotation;
        }

        _returnToPoolTimer += Time.deltaTime;

        ConditionObject_OnUpdate();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _statusEntity = gameObject.GetComponentInParent<StatusEntity>();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void Init_ConditionObjectBehavior()
    {
        PlaySound();

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void PlaySound()
    {
        // The cache is filled only when empty; OnEnable has already played whatever the cache
        // held, so sources gathered here first play on the next enable.
        if (_aSrcCache.Length == 0)
        {
            _aSrcCache = GetComponentsInChildren<AudioSource>();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void ConditionObject_OnUpdate()
    {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Cull_ConditionObject(bool _isTrue)
    {
        if (_visualContainer != null)
            _visualContainer.SetActive(_isTrue);
    }

}
