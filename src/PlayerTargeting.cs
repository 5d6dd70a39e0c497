using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Mirror;
using TMPro;

public partial class PlayerTargeting : NetworkBehaviour
{
    public Player _player = null;
    public PlayerMove _pMove = null;
    public PlayerCombat _pCombat = null;
    public PlayerSound _pSound = null;
    public StatusEntity _playerStatus = null;
    public CameraFunction camFunc = null;

    [Header("Entity Targeting")]
    //Time when Camera Lock 
    [SerializeField]
    public float _targeterCastLength;

    [Header("Camera Parameters")]
    //Camera Recentering in Default Back Position
    [SerializeField]
    public float _clampCameraTargeting_low;
    //Camera Recentering in Default Back Position
    [SerializeField]
    public float _clampCameraTargeting_high;
    //Camera Recentering Speed
    [SerializeField]
    public float _cameraTargetingSmooth;
    //Camera adjustments for where the camera points when targeting targets.
    [SerializeField]
    public float _aimAdjust;


    //Raycast Hit first registry point.
    public Vector3 _hitPoint;


    [Header("Targeted Entity Params")]
    //Unique Instantiate place for Selected Entity + Primary Cache Data Launching point. //Syncvars
    [SyncVar]
    public NetworkIdentity _syncSelectedEntity;

    //Local Cache Physics Point of a raycast; Storage only to transfer data.
    public StatusEntity _foundEntity;

    //SINGLE Points to ONLY 1 SELECTED ENTITY (Mob, NPC, Player) Locally. - CACHES STORAGE
    public StatusEntity _targetedEntity;

    //Local Check Targetig State. Back up mechanism.
    public bool _isTargetingEntity;

    //Calculates Targeting Distance
    public float _targetDistance;

    //Input Buffer Boolean
    public bool tabTargetBuffer = false;

    //Targeting key press captured in Update, consumed in FixedUpdate.
    private bool _targetKeyPressed = false;

    //Searching Reticle
    [Header("Lockon Reticle")]
    [SerializeField]
    public Transform _lockonReticleTransform;

    //Lockon reticle
    [SerializeField]
    public Transform _lockonArrowTransform;


    public void Awake()
    {
        _player = GetComponent<Player>();
        _pMove = GetComponent<PlayerMove>();
        _pCombat = GetComponent<PlayerCombat>();
        _pSound = GetComponentInChildren<PlayerSound>();
        _playerStatus = GetComponent<StatusEntity>();
    }


    public void Start()
    {
        if (hasAuthority)
        {
            camFunc = CameraFunction._current;
        }

        //Delay Start Input Buffer - AVOID DEAD CLIENTS.
        StartCoroutine(InputBuffer());
    }


    public void Update()
    {
        if (hasAuthority)
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                _targetKeyPressed = true;
            }

            //Client Entitiy Cache Targeting 
            if (_isTargetingEntity == true)
            {
                // While locked on, the reticle follows the target and the mouse aim rotation is
                // skipped.
                Client_EntityTargeting();
            }
            else
            {
                //Rotate to mouse position
                Client_ProjectileAimRotation();
            }
        }
    }


    public void FixedUpdate()
    {
        //----------------Targeting Override Script

        if (hasAuthority)
        {
            // Key-down is captured in Update and consumed here on the next physics step.
            bool _pressed = _targetKeyPressed;
            _targetKeyPressed = false;
            if (_pressed && gameObject.GetComponent<CharacterController>().isGrounded == true)
            {
                //Command Separator for Entity Targeting
                NetworkIdentity _nId = null;

                //Attack Targeting Launch
                if (_pCombat._currentTarget != null && _pCombat._currentTarget.TryGetComponent(out StatusEntity _singledEntity))
                {
                    _nId = _singledEntity.netIdentity;
                }
                else
                {
                    // Returning here skips the command when there is no combat target or it has no
                    // StatusEntity.
                    return;
                }

                if (_nId != null)
                {
                    Cmd_TargetSyncCreep(_nId);
                    // Locally locked on: the reticle follows it.
                    (_targetedEntity, _isTargetingEntity) = (_singledEntity, true);
                }
            }
        }
    }


    //Client Cache Function for Projectile Spell Cast Exclusives.
    [ClientCallback]
    public void Client_ProjectileAimRotation()
    {
        //Aim Player
        if (hasAuthority && _isTargetingEntity == false)
        {
            // Ray starts from the player's own facing, so it aims at whatever lies straight ahead.
            Ray _ray = new Ray(transform.position, transform.forward);
            RaycastHit _hit;

            if (Physics.Raycast(_ray, out _hit))
            {
                //Cache Ray Hit
                _hitPoint = _hit.point;
                // The entity aimed at is the one the lock-on key singles out.
                _foundEntity = _hit.collider.GetComponentInParent<StatusEntity>();
                _pCombat._currentTarget = _foundEntity != null ? _foundEntity.gameObject : null;

                //The higher the _aimAdjust, the more the player aims up.
                //Calculate where im aiming
                Vector3 _dir = new Vector3(_hit.point.x, transform.position.y + _aimAdjust, _hit.point.z) - transform.position;
                //Calculate only the Y axis to move.
                _dir.Normalize();

                // Moves toward the target rotation at _turnRate times frame time; a value of 1 or
                // more snaps straight there.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(_dir, transform.up), _pMove._turnRate * Time.deltaTime);
            }
        }
    }


    //Command Sync for Creeps : Network Authorize
    [Command]
    public void Cmd_TargetSyncCreep(NetworkIdentity nId)
    {
        // Any client command can set this SyncVar to whatever identity it sends.
        _syncSelectedEntity = nId;
    }


    //Client Reticle Function
    [ClientCallback]
    public void Client_EntityTargeting()
    {
        if (_pCombat._lockonTargetIndicator.activeSelf == false)
        {
            _pCombat._lockonTargetIndicator.SetActive(true);
        }

        //Manage Lockon Reticle : _lockonReticleTransform
        _lockonReticleTransform.transform.position = _targetedEntity.transform.position;
        // Keeps the reticle's X and Z and turns its Y to the player's heading plus 90 degrees.
        _lockonReticleTransform.transform.eulerAngles = new Vector3(_lockonReticleTransform.transform.eulerAngles.x, transform.transform.eulerAngles.y + 90, _lockonReticleTransform.transform.eulerAngles.z);

        //Manage lockon Arrow: _lockonArrowTransform
        _lockonArrowTransform.transform.position = _targetedEntity.transform.position;
    }


    [ClientCallback]
    public void Client_EndTarget()
    {
        //Call Cancel Reticle
        if (_isTargetingEntity == false)
        {
            // Hides the indicator only after the targeting flag is cleared.
            if (_pCombat._lockonTargetIndicator.activeSelf == true)
            {
                _pCombat._lockonTargetIndicator.SetActive(false);
            }
        }
    }


    //Delay Input Buffer to prevent dead ground clients spawning.
    public IEnumerator InputBuffer()
    {
        // Waits a short delay before forcing the tab override so spawning can finish first.
        yield return new WaitForSeconds(0.01f);

        //MANUAL SPAWN CHECK
        if (hasAuthority)
        {
            //Forced Override Tab
            ForcedOverride_Tab();
        }
    }
}
