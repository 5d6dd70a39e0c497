using UnityEngine;

/// <summary>
/// Ladder state of a physics-driven character: whether it is on a ladder, may move along it, is
/// jumping, and the animator that plays its climb/jump states.
/// </summary>
public class PlayerCharControl : MonoBehaviour
{
    public bool _isOnLadder;
    public bool _allowLadderMove;
    public bool _isJumping;
    public Animator _controllerAnim;

    public void Awake()
    {
        if (_controllerAnim == null)
            _controllerAnim = GetComponentInChildren<Animator>();
    }
}
