using UnityEngine;

/// <summary>
/// A tail whose feathers/bones swing with the player's motion; the chat bubble and name canvases
/// parented to it are listed so they can be hidden with it.
/// </summary>
public class PlayerFeatheryTail : MonoBehaviour
{
    public Canvas[] _dynamicChatBubbleNameUIParents = new Canvas[0];
    public bool _isTailMotionActivated = true;

    [Header("Tail Motion")]
    public Transform[] _tailBones = new Transform[0];
    [SerializeField] public float _swingAmount = 15f;
    [SerializeField] public float _swingSpeed = 6f;

    Vector3 _lastPosition;
    float _swing;

    public void Start() { _lastPosition = transform.position; }

    public void LateUpdate()
    {
        // the tail swings against the horizontal speed of the body, and settles back when motion is off.
        Vector3 _velocity = (transform.position - _lastPosition) / Mathf.Max(Time.deltaTime, 0.0001f);
        _lastPosition = transform.position;

        float _target = _isTailMotionActivated ? Mathf.Clamp(new Vector2(_velocity.x, _velocity.z).magnitude, 0f, 1f) * _swingAmount : 0f;
        _swing = Mathf.Lerp(_swing, _target, _swingSpeed * Time.deltaTime);

        foreach (Transform _bone in _tailBones)
        {
            if (_bone != null)
                _bone.localEulerAngles = new Vector3(-_swing, _bone.localEulerAngles.y, _bone.localEulerAngles.z);
        }
    }
}
