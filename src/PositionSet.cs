using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Keeps this transform on target each frame, optionally copying LookDirection's rotation.
/// </summary>
public class PositionSet : MonoBehaviour
{

    [Header("Transform Key")]
    public Transform target;
    public Transform LookDirection;
    public Vector3 positionAdjust;
    public bool SetRotation;
    public bool SetRotation_ToCameraRotation;
    public bool SetToPlayer;
    public bool lookAtPlayer;
    public bool useLocalPosition;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // position
        if (SetRotation == false)
        {
            // Sets the world position first; useLocalPosition then overwrites it with the target's
            // local position plus the adjustment (for an object under the target's parent).
            transform.position = target.position + positionAdjust;

            if (useLocalPosition == true)
                transform.localPosition = target.localPosition + positionAdjust;
        }
        else
        {
            // ---------- set position and rotation 
            transform.position = target.position;
            transform.rotation = LookDirection.transform.rotation;

            if (useLocalPosition == true)
                transform.localPosition = target.localPosition + positionAdjust;
        }
    }
}
