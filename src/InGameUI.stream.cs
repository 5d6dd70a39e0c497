using UnityEngine;

public partial class InGameUI
{
    [Header("Streaming Mode")]
    [SerializeField] public GameObject _streamingModDevInfo;

    // Shows the dev info panel when stream mode was switched on in the lobby host window.
    public void Enable_StreamingModDevInfo()
    {
        bool _streamModeOn = LobbyListManager._current != null && LobbyListManager._current._streamModeToggle.isOn;
        if (_streamingModDevInfo != null)
            _streamingModDevInfo.SetActive(_streamModeOn);
    }
}
