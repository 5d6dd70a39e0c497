using UnityEngine;

/// <summary>
/// A panel inside a menu tab; its canvas can be set to sort above the base canvas.
/// </summary>
public class MenuPanel : MonoBehaviour
{
    [Header("Menu Panel")]
    public Canvas _canvas;

    public void Awake()
    {
        if (_canvas == null)
            _canvas = GetComponent<Canvas>();
    }
}
