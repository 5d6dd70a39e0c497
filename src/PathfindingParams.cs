using UnityEngine;

/// <summary>Movement settings a creep hands its pathfinder when it spawns.</summary>
[System.Serializable]
public class PathfindingParams
{
    public float _velocity = 4f;
    public float _maxVelocity = 6f;
    public float _wanderRadius = 10f;
}
