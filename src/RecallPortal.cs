using UnityEngine;
using Mirror;

/// <summary>
/// Interacting with the portal sends the local player back to the scene in _scenePortal and records
/// it as the last saved scene.
/// </summary>
public class RecallPortal : MonoBehaviour, IInteractable
{
    [Header("Recall Portal")]
    public ScenePortalData _scenePortal;
    [SerializeField] public Collider _triggerCollider;
    [SerializeField] public ParticleSystem[] _portalParticleEffects;
    [SerializeField] public AudioSource[] _portalSounds;
    public bool _isPortalOpen;
    public float _commandBuffer;

    public void Update()
    {
        _commandBuffer += Time.deltaTime;
    }

    public void Handle_RecallPortal()
    {
        if (_isPortalOpen)
        {
            if (PlayerManager.singleton._localPlayer)
            {
                // The connection is marked ready before the scene check, so it stays ready even
                // when the player is already in the target scene.
                ClientScene.Ready(PlayerManager.singleton._localPlayer._conn);

                // Being already in the portal's scene returns early, so deregistration and the
                // save update are skipped.
                if ((int)PlayerManager.singleton._localPlayer.NetworkmatchChange == (int)_scenePortal._gameScene)
                {
                    return;
                }
                else
                {
                    PlayerManager.singleton._localPlayer.TargetLoadPreviousScene(PlayerManager.singleton._localPlayer._conn, _scenePortal);
                    ClientScene.AddPlayer(PlayerManager.singleton._localPlayer._conn);
                }

                PlayerManager.singleton._localPlayer.DeregisterFromGame(_scenePortal);
                PlayerManager.singleton._localPlayer.Portal_DeregisterFromGame(_scenePortal);
                SaveManager.singleton._lastSavedScene = _scenePortal;
            }
        }
    }

    /// <summary>
    /// The interact entry point ignores the passed identity and always acts on the local player.
    /// </summary>
    public void Init_PickupItem(NetworkIdentity _netID)
    {
        Handle_RecallPortal();
    }
}
