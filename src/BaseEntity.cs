using UnityEngine;

/// <summary>
/// An object spawned by a used consumable: launched from its owner along _attackVelocity toward
/// _targetPosition, then removed when it arrives or its lifetime ends.
/// </summary>
public class BaseEntity : MonoBehaviour
{
    [Header("Entity Launch")]
    public Vector3 _attackPosition;
    public Vector3 _attackVelocity;
    public Vector3 _targetPosition;
    [SerializeField] public float _launchSpeed = 12f;
    [SerializeField] public float _lifeTime = 5f;

    [Header("Entity Owners")]
    public GameObject _objectSpawnOwner;
    public GameObject _orientation;
    public GameObject _character;

    public bool _isLaunched;
    public float _currentLifeTime;

    public void Launch_Behaviour()
    {
        if (_orientation != null)
            transform.rotation = _orientation.transform.rotation;

        _currentLifeTime = _lifeTime;
        _isLaunched = true;
    }

    public void Update()
    {
        if (!_isLaunched)
            return;

        _currentLifeTime -= Time.deltaTime;
        transform.position = Vector3.MoveTowards(transform.position, _targetPosition, _launchSpeed * Time.deltaTime);

        if (_currentLifeTime <= 0 || transform.position == _targetPosition)
        {
            _isLaunched = false;
            Destroy(gameObject);
        }
    }
}
