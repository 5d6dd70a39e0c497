using UnityEngine;

/// <summary>
/// A GUI image whose texture follows the global filtering mode (VisualManager.Apply_FilteringMode).
/// </summary>
public class GlobalGUItem : MonoBehaviour
{
    [Header("Global GUI Item")]
    public Texture _image;
}
