/*
 * Ends ladder climbing when an end-point collider of a non-kinematic rigidbody touches this cap;
 * the top cap matches LadderTopEnd tags and the bottom cap matches LadderBottomEnd. Both clear the
 * climbing flags on the parent PlayerCharControl. The top cap also plays the jump-end animation
 * and pushes the body upward unless it is already jumping.
 */
using UnityEngine;

public class LadderEndCap : MonoBehaviour
{
    
    [Header("Ladder End Cap")]
    public bool _bottomEndcap;
    [SerializeField] public float _topEndCapJumpForce = 1200f;

    public void Awake()
    {
        // An object with exactly this name also counts as the bottom cap; otherwise the
        // inspector flag decides.
        _bottomEndcap = _bottomEndcap || ((gameObject.name == "Ladder_Example_Root/LadderAnchor/EndCap_Bottom") ? true : false);
    }

    public void OnTriggerStay(Collider other)
    {
        if ((!_bottomEndcap && other.CompareTag("LadderTopEnd") || (_bottomEndcap && other.CompareTag("LadderBottomEnd"))))
        {
            Rigidbody _otherRb = other.GetComponent<Rigidbody>();

            if (_otherRb != null && !_otherRb.isKinematic)
            {
                other.transform.parent.GetComponent<PlayerCharControl>()._isOnLadder = false;
                other.transform.parent.GetComponent<PlayerCharControl>()._allowLadderMove = false;

                if (!_bottomEndcap && !other.transform.parent.GetComponent<PlayerCharControl>()._isJumping)
                {
                    other.transform.parent.GetComponent<PlayerCharControl>()._controllerAnim.Play("_Player_Jump_End", 0, 0);

                    // Drag is raised only around the AddForce call and set back to 0 right after,
                    // so the queued force is applied with drag at 0 when physics next steps.
                    _otherRb.drag = 5f;
                    _otherRb.AddForce(new Vector3(0, _topEndCapJumpForce, 0));
                    _otherRb.drag = 0f;
                }
            }
        }
    }

}
