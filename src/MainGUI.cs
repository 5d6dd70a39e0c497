using UnityEngine;

// State of the in-game interface as the HUD managers beside it read it: whether it is up, and which HUD
// display is selected (0 = the plain HUD, 1 = the target display, 2 = the partner (party) display).
public class MainGUI : MonoBehaviour
{
    [SerializeField] public CanvasGroup _tabCanvasGroup;      // the HUD's canvas group (InGameUI's when unset)
    public int _selectUIVal;                                   // the selected HUD display

    public void Awake()
    {
        if (_tabCanvasGroup == null && InGameUI._current != null)
            _tabCanvasGroup = InGameUI._current._baseCanvasGroup;
    }

    // The target display's binding ("Map") and the partner display's ("Partner") select their display;
    // pressed again, the plain HUD.
    public void Update()
    {
        if (Player._mainPlayer == null || Player._mainPlayer._inChat) return;

        if (Input.GetKeyDown(InputControlManager.current._targetDisplay))
            _selectUIVal = _selectUIVal == 1 ? 0 : 1;
        else if (Input.GetKeyDown(InputControlManager.current._partnerDisplay))
            _selectUIVal = _selectUIVal == 2 ? 0 : 2;
    }

    public bool IsInitialized() => InGameUI._current != null && Player._mainPlayer != null && _tabCanvasGroup != null;

    public int GetSelectUIVal() => _selectUIVal;
}
