/*
 * A placeable bomb skill. Init hides the caster's race model and runs a coroutine that throws the
 * bomb in a short dipping arc, then counts down while it falls. Update applies a growing downward
 * speed and snaps the bomb to terrain; once the bomb is set and grounded it is armed. The first
 * other Player whose collider stays in its trigger sets off a networked explosion. End clears the
 * flags and shows the race model again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Mirror;

public class SkillBehavior_bombtrap : SkillObjectBehavior
{
    // _pVisual and _pCasting (the caster's) come from SkillObjectBehavior.
    [Header("Bomb Trap Skill")]
    [SerializeField]
    public GameObject _bombVisual;

    [SerializeField]
    public GameObject _bombFaceInit;

    [SerializeField]
    public GameObject _bombFacePreExplode;

    [SerializeField]
    public LerpScale _bombLerpScale;

    [SerializeField]
    public float _timeForBombSet;

    [SerializeField]
    public float _setGravityAdd;

    [SerializeField]
    public float _groundDetection;

    /// <summary>
    /// Fall speed factor: reset to 0 on launch and on landing, raised to _setGravityAdd when the
    /// throw ends, then grown by Time.deltaTime each frame.
    /// </summary>
    public float _gravityAdd;

    public bool _isBombDiscovered;

    public bool _isBombSet;

    public bool _isGrounded;

    [Space]
    [SerializeField]
    public GameObject _bombExplosionObject;

    [SerializeField]
    public float _timeBeforeExplosion;

    /// <summary>
    /// Armed flag; OnTriggerStay clears it, so each bomb runs one explosion.
    /// </summary>
    public bool _setToExplode;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void End_SkillBehavior()
    {
        _isBombDiscovered = false;
        _isBombSet = false;
        _setToExplode = false;
        _pVisual._raceModelContainer.gameObject.SetActive(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Init_SkillBehavior()
    {
        StartCoroutine(Init_BombSet());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Init_BombSet()
    {
        _pVisual._raceModelContainer.gameObject.SetActive(false);
        _bombVisual.SetActive(true);
        _isBombDiscovered = false;
        _isBombSet = false;
        _setToExplode = false;
        _gravityAdd = 0f;

        var start = transform.position;
        var end = start + transform.forward * 1f;
        var lerpTime = 0f;
        _bombLerpScale._pos.prog = 0f;
        // launch bomb to front
        while (Time.time - _bombLerpScale._timeStarted < _bombLerpScale._lerpTime - 0.5f)
        {
            // Moves 1 unit along the bomb's forward, with a downward dip of 0.5 - |0.5 - t| that
            // is 0 at t = 0 and 0.5 at t = 0.5. The loop stops 0.5 s before the LerpScale's
            // _lerpTime, so a _lerpTime of 2 ends near t = 0.75 with a 0.25 dip.
            lerpTime = Mathf.Clamp01((Time.time - _bombLerpScale._timeStarted)
                / _bombLerpScale._lerpTime);
            transform.position = Vector3.Lerp(start, end, lerpTime)
                + new Vector3(0f, -1 * (0.5f - Mathf.Abs(0.5f - lerpTime)), 0f);

            yield return null;
        }

        // With the throw done, the bomb falls under Update and shows its pre-explode face while
        // the set countdown runs.
        _bombLerpScale.enabled = true;
        _bombLerpScale._ranOnce = false;
        _isBombDiscovered = true;
        _gravityAdd = _setGravityAdd;
        _bombFaceInit.SetActive(false);
        _bombFacePreExplode.SetActive(true);
        float _setBuffer = _timeForBombSet;
        while (_setBuffer > 0.0001f)
        {
            // The clamp caps the countdown at 1 s even when _timeForBombSet is larger: with 3, the
            // first frame already drops it to 1. The loop ends when the countdown reaches 0.0001
            // or the bomb lands.
            _setBuffer = Mathf.Clamp(_setBuffer - Time.deltaTime, 0.0001f, 1f);
            yield return null;
            // Landing before the countdown finishes ends it early: the bomb is set at once.
            if (_isGrounded)
                break;
        }
        _isBombSet = true;
        _bombFacePreExplode.SetActive(false);
        _bombFaceInit.SetActive(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update_SkillBehavior()
    {
        int _cachedLayerMask = GlobalConversion.AddMaskToLayerMask(LayerMask.GetMask("Terrain"));

        if (_isBombDiscovered)
        {
            _gravityAdd += Time.deltaTime;
            // Each frame the bomb drops 0.2 × _gravityAdd, so the fall speeds up the longer the
            // bomb stays airborne.
            transform.position += new Vector3(0, -0.2f * _gravityAdd, 0);
            // Ground snapping is tried only while input axis 5 reads -1 with stance off, or after
            // the countdown has set the bomb.
            if ((Input.GetAxisRaw(_myPlayer._pMove._inputList[5]) == -1 && GlobalVariables._stance == false)
                    || _isBombSet)
            {
                RaycastHit hit2;
                // On terrain within _groundDetection below, the bomb sits on the hit point, faces
                // the caster's forward with zero roll and stops accelerating. Only a bomb that is
                // already set becomes armed.
                if (Physics.Raycast(transform.position, Vector3.down, out hit2, _groundDetection, _cachedLayerMask))
                {
                    _gravityAdd = 0;
                    transform.position = hit2.point;
                    transform.forward = _pCasting.transform.forward;
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0f);
                    _isGrounded = true;

                    if (_isBombSet)
                    {
                        _setToExplode = true;
                    }
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerStay(Collider other)
    {
        // Only armed bombs react, only to objects tagged Player, and never to the caster.
        if (_setToExplode && other.gameObject.tag == "Player")
        {
            if (other.gameObject.GetComponent<Player>() != _pVisual._player)
            {
                // Clearing both flags first stops further trigger reactions and stops Update from
                // moving the bomb during the explosion.
                _setToExplode = false;
                _isBombDiscovered = false;
                StartCoroutine(Init_BombExplosion());
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Init_BombExplosion()
    {
        _bombVisual.SetActive(false);
        var pos = transform.position;
        var rot = transform.rotation;
        // The explosion's SkillObject gets the caster as _pEntity before NetworkServer.Spawn,
        // which gives ownership to this object's connectionToClient.
        var obj = (GameObject)Instantiate(_bombExplosionObject, pos, rot);
        obj.GetComponent<SkillObject>()._pEntity = _pVisual._player;
        NetworkServer.Spawn(obj, connectionToClient);
        // After 2 s the explosion is removed if it still exists, the bomb visual is shown again
        // and the bomb's own cast object is destroyed.
        yield return new WaitForSeconds(2.0f);
        if (obj != null)
        {
            Destroy_CastObject(obj);
        }
        _bombVisual.SetActive(true);
        Destroy_CastObject(gameObject);
    }
}
