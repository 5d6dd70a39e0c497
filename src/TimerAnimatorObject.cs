/*
 * Keeps an Animator frozen and its visual container hidden until _intializeTimer, counted up each
 * frame from its serialized start value, reaches _repeatRate; then it unfreezes the animator and
 * shows the container once. Awake and Start both cache child audio sources, inactive ones
 * included, find the Animator on this object or a child, and reset to the frozen state.
 */
using UnityEngine;

public class TimerAnimatorObject : MonoBehaviour
{
    [Header("Timer Animator Object")]
    [SerializeField] public Animator _animator;
    [SerializeField] public float _repeatRate;
    [SerializeField] public float _intializeTimer;
    public bool _isInit;

    [Header("Visual / Audio")]
    [SerializeField] public GameObject _visualContainer;
    [SerializeField] public AudioSource[] _aSrcCache;
    [SerializeField] public bool _hardDisableASrc;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _aSrcCache = transform.GetComponentsInChildren<AudioSource>(true);
        _animator = GetComponent<Animator>();

        if (_animator == null)
            _animator = gameObject.GetComponentInChildren<Animator>();

        Init_Object();
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
        _aSrcCache = GetComponentsInChildren<AudioSource>(true);
        _animator = GetComponent<Animator>();

        if (_animator == null)
            _animator = GetComponentInChildren<Animator>();

        Init_Object();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Init_Object()
    {
        // Speed is set to 0 here; Update restores it when _isInit
        // becomes true.
        _animator.speed = 0;

        if (_visualContainer != null )
            _visualContainer.SetActive(false);

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (_isInit == false)
        {

            // Until started, the speed is forced back to 0 every frame, overriding anything else
            // that changed it.
            _animator.speed = 0;
        }

        _intializeTimer += Time.deltaTime;

        // The timer is never reset here, so once past the threshold the object stays running; e.g.
        // a start of 0.5 and _repeatRate 2 keep it frozen for 1.5 seconds.
        if (_intializeTimer >= _repeatRate)
        {
            if (_isInit == false)
            {
                _animator.speed = 1;

                if (_visualContainer != null)
                    _visualContainer.SetActive(true);
            }
            _isInit = true;
        }
        else if (_intializeTimer <= _repeatRate)
        {
            _isInit = false;
            Init_Object();
        }
    }
}
