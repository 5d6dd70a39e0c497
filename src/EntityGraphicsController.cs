using UnityEngine;

/// <summary>Slots of custom graphic profiles an entity can wear.</summary>
public enum CustomGraphicsSlots { Condition }

/// <summary>
/// Custom graphic profiles an entity wears, one per slot (a condition's look, ...): the model's
/// colour-adjust component shows the last slot's profile that is set.
/// </summary>
public class EntityGraphicsController : MonoBehaviour
{
    public RenderModify _renderModify;
    public ColorAdjustShader_Profile[] _graphicProfiles = new ColorAdjustShader_Profile[System.Enum.GetValues(typeof(CustomGraphicsSlots)).Length];

    /// <summary>A profile arrived for a slot (null clears the slot).</summary>
    public void OnCargo_Recieved(CustomGraphicsSlots _slot, ColorAdjustShader_Profile _profile)
    {
        _graphicProfiles[(int)_slot] = _profile;
        Apply_EntityGraphics();
    }

    /// <summary>Takes the profile of that name off every slot that wears it.</summary>
    public void Remove_EntityGraphic(string _profileName)
    {
        for (int i = 0; i < _graphicProfiles.Length; i++)
            if (_graphicProfiles[i] != null && _graphicProfiles[i]._profileName == _profileName) _graphicProfiles[i] = null;
        Apply_EntityGraphics();
    }

    private void Apply_EntityGraphics()
    {
        if (_renderModify == null) _renderModify = GetComponentInChildren<RenderModify>();
        if (_renderModify == null) return;
        ColorAdjustShader_Profile _shown = null;
        foreach (ColorAdjustShader_Profile _profile in _graphicProfiles)
            if (_profile != null) _shown = _profile;
        if (_shown != null) _renderModify.Apply_ColorAdjustShaderParams(_shown._hue, _shown._saturation, _shown._brightness, _shown._contrast);
        else _renderModify.Apply_ColorAdjustShaderParams(0, 0, 0, 0);
    }
}
