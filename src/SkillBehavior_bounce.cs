/*
 * A wall-bounce movement skill. Init caches the caster's movement, combat, targeting and status
 * components and starts a coroutine that relaunches the player off walls hit in the air for as
 * long as _isBouncing stays true. Update reads jump and aim input to launch forward, toward the
 * terrain indicator or backward. It ends the bounce on landing or wall contact once no cooldown or
 * attack force remains. When the skill is not bouncing, Update destroys the cast object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Mirror;

public class SkillBehavior_bounce : SkillObjectBehavior
{
    public PlayerMove _pMove;
    public PlayerCombat _pCombat;
    // _pCasting and _pVisual (the caster's) come from SkillObjectBehavior.
    public PlayerTargeting _pTargeting;
    public StatusEntity _pStatus;
    [Header("Bounce Skill Function")]
    [SerializeField]
    public GameObject _bounceCollideVisual;

    [SerializeField]
    public float _initBounceJumpForce;

    [SerializeField]
    public float _initBounceJumpForwardForce;

    [SerializeField]
    public float _initBounceJumpGravityMod;

    [SerializeField]
    public float _lockControlBuffer;

    /// <summary>
    /// Must already be true when Init runs, because the coroutine's loop and Update both stop the
    /// skill as soon as it is false.
    /// </summary>
    public bool _isBouncing;

    public bool _initAimBounce;

    public bool _initAirLock;

    public float _inputHoldBuffer;

    /// <summary>
    /// Seconds left before another wall contact can bounce or end the skill; each wall bounce sets
    /// it to 0.1.
    /// </summary>
    public float _hitwallCooldownBuffer;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void End_SkillBehavior()
    {
        _isBouncing = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Init_SkillBehavior()
    {
        _pMove = _myPlayer._pMove;
        _pCombat = _myPlayer._pCombat;
        _pTargeting = _myPlayer._pTargeting;
        _pStatus = _myPlayer._statusEntity;
        StartCoroutine(Init_BounceFunction());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update_SkillBehavior()
    {
        // Destroy_CastObject does not return from this method, so the rest of it still runs this
        // frame.
        if (!_isBouncing) Destroy_CastObject(gameObject);
        // Ends the bounce on a wall normal that Check_FourCardinalDegrees accepts or on ground
        // contact, but only when no wall cooldown and no attack force are left.
        if((_pMove._hitPointNormal != Vector3.zero && GlobalConversion.Check_FourCardinalDegrees(_pMove._hitPointNormal) //surface is wall
            || _pMove._playerController.isGrounded) && _hitwallCooldownBuffer == 0 && _pMove._attackForce == 0)
        {
            _isBouncing = false;
        }
        else
        {
            // Both timers count down, clamped to 0 to 1 seconds; the input branches below wait
            // until _lockControlBuffer reaches 0.
            if (_hitwallCooldownBuffer > 0) _hitwallCooldownBuffer = Mathf.Clamp(_hitwallCooldownBuffer - Time.deltaTime, 0f, 1f);
            if (_lockControlBuffer > 0) _lockControlBuffer = Mathf.Clamp(_lockControlBuffer - Time.deltaTime, 0f, 1f);
            // only take into account Y axis input for forward bounce, after a short buffer input time
            if (_lockControlBuffer <= 0)
            {   
                // Holding input axis 7 keeps aim mode: the hold buffer is set to 1 while the axis
                // is held, and aim mode ends once the buffer is 0.
                if(_initAimBounce)
                {
                    if (Input.GetAxisRaw(_pMove._inputList[7]) != 0)
                        _inputHoldBuffer = 1;
                    if (_inputHoldBuffer == 0)
                        _initAimBounce = false;
                }

                // initial forward force when jumping, forward being where you're looking at
                if (Input.GetAxisRaw(_pMove._inputList[5]) > 0 && !_initAimBounce)
                {
                    // For a forward jump the direction is the cast object's forward with y
                    // removed, so the launch stays horizontal.
                    _pCasting._castObjectForward = gameObject.transform.forward;
                    _pCasting._castObjectForward.y = 0;
                    _pCasting.ForwardJump(_initBounceJumpForwardForce, _initBounceJumpForce, _initBounceJumpGravityMod, false);
                    _inputHoldBuffer = 0;
                }

                // initial forward force when jumping, forward being where you're aiming
                if ((Input.GetAxisRaw(_pMove._inputList[7]) != 0 && !_initAimBounce
                    && _pTargeting._indicatorTerrain.activeInHierarchy) || _initAimBounce)
                {
                    _pCasting._castObjectForward = _pTargeting._indicatorTerrain.transform.forward;
                    _initAimBounce = true;
                    _inputHoldBuffer = 0;
                    // In aim mode the forward launch fires once, and only while the player touches
                    // no wall and no wall cooldown is running; _initAirLock blocks repeats for the
                    // rest of the cast.
                    if (_pMove._hitPointNormal == Vector3.zero && _hitwallCooldownBuffer == 0 && _initAimBounce && !_initAirLock)
                    {
                        _pCasting.ForwardJump(_initBounceJumpForwardForce, _initBounceJumpForce, _initBounceJumpGravityMod, false);
                        _initAirLock = true; //make sure initial force is only applied on-air when bouncing
                    }
                }

                // initial backward force when jumping
                if (Input.GetAxisRaw(_pMove._inputList[5]) < 0 && !_initAimBounce)
                {
                    _pCasting.ForwardJump(_initBounceJumpForwardForce, _initBounceJumpForce, _initBounceJumpGravityMod, true);
                }
            }
            else
            {
                // While controls are locked the hold buffer decays and is capped at 0.15, so a
                // value of 1 falls to at most 0.15 in one frame.
                _inputHoldBuffer = Mathf.Clamp(_inputHoldBuffer - Time.deltaTime, 0f, 0.15f);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Init_BounceFunction()
    {
        while (_isBouncing)
        {
            // hit wall while on air, bounce
            if (_pMove._hitPointNormal != Vector3.zero && GlobalConversion.Check_FourCardinalDegrees(_pMove._hitPointNormal) && !_pMove._playerController.isGrounded
                && _pMove._attackForce == 0 && _hitwallCooldownBuffer == 0)
            {
                // The 0.1 s cooldown stops the same wall contact from triggering again at once,
                // and it keeps Update from ending the skill on that contact.
                _hitwallCooldownBuffer = 0.1f;
                for(int i = 0; i < 2; i++)
                {
                    // The relaunch direction adds the horizontal part of the wall normal to the
                    // object's forward: forward (0,0,1) with normal (-1,0,0) gives (-1,0,1).
                    // Velocity and attack force are zeroed so each jump starts from rest, and the
                    // relaunch runs twice, 0.012 s apart.
                    _pCasting._castObjectForward = gameObject.transform.forward + new Vector3(_pMove._hitPointNormal.x, _pMove._hitPointNormal.y * 0f, _pMove._hitPointNormal.z);
                    _pCasting._castObjectForward.y = 0;
                    _pMove._attackForce = 0;
                    _pMove._rigidBody.velocity = new Vector3(0, 0, 0);
                    _pCasting.ForwardJump(_initBounceJumpForwardForce, _initBounceJumpForce, _initBounceJumpGravityMod, false);
                    yield return new WaitForSeconds(0.012f);
                    // lose stamina every aim bounce jump
                    if (_initAimBounce)
                    {
                        // In aim mode, Change_Stamina(50) is called after each of the two jumps.
                        _pStatus.Change_Stamina(50);
                    }
                }
            }
            yield return null;
        }
    }
}
