/*
 * Polymorph condition: Init instantiates _polymorphModel under the target's race model container
 * and colours it with _polymorphModelColor, and End interrupts the target's cast, destroys that
 * model and clears the condition graphics slot. Entities with a client connection get both steps
 * through StatusEntity RPC helpers; entities without one are handled directly on the server's
 * graphics objects. Update does nothing, so the look lasts until End.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;

[CreateAssetMenu(fileName = "polymorphCondition_", menuName = "ScriptableObjects/Buffs and Conditions/Polymorph Condition", order = 2)]
public class ScriptablePolymorphCondition : ScriptableCondition
{
    [Header("Polymorph Condition")]
    public GameObject _polymorphModel;
    public ColorAdjustShader_Profile _polymorphModelColor;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Init_ConditionEffect(StatusEntity _targetEntity, StatStruct _parentStatStruct)
    {
        PlayerVisual _creature = _targetEntity.GetComponent<PlayerVisual>();
        // The new instance is stored on PlayerVisual, which End later reads to destroy it; a
        // second Init before End overwrites that reference.
        _creature._polymorphModelContainer = Instantiate(_polymorphModel, _creature._raceModelContainer);
        _creature._polymorphModelContainer.gameObject.SetActive(true);
        if (_targetEntity.connectionToClient != null)
        {
            _targetEntity.RpcHelper_SpawnPolymorphModel(_polymorphModelColor, _creature._polymorphModelContainer.gameObject, _targetEntity);
        }
        else
        {
            // The profile is queued in _serverCustomGraphicsSpawnList and taken out again below
            // only once a RenderModify is found to apply it to.
            _targetEntity._serverCustomGraphicsSpawnList.Add(_polymorphModelColor);
            GameObject _tempModel =  _creature._polymorphModelContainer.gameObject;
            // Each renderer lookup that finds a component gets the profile material.
            SkinnedMeshRenderer _skinnedRenderer = _tempModel.GetComponentInChildren<SkinnedMeshRenderer>();
            if (_skinnedRenderer != null) _skinnedRenderer.sharedMaterial = _polymorphModelColor._material;
            MeshRenderer _meshRenderer = _tempModel.GetComponentInChildren<MeshRenderer>();
            if (_meshRenderer != null) _meshRenderer.sharedMaterial = _polymorphModelColor._material;

            if (_tempModel.GetComponentInChildren<RenderModify>() != null)
            {
                // The found RenderModify is kept on the profile and receives hue, saturation,
                // brightness and contrast from it.
                _polymorphModelColor._colorAdjustShader = _tempModel.GetComponentInChildren<RenderModify>();
                _tempModel.GetComponentInChildren<RenderModify>().Apply_ColorAdjustShaderParams(_polymorphModelColor._hue, _polymorphModelColor._saturation, _polymorphModelColor._brightness, _polymorphModelColor._contrast);
                _targetEntity._serverCustomGraphicsSpawnList.Remove(_polymorphModelColor);
            }
            else
            {
                // Without a RenderModify the profile stays queued and its _colorAdjustShader
                // becomes null; the warning fires only when the profile's own model is not this
                // instance.
                if (_polymorphModelColor._model != _tempModel)
                    Debug.LogWarning("Custom Graphic model is missing animator: " + _polymorphModelColor._profileName + ", " + _polymorphModelColor._model + ", " + _tempModel);

                _polymorphModelColor._colorAdjustShader = _tempModel.GetComponentInChildren<RenderModify>();
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Update_ConditionEffect(StatusEntity _targetEntity, ConditionData _conDat)
    {
        return;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void End_ConditionEffect(StatusEntity _targetEntity)
    {
        PlayerVisual _creature = _targetEntity.GetComponent<PlayerVisual>();
        // The cast is interrupted before the model is destroyed, whichever branch follows.
        _creature._pCasting.Server_InterruptCast();
        Destroy(_creature._polymorphModelContainer.gameObject);

        if (_targetEntity.connectionToClient != null)
        {
            _targetEntity.RpcHelper_InitCustomModel(null, CustomGraphicsSlots.Condition);
        }
        else
        {
            // On the server path the Condition slot is cleared only when it holds a profile: the
            // profile is removed by name, then the slot is emptied with a null cargo.
            if (_targetEntity._entityGraphicsCtrl._graphicProfiles[(int)CustomGraphicsSlots.Condition] != null)
            {
                _targetEntity._entityGraphicsCtrl.Remove_EntityGraphic
                    (_targetEntity._entityGraphicsCtrl._graphicProfiles[(int)CustomGraphicsSlots.Condition]._profileName);
                _targetEntity._entityGraphicsCtrl.OnCargo_Recieved(CustomGraphicsSlots.Condition, null);
            }
                
        }

    }

}
