/*
 * Stands for one zone in the zone menu, showing its selector while _isSelected is true.
 * Select_Entry clears the other selections, marks this entry and sets the destination to _dataID,
 * then starts travel.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
public class ZoneSelectionEntry : MonoBehaviour
{
	public ScriptableMapData _scriptMapData;

    public Text _zoneTitleText;
    public Image _zoneIcon;

    public GameObject _zoneSelector;
    public bool _isSelected;
    public int _dataID;

    public void Awake(){
        // Awake runs during Instantiate, so ZoneSelectionManager's icon assignment afterward
        // replaces this one.
        _zoneIcon.sprite = _scriptMapData.mapIcon;
    }

    public void Update(){
        _zoneSelector.SetActive(_isSelected);
    }

    public void Select_Entry(){
        ZoneSelectionManager._current.ClearAllSelected();
        _isSelected = true;
        ZoneSelectionManager._current.SetZoneDestinationState(_dataID);
        ZoneSelectionManager._current.Init_TravelToDestination();
    }
}
