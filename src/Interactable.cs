using Mirror;
using UnityEngine;

/// <summary>
/// World object a player can open or pick up (dropped items, gold bags). Tagged to the player it
/// belongs to; destroys itself after a while unless the timer is disabled.
/// </summary>
public class Interactable : MonoBehaviour
{
    public NetworkIdentity _taggedID;
    [Tooltip("Currency held by a gold bag; 0 for plain items.")]
    public int _coinAmount;
    public bool _openInteractableImmediately;
    public bool _disableDestroyTimer;
    public float _destroyTime = 60f;
    public bool _isOpened;

    public void Update()
    {
        if (_openInteractableImmediately && !_isOpened)
            _isOpened = true;

        if (_disableDestroyTimer)
            return;
        _destroyTime -= Time.deltaTime;
        if (_destroyTime <= 0f)
            Destroy(gameObject);
    }
}
