/*
 * A networked statue enemy that notices players inside a trigger sphere, locks onto one and draws
 * a beam at it with a line renderer. On the server, the trigger callbacks fill
 * _playersWithinRadius. Each Update then calls Handle_FocusedTargetBehavior, which makes the first
 * listed player the _focusedTarget and starts the beam warm-up coroutine. _focusedTarget is a
 * SyncVar, so clients receive it and its hook switches the beam renderer on or off.
 * Handle_BeamBehavior runs on every peer each frame: it places the beam's end point in the
 * statue's local space and linecasts along it. Audio switches between the prone loop and the alert
 * sound depending on whether there is a target.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BeamStatue : NetworkBehaviour
{
    [Header("Dungeon Entity - Beam Statue")]
    [SyncVar(hook = nameof(On_FocusedTargetChange))] public Player _focusedTarget;
    [SerializeField] public SphereCollider _detectionCollider;
    [SerializeField] public float _detectionForwardMultiplier;
    [SerializeField] public Vector3 _detectionAdjust;
    [SerializeField] public Transform _eyeballTransform;
    [SerializeField] public Transform _eyeballBaseTransform;
    [SerializeField] public RotateObject _eyeBaseRotateObject;
    [SerializeField] public RotateObject _collarRotateObject;
    [SerializeField] public float _lookAtTargetAdjust;
    /// <summary>
    /// Only the server trigger callbacks add or remove players here, and index 0 is the one picked
    /// as target.
    /// </summary>
    public readonly List<Player> _playersWithinRadius = new List<Player>();

    [Space]
    [Header("Beam Parameters")]
    [SerializeField] public Vector3 _beamHitPoint;
    [SerializeField] public CombatCollider _beamHitBox;
    [SerializeField] public ParticleSystem _alertEffect;
    [SerializeField] public ParticleSystem _beamInitEffect;
    [SerializeField] public ParticleSystem _beamGroundCollideEffect;
    [SerializeField] public LineRenderer _beamLineRender;
    [SerializeField] public float _timeBeforeBeamInit;
    [SerializeField] public float _preBeamRotationSpeed;
    [SerializeField] public float _beamRotationSpeed;
    [SyncVar] public bool _isShootingBeam;
    public float _currentRotationSpeed;
    public bool _beginInitBeam = false;

    [Header("Audio")]
    [SerializeField] public AudioSource _aSrc_proneLoop;
    [SerializeField] public AudioSource _aSrc_beamLoop;
    [SerializeField] public AudioSource _aSrc_alert;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void On_FocusedTargetChange(Player _old, Player _new)
    {
        if (_new != null)
        {
            _beamLineRender.enabled = true;

            if (isServer == true)
                _detectionCollider.enabled = false;
        }
        else
        {
            _beamLineRender.enabled = false;

            if (isServer == true)
                _detectionCollider.enabled = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Does nothing when neither a server nor a client is running, for example before a session
        // starts.
        if (!NetworkServer.active && !NetworkClient.active)
            return;

        if (_focusedTarget != null)
        {
            if (!_aSrc_alert.isPlaying)
                _aSrc_alert.Play();
        }
        else
        {
            if (!_aSrc_proneLoop.isPlaying)
                _aSrc_proneLoop.Play();
        }

        // The two loops never play together: once the beam loop is playing, the prone loop is
        // stopped.
        if (_aSrc_proneLoop.isPlaying && _aSrc_beamLoop.isPlaying)
        {
            _aSrc_proneLoop.Stop();
        }

        Handle_FocusedTargetBehavior();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Handle_FocusedTargetBehavior()
    {
        // The server locks onto the first player that came within its radius and readies the beam.
        if (isServer && _focusedTarget == null && _playersWithinRadius.Count > 0)
        {
            // The null check above means the warm-up coroutine starts once per acquired target,
            // not once per frame.
            _focusedTarget = _playersWithinRadius[0];
            StartCoroutine(Init_BeamBehavior());
        }

        // Runs every frame on every peer, with or without a target, so the beam geometry is always
        // refreshed.
        Handle_BeamBehavior();
    }

    [ServerCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Init_BeamBehavior()
    {
        yield return new WaitForSeconds(_timeBeforeBeamInit);

        _beginInitBeam = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Handle_BeamBehavior()
    {
        float _currentDist = 0;

        if (_focusedTarget != null)
        {
            _currentDist = Vector3.Distance(
                _beamLineRender.gameObject.transform.position
                , _focusedTarget.transform.position);
        }
        else
        {
            _beginInitBeam = false;
            // With no target, a distance of 2 keeps the beam end point short, and the warm-up flag
            // is cleared.
            _currentDist = 2;
        }

        // ----- 'effect graphic'
        _beamLineRender.SetPosition(2, new Vector3(transform.InverseTransformPoint(_eyeballTransform.position).x + _lookAtTargetAdjust,
               transform.InverseTransformPoint(_eyeballTransform.position).y + 0.03f, transform.InverseTransformPoint(_eyeballTransform.position).z + _currentDist));

        // Point 2 was just set to the eyeball's local position plus (_lookAtTargetAdjust, 0.03,
        // _currentDist). Its z is therefore eyeball z + _currentDist, so this test holds whenever
        // the eyeball's local z is below 2. Example: eyeball z 0.5 and distance 10 give z 10.5,
        // which is less than 12, so the branch runs.
        if (_beamLineRender.GetPosition(2).z < _currentDist + 2)
        {
            float distance;
            if (_focusedTarget != null)
            {
                // center of beam
                float _pointAdjustment = 2.3f;
                // Chooses which side the beam's end lies on: +2.3 normally, or -2.3 when the
                // eyeball already sits more than 2.3 to the right in local space.
                if (transform.InverseTransformPoint(_eyeballTransform.position).x > _pointAdjustment)
                    _pointAdjustment = -2.3f;

                // Stretches the length by the ratio of the current end z to the distance minus the
                // side offset. Example: distance 10, end z 10.5 and offset 2.3 give 10 × 10.5 /
                // 7.7 ≈ 13.64.
                distance = (_currentDist) * (_beamLineRender.GetPosition(2).z / (_currentDist - _pointAdjustment));

                // Here x is set to the fixed side offset itself, not to the eyeball x plus
                // _lookAtTargetAdjust.
                _beamLineRender.SetPosition(2, new Vector3(_pointAdjustment,
                               transform.InverseTransformPoint(_eyeballTransform.position).y + 0.03f, transform.InverseTransformPoint(_eyeballTransform.position).z + distance));
            }
            else
            {
                // Without a target the end point is rewritten with the same values it received
                // above.
                distance = _currentDist;

                _beamLineRender.SetPosition(2, new Vector3(transform.InverseTransformPoint(_eyeballTransform.position).x + _lookAtTargetAdjust,
                               transform.InverseTransformPoint(_eyeballTransform.position).y + 0.03f, transform.InverseTransformPoint(_eyeballTransform.position).z + distance));
            }
        }

        // Casts from the renderer's origin to the beam end, converted back to world space. The
        // mask is every layer except the obstacle layer. A hit moves the ground-impact effect to
        // the hit point.
        if (Physics.Linecast(_beamLineRender.transform.position, transform.TransformPoint(_beamLineRender.GetPosition(2)), out RaycastHit _hit, ~LayerMask.GetMask(Layers.obstacleLayer)))
        {
            //----- adjust environment particle
            _beamGroundCollideEffect.transform.position = _hit.point;

            if (_hit.collider.gameObject.tag == Tags.maincamera)
            { }
            else
                _beamGroundCollideEffect.transform.position = _hit.point;

            if (_focusedTarget != null)
            {
                // The beam counts as landing when its hit point is within 1 unit of the target.
                // Because Handle_BeamServerParams is a ServerCallback, this does nothing on
                // clients.
                if (Vector3.Distance(_hit.point, _focusedTarget.transform.position) <= 1)
                    Handle_BeamServerParams();
            }
        }

        // On the server the hitbox is refreshed every frame whenever it exists, whatever the
        // linecast found.
        if (isServer && _beamHitBox != null)
        {
            Handle_BeamServerParams();
        }
    }

    [ServerCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Handle_BeamServerParams()
    {
        // Switches the hitbox collider on the first time through, then hands the hitbox the
        // current target, which may be null.
        if (_beamHitBox != null && _beamHitBox._collider.enabled == false)
            _beamHitBox._collider.enabled = true;

        _beamHitBox.SetEntityBaseStats(null, _focusedTarget);
    }

    [ServerCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerStay(Collider other)
    {
        // Server only, via ServerCallback; colliders without a Player component are ignored.
        Player _otherPlayer = other.GetComponent<Player>();

        if (_otherPlayer == null)
            return;

        // Players are gathered only while there is no target. Once a target exists, anyone still
        // inside is removed again, so the list does not hold bystanders.
        if (_focusedTarget == null)
        {
            if (!_playersWithinRadius.Contains(_otherPlayer))
                _playersWithinRadius.Add(_otherPlayer);
        }
        else
        {
            if (_playersWithinRadius.Contains(_otherPlayer))
                _playersWithinRadius.Remove(_otherPlayer);
        }

        if (_aSrc_alert.isPlaying == false)
            _aSrc_alert.Play();
    }

    [ServerCallback]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerExit(Collider other)
    {
        Player _otherPlayer = other.GetComponent<Player>();

        if (_otherPlayer == null)
            return;

        // Losing the target clears the SyncVar, so clients turn their beam off, and re-enables
        // detection. The alert sound stops whenever any player leaves.
        if (_otherPlayer == _focusedTarget)
        {
            _focusedTarget = null;
            _detectionCollider.enabled = true;
        }

        if (_playersWithinRadius.Contains(_otherPlayer))
            _playersWithinRadius.Remove(_otherPlayer);

        if (_aSrc_alert.isPlaying == true)
            _aSrc_alert.Stop();
    }
}
