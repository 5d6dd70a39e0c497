/*
 * Drives a door by setting the target index of a LerpPosition. The server-only open and close
 * calls flip the synced open flag and point both the current and starting index at 1 or 0. On each
 * play-mode validate, the index follows the flag at speed 10. On the first Update with
 * _initIndexSwitch set, a one-shot coroutine waits a short delay and then sets the index to 0 and
 * the speed to 7.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class DoorTrigger : NetworkBehaviour
{
    
    [Header("Door Trigger Parameters")]
    [SerializeField] public LerpPosition _doorLerpPosition;
    [SerializeField] public float _timeBeforeIndexSet = 0.4f;

    [SyncVar] public bool _isOpen;
    /// <summary>
    /// Cleared by the first Handle_DoorLerpPosition call, so the delayed index coroutine starts
    /// only once per instance unless something sets it again.
    /// </summary>
    public bool _initIndexSwitch = true;

    [ServerCallback]
    public void Server_OpenDoor()
    {
        // The flag guard makes repeated open calls no-ops, so the indices are only written on a
        // real change.
        if (!_isOpen)
        {
            _isOpen = true;
            // The door heads for its open point; the starting index keeps it open on a reload.
            _doorLerpPosition._startingIndex = 1;
            _doorLerpPosition.CurrentIndex = 1;
        }
    }

    [ServerCallback]
    public void Server_CloseDoor()
    {
        if (_isOpen)
        {
            _isOpen = false;
            _doorLerpPosition._startingIndex = 0;
            _doorLerpPosition.CurrentIndex = 0;
        }
    }

    public override void OnValidate()
    {
        base.OnValidate();

        if (Application.isPlaying)
        {
            if (!_isOpen)
            {
                _doorLerpPosition.Set_LerpSpeed(10f);
                _doorLerpPosition.CurrentIndex = 0;
            }
            else
            {
                _doorLerpPosition.Set_LerpSpeed(10f);
                _doorLerpPosition.CurrentIndex = 1;
            }
        }
    }

    public void Update()
    {
        Handle_DoorLerpPosition();
    }

    public void Handle_DoorLerpPosition()
    {
        if (_initIndexSwitch)
        {
            _initIndexSwitch = false;
            StartCoroutine(Init_DoorIndex(0));
        }
    }

    public IEnumerator Init_DoorIndex(int _i)
    {
        yield return new WaitForSeconds(_timeBeforeIndexSet);

        _doorLerpPosition.CurrentIndex = _i;
            _doorLerpPosition.Set_LerpSpeed(7f);

        yield break;
    }
    
}
