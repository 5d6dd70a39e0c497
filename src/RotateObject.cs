/*
 * Turns an object in one of three ways. Update either spins it every frame by the
 * _rotX/_rotY/_rotZ rates, or, with _lerpRotation, eases its local Euler angles from the start
 * angles captured in OnEnable towards start plus those offsets, and Alter_RotationValues retargets
 * that ease. Iterate_Rotation, called from outside, sets the world rotation so that it trails the
 * parent's.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    [SerializeField, Range(-360f, 360f)] public float _rotX;
    [SerializeField, Range(-360f, 360f)] public float _rotY;
    [SerializeField, Range(-360f, 360f)] public float _rotZ;
    [SerializeField] public bool _ignoreX, _ignoreY, _ignoreZ;

    [Header("Rotation Interpolation")]
    [SerializeField] public bool _lerpRotation;
    [SerializeField] public float _lerpTime;

    public float startRotX, startRotY, startRotZ;
    public float endRotX, endRotY, endRotZ;

    [Header("Facing Follow")]
    public float _rotationLerpSpeed = 10f;  // how fast Iterate_Rotation turns the object after its parent's facing
    public bool _inTeleport;                // while set, the parent's facing is taken over at once
    Quaternion _followRotation;
    bool _isFollowing;

    // Called each frame by the owner (the player's model): the object lags behind its parent's turns and eases after them;
    // a scaled model turns slower in proportion to its size.
    public void Iterate_Rotation(bool _isScaledModel)
    {
        Quaternion _target = transform.parent ? transform.parent.rotation : transform.rotation;
        // For a scaled model the speed is divided by the Y scale, so 10 at scale 2 becomes 5; a
        // zero or negative scale keeps the plain speed.
        float _speed = _isScaledModel && transform.localScale.y > 0 ? _rotationLerpSpeed / transform.localScale.y : _rotationLerpSpeed;
        // The first call, and any call while _inTeleport is set, snaps to the target. Later calls
        // close a fraction speed × deltaTime of the remaining turn, e.g. 10 × 0.02 = 0.2.
        _followRotation = !_isFollowing || _inTeleport ? _target : Quaternion.Lerp(_followRotation, _target, _speed * Time.deltaTime);
        _isFollowing = true;
        transform.rotation = _followRotation;
    }

    public void OnEnable()
    {
        if (_lerpRotation)
        {
            Init_LerpValues();
            _lerpTime = 0;
        }
    }

    public void Update()
    {
        // Below normal time scale, including a pause at 0, the ease runs on unscaled time, so it
        // still finishes.
        if (_lerpRotation && Time.timeScale < 1)
        {
            _lerpTime += Time.unscaledDeltaTime;
            Handle_Rotation();
        }
        else if (_lerpRotation)
        {
            _lerpTime += Time.deltaTime;
            Handle_Rotation();
        }
        else
        {
            // A _rotY of 2 turns 60 degrees per second about the object's own axes.
            transform.Rotate(new Vector3(_rotX, _rotY, _rotZ) * Time.deltaTime * 30);
        }
    }

    public void Init_LerpValues()
    {
        startRotX = transform.localRotation.eulerAngles.x;
        startRotY = transform.localRotation.eulerAngles.y;
        startRotZ = transform.localRotation.eulerAngles.z;

        // End angles are relative to the local angles at enable time.
        endRotX = startRotX + _rotX;
        endRotY = startRotY + _rotY;
        endRotZ = startRotZ + _rotZ;
    }

    public void Alter_RotationValues(Vector3 _rot)
    {
        if (_lerpRotation)
        {
            _rotX = _rot.x;
            _rotY = _rot.y;
            _rotZ = _rot.z;

            // Start angles are kept, so new offsets count from the original start and the ease
            // restarts from there.
            endRotX = startRotX + _rotX;
            endRotY = startRotY + _rotY;
            endRotZ = startRotZ + _rotZ;
            _lerpTime = 0;
        }
    }

    public void Handle_Rotation()
    {
        Vector3 _targetRotation = Vector3.one;

        // X Rotation
        if (!_ignoreX)
        {
            // _lerpTime is the Lerp fraction itself, clamped to 0–1, so the ease takes one second:
            // start 0 and end 90 at 0.5 s give 45.
            _targetRotation.x = Mathf.Lerp(startRotX, endRotX, _lerpTime);
        }
        else
        {
            // An ignored axis keeps its current local angle.
            _targetRotation.x = transform.localRotation.eulerAngles.x;
        }

        // Y Ration
        if (!_ignoreY)
        {
            _targetRotation.y = Mathf.Lerp(startRotY, endRotY, _lerpTime);
        }
        else
        {
            _targetRotation.y = transform.localRotation.eulerAngles.y;
        }

        // Z Rotation
        if (!_ignoreZ)
        {
            _targetRotation.z = Mathf.Lerp(startRotZ, endRotZ, _lerpTime);
        }
        else
        {
            _targetRotation.z = transform.localRotation.eulerAngles.z;
        }


        // Set Rotation
        transform.localRotation = Quaternion.Euler(_targetRotation);
    }
}
