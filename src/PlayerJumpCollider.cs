using UnityEngine;

/// <summary>
/// Jump pad. Sets the player's air velocity along their own facing and scales global gravity.
/// </summary>
public class PlayerJumpCollider : MonoBehaviour
{
    // This script make the player propel towards it forward for abit

    [SerializeField] public float _upwardsForce; // the force added upwards
    [SerializeField] public float _forwardForce; // forward force
    [SerializeField] public float _gravityMod; // gravity on player mod
    [SerializeField] public bool _onlyWorkMidAir; // only work if the players is mid air
    /// <summary>
    /// Seconds between launches while the player stays inside the collider.
    /// </summary>
    [SerializeField] public float _colliderBufferTime;
    public float _currentBuffer;
    private static bool _baseGravitySet;
    private static Vector3 _baseGravity;

    public void Update()
    {
        // update buffer
        if(_currentBuffer >= 0)
        {
            _currentBuffer -= Time.deltaTime;
        }
    }

    // on Triggers if there is buffer to spare
    public void OnTriggerStay(Collider other)
    {
        // Physics.gravity is global and is set to the original gravity times the mod on each launch.
        if (other.gameObject.GetComponent<Player>() && _currentBuffer <= 0
            && (!_onlyWorkMidAir || !other.gameObject.GetComponent<Player>()._pMove._playerController.isGrounded))
        {
            // reset buffer
            _currentBuffer = _colliderBufferTime;

            // Get the player
            Player _localPlayer = other.gameObject.GetComponent<Player>();

            // add force upwards
            _localPlayer._pMove.Init_Jump(_upwardsForce, _forwardForce, 1f);

            // modify player gravity
            if (!_baseGravitySet)
            {
                _baseGravity = Physics.gravity;
                _baseGravitySet = true;
            }
            Physics.gravity = _baseGravity * _gravityMod;
        }
    }
}
