/*
 * Adds chest behaviour to the drop entity: open and hidden flags are Mirror SyncVars whose hooks
 * drive animation, effects, sounds and colliders. Any client can open the chest through
 * CmdOn_ToggleChestStatus. The server's Update then hides it a little over two seconds later,
 * counts down _chestResetTimer, and calls Appear_Chest to show it closed again. A separate
 * coroutine can make the chest golden, which raises its drop entries to at least Exotic rarity.
 */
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
    
    /// <summary>
    /// Mirror calls the named hook when a synced value changes, so the visuals follow these flags
    /// and are not set directly by the server logic.
    /// </summary>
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
            
            // A chest opened while hidden still plays the effect and sound, but its animator stays
            // closed.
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

            // Swapping colliders gives the open chest a different physical shape from the closed
            // one.
            _closedChestCollider.SetActive(false);
            _openChestCollider.SetActive(true);
        }
    }

    public override void OnValidate()
    {
        base.OnValidate();

        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
    }
    
    //client asks the server to open (true) or close (false) the chest
    [Command(requiresAuthority = false)]
    public void CmdOn_ToggleChestStatus(bool _isOpen)
    {
        // Zeroing the timer restarts the two-second count in Update before the chest hides.
        _isChestOpen = _isOpen;
        _chestOpenToResetTimer = 0;
    }

    /// <summary>
    /// True once the chest is opened or while it is hidden; either state blocks
    /// Event_TriggerInteraction.
    /// </summary>
    public bool _isInteracted => _isChestOpen || _isChestHidden;

    //a player opens the chest, if it is still closed
    public void Event_TriggerInteraction(Player _player)
    {
        if (_player != null && !_isInteracted)
            Server_DropLoots();   // drops the loot and opens the chest
    }

    //plays the opening visuals locally
    public void Event_InitiateInteraction() => On_ChestOpen(false, true);

    [Header("Golden Chest")]
    [SerializeField] [Range(0, 100f)] public float _goldenChestChance = 10f;
    public bool _isGoldenChest;

    //rolls once whether this chest is golden; a golden chest's drops all come out at least Exotic
    public System.Collections.IEnumerator Filter_GoldenChanceTypes()
    {
        yield return null;

        // With the default of 10, a roll below 10 in the range 0 to 100 makes the chest golden,
        // about one chest in ten.
        _isGoldenChest = Random.Range(0f, 100f) < _goldenChestChance;
        if (!_isGoldenChest)
            yield break;

        foreach (ItemDrop _drop in _itemDrops)
        {
            // Changes the shared entries in place, and nothing here reverts them, so later drops
            // from this chest keep the raised rarity.
            _drop._overrideItemRarity = true;
            if (_drop._itemData._itemRarity < ItemRarity.Exotic)
                _drop._itemData._itemRarity = ItemRarity.Exotic;
        }
    }

    [ServerCallback]
    public void Appear_Chest()
    {
        _isChestHidden = false;
        _isChestOpen = false;
        _visualScaler.AdjustScale(Vector3.one);
        
        // Reloads the countdown that Update runs while the chest is hidden.
        _currentResetTimer = _chestResetTimer;
    }

    public void Update()
    {
        if (isServer == true)
        {
            if (_isChestOpen == true)
            {
                // Counts open time until it passes 2 seconds, then shrinks and hides the chest.
                // The return lets the hidden countdown begin on the next frame.
                if (_chestOpenToResetTimer <= 2) _chestOpenToResetTimer += Time.deltaTime;
                else
                {
                    if (_isChestHidden == false) _visualScaler.AdjustScale(Vector3.zero);
                    
                    _chestOpenToResetTimer = 0;
                    _isChestHidden = true;
                    
                    return;
                }
            }

            if (_isChestHidden == true)
            {
                // With _chestResetTimer at 5, the chest reappears closed about 5 seconds after
                // hiding, roughly 7 seconds after it was opened.
                if (_currentResetTimer >= 0) _currentResetTimer -= Time.deltaTime;
                else Appear_Chest();
            }
        }
    }
}
