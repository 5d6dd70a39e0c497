using System.Collections.Generic;
using Mirror;
using UnityEngine;

public partial class StatusEntity
{
    /// <summary>Graphic profiles the server coloured a model with while that model had no colour-adjust component yet.</summary>
    public readonly List<ColorAdjustShader_Profile> _serverCustomGraphicsSpawnList = new List<ColorAdjustShader_Profile>();
    private EntityGraphicsController _graphicsCtrl;

    /// <summary>The entity's custom graphics (added on first use).</summary>
    public EntityGraphicsController _entityGraphicsCtrl
    {
        get
        {
            if (_graphicsCtrl == null) _graphicsCtrl = GetComponent<EntityGraphicsController>();
            if (_graphicsCtrl == null) _graphicsCtrl = gameObject.AddComponent<EntityGraphicsController>();
            return _graphicsCtrl;
        }
    }

    /// <summary>On every client: gives a spawned (polymorph) model the profile's material and colours, and wears the profile in the condition slot.</summary>
    [ClientRpc]
    public void RpcHelper_SpawnPolymorphModel(ColorAdjustShader_Profile _profile, GameObject _model, StatusEntity _entity)
    {
        if (_profile == null || _model == null) return;
        if (_profile._material != null)
            foreach (Renderer _renderer in _model.GetComponentsInChildren<Renderer>()) _renderer.sharedMaterial = _profile._material;
        _profile._colorAdjustShader = _model.GetComponentInChildren<RenderModify>();
        if (_profile._colorAdjustShader != null)
            _profile._colorAdjustShader.Apply_ColorAdjustShaderParams(_profile._hue, _profile._saturation, _profile._brightness, _profile._contrast);
        (_entity != null ? _entity : this)._entityGraphicsCtrl._graphicProfiles[(int)CustomGraphicsSlots.Condition] = _profile;
    }

    /// <summary>On every client: puts a profile into a custom graphic slot (null clears it).</summary>
    [ClientRpc]
    public void RpcHelper_InitCustomModel(ColorAdjustShader_Profile _profile, CustomGraphicsSlots _slot)
    {
        _entityGraphicsCtrl.OnCargo_Recieved(_slot, _profile);
    }
}
