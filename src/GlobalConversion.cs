using UnityEngine;

/// <summary>
/// Small conversions the skill scripts share: layer masks for ground rays, and wall tests of surface normals.
/// </summary>
public static class GlobalConversion
{
    /// <summary>The given mask plus the default and obstacle layers, which ground rays always hit.</summary>
    public static int AddMaskToLayerMask(int _mask)
    {
        return _mask | LayerMask.GetMask("Default", Layers.obstacleLayer);
    }

    /// <summary>True when a surface normal points along one of the four horizontal directions (a wall, within 45 degrees of level).</summary>
    public static bool Check_FourCardinalDegrees(Vector3 _normal)
    {
        return _normal != Vector3.zero && Mathf.Abs(_normal.normalized.y) < 0.7071f;
    }
}
