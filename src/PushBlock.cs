/*
 * Moves a networked block that a player holds and pushes or pulls. Any client may call
 * Request_PushBlockAction; the server then checks the owner's stamina, the push cooldown and
 * current motion, picks a destination ahead along the push direction or behind the player for a
 * pull, spends stamina and starts the move with the gravity damage collider armed. On each frame,
 * the local owner's client releases the block once the player leaves push mode or the command
 * buffer runs out. Positioning then slides the block toward its destination, pulls it down while
 * it is unowned or idle, and eases it onto ground found by raycasts.
 */
using UnityEngine;
using Mirror;

public class PushBlock : NetworkBehaviour
{
    public GroundType _groundType;

    public Rigidbody _rb;

    /// <summary>
    /// Synced from the server; cleared by Cmd_RemoveParentPlayer, and while it is null the block is
    /// pulled downward every frame.
    /// </summary>
    [Header("Pushblock Behaviour"), SyncVar]
    public Player _parentPlayer;

    public Transform _pushblockCube;

    [SerializeField] public CombatCollider _pushBlockGravityDmgCollider;

    [SerializeField] public ParticleSystem _pushEffect;

    [SerializeField] public float _pushBlockRange;

    [SerializeField] public Vector3 _pushblockScale;
    public float pushCommandBuffer;

    [Space]
    [SyncVar]
    public Vector3 _pushDestinationPosition;

    [SyncVar]
    public float _pushBuffer;

    [SerializeField]
    //The amount of time it takes to go to the target destination.
    public float _pushblockSpeed, _elevationCheckAdjust;

    public float _timeBetweenPushes;

    public bool _isMoving;

    [Space, SerializeField]
    public float _groundDetection, _groundPositionAdjust;

    [SyncVar]
    public bool _isGrounded;

    public float _gravityAdd;

    [Header("Pushblock Audio"), SerializeField]
    public AudioSource _aSrc_pushblockMove;

    [SerializeField]
    public AudioSource _aSrc_pushblockStop;

    /// <summary>
    /// Keeps NetworkBehaviour's own validation and fills _rb only when it is empty.
    /// </summary>
    public override void OnValidate()
    {
        base.OnValidate();

        if (TryGetComponent(out Rigidbody _rbComponent))
        {
            if (_rb == null)
            {
                _rb = _rbComponent;
            }
        }
    }

    #region -- Setting Push Values --


    public override void OnStartServer()
    {

    }

    #endregion



    public void Awake()
    {
        _rb = GetComponent<Rigidbody>();
    }

    public void Update()
    {
        Handle_PushblockControl();

        Handle_PushblockPositioning();
    }

    #region Client: Pushblock Control

    //The controllers for this scriptable object being handled by the player.
    [ClientCallback]
    public void Handle_PushblockControl()
    {
        if (_parentPlayer != null)
        {
            if (_parentPlayer.isLocalPlayer == false)
            {
                return;
            }


            if (_parentPlayer._pMove._isPushblock)
            {

                // pushCommandBuffer counts down here after Request_PushBlockAction sets it to 0.03
                // s; the block is released when it runs out or when the player leaves push mode.
                if (pushCommandBuffer <= 0)
                {
                    Init_UnlockControl();
                }
                else
                {
                    pushCommandBuffer -= Time.deltaTime;
                }
            }
            else
            {
                Init_UnlockControl();
            }
        }
    }

    public void Init_UnlockControl()
    {
        if (_parentPlayer != null)
        {
            Cmd_RemoveParentPlayer();
        }
    }

    /// <summary>
    /// A Command by default requires the calling client to have authority; it clears the synced
    /// owner and then takes that authority away.
    /// </summary>
    [Command]
    public void Cmd_RemoveParentPlayer()
    {
        _parentPlayer = null;
        netIdentity.RemoveClientAuthority();
    }
    #endregion

    #region Server: Pushblock Positioning

