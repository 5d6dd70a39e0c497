using System;
using UnityEngine;

/// <summary>
/// Tracks the player's contact with water volumes (trigger colliders tagged "Water"): on the
/// surface, sliding over it, submerged, head under water, or sinking into it.
/// </summary>
public class PlayerWater : MonoBehaviour
{
    public Player _player;

    [Header("Water Detection")]
    [SerializeField] public float _submergeDepth = 0.5f;
    [SerializeField] public float _headHeight = 1.6f;
    public PlayerWaterSphere _wBall;
    public PlayerWaterSphere _waterFootCheck;
    // the splash effect played when the player jumps or moves in the water.
    public ParticleSystem _settings;

    [Header("Water State")]
    public bool _isOnWater;
    public bool _isSliding;
    public bool _isSubmerged;
    public bool _isUnderWater;
    public bool _isFallingInWater;

    public Collider _currentWater;
    public float _waterSurfaceHeight;
    float _lastHeight;

    public void Awake()
    {
        if (_player == null)
            _player = GetComponentInParent<Player>();
        _lastHeight = transform.position.y;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Water"))
            return;

        _currentWater = other;
        _waterSurfaceHeight = other.bounds.center.y + other.bounds.size.y * 0.5f;
    }

    public void OnTriggerExit(Collider other)
    {
        if (other == _currentWater)
            _currentWater = null;
    }

    /// Plays a water effect `_count` times over (a burst); `_atSurface` places it on the water surface under the player.
    public void Request_Emit(ParticleSystem _effect, int _count, bool _atSurface)
    {
        if (_effect == null || _count <= 0)
            return;

        if (_atSurface && _isOnWater)
            _effect.transform.position = new Vector3(transform.position.x, _waterSurfaceHeight, transform.position.z);
        else
            _effect.transform.position = transform.position;

        _effect.Stop();
        _effect.Play();
    }

    public void Update()
    {
        float _height = transform.position.y;
        _isOnWater = _currentWater != null;

        // below the surface by more than the submerge depth counts as in the water, the head under it as diving.
        _isSubmerged = _isOnWater && _height < _waterSurfaceHeight - _submergeDepth;
        _isUnderWater = _isOnWater && _height + _headHeight < _waterSurfaceHeight;
        _isSliding = _isOnWater && !_isSubmerged;
        _isFallingInWater = _isOnWater && !_isUnderWater && _height < _lastHeight;

        if (_wBall != null && _wBall._sphereCollider != null)
            _wBall._sphereCollider.enabled = _isSliding;

        _lastHeight = _height;
    }
}

/// A sphere used to sense the water surface (the sliding ball, the foot check).
[Serializable]
public class PlayerWaterSphere
{
    public SphereCollider _sphereCollider;
    public Rigidbody _rb;
}
