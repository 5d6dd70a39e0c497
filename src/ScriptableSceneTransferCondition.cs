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
        // Ends without transfer when the entity is disabled or has no owning client.
        if (_targetEntity.enabled == false)
            return;

        if (_targetEntity.connectionToClient == null)
            return;
        
        if (_targetEntity.tag == "Player")
        {
            Player _player = _targetEntity.gameObject.GetComponent<Player>();

            // A negative RepID is taken to mean there is no valid network id.
            if (_player._playerMisc.RepID >= 0)
            {
                // The coroutine runs on the network manager so it keeps going after this entity
                // leaves the scene.
                CustomNetworkManager._current.StartCoroutine(_player._playerMisc.TransferRoutine(_sceneToTransfer, _spawnTag, _player._playerMisc.RepID, _spawnRecallPortal));
                Debug.Log($"Player {_player._playerMisc.RepName} moving scene to {_sceneToTransfer}.");
            }
            else
            {
                Debug.LogWarning($"Player {_player._playerMisc.RepName} tried to move but their network id is invalid at {_player._playerMisc.RepID}");
            }
        }
        else if (_targetEntity.tag == "NPC")
        {
            CreatureEntity _creature = _targetEntity.GetComponent<CreatureEntity>();

            // netId is unsigned, so this check always passes.
            if (_creature._conn.identity.netId >= 0)
            {
                CustomNetworkManager._current.StartCoroutine(_creature._creatureMisc.TransferRoutine(_sceneToTransfer, _spawnTag, _creature._conn, _spawnRecallPortal));
                Debug.Log($"Creature entity {_creature._entityName} moving scene to {_sceneToTransfer}.");
            }
            else
            {
                Debug.LogWarning($"Creature entity {_creature._entityName} tried to move but their network id is invalid at {_creature._creatureMisc.RepID}");
            }
        }

    }

}
