using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A key binding button of the input settings: the key it holds and the saved text naming it
/// ("Key" + key name, or "Mouse" + button number), shown on its label.
/// </summary>
public class KeyBindButton : MonoBehaviour
{
    [Header("Key Bind Button")]
    public string _referenceButtonKey;
    public KeyCode _cachedKeyCode;
    [SerializeField] public Text _buttonText;
}
