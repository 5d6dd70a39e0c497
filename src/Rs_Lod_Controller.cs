using UnityEngine;

/// <summary>
/// Level-of-detail distance set with the texture filter setting: setting _amount applies it as the
/// engine's LOD bias (higher keeps detailed meshes farther away).
/// </summary>
public static class Rs_Lod_Controller
{
    public static float _amount
    {
        get => QualitySettings.lodBias;
        set => QualitySettings.lodBias = value;
    }
}
