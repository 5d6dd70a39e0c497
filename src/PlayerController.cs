using UnityEngine;

/// <summary>
/// Defensive input state of a player, read when a hit lands: blocking is mirrored from its combat
/// script each frame; the guardian counter is set while a counter stance is held.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [System.Serializable]
    public class InputState
    {
        public bool _isBlocking;
        public bool _guardianCounter;
    }

    public InputState _input = new InputState();
    public PlayerCombat _pCombat;

    public void Awake()
    {
        _pCombat = GetComponent<PlayerCombat>();
    }

    public void Update()
    {
        if (_pCombat != null)
            _input._isBlocking = _pCombat._isBlocking;
    }
}
