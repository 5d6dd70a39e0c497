/*
 * Drives the third-person camera rig. Update turns mouse and stick input into yaw and pitch and
 * rotates this transform. LateUpdate then places Camera.main at the follow object's local position
 * plus positionAdjust, or at _cameraMarker when the camera is unlocked. The static _current, set
 * in Awake, is read by CameraCollision and CameraWaterDetector. CameraReset and
 * Target_PrepareCameraReset restore the pitch and offset, the latter taking its limits from
 * _currentProfile. Handle_CamReset_Lerp briefly raises _isLerpingReset, which suspends input
 * handling.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class CameraFunction : MonoBehaviour
{
    // ----------------------------------- V A R I A B L E S --------------------------------------------

    public static CameraFunction _current;

    //------ Miscalleneous
    public MilkShake.Shaker MyShaker;
    public MilkShake.ShakePreset ShakePreset;
    public MilkShake.ShakePreset _verticalShakePreset;

    //------ Serializefields
    [Header("Cameras")]
    public Camera _mainCamera;
    public Camera _UICamera;
    [Header("Transform Key")]
    [SerializeField] public Transform _CameraFollowObj;
    public Vector3 _overridePosition;
    public Vector3 _overrideRotation;
    /// <summary>
    /// When true, LateUpdate follows the object straight away and skips the title-screen and parent
    /// checks.
    /// </summary>
    public bool _initCameraOverride = false;
    public Vector3 positionAdjust;
    [Header("Control Values")]
    public float step;
    public float _clampAngleUp = 35;
    public float _clampAngleDown = -10;
    public float inputSensitivity = 5.0f;
    public float finalInputX;
    public float finalInputZ;
    public float _RotX;
    public float _RotY;   
    public Quaternion localRotation;
    public bool _unlockedCamera = false;
    public Transform _cameraMarker;     // fixed spot an unlocked camera is placed at
    public float _snapLoadCameraBuffer;
    public bool _isLerpingReset = false;
    /// <summary>
    /// The pitch that CameraReset writes into _RotX. With the default limits, the next input frame
    /// clamps -40 up to _clampAngleDown, which is -10.
    /// </summary>
    public float _cachedEuler = -40f;
    [Header("Profiles")]
    public CameraProfile _currentProfile;
    public CameraProfile _debugProfile;

    //-------------------------------------------------------------------------------
    //---------------------------------- M A N A G E M E N T --------------------------------
    //-------------------------------------------------------------------------------
    //---------------------------------- F U N C T I O N S --------------------------------
    //---------------------------------- E N G I N E ACTIONS --------------------------
    //-------------------------------------------------------------------------------

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _current = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // ----- shopkeeper macro
        if (_CameraFollowObj == null)
            return;

        // Input is ignored until a follow object is assigned.
        Handle_CameraControl();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Handle_CameraControl()
    {
        // Requires GameManager._current to exist; a paused game freezes camera input.
        if (GameManager._current._gameIsPaused == true)
            return;

        //---------------- EXE CAMERA ACTIONS
        if (_isLerpingReset == false)
        {
            if (Input.GetKeyDown(InputControlManager.current._resetCamera))
                CameraReset();

            float mouseX = Input.GetAxis("Mouse X");
            float mouseY = Input.GetAxis("Mouse Y");

            // Input.GetAxis throws when an axis name is not defined in the input settings. The
            // exception is logged and finalInputX/Z keep their previous values.
            try
            {
                finalInputX = Input.GetAxis("Horizontal") * 4.5f;
                finalInputZ = Input.GetAxis("Vertical") * 4.5f;
            }
            catch (Exception ex)
            {
                Debug.Log("Joystick - Horizontal / Vertical not set up" + ex);
            }

            // Pitch uses 1.5× the yaw sensitivity. Example: mouse Y 1, sensitivity 5 and a frame
            // of 0.02 s add 0.15 degrees.
            _RotY += mouseX * inputSensitivity * Time.deltaTime;
            _RotX += mouseY * inputSensitivity * Time.deltaTime * 1.5f;
            _RotX = Mathf.Clamp(_RotX, _clampAngleDown, _clampAngleUp);
            // The clamped pitch is negated into the Euler x.
            localRotation = Quaternion.Euler(-_RotX, _RotY, 0);
            transform.rotation = localRotation;

            // ---------------- LIMIT CAMERA INVERT 
            _RotX = -Mathf.DeltaAngle(0f, transform.localEulerAngles.x);
            // _RotX has just been re-read from the transform; an Euler x of -10 reads back as 10.
            // Values in (-8, 89) are clamped to [-3, 70] and then eased down by 0.2 per frame
            // above 1, or by 0.05 between 0.2 and 1. Example: 20 becomes 19.8. This branch applies
            // _RotX with a positive sign, while the else branch negates it.
            if (_RotX > -8 && _RotX < 89)
            {
                _RotX = Mathf.Clamp(_RotX, -3, 70);
                if (_RotX < 70 && _RotX > 1)
                    _RotX -= 0.2f;
                else if (_RotX <= 1 && _RotX > 0.2f)
                    _RotX -= 0.05f;

                localRotation = Quaternion.Euler(_RotX, _RotY, 0);
                transform.eulerAngles = new Vector3(_RotX, _RotY, 0);
            }
            else
            {
                // Angles outside that range, such as -10, are negated and applied as they are.
                localRotation = Quaternion.Euler(-_RotX, _RotY, 0);
                transform.localRotation = localRotation;
            }
        }
        else
        {
            // While a reset lerp is running, input is ignored and only the object's name is
            // logged.
            Debug.Log(gameObject.name);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CameraReset()
    {
        positionAdjust = new Vector3(0, 0, 0);
        // Yaw is left untouched; only the pitch and offset are reset.
        _RotX = _cachedEuler;
    }

    /// Before a player is moved to a new spawn: takes the current profile's framing and resets the view.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Target_PrepareCameraReset()
    {
        if (_currentProfile != null)
        {
            inputSensitivity = _currentProfile._inputSensitivity;
            _clampAngleUp = _currentProfile._clampAngleUp;
            _clampAngleDown = _currentProfile._clampAngleDown;
        }
        _snapLoadCameraBuffer = 0.5f;
        CameraReset();
        // Applied after CameraReset because CameraReset zeroes positionAdjust.
        if (_currentProfile != null)
            positionAdjust = _currentProfile._positionAdjust;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CameraReset_Lerp()
    {
        StartCoroutine(Handle_CamReset_Lerp());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Handle_CamReset_Lerp()
    {
        // A call made while a reset is already running just waits. Otherwise it nudges pitch by 8
        // × deltaTime and clears the flag after about 0.005 s.
        if (!_isLerpingReset)
        {
            _isLerpingReset = true;
            _RotX += 8 * Time.deltaTime;

            yield return new WaitForSeconds(0.005f);
            _isLerpingReset = false;
        }

        yield return new WaitForSeconds(0.005f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        // The override path bypasses every check below.
        if (_initCameraOverride == true)
        {
            FollowTargetObj();
            return;
        }

        // ---------- dont run during title screen 
        if (MainMenuManager._current && MainMenuManager._current._mainMenuCondition == MainMenuCondition.NO_STATE)
            return;

        // ---------- bug avoidance
        if (gameObject.transform.parent == null)
            return;

        // Runs every LateUpdate once a parent with a Player exists, so any positionAdjust set
        // elsewhere (for example by a profile) is replaced with (-30, 0, -100) in loadout or zero
        // otherwise.
        if (gameObject.transform.parent.GetComponent<Player>().isLoadOut == true)
            positionAdjust = new Vector3(-30, 0, -100);
        if (gameObject.transform.parent.GetComponent<Player>().isLoadOut == false)
            positionAdjust = new Vector3(0, 0, 0);

        // ---------- camera controller
        if (_unlockedCamera == false)
        {
            FollowTargetObj();
        }
        else if (_unlockedCamera == true)
        {
            // The marker's local position and local rotation are copied onto Camera.main; the
            // rotation is assigned as a world rotation.
            Camera.main.transform.localPosition = _cameraMarker.localPosition + positionAdjust;
            Camera.main.transform.rotation = _cameraMarker.localRotation;
            return;
        }
    }

    // -------------------------- follow player
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FollowTargetObj()
    {
        Transform _focusedTransform = null;

        // ---------- following local camera obj
        if (_focusedTransform == null)
        {
            // Camera.main takes the follow object's local position plus the offset, and its world
            // rotation.
            Camera.main.transform.localPosition = _CameraFollowObj.transform.localPosition + positionAdjust;
            Camera.main.transform.rotation = _CameraFollowObj.rotation;
        }
    }
}

/// Framing and control limits the camera takes when it is reset.
[Serializable]
public class CameraProfile
{
    /// <summary>
    /// Same defaults as CameraFunction's own sensitivity and pitch limits; these values are copied
    /// in by Target_PrepareCameraReset.
    /// </summary>
    public Vector3 _positionAdjust;
    public float _inputSensitivity = 5.0f;
    public float _clampAngleUp = 35;
    public float _clampAngleDown = -10;
}
