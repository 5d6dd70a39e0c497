/*
 * Condition that moves its target to another scene when it ends; Init and Update do nothing. At
 * End, only an enabled StatusEntity with a client connection is moved: a Player goes through the
 * network manager's portal path at its own zone difficulty, and an NPC Creep is sent through
 * MapInstancingManager from its current scene at Normal difficulty.
 */
using UnityEngine;
using Mirror;

[CreateAssetMenu(fileName = "sceneTransferCondition_", menuName = "ScriptableObjects/Buffs and Conditions/Scene Transfer Condition", order = 0)]
public class ScriptableSceneTransferCondition : ScriptableCondition
{
    [Header("Scene Transfer Condition")]
    [Scene]public string _sceneToTransfer;
    public string _spawnTag;
    public bool _spawnRecallPortal;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Init_ConditionEffect(StatusEntity _targetEntity, StatStruct _parentStatStruct)
    {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Update_ConditionEffect(StatusEntity _targetEntity, ConditionData _conDat)
    {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void End_ConditionEffect(StatusEntity _targetEntity)
    {
        // Both guards leave the entity where it is, so the transfer is skipped for a disabled
        // component or an entity with no client connection.
        if (_targetEntity.enabled == false)
            return;

        if (_targetEntity.connectionToClient == null)
            return;
        
        // Tags other than Player and NPC match neither branch, so such entities stay put.
        if (_targetEntity.tag == "Player")
        {
            Player _player = _targetEntity.gameObject.GetComponent<Player>();

            if (_player.netId >= 0)
            {
                // The target scene and spawn point tag are packed into a ScenePortalData for the
                // player's netIdentity.
                AtlyssNetworkManager._current.Server_ReceivePlayerPortalInteraction(_player.netIdentity, new ScenePortalData { _targetScene = _sceneToTransfer, _spawnPointTag = _spawnTag }, _player._zoneDifficulty);
                Debug.Log($"Player {_player._nickname} moving scene to {_sceneToTransfer}.");
            }
            else
            {
                Debug.LogWarning($"Player {_player._nickname} tried to move but their network id is invalid at {_player.netId}");
            }
        }
        else if (_targetEntity.tag == "NPC")
        {
            Creep _creature = _targetEntity.GetComponent<Creep>();

            if (_creature.netId >= 0)
            {
                MapInstancingManager._current.Init_SendPeer_ToScene(_creature.connectionToClient, _creature.gameObject.scene.name, _sceneToTransfer, _spawnTag, ZoneDifficulty.Normal);
                Debug.Log($"Creature entity {_creature._creepDisplayName} moving scene to {_sceneToTransfer}.");
            }
            else
            {
                Debug.LogWarning($"Creature entity {_creature._creepDisplayName} tried to move but their network id is invalid at {_creature.netId}");
            }
        }

    }

}
