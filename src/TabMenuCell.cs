/*
 * Base of every tab menu page. Awake hands off to the page's Cell_OnAwake, and each frame the
 * page's Handle_CellUpdate runs once TabMenu has handed it a player. It also owns the page's
 * scroll list of rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adding a cell to an object also adds a MenuElement.
/// </summary>
[RequireComponent(typeof(MenuElement))]
public abstract class TabMenuCell : MonoBehaviour
{
    [HideInInspector] public Player _mainPlayer;

    [Header("In Game Menu Cell")]
    public string _menuCell_tag;
    public MenuElement _menuCellElement;
    public RectTransform _menuCellRect;

    [Header("Menu Cell Scrollview List")]
    public GameObject _listDataObject_prefab;
    public Transform _cell_ScrollViewContent;
    public bool _bufferCommandRequest;

    public List<ListDataEntry> _listDataEntries;

    [Header("Tab Tooltip")]
    public string _toolTipKey;
    
    public abstract void Cell_OnAwake();
    public abstract void Handle_CellUpdate();

    public void Awake()
    {
        Cell_OnAwake();
    }

    public void Update()
    {
        // A cell works on the player its tab menu hands it (none before a game is joined).
        if (_mainPlayer == null) return;
        Handle_CellUpdate();
    }

    public void Clear_ListData()
    {
        // Destroys each row's GameObject, then empties the list, so no destroyed row stays listed.
        foreach (ListDataEntry _entryData in _listDataEntries)
            Destroy(_entryData.gameObject);

        _listDataEntries.Clear();
    }

    public void Init_CommandBuffer(float time)
    {
        _bufferCommandRequest = true;
    }

    public void Refresh_CommandBufferRequester()
    {
        _bufferCommandRequest = false;
    }
}
