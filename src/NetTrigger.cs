using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using Invector.vCharacterController;
using UnityEngine.Events;
using TMPro;

// The all in one network trigger
// Requires a trigger collider

public partial class NetTrigger : NetworkBehaviour , IInteractable
{   
    /// <summary>
    /// Server-side trigger. Entry by a player or by a set collider fires _OnTriggerEvent, after an
    /// optional delay, a chance roll or a dungeon key spend.
    /// </summary>
    [Header("Trigger Events")]
    [SerializeField] public UnityEvent _OnTriggerEvent;  // The main event for trigger and health pickup
    [SerializeField] public UnityEvent _OffTriggerEvent; // The off event if this trigger is an on / off trigger

    [Header("Trigger Runtime Conditions")]
    [SerializeField] public Collider _triggerCollider; // Collider required to trigger
    /// <summary>
    /// Rolled against Random.value on every stay step outside the reset buffer, only in the
    /// _triggerCollider path. At 0.25, about one step in four passes.
    /// </summary>
    [SerializeField, Range(0.01f,1)] public float _chanceForTrigger = 1; // When range trigger collider get close to trigger spawn chances
    /// <summary>
    /// Mirror calls the hook on clients when the server changes the value, so their message text
    /// refreshes too.
    /// </summary>
    [SyncVar(hook = nameof(OnTriggerEnable))] public bool _triggerEnabled; // trigger enabler 
    [SyncVar] public bool _requireInteractionKey;
    [SerializeField] public bool _oneTimeOnly; // Only trigger single instance
    [SerializeField] public bool _playerOnlyTrigger; // only allow player object to trigger thsi trigger
    /// <summary>
    /// Counts down in seconds on the server while at or above zero, and -1 means idle. After a
    /// firing it is set to _resetTimer, so a value of 30 runs for 30 seconds.
    /// </summary>
    public float _triggerBuffer = -1f; // the Buffer for trigger ticker
    [Space] public NetworkIdentity _lastNetID; // the network Identity kast update
    public bool _wasInteractedWith;

    [Header("Trigger Deactive Conditions")]
    public GameObject _deactiveVisualContainer; // the container to Deactivate after trigger buffer ends
    public AudioSource _activateTriggerAsrc;
    public ParticleSystem _activateTriggerEffect;
    [SyncVar] public bool _deactivateTrigger;

    [Header("Message")]
    public TriggerMessage _triggerMessage;

    [Header("Trigger Timer")]
    [SerializeField, Range(0,250)] public int _resetTimer; // the timer before reset
    [SerializeField, Range(0, 5)] public float _timeBeforeEventInvoke; // time before event invoke
    [SerializeField] public bool _resetInvokeOnExit; // reset the invoke on exit
    public bool _timerBuffer;

    [Header("Trigger Counter")]
    [SerializeField] public int _maxCounter;
    [SerializeField] public bool _resetCounterAtMax;
    public int _currentCounter;
    public int CurrentCounter
    {
        get
        {
            return _currentCounter;
        }
        set
        {
         _currentCounter = value;
        }
    }
    [Header("Dungeon Key Trigger")]
    public bool _requireDungeonKey;

    /// <summary>
    /// Runs in the editor only. The loop does not break, so the last child named VisualContainer is
    /// the one kept.
    /// </summary>
    public override void OnValidate()
    {
        // Add default Text comp
        TextMeshPro netTriggerText = (TextMeshPro)GetComponentInChildren<TextMeshPro>(true);

        // Auto Add Missing Visual Container
        if (_deactiveVisualContainer == null)
        {
            foreach (Transform transform in GetComponentsInChildren<Transform>(true))
            {
                if (transform.name == "VisualContainer")
                {
                    _deactiveVisualContainer = transform.gameObject;
                }
            }
        }

        // Auto Add Cached Text
        if (_triggerMessage._triggerText == null)
        {
            // Stays null when no TextMeshPro child exists, inactive ones included.
            _triggerMessage._triggerText = netTriggerText;
        }
    }

