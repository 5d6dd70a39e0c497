using UnityEngine;

/// <summary>
/// A material that TextureChangeAnimEvent swaps into its renderer's slot.
/// </summary>
[System.Serializable]
public struct TextureChangeAnimStruct
{
    public Material _textureMaterial;
}
