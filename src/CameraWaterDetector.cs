/*
 * Linecasts from this object to CameraFunction._current's follow object against layer 4 each
 * Update and on every trigger stay or exit; it needs that camera and its follow object to exist.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class CameraWaterDetector : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        Handle_CameraWaterDetector();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Handle_CameraWaterDetector()
    {
        // Only bit 4 is set, so only colliders on layer 4, Unity's built-in Water layer, are
        // tested.
        int _waterLayer = 1 << 4;
        bool _isWaterBetween = Physics.Linecast(this.transform.position, CameraFunction._current._CameraFollowObj.transform.position, _waterLayer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerStay(Collider other)
    {
        Handle_CameraWaterDetector();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerExit(Collider other)
    {
        Handle_CameraWaterDetector();
    }
}
