/*
 * Ties a surface's ledge-climb permission to its Inspector value: Awake saves that value, and
 * Update restores it every frame while no LerpPosition is attached.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class GroundType : MonoBehaviour
{
    public GroundMaterial groundMaterial;
    public bool _canLedgeClimb;
    public bool _noForwardForceOnLedgeJump;
    public bool _originallyCanLedgeClimb;
    public LerpPosition _lerpPos;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _originallyCanLedgeClimb = _canLedgeClimb;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Changes made by other code to _canLedgeClimb persist only while a LerpPosition is
        // assigned.
        if(!_lerpPos)
            _canLedgeClimb = _originallyCanLedgeClimb;
        
    }
}

public enum GroundMaterial { WOOD, GRASS, FLOORBOARD, STONE, SAND, TILE, WATER }