    public void Awake()
    {
        // Add the trigger to central trigger list
        AllNetTriggers addTrigger = new AllNetTriggers
        {
            _netTrigger = this
        };
        // Every instance registers itself in the static list as it wakes.
        AllNetTriggers.m_netTriggers.Add(addTrigger);

        // Init Buffer
        _triggerBuffer = -1f;
    }

    public void Update()
    {
        // Only the server counts down and gathers nearby players. Clients get the text through the
        // RPC.
        if (isServer)
        {
            // Run Trigger Buffer Conditions
            if (_triggerBuffer >= 0)
            {
                _triggerBuffer -= Time.deltaTime;
            }

            // Run Trigger message everyframe to update the text
            Init_SendTriggerMessage();
        }
    }

    [ServerCallback]
    public void Init_PickupItem(NetworkIdentity _netID)
    {
        // Set the net ID
        _lastNetID = _netID;
    }

    public void Init_OnTriggerEvent()
    {
        _OnTriggerEvent.Invoke();
    }

    public void Init_OffTriggerEvent()
    {
        _OffTriggerEvent.Invoke();
    }

    /// <summary>
    /// Mirror hook signature: old value first, then new value.
    /// </summary>
    public void OnTriggerEnable(bool _oldBool, bool _newBool)
    {
        // Update text
        _triggerMessage.Refresh_Message();
    }

    [ServerCallback]
    public void Init_EnableTrigger()
    {
        // Set trigger
        _triggerEnabled = true;

        // update text
        _triggerMessage.Refresh_Message();
    }

    [ServerCallback]
    public void Init_DisableTrigger()
    {
        // Set trigger
        _triggerEnabled = false;

        // update text
        _triggerMessage.Refresh_Message();
    }

    // Counter
    public void Add_Counter()
    {
        // increase counter by one
        _currentCounter++;

        // Check Reset Conditions
        if (_resetCounterAtMax == true)
        {
            // reset at max
            if (CurrentCounter >= _maxCounter)
            {
                // reset
                CurrentCounter = 0;
            }
        }
    }

