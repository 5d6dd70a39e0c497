using UnityEngine;

public class CreepPushCollision : MonoBehaviour
{
    public Creep _parentCreep;
    public Collider _physicalCollider;

    [SerializeField]
    public float _pushJumpBuffer;

    public void Awake()
    {
        _physicalCollider = gameObject.GetComponent<MeshCollider>();
    }

    public void FixedUpdate()
    {
        // Push cooldown counts down in seconds; Time.deltaTime gives the fixed step inside
        // FixedUpdate.
        if (_pushJumpBuffer > 0)
        {
            _pushJumpBuffer -= 1 * Time.deltaTime;
        }
    }

    // Checking for collisions with other creeps.
    // If a creep has loads of creeps hugging up against it, it will push itself to make room for the growing mass.
    public void Init_CollisionCheck(Collider _collider)
    {
        //Nullcheck
        if (_collider == null) return;

        if (_collider.CompareTag("Creep"))
        {
            if (_pushJumpBuffer > 0) return;

            Creep _creep = _collider.GetComponent<Creep>();

            //Some Nullchecks
            if (_creep == null) return;
            // A creep never pushes off its own colliders.
            if (_creep.netIdentity == _parentCreep.netIdentity) return;

            GameObject _spawnObject = _creep._parentCreepSpawner._dropPointObject;

            // The spawner drop point is moved by 0, 1 or 2 times the offset, in either direction,
            // and the force pushes this creep away from the creep it touches.
            int _randSide = Random.Range(0, 2);
            Vector3 _originalDropPoint = _spawnObject.transform.position;
            Vector3 _dirVector = gameObject.transform.position - _spawnObject.transform.position;
            int _v3Increase = Random.Range(0, 3);

            Rigidbody _rb = GetComponentInParent<Rigidbody>();

            switch (_randSide)
            {
                case 0: _spawnObject.transform.position += _dirVector * _v3Increase; break;
                case 1: _spawnObject.transform.position -= _dirVector * _v3Increase; break;
            }

            _rb.AddForce(gameObject.transform.position - _collider.transform.position, ForceMode.Force);
            // The shared drop point is moved back to where it was afterwards.
            _spawnObject.transform.position = _originalDropPoint;

            // Two-second cooldown before this creep can push again.
            _pushJumpBuffer = 2;
        }
    }
}
