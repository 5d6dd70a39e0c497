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
            if (Player._mainPlayer)
            {
                // The connection is marked ready before the scene check, so it stays ready even
                // when the player is already in the target scene.
                ClientScene.Ready(NetworkClient.connection);

                // Being already in the portal's scene returns early, so deregistration and the
                // save update are skipped.
                if (Player._mainPlayer._playerMapInstance != null && Player._mainPlayer._playerMapInstance._sceneName == _scenePortal._targetScene)
                {
                    return;
                }
                else
                {
                    Player._mainPlayer.Cmd_SceneTransport(_scenePortal._targetScene, _scenePortal._spawnPointTag, ZoneDifficulty.Normal);
                    ClientScene.AddPlayer(NetworkClient.connection);
                }

                // The left instance is no longer the one to return to; the portal's scene and spawn
                // become the recall point (the save's last scene).
                Player._mainPlayer._recalledMapInstance = _scenePortal._targetScene;
                Player._mainPlayer._recalledMapInstanceName = _scenePortal._targetScene;
                Player._mainPlayer._cachedSpawnPointTag = _scenePortal._spawnPointTag;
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

    /// <summary>
    /// Interacting with the portal uses it at once (no menu), within its command buffer.
    /// </summary>
    public void Init_OpenMenu(Player _p)
    {
        if (_p == null || _commandBuffer < 0.5f)
            return;
        _commandBuffer = 0;
        Handle_RecallPortal();
    }
}