    /// <summary>
    /// On clients ServerCallback returns without running. This runs every physics step while
    /// overlapping, so each path below guards against firing again.
    /// </summary>
    [ServerCallback]
    public void OnTriggerStay(Collider other)
    {
        // Player Only Trigger
        if (_playerOnlyTrigger == true && other.gameObject.GetComponent<Player>() == null)
        {
            return;
        }

        if (_triggerEnabled == true)
        {
            // Key Requirement Condition
            if (_requireDungeonKey == true)
            {
                // Search for player interaction conditions
                if (other.gameObject.GetComponent<Player>())
                {
                    // Find the Key in Parties Mapzone Manager
                    if (other.gameObject.GetComponent<Player>()._playerMapInstance != null)
                    {
                        // Relies on the active map zone instance being set whenever
                        // IsInMapInstance is true.
                        PatternInstanceManager instanceManager = other.gameObject.GetComponent<Player>()._playerMapInstance._patternInstance;

                        // Enable a key
                        if (instanceManager != null)
                        {
                            // Enable trigger event
                            if (instanceManager._dungeonKeysAquired > 0)
                            {
                                // Aquire a key if in instance
                                instanceManager._dungeonKeysAquired--;

                                // Add visual feedback via a message
                                ServerNotice iloveBloat = new ServerNotice();
                                // One key is spent per opening. The trigger is disabled right
                                // after, so staying inside spends no more keys.
                                iloveBloat._player = other.GetComponent<Player>();
                                iloveBloat._overrideName = this.name;
                                iloveBloat._noticeToLoad = AudioManager.instance.sounds[49];
                                iloveBloat.Run_Notice();

                                // Run Event
                                Init_OnTriggerEvent();

                                // disable the door automatically
                                Init_DisableTrigger();
                            }
                        }
                    }
                }

                // Key triggers always return here, so they never reach the delay, interaction or
                // collider paths.
                return;
            }

            // Enter Only Move Away To retrigger; nor again while the reset buffer of the last firing runs
            if (_wasInteractedWith == true || _triggerBuffer > 0f)
            {
                return;
            }

            // Search for tag player and assign last network ID that interacted with it
            if (other.gameObject.GetComponent<NetworkIdentity>())
            {
                // Init_PickupItem below stores the same identity, so both lines leave _lastNetID
                // equal.
                _lastNetID = other.gameObject.GetComponent<NetworkIdentity>();

                // Init a Pickup Requirement
                Init_PickupItem(other.gameObject.GetComponent<NetworkIdentity>());
            }

            // Search for player interaction conditions
            if (other.gameObject.GetComponent<Player>() && _requireInteractionKey == true)
            {
                // Set the player that interacted with this trigger
                Player playerTrigger = other.gameObject.GetComponent<Player>();
                if (playerTrigger != null)
                {
                    // Set the last player to interact
                    _triggerMessage._interactingPlayer = playerTrigger;
                }
            }

            // Add a timer before trigger 
            if (_timeBeforeEventInvoke > 0 && _timerBuffer == false)
            {
                // The flag is set before the coroutine starts so later stay steps take the else-if
                // and return. It is cleared on exit when _resetInvokeOnExit is set, or by
                // Reset_TimerBuffer.
                _timerBuffer = true;
                // The cast drops the fraction: 1.5 waits 1 second, and 0.5 waits none and fires at
                // once.
                StartCoroutine(TriggerTimer((int)(_timeBeforeEventInvoke)));
                // With a delay set, the event only fires from the coroutine, never from the paths
                // below.
                return;
            }
            else if (_timeBeforeEventInvoke > 0 && _timerBuffer == true)
            {
                // Return if a coroutine is currently running
                return;
            }

            // Spawn Colliders
            if (_triggerCollider != null)
            {
                // check collider found and spawn chance
                if (_triggerCollider == other && UnityEngine.Random.value <= _chanceForTrigger)
                {

                    // Check to reset invoke
                    if (_resetInvokeOnExit == true && other.gameObject.GetComponent<Player>())
                    {
                        // if player is nearby then activate trigger
                        if (other.gameObject.GetComponent<Player>() != null)
                        {
                            // Find Distance
                            if (Vector3.Distance(other.transform.position, transform.position) <= _triggerCollider.transform.localScale.x * 0.6f)
                            {
                                // initiialize on trigger event
                                Init_OnTriggerEvent();

                                // Disable and enable trigger 
                                if (_oneTimeOnly == false)
                                {
                                    // The reach check above uses 0.6 of the collider's x scale: a
                                    // scale of 10 allows 6 units, measured from the entering
                                    // player, whichever machine it plays on.
                                    _triggerBuffer = _resetTimer;
                                }
                                else
                                {
                                    // A one-time trigger is done once it has fired.
                                    Init_DisableTrigger();
                                }

                                // Play sound
                                if (_activateTriggerAsrc != null)
                                {
                                    _activateTriggerAsrc.Play();
                                }

                                // Play Effect
                                if (_activateTriggerEffect != null)
                                {
                                    _activateTriggerEffect.Play();
                                }
                            }
                        }
                    }
                    else
                    {
                        // initiialize on trigger event
                        Init_OnTriggerEvent();

                        // Disable and enable trigger 
                        if (_oneTimeOnly == false)
                        {
                            _triggerBuffer = _resetTimer;
                        }
                        else
                        {
                            // A one-time trigger is done once it has fired.
                            Init_DisableTrigger();
                        }

                        // Play sound
                        if (_activateTriggerAsrc != null)
                        {
                            _activateTriggerAsrc.Play();
                        }

                        // Play Effect
                        if (_activateTriggerEffect != null)
                        {
                            _activateTriggerEffect.Play();
                        }
                    }
                }
            }
            else
            {
                // Check normal trigger system (no environmental collider for check)
                // Check trigger conditions so this is not an always on trigger
                if (other.gameObject.GetComponent<Player>())
                {
                    // initiialize on trigger event
                    Init_OnTriggerEvent();

                    // Disable and enable trigger 
                    if (_oneTimeOnly == false)
                    {
                        _triggerBuffer = _resetTimer;
                    }
                    else
                    {
                        // A one-time trigger is done once it has fired.
                        Init_DisableTrigger();
                    }

                    // Play sound
                    if (_activateTriggerAsrc != null)
                    {
                        _activateTriggerAsrc.Play();
                    }

                    // Play Effect
                    if (_activateTriggerEffect != null)
                    {
                        _activateTriggerEffect.Play();
                    }
                }
            }
        }
    }

