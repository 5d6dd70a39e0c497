/*
 * Runs the in-game tab menu. Every frame it collects its child cells and hands them the local
 * player; it opens on C, closes on right click, and steps between cells with E and Q. Opening and
 * closing toggle the same player flags, overlays and static _current in opposite directions, so
 * anything added to one path belongs in the other. The selected cell index decides which cell's
 * command buffer is set and which points dolly is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class TabMenu : MonoBehaviour
{
    /// <summary>
    /// Set to this menu on open and cleared on close, so it is null while the menu is shut.
    /// </summary>
    public static TabMenu _current;
    
    public Player _mainPlayer;
    public PlayerStats _pStats;

    [Header("In-Game Menu UI Parameters")]
    [SerializeField] public MenuElement _dollyElement;
    public bool _itemTradeMode;
    public bool _questPanelMode;
    public bool _isOpen;

    /// <summary>
    /// Cooldown for E and Q cycling; it drops by 0.01 per frame.
    /// </summary>
    public float _hotkeyBuffer;

    [Header("Cells")]
    [SerializeField] public TabMenuCell[] _menuCells;

    [SerializeField] public Button _button_previousCell;
    [SerializeField] public Button _button_nextCell;
    [SerializeField] public GameObject _pointsAvailDolly_L;
    [SerializeField] public GameObject _pointsAvailDolly_R;

    [HideInInspector] public StatsMenuCell _statsCell;
    [HideInInspector] public SkillsMenuCell _skillsCell;
    [HideInInspector] public ItemMenuCell _itemCell;
    [HideInInspector] public QuestMenuCell _questCell;
    [HideInInspector] public WhoMenuCell _whoCell;
    /// <summary>
    /// Index into _menuCells. Change it through CurrentCellSelection so the dollies follow.
    /// </summary>
    public int _currentCellSelection;

    public int CurrentCellSelection
    {
        get { return _currentCellSelection; }
        set
        {
            _currentCellSelection = value;

            // Cell 0 shows the left dolly, cell 1 the right, and any other cell neither.
            if (_currentCellSelection == 0)
            {
                _pointsAvailDolly_R.SetActive(false);
                _pointsAvailDolly_L.SetActive(true);
            }
            else
            if (_currentCellSelection == 1)
            {
                _pointsAvailDolly_L.SetActive(false);
                _pointsAvailDolly_R.SetActive(true);
            }
            else
            {
                _pointsAvailDolly_R.SetActive(false);
                _pointsAvailDolly_L.SetActive(false);
            }
        }
    }

    [Header("Prompt Window")]
    public int _selectedListID;

    [Header("Audio")]
    [SerializeField] public AudioSource _aSrc;

    [Header("Open Menu Effects")]
    [SerializeField] public GameObject _tabHotkeyHint;            // hotkey hints shown while the menu is open
    [SerializeField] public GameObject _blurModelObject;          // blur over the game view
    [SerializeField] public GameObject _screenplayEmulatorObject; // screen overlay shown with the blur
    [SerializeField] public AudioClip _openTabMenu;
    [SerializeField] public AudioClip _closeTabMenu;

    public void Start()
    {
        Cache_MenuCellTypes();
        CurrentCellSelection = 0;
    }

    public void Cache_MenuCellTypes()
    {
        foreach (TabMenuCell _cell in _menuCells)
        {
            // This is an exact type match, so a subclass of these cell types is not cached. A type
            // listed twice keeps the last one.
            if (_cell.GetType() == typeof(StatsMenuCell))
                _statsCell = (StatsMenuCell)_cell;

            else if (_cell.GetType() == typeof(SkillsMenuCell))
                _skillsCell = (SkillsMenuCell)_cell;
            
            else if (_cell.GetType() == typeof(ItemMenuCell))
                _itemCell = (ItemMenuCell)_cell;
            
            else if (_cell.GetType() == typeof(QuestMenuCell))
                _questCell = (QuestMenuCell)_cell;

            else if (_cell.GetType() == typeof(WhoMenuCell))
                _whoCell = (WhoMenuCell)_cell;
        }
    }

    public void Update()
    {
        // Re-read every frame, so cells added or removed at runtime are picked up.
        _menuCells = gameObject.GetComponentsInChildren<TabMenuCell>();

        // The player is located before its stats are read; before a game is joined there is none.
        // An open menu whose player is lost goes on, to close itself.
        Handle_LocateMainPlayer();
        if (_mainPlayer == null && !_isOpen) return;
        _pStats = _mainPlayer._pStats;
        Handle_TabMenuControl();

        if (_mainPlayer != null && _mainPlayer._inChat && _tabHotkeyHint != null) _tabHotkeyHint.SetActive(false);
    }

    public void Handle_LocateMainPlayer()
    {
        // Keeps a local player once found; otherwise it takes Player._mainPlayer, which may be
        // null, and passes it to every cell.
        if (_mainPlayer == null || !_mainPlayer.isLocalPlayer)
            _mainPlayer = Player._mainPlayer;

        foreach (TabMenuCell _cell in _menuCells)
            _cell._mainPlayer = _mainPlayer;
    }

    public void Close_TabMenu()
    {
        _mainPlayer._inUI = false;
        if (CameraFunction._current != null) CameraFunction._current.enabled = true;
        _mainPlayer._pCombat._canMove = true;
        _mainPlayer._pTargeting._foundEntity = null;

        _button_previousCell.interactable = false;
        _button_nextCell.interactable = false;

        _dollyElement.EnableElement(false);
        _isOpen = false;

        // global toggles
        TabMenu._current = null;
        // Marks the shown cell's command buffer on close; opening clears it.
        _menuCells[_currentCellSelection]._bufferCommandRequest = true;
        _mainPlayer._pCombat._canAttack = true;
        if (_blurModelObject != null) _blurModelObject.SetActive(false);
        if (_screenplayEmulatorObject != null) _screenplayEmulatorObject.SetActive(false);
        // ResetCullingMatrix makes the main camera cull from its own projection again.
        if (Camera.main != null) Camera.main.ResetCullingMatrix();
        if (_tabHotkeyHint != null) _tabHotkeyHint.SetActive(false);

        _aSrc.PlayOneShot(_closeTabMenu, _aSrc.volume);
    }

    public void Handle_TabMenuControl()
    {
        // Next shows below the last cell and previous above the first, e.g. with five cells at
        // index 4, only previous shows.
        _button_nextCell.gameObject.SetActive(_currentCellSelection < _menuCells.Length - 1);
        _button_previousCell.gameObject.SetActive(_currentCellSelection != 0);

        // A lost player forces a close; Update calls this without a player only while the menu is open.
        if (_mainPlayer == null)
            Close_TabMenu();

        // When the menu is closed and C was not pressed this frame, nothing further runs, so E and
        // Q cycle only while open.
        if (!_isOpen && !Input.GetKeyDown(KeyCode.C))
        {
            return;
        }
        else if (!_isOpen)
        {
            _menuCells[_currentCellSelection]._bufferCommandRequest = false;

            _mainPlayer._inUI = true;
            if (CameraFunction._current != null) CameraFunction._current.enabled = false;
            _mainPlayer._pCombat._canMove = false;

            _button_previousCell.interactable = true;
            _button_nextCell.interactable = true;

            _dollyElement.EnableElement(true);
            _isOpen = true;

            // global toggles
            TabMenu._current = this;
            _mainPlayer._pCombat._canAttack = false;
            if (_blurModelObject != null) _blurModelObject.SetActive(true);
            if (_screenplayEmulatorObject != null) _screenplayEmulatorObject.SetActive(true);
            if (_tabHotkeyHint != null) _tabHotkeyHint.SetActive(true);

            _aSrc.PlayOneShot(_openTabMenu, _aSrc.volume);
        }
        else
        {
            
            // Right click closes the menu; the E and Q checks below still run in the same frame.
            if (Input.GetMouseButtonDown(1)) Close_TabMenu();
        }

        // Holding a key repeats the step. Each step resets the buffer to 0.2, which at 0.01 per
        // call is twenty frames, so the delay varies with frame rate. E wins when both keys are
        // held.
        if (_isOpen && Input.GetKey(KeyCode.E) && _hotkeyBuffer <= 0){
            SelectNextCell();
            _hotkeyBuffer = 0.2f;
        }
        else if (_isOpen && Input.GetKey(KeyCode.Q) && _hotkeyBuffer <= 0){
            SelectPreviousCell();
            _hotkeyBuffer = 0.2f;
        }

        if(_hotkeyBuffer > 0) _hotkeyBuffer -= 0.01f;
    }

    public void SelectNextCell()
    {
        Reset_ItemCellParams();
        // Stays put at the last cell, so the setter runs only on an actual change.
        if (_currentCellSelection < _menuCells.Length - 1) CurrentCellSelection++;
    }
    public void SelectPreviousCell()
    {
        Reset_ItemCellParams();
        if (_currentCellSelection > 0) CurrentCellSelection--;
    }

    /// <summary>
    /// Moving to another cell leaves trade mode and quest panel mode.
    /// </summary>
    public void Reset_ItemCellParams()
    {
        _itemTradeMode = false;
        _questPanelMode = false;
    }
}
