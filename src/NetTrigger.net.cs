using Mirror;
using UnityEngine;

public partial class NetTrigger : NetworkBehaviour, IInteractable
{
    [Header("Interaction / Counter Target")]
    [SerializeField] public Collider _triggerCast; // the collider players interact through
    public Vector3 _netTriggerPosition; // where a counter trigger fires, set by its caller

    /// <summary>
    /// On while the trigger's reset buffer runs after a firing, or once a player has interacted
    /// with it; lerping objects tied to it move while it is on.
    /// </summary>
    public bool _isOn => _triggerBuffer > 0f || _wasInteractedWith;

    [ServerCallback]
    public void Set_NetTriggerVar(Vector3 _position)
    {
        _netTriggerPosition = _position;
    }

    /// <summary>
    /// Counts one event (such as a creep death). When the counter reaches its maximum, the trigger
    /// moves to the set position and fires there.
    /// </summary>
    [ServerCallback]
    public void TriggerNetObject_Init()
    {
        if (!_triggerEnabled)
            return;

        Add_Counter();
        bool _reached = _maxCounter <= 0 || (_resetCounterAtMax ? CurrentCounter == 0 : CurrentCounter == _maxCounter);
        if (!_reached)
            return;

        transform.position = _netTriggerPosition;
        Fire_Trigger();
        if (_oneTimeOnly)
            Init_DisableTrigger();
    }

    /// <summary>
    /// A player pressed the interaction key on this trigger: it fires unless disabled or still in
    /// its reset buffer.
    /// </summary>
    [ServerCallback]
    public void Init_ExecuteTrigger(Player _player)
    {
        if (!_triggerEnabled || _triggerBuffer > 0f)
            return;

        _triggerMessage._interactingPlayer = _player;
        _wasInteractedWith = true;
        if (_player != null)
            _lastNetID = _player.netIdentity;
        Fire_Trigger();
        if (_oneTimeOnly)
            Init_DisableTrigger();
    }

    public void Fire_Trigger()
    {
        Init_OnTriggerEvent();
        if (!_oneTimeOnly)
            _triggerBuffer = _resetTimer;
        if (_activateTriggerAsrc != null)
            _activateTriggerAsrc.Play();
        if (_activateTriggerEffect != null)
            _activateTriggerEffect.Play();
    }

    /// <summary>
    /// Shows the trigger's message text only on the clients whose local player is among the nearby
    /// players, and only while the trigger is enabled.
    /// </summary>
    [ClientRpc]
    public void RpcSendTextMessage(GameObject _triggerObject, Player[] _nearbyPlayers)
    {
        if (_triggerObject != gameObject || _triggerMessage == null || _triggerMessage._triggerText == null)
            return;

        bool _isNearby = false;
        foreach (Player _p in _nearbyPlayers)
        {
            if (_p != null && _p == Player._mainPlayer)
                _isNearby = true;
        }
        _triggerMessage._triggerText.gameObject.SetActive(_isNearby && _triggerEnabled && !_deactivateTrigger);
    }
}
