/*
 * Moves an object among a list of point transforms. In manual mode it heads toward the current
 * index while its interact trigger is on, or until it arrives; in auto mode it loops through the
 * points by advancing the index on arrival. Points come from the serialized list or from the
 * object's children, collected in Awake before Start snaps to the starting index. Other scripts
 * steer it by setting CurrentIndex and the speed, and contact with moving Environment bodies stops
 * them and can advance the index.
 */
using System.Collections.Generic;
using UnityEngine;

using Mirror;

public partial class LerpPosition : MonoBehaviour
{

    public NetworkTransformUnreliable _netTransform;

    [Header("Lerp Transform")]
    [SerializeField] public float _lerpSpeed = 10f;
    [SerializeField] public bool _isSmoothLerp;
    [SerializeField] public bool _autoMove;
    [SerializeField] public bool _switchIndexOnWallCollide;

    public bool _isMoving;

    [Header("Trigger Relation")]
    [SerializeField] public NetTrigger _interactTrigger;

    public int CurrentIndex
    {
        get
        {
            return _currentIndex;
        }
        set
        {
            _currentIndex = value;
        }
    }

    [Header("Position Points")]
    [SerializeField] public int _startingIndex;
    [SerializeField] public bool _collectChildPoints;
    [SerializeField] public List<Transform> _positionIndex;
    public int _currentIndex;

    [Header("Audio")]
    [SerializeField] public AudioSource _aSrc;
    [SerializeField] public AudioClip _beginMove;
    [SerializeField] public AudioClip _moveLoop;
    [SerializeField] public AudioClip _endMove;
    public AudioSource[] _audioCache;

    public void Awake()
    {
        // Keeps the Inspector flag; children are also collected when no points were serialized.
        _collectChildPoints = _collectChildPoints || _positionIndex == null || _positionIndex.Count == 0;

        Init_ExtractPositionIndex();
    }

    public void Start()
    {
        Apply_PositionIndex(_startingIndex);
    }

    public void Init_ExtractPositionIndex()
    {
        if (_collectChildPoints)
        {
            int _childCount = this.transform.childCount;
            _positionIndex = new List<Transform>();

            for (int i = 0; i < _childCount; i++)
            {
                _positionIndex.Add(this.transform.GetChild(i));
            }
        }
    }

    public void Apply_PositionIndex(int _index)
    {
        CurrentIndex = _index;
        // Teleports without interpolation; an index outside the list throws.
        transform.position = _positionIndex[_currentIndex].position;
    }

    public void Next_PositionIndex()
    {
        // Wraps to 0 after the last point: with 3 points the index goes 0, 1, 2, 0.
        if (CurrentIndex + 1 != _positionIndex.Count)
        {
            CurrentIndex++;
        }
        else
        {
            CurrentIndex = 0;
        }
    }

    public void Set_LerpSpeed(float _speed)
    {
        _lerpSpeed = _speed;
    }

    public void Update()
    {
        Handle_MoveToPosition();
        Handle_AudioSource();
    }

    public void Handle_MoveToPosition()
    {
        if (!_autoMove)
        {
            // Moves whenever the trigger is on. With the trigger off, it keeps going toward an
            // unreached point unless wall-collide switching is on. A smooth lerp also keeps going
            // while farther than about 0.22 units (squared distance 0.05).
            if (_interactTrigger._isOn || (!_interactTrigger._isOn && !_switchIndexOnWallCollide && transform.position != _positionIndex[_currentIndex].position) || (_isSmoothLerp && (transform.position - _positionIndex[_currentIndex].position).sqrMagnitude >= 0.05f))
            { 
                
                if (_isSmoothLerp)
                {
                    // Lerps by deltaTime / speed, so here a larger speed value is slower: at speed
                    // 10 and 60 fps each frame closes about 1/600 of the remaining gap, which
                    // shrinks geometrically.
                    transform.position = Vector3.Lerp(transform.position, _positionIndex[CurrentIndex].position, Time.deltaTime / _lerpSpeed);
                }
                else
                {
                    // MoveTowards treats speed as units per second and stops on the point, which
                    // lets the equality checks pass.
                    transform.position = Vector3.MoveTowards(transform.position, _positionIndex[CurrentIndex].position, _lerpSpeed * Time.deltaTime);   
                }
            }
        }
        else
        {
            // Arrival advances the index before this frame's move, so the object heads on to the
            // next point without pausing.
            if ((_isSmoothLerp && (transform.position - _positionIndex[_currentIndex].position).sqrMagnitude < 0.05f) || (!_isSmoothLerp && transform.position == _positionIndex[_currentIndex].position))
            {
                Next_PositionIndex();
            }

            if (_isSmoothLerp)
            {
                transform.position = Vector3.Lerp(transform.position, _positionIndex[CurrentIndex].position, Time.deltaTime / _lerpSpeed);
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, _positionIndex[CurrentIndex].position, _lerpSpeed * Time.deltaTime);  
            }
        }
    }

    // Check to see if the lerp position is waiting for a wall collision
    public void OnCollisionStay(Collision collision)
    {
        if (collision.transform.tag == "Environment")
        {
            Rigidbody _collideRb = collision.rigidbody;
            if (_collideRb != null && _collideRb.isKinematic == false)
            {
                // Zeroes the touching body's velocity on every contact frame. With the trigger
                // off, this also marks the mover stopped and, if configured, sends it to the next
                // point.
                _collideRb.velocity = Vector3.zero;

                if (!_interactTrigger._isOn)
                {
                    _isMoving = false;

                    if (_switchIndexOnWallCollide)
                    {
                        Next_PositionIndex();
                    }
                }
                else
                {
                    _isMoving = true;
                }
            }
        }
    }

    
    public void OnDrawGizmos()
    {
        for (int i = 0; i + 1 < _positionIndex.Count; i = i + 1)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(_positionIndex[i].position, _positionIndex[i + 1].position);
        }
        
    }
}
