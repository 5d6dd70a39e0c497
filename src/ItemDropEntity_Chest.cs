using UnityEngine;
using Mirror;


public class ItemDropEntity_Chest : ItemDropEntity
{
    [Header("Chest Visuals / Colliders")]
    
    [SerializeField] private Animator _animator;
    
    [SerializeField] public  AudioSource _chestOpenASrc;
    [SerializeField] public  AudioSource _chestAppearASrc;
    
    [SerializeField] public  ParticleSystem _chestOpenEffect;
    [SerializeField] public  ParticleSystem _chestAppearEffect;
    
    [SerializeField] private GameObject _closedChestCollider;
    [SerializeField] private GameObject _openChestCollider;
    
    [SerializeField] private Collider _interactableCollider;

    [SerializeField] private LerpScale _visualScaler;
    
    [Header("Chest Parameters")]
    [SerializeField] [Range(0, 99.9f)] private float _chestResetTimer;
    
    [SyncVar(hook = nameof(On_ChestHidden))] public bool _isChestHidden;
    [SyncVar(hook = nameof(On_ChestOpen))] public bool _isChestOpen;
    
    public float _currentResetTimer;
    public float _chestOpenToResetTimer;

    public void On_ChestHidden(bool _oldBool, bool _newBool)
    {
        if (_newBool == false)
        {
            Debug.Log("Appear On Server");
            
            _animator.SetBool("isChestHidden", false);

            _interactableCollider.enabled = true;

            _chestAppearEffect.Play();
            _chestAppearASrc.Play();
        }
        else
        {
            Debug.Log("Disappear On Server"); 
            
            _animator.SetBool("isChestHidden", true);
            _animator.SetBool("isChestOpen", false);

            _interactableCollider.enabled = false;

            _chestOpenEffect.Stop();
        }
    }
    
    public void On_ChestOpen(bool _oldBool, bool _newBool)
    {
        if (_newBool == false)
        {
            Debug.Log("On Close On Server");
            
            _animator.SetBool("isChestOpen", false);
            
            _chestOpenEffect.Stop();

            _closedChestCollider.SetActive(true);
            _openChestCollider.SetActive(false);
        }
        else
        {
            Debug.Log("On Open On Server");
            
            if (_isChestHidden == false)
            {
                _animator.SetBool("isChestOpen", true);
            }
            else
            {
                _animator.SetBool("isChestOpen", false);
            }
            
            _chestOpenEffect.Play();
                       
            _chestOpenASrc.Play();

            _closedChestCollider.SetActive(false);
            _openChestCollider.SetActive(true);
        }
    }

    protected override void OnValidate()
    {
        base.OnValidate();

        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
    }
    
    [ServerCallback]
    public void Appear_Chest()
    {
        NetworkServer.UnSpawn(gameObject);
        
        _isChestHidden = false;
        _isChestOpen = false;
        
        _currentResetTimer = _chestResetTimer;
    }

    public void Update()
    {
        if (isServer == true)
        {
            if (_isChestOpen == true)
            {
                if (_chestOpenToResetTimer <= 2) _chestOpenToResetTimer += Time.deltaTime;
                else
                {
                    if (_isChestHidden == false) _visualScaler.AdjustScale(Vector3.zero);
                    
                    _chestOpenToResetTimer = 0;
                    Appear_Chest();
                    
                    return;
                }
            }

            if (_isChestHidden == true)
            {
                if (_currentResetTimer >= 0) _currentResetTimer -= Time.deltaTime;
                else Appear_Chest();
            }
        }
    }
}
