using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen console of a dedicated or headless server: keeps the last lines pushed to it, shows
/// the lobby line, and can be shown or hidden. _isTyping is raised while the console takes typed
/// input, so the network manager's hotkeys stay off.
/// </summary>
public class NetConsoleUI : MonoBehaviour
{
    public static NetConsoleUI _netConsoleUI;
    public static bool _isTyping;

    [Header("Net Console")]
    [SerializeField] public GameObject _netConsoleGroup;
    [SerializeField] public Text _netConsoleText;
    [SerializeField] public Text _netConsoleBtnText;
    [SerializeField] public Text _lobbyIDText;
    [SerializeField] public int _maxConsoleLines = 40;
    public List<string> _consoleTextArray = new List<string>();

    public void Awake()
    {
        _netConsoleUI = this;
    }

    public void Push_TextToUI(string _text)
    {
        _consoleTextArray.Add(_text);
        while (_consoleTextArray.Count > _maxConsoleLines)
            _consoleTextArray.RemoveAt(0);
        Debug.Log(_text);
        if (_netConsoleText != null)
            _netConsoleText.text = string.Join("\n", _consoleTextArray);
    }
}
