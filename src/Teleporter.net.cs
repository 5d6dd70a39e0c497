using System.Collections;
using UnityEngine;

public partial class Teleporter : MonoBehaviour
{
    /// <summary>
    /// The parent the teleport point starts under; arenas detach the point while they run and put
    /// it back here.
    /// </summary>
    public Transform _pointTransformDefParent;

    [SerializeField] public float _teleportDelay = 0.25f;
    [SerializeField] public float _teleportCooldown = 1f;

    public void OnEnable()
    {
        if (_pointTransformDefParent == null && _teleportPoint != null)
            _pointTransformDefParent = _teleportPoint.parent;
    }

    /// <summary>
    /// Moves the entrant to the teleport point after a short delay, with the teleporter's sound and
    /// effect; a character controller is switched off around the move so it does not undo it. The
    /// buffer is cleared after the cooldown so the next entrant can use the teleporter.
    /// </summary>
    public IEnumerator TeleportSourceCoroutine(GameObject _source)
    {
        if (_aSrc != null)
            _aSrc.Play();
        if (_teleporterEffect != null)
            _teleporterEffect.Play();

        yield return new WaitForSeconds(_teleportDelay);

        if (_source != null && _teleportPoint != null)
        {
            CharacterController _controller = _source.GetComponent<CharacterController>();
            bool _controllerWasEnabled = _controller != null && _controller.enabled;
            if (_controllerWasEnabled)
                _controller.enabled = false;
            _source.transform.position = _teleportPoint.position;
            _source.transform.rotation = _teleportPoint.rotation;
            if (_controllerWasEnabled)
                _controller.enabled = true;
        }

        yield return new WaitForSeconds(_teleportCooldown);
        Reset_TeleportBuffer();
    }
}
