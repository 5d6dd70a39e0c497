/*
 * Builds and drives the zone travel menu. Refresh_ZoneEntries destroys earlier entries and creates
 * one page container, each holding one entry, per zone in the ContainerBook list, so pages and
 * zones share indices. Selecting a zone marks its entry, shows its page and copies the page index
 * into the world portal's selected slot. Init_TravelToDestination then closes the menu and calls
 * the main player's PlayerInteract command for that portal entry. _isOpen follows the menu's
 * alpha.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

public class ZoneSelectionManager : MonoBehaviour
{
    public static ZoneSelectionManager _current;
    public WorldPortal _worldPortal;
    public List<GameObject> _zoneSelectPrefabs;
    public List<GameObject> _zoneSelectContentContainers;

    [Header("Zone Select Management")]
    [SerializeField]
    public MenuElement _zoneSelectElement;

    [SerializeField]
    public Button _previousPageButton;
    [SerializeField]
    public Button _nextPageButton;

    // Number Generation
    [SerializeField]
    public GameObject _zoneSelectPrefab;
    [SerializeField]
    public GameObject _contentContainerPrefab;
    [SerializeField]
    public Transform _mainContainer;

    public int _currentZoneSelectionPage;
    public bool _isOpen;

    public int CurrentZoneSelectionPage { get => _currentZoneSelectionPage; set => _currentZoneSelectionPage = value; }

    public void Awake (){
        _current = this;
    }

    public void Update(){
        // Any non-zero alpha counts as open, including a menu still fading.
        _isOpen = System.Convert.ToBoolean(_zoneSelectElement._canvasGroup.alpha);
    }

    public void Refresh_ZoneEntries(){

        for (int i = 0; i < this._zoneSelectPrefabs.Count; i++)
        {
            // Destroy is deferred, so the lists are cleared after both loops rather than during
            // them.
            Destroy(this._zoneSelectPrefabs[i]);
        }

        for (int i = 0; i < this._zoneSelectContentContainers.Count; i++)
        {
            Destroy(this._zoneSelectContentContainers[i]);
        }

        this._zoneSelectPrefabs.Clear();
        this._zoneSelectContentContainers.Clear();
	
		for (int i = 0; i < GetComponent<ContainerBook>()._zoneSelectionDataList.Count; i++)
        {
		   GameObject contentContainer = Instantiate(this._contentContainerPrefab);
		   contentContainer.transform.SetParent(this._mainContainer);
		   this._zoneSelectContentContainers.Add(contentContainer);
		   GameObject zoneSelector = Instantiate(this._zoneSelectPrefab);
		   zoneSelector.transform.SetParent(contentContainer.transform);
		   this._zoneSelectPrefabs.Add(zoneSelector);
		   zoneSelector.GetComponent<ZoneSelectionEntry>()._zoneTitleText.text = GetComponent<ContainerBook>()._zoneSelectionDataList[i]._zoneTitle + "";
		   zoneSelector.GetComponent<ZoneSelectionEntry>()._zoneIcon.sprite = GetComponent<ContainerBook>()._zoneSelectionDataList[i]._zoneIconSprite;
		   zoneSelector.GetComponent<ZoneSelectionEntry>()._zoneIcon.preserveAspect = true;
		   zoneSelector.GetComponent<ZoneSelectionEntry>()._dataID = i;
		   // Naming the object by its index makes each entry's data position visible in the
		   // hierarchy.
		   zoneSelector.name = "" + i;
        }
    }
    
    public void ClearAllSelected(){
        foreach (GameObject _entry in _zoneSelectPrefabs)
        {
            if (_entry != null)
                _entry.GetComponent<ZoneSelectionEntry>()._isSelected = false;
        }
    }

    /// <summary>
    /// Makes the zone with the given data ID the destination: its entry is selected, its page
    /// shown, and the world portal's selected slot set to it.
    /// </summary>
    public void SetZoneDestinationState(int _dataID){
        ClearAllSelected();
        // _dataID must be a valid index into _zoneSelectPrefabs, or this lookup throws before any
        // page changes.
        _zoneSelectPrefabs[_dataID].GetComponent<ZoneSelectionEntry>()._isSelected = true;
        Change_ZoneSelectionPage(_dataID);

        // The portal receives the clamped page index, which equals _dataID whenever that ID is in
        // range.
        if (_worldPortal != null)
            _worldPortal.SelectedPortalEntry = _currentZoneSelectionPage;
    }

    /// <summary>
    /// The chosen zone is where the local player goes: the menu closes and the world portal sends
    /// the player to its selected slot.
    /// </summary>
    public void Init_TravelToDestination(){
        // Without a portal or main player, the menu stays open and nothing is sent.
        if (_worldPortal == null || Player._mainPlayer == null)
            return;

        _zoneSelectElement.EnableElement(false);
        Player._mainPlayer.GetComponent<PlayerInteract>().Cmd_InteractWithWorldPortal(_worldPortal, _worldPortal.SelectedPortalEntry);
    }

    public void Change_ZoneSelectionPage(int _value){
        // The page is clamped to the zone list, so asking for page 5 with three zones lands on
        // page 2.
        _currentZoneSelectionPage = Mathf.Clamp(_value,0, GetComponent<ContainerBook>()._zoneSelectionDataList.Count - 1);
        for (int i = 0; i < _zoneSelectContentContainers.Count; i++)
        {
            _zoneSelectContentContainers[i].SetActive(false);
        }
        // Only the current page's container stays active.
        _zoneSelectContentContainers[_currentZoneSelectionPage].SetActive(true);

        // Previous is disabled on the first page and Next on the last, so a single page disables
        // both.
        _previousPageButton.interactable = _currentZoneSelectionPage <= 0 ? false : true;
        _nextPageButton.interactable = _currentZoneSelectionPage >= _zoneSelectContentContainers.Count - 1 ? false : true;
    }
}