    [ServerCallback]
    public void OnTriggerExit(Collider other)
    {
        // Once interacted with and not key-gated, leaving keeps the delay state as it is.
        if (_requireInteractionKey == false && _wasInteractedWith == true)
        {
            // Dont reset olther interaction conditions
            return;
        }

        // Player Only Trigger
        if (_playerOnlyTrigger == true && other.gameObject.GetComponent<Player>() == null)
        {
            return;
        }

        // Check Reset Invoke bool
        if (_resetInvokeOnExit == true)
        {
            // Reset Key Timer
            _timerBuffer = false;
        }
    }

    [ServerCallback]
    public void Reset_TimerBuffer()
    {
        // Reinitialize Buffer / Reset Key Buffer
        _timerBuffer = false;
    }

    /// <summary>
    /// Order: hide visuals, fire the off event, then sync the flags that clients read.
    /// </summary>
    [ServerCallback]
    public void Disable_Trigger()
    {
        // Diasble trigger

        // Disable Visual container on trigger
        if (_deactiveVisualContainer != null)
        {
            // Disable Container
            _deactiveVisualContainer.SetActive(false);
        }

        // Send Unity event
        Init_OffTriggerEvent();

        // Call a network Bool
        _deactivateTrigger = true;

        Init_DisableTrigger();
    }

    // Invoke Trigger delay
    [ServerCallback]
    public IEnumerator TriggerTimer(int _timer)
    {
        // Waits one second per count, so _timer 3 means 3 seconds. The reach check after it takes
        // _triggerCollider's scale, or the trigger's own where none is set.
        for (int i = _timer; _timer > 0;_timer--) // Run a timer
        {
            yield return new WaitForSeconds(1);
        }

        // Check Reset Invoke bool
        if (_resetInvokeOnExit == true)
        {
            // Check if the one last seen in the trigger is nearby
            if (_lastNetID != null)
            {
                // Find Distance
                if (Vector3.Distance(_lastNetID.transform.position, transform.position) <= (_triggerCollider != null ? _triggerCollider.transform : transform).localScale.x * 0.6f)
                {
                    // initiialize on trigger event
                    Init_OnTriggerEvent();
                }
            }
        }
        else
        {
            // initiialize on trigger event
            Init_OnTriggerEvent();
        }
    }

    /// <summary>
    /// Called every server frame from Update and scans a 20-unit sphere.
    /// </summary>
    [ServerCallback]
    public void Init_SendTriggerMessage()
    {
        // Server get a list of players near this trigger
        List<Player> nearbyPlayers = new List<Player>();

        // Loop through all possible colliders nearby with a radius
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 20f);
        foreach (var hitCollider in hitColliders)
        {
            // Run a extents check
            if (Vector3.Distance(transform.position, hitCollider.transform.position) <= 20f)
            {
                // On a headless server every player in range gets the text. On a host only the
                // host's own local player does.
                if (hitCollider.gameObject.GetComponent<Player>())
                {
                    // check if headless host
                    if (isServerOnly == true)
                    {
                        // add everything into nearby players
                        nearbyPlayers.Add(hitCollider.gameObject.GetComponent<Player>());
                    }
                    else
                    {
                        // Check the detected player localy and send message only if the detected player is local player client
                        Player playerObject = hitCollider.gameObject.GetComponent<Player>();

                        if (playerObject != null)
                        {
                            // Check if Local Player
                            if (playerObject == Player._mainPlayer)
                            {
                                // Send only if local player
                                nearbyPlayers.Add(playerObject);
                            }
                        }
                    }
                }
            }
        }

        // Convert to Array
        Player[] arrayPlayers = nearbyPlayers.ToArray();

        // Send text 
        RpcSendTextMessage(this.gameObject, arrayPlayers);
    }
}
