using UnityEngine;

// State of the in-game interface as the HUD managers beside it read it: whether it is up, and which layer
// is selected (0 = a menu is open over the game, 1 = the plain HUD).
public class MainGUI : MonoBehaviour
{
    [SerializeField] public CanvasGroup _tabCanvasGroup;      // the HUD's canvas group (InGameUI's when unset)

    public void Awake()
    {
        if (_tabCanvasGroup == null && InGameUI._current != null)
            _tabCanvasGroup = InGameUI._current._baseCanvasGroup;
    }

    public bool IsInitialized() => InGameUI._current != null && Player._mainPlayer != null && _tabCanvasGroup != null;

    public int GetSelectUIVal() => InGameUI._current != null && InGameUI._current.GetOpenMenuCount() > 0 ? 0 : 1;
}