    //Handles the pushblock movement once a pushblock has been clicked.
    public void Handle_PushblockPositioning()
    {
        if (_parentPlayer == null)
        {
            // Without an owner the pull grows by 1 + deltaTime per frame, so it reaches 10 within
            // about ten frames; the idle pull below grows by deltaTime only, taking about 10 s.
            if (_gravityAdd < 10)
            {
                _gravityAdd += 1 + Time.deltaTime;
            }

            _rb.velocity = Vector3.zero + -Vector3.up * _gravityAdd;
        }

        if (_pushBuffer > 0)
        {
            _pushBuffer -= Time.deltaTime;
        }
        else
        {
            if (_gravityAdd < 10)
            {
                _gravityAdd += 1 * Time.deltaTime;
            }

            _rb.velocity = Vector3.zero + -Vector3.up * _gravityAdd;
        }

        // A push moves the block to its destination over _pushblockSpeed seconds.
        if (_isMoving)
        {
            // The step is range divided by speed per second: range 4 and speed 2 give 2 units per
            // second, covering a full push in 2 s, while a pull of range + 2 takes longer.
            transform.position = Vector3.MoveTowards(transform.position, _pushDestinationPosition, _pushBlockRange / _pushblockSpeed * Time.deltaTime);
            // MoveTowards returns the target exactly once it is in reach, so this exact comparison
            // ends the move.
            if (transform.position == _pushDestinationPosition)
            {
                _isMoving = false;
                _pushBlockGravityDmgCollider._isActive = false;
                _aSrc_pushblockStop.Play();
            }
        }

        RaycastHit _groundRay;

        // The Ground ray starts 1.75 below the block and the Terrain ray 1.25 above; a hit resets
        // the fall and eases the block toward hit height plus _groundPositionAdjust at a rate of 6
        // per second.
        if (Physics.Raycast(transform.position - new Vector3(0, 1.75f, 0), -transform.up, out _groundRay, _groundDetection, LayerMask.GetMask("Ground")))
        {
            _isGrounded = true;
            _gravityAdd = 0;

            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, _groundRay.point.y + _groundPositionAdjust, transform.position.z), 6f * Time.deltaTime);
        }
        else if (Physics.Raycast(transform.position + new Vector3(0, 1.25f, 0), -transform.up, out _groundRay, _groundDetection, LayerMask.GetMask("Terrain")))
        {
            _isGrounded = true;
            _gravityAdd = 0;

            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, _groundRay.point.y + _groundPositionAdjust, transform.position.z), 6f * Time.deltaTime);
        }
        else
        {
            _isGrounded = false;
        }
    }

    /// <summary>
    /// requiresAuthority = false lets any client call this; the owner, stamina of at least 3, an
    /// elapsed push buffer and a still block are all required before anything changes.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void Request_PushBlockAction(Vector3 _dir, int _animIndex, bool _isPull)
    {
        if (_parentPlayer == null)
        {
            return;
        }

        if (_parentPlayer._statusEntity._currentStamina >= 3)
        {
            if (_pushBuffer <= 0)
            {
                if (_isMoving == false)
                {
                    RaycastHit _pushRay;

                    // A Terrain hit within range shortens the push to range - 0.5 along the push
                    // direction (range 4 gives 3.5), measured from the block and not from the hit
                    // point.
                    if (Physics.Raycast(transform.position, _dir, out _pushRay, _pushBlockRange, LayerMask.GetMask("Terrain")))
                    {
                        pushCommandBuffer = 0.03f;

                        if (_isPull == false)
                        {
                            //Set the plms position if not being pulled.
                            _pushDestinationPosition = transform.position + (_dir.normalized * (_pushBlockRange - 0.5f));
                            _pushDestinationPosition = new Vector3(_pushDestinationPosition.x, transform.position.y, _pushDestinationPosition.z);
                        }
                        else
                        {
                            //Set the plms position if being pulled.
                            _pushDestinationPosition = transform.position - (_parentPlayer.transform.forward * (_pushBlockRange + 2f));
                            // A pull sets the destination range + 2 behind the player's facing,
                            // whether the ray hits or not; every destination keeps the block's
                            // current height.
                            _pushDestinationPosition = new Vector3(_pushDestinationPosition.x, transform.position.y, _pushDestinationPosition.z);

                        }
                        _parentPlayer._statusEntity.Change_Stamina(3);
                        _pushBuffer = 0;

                    }
                    else
                    {
                        pushCommandBuffer = 0.03f;

                        if (_isPull == false)
                        {
                            //Set the plms position if not being pulled.
                            _pushDestinationPosition = transform.position + (_dir.normalized * (_pushBlockRange));
                            _pushDestinationPosition = new Vector3(_pushDestinationPosition.x, transform.position.y, _pushDestinationPosition.z);
                        }
                        else
                        {
                            //Set the plms position if being pulled.
                            _pushDestinationPosition = transform.position - (_parentPlayer.transform.forward * (_pushBlockRange + 2f));
                            _pushDestinationPosition = new Vector3(_pushDestinationPosition.x, transform.position.y, _pushDestinationPosition.z);
                        }

                        _parentPlayer._statusEntity.Change_Stamina(3);
                        _pushBuffer = 0;
                    }

                    //Begin the pushblock request, no matter which type of pushblock this current one is.
                    Locate_PushblockPosition(_dir, _animIndex);
                }
            }
        }
    }

    /// <summary>
    /// ServerCallback runs this only on the server; with | both comparisons are evaluated, and
    /// indices other than 0 to 3 keep the previous _timeBetweenPushes.
    /// </summary>
    [ServerCallback]
    public void Locate_PushblockPosition(Vector3 _dir, int _animIndex)
    {
        if (_animIndex == 1 | _animIndex == 2)
        {
            _timeBetweenPushes = 2.1f;
        }

        if (_animIndex == 0 | _animIndex == 3)
        {
            _timeBetweenPushes = 2.85f;
        }

        // Starts the slide in Handle_PushblockPositioning and arms the damage collider, which is
        // disarmed when the block arrives.
        _isMoving = true;
        _pushBlockGravityDmgCollider._isActive = true;
    }
    #endregion

}
