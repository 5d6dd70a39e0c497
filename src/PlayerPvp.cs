/*
 * Keeps each player's PvP flag: PvE, arena-ready or full-PvP. The owner's PvP key sends a command,
 * and on the server Cmd_FlagPvp steps the synced state, plays a sound and sends the owner an
 * indicator colour. The SyncVar hook then swaps the overhead icon on each client that receives the
 * change. Each frame the server also sets or clears an arena auto-flag timer from how many players
 * share the map.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using Mirror;
using TMPro;


//This class handles data, rules and events related to PvP I.E. PvP/PvE flags
public class PlayerPvp : NetworkBehaviour
{
    public Player _player;
    public PlayerSound _pSound;

    /// <summary>
    /// The combat log chat; while its input field has focus, the PvP key is ignored.
    /// </summary>
    public ChatBehaviour _cB;

    /// <summary>
    /// Changed only in Cmd_FlagPvp on the server; the hook runs on clients when the new value
    /// arrives.
    /// </summary>
    [Header("PvP / PvE Flagging")]
    [SyncVar(hook = nameof(OnVersusConditionChange))]
    public VersusCondition _currentVersusCondition;


    [SerializeField] public SpriteRenderer _pvpIcon;
    [SerializeField] public Sprite[] _pvpSprites = new Sprite[3]; // PvE, full PvP, arena
    /// <summary>
    /// Colours for the owner's flag indicator; Cmd_FlagPvp ends on index 0 or 1.
    /// </summary>
    [SerializeField] public Color[] _flagColors = { Color.white, Color.yellow, Color.red };
    // while set, this player's party may claim hostility (cleared when going back to PvE).
    public bool _isClaimingHostility;
    /// <summary>
    /// Cooldown in seconds between accepted PvP key presses.
    /// </summary>
    [SerializeField] public float _maxPvpToggleBuffer;
    public float _pvpToggleBuffer;

    
    /// <summary>
    /// The synced timer is set to _arena_setAutoFlagTimer while the player is alone and off
    /// cooldown, and zeroed with company or in PvE.
    /// </summary>
    [Header("Arena Flagging Conditions")]
    [SerializeField] public int _arena_setAutoFlagTimer;
    [SyncVar]
    public int _arena_autoFlagTimer;
    [Space]
    [SerializeField] public float _arena_setAutoFlagBuffer;
    public float _arena_autoFlagBuffer;


    /// <summary>
    /// Full PvP and arena show their own sprites turned 20° about y; any other state shows the PvE
    /// sprite flat.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnVersusConditionChange(VersusCondition _oldCondition, VersusCondition _newCondition)
    {
        //For Pvp Icon Indicator
        if (_newCondition == VersusCondition.Full_PvP_Ready)
        {
            _pvpIcon.sprite = _pvpSprites[1];
            _pvpIcon.transform.eulerAngles = new Vector3(0, 20, 0);
        }
        else if (_newCondition == VersusCondition.Arena_PvP_Ready)
        {
            _pvpIcon.sprite = _pvpSprites[2];
            _pvpIcon.transform.eulerAngles = new Vector3(0, 20, 0);
        }
        else
        {
            _pvpIcon.sprite = _pvpSprites[0];
            _pvpIcon.transform.eulerAngles = new Vector3(0, 0, 0);
        }

        //Sanity check for resetting hostility
        if (_newCondition == VersusCondition.PvE_Locked)
        {
            _isClaimingHostility = false;
        }
    }


    #region PvE/PvP Zone
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _pSound = _pSound ?? GetComponent<PlayerSound>();
        _player = _player ?? GetComponent<Player>();

        // Looked up by object name once, at Awake.
        _cB = _cB ?? GameObject.Find("CombatLogText").GetComponent<ChatBehaviour>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Server rules run first, then the owner's key handling.
        Server_HandleConditions();
        Handle_LocalPvPControl();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Server_HandleConditions()
    {
        int _arenaPlayerCount = 0;
        // Players are counted from the map instance's peers; with no instance or no peers, every
        // object tagged Player is counted instead.
        if (_player._playerMapInstance)
            _arenaPlayerCount = _player._playerMapInstance._peersInInstance.Count;

        if (_arenaPlayerCount == 0)
        {
            _arenaPlayerCount += GameObject.FindGameObjectsWithTag("Player").Length;
        }

        if (_arenaPlayerCount > 1)
        {
            if (_arena_autoFlagTimer != 0)
            {
                _arena_autoFlagTimer = 0;
            }
        }
        else
            if (_arena_autoFlagTimer == 0 && _pvpToggleBuffer <= 0)
        {
            _arena_autoFlagTimer = _arena_setAutoFlagTimer;
        }

        if (_currentVersusCondition == VersusCondition.PvE_Locked)
        {
            _arena_autoFlagTimer = 0;

        }

        

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]
    public void Cmd_FlagPvp(bool _isTrue)
    {
        // Transitions: full PvP goes to arena with colour 1; arena goes to PvE with colour 1 on a
        // full press, or to full PvP with colour 0 otherwise; PvE goes to arena with colour 0.
        Color _newColor = _flagColors[2];

        if (_currentVersusCondition == VersusCondition.Full_PvP_Ready)
        {
            //Flip
            _currentVersusCondition--;

            if (_currentVersusCondition < VersusCondition.PvE_Locked)
            {
                _currentVersusCondition = VersusCondition.Arena_PvP_Ready;

            }

            _newColor = _flagColors[1];
        }
        else if (_currentVersusCondition == VersusCondition.Arena_PvP_Ready)
        {
            if(_isTrue)
            {
                //Flip
                _currentVersusCondition--;


                if (_currentVersusCondition < VersusCondition.PvE_Locked)
                {
                    _currentVersusCondition = VersusCondition.Arena_PvP_Ready;

                }

                _newColor = _flagColors[1];
            }
            else
            {
                _currentVersusCondition++;

                _newColor = _flagColors[0];
            }
        }
        else if (_currentVersusCondition == VersusCondition.PvE_Locked)
        {
            _currentVersusCondition++;

            if (_currentVersusCondition > VersusCondition.Full_PvP_Ready)
            {
                _currentVersusCondition = VersusCondition.PvE_Locked;
            }

            _newColor = _flagColors[0];
            
        }

        // Each resulting state plays its own pitch.
        if(_currentVersusCondition == VersusCondition.Full_PvP_Ready)
        {
            _pSound.Init_VibraSound(_pSound._pitchDividers[9], 0);

        }
        else if(_currentVersusCondition == VersusCondition.Arena_PvP_Ready)
        {
            _pSound.Init_VibraSound(_pSound._pitchDividers[3], 0);
        }
        else
        {
            _pSound.Init_VibraSound(_pSound._pitchDividers[1], 0);
        }


        // Only the owning client receives the chosen colour.
        _player.Target_FlagIndicator(connectionToClient, _newColor);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_LocalPvPControl()
    {
        // The key flags the local player only: its command goes from the owner's client.
        if (!_player.isLocalPlayer || _player._statusEntity.Networkhealth <= 0)
            return;

        // A press past 0.05 sends one command per cooldown; a press past 0.99 asks for the
        // arena-to-PvE step.
        if (Input.GetAxisRaw("PvP") > 0.05f && !_cB._chatInput.isFocused)
        {
            if(!_pvpToggleBuffer.IsGreaterThanZero())
            {
                Cmd_FlagPvp(Input.GetAxisRaw("PvP") > .99f);
                _pvpToggleBuffer = _maxPvpToggleBuffer;
            }
        }

        // Both timers count down here on the owner.
        if (_pvpToggleBuffer > 0)
        {
            _pvpToggleBuffer -= 1 * Time.deltaTime;
        }
        if (_arena_autoFlagBuffer > 0)
        {
            _arena_autoFlagBuffer -= 1 * Time.deltaTime;
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Apply_FlaggedDamage()
    {
        // A flagged player sends Cmd_DealDamageSimple with 1399 and 0; an arena player in the same
        // party as their inviter sends 19.99 as the third value, others 9.99.
        if (_currentVersusCondition != VersusCondition.PvE_Locked)
        {
            if(_currentVersusCondition == VersusCondition.Arena_PvP_Ready && _player._partyObject != null && _player._invitedByPlayer != null && _player._partyObject == _player._invitedByPlayer._partyObject)
            {
                _player.Cmd_DealDamageSimple(1399, 0, 19.99f, DamageType.MagicalDamage);
            }
            else
            {
                _player.Cmd_DealDamageSimple(1399, 0, 9.99f, DamageType.MagicalDamage);
            }
           
        }
    }
    #endregion
}

/// <summary>
/// Order matters: Cmd_FlagPvp steps between the states with ++ and --.
/// </summary>
public enum VersusCondition { PvE_Locked, Arena_PvP_Ready, Full_PvP_Ready }
