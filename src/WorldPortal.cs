/*
 * Networked portal that lists map data assets as destination slots. Allocate_PortalData, run from
 * the context menu, loads and orders the slots and marks the current map's region as attuned;
 * Init_OpenMenu opens the zone selection UI at the last chosen slot; Init_Port, on the server,
 * sends a player to the chosen slot's portal. The collider object is hidden whenever the action
 * map is not active.
 */
using UnityEngine;
using Mirror;
using TMPro;
using System.Linq;

public class WorldPortal : NetworkBehaviour
{
    [Header("World Portal Entity")]
    public ScriptableMapData[] _worldPortalSlots;
    public AudioSource[] _cachedAudioSources;
    [SerializeField] public Collider _worldPortalCollider;
    public int _selectedPortalEntry;
    public int SelectedPortalEntry { get { return _selectedPortalEntry; } set { _selectedPortalEntry = value; } }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [ContextMenu("Allocate World Portal Data")]
    public void Allocate_PortalData()
    {

        _worldPortalSlots = Resources.LoadAll<ScriptableMapData>("Data/ScriptableMapData");

        // Slots are ordered by _chronologicalOrder, so slot indices follow that order rather than
        // load order.
        _worldPortalSlots = _worldPortalSlots.OrderBy(_softData => _softData._chronologicalOrder).ToArray();

        foreach (ScriptableMapData _data in _worldPortalSlots)
        {
            // Only multiplayer maps have their waypoint's attuned flag cleared; the others keep
            // theirs.
            if (_data._isMultiplayerMap == false)
            continue;

            _data._worldPortalStruct._worldPortalWaypoint._isAttuned = false;
        }

        // The region number is used directly as an index into the ordered slots, e.g. region 2
        // attunes the third slot.
        SelectedPortalEntry = AtlyssNetworkManager._current._mapData._multiplayerRegion;

        _worldPortalSlots[SelectedPortalEntry]._worldPortalStruct._worldPortalWaypoint._isAttuned = true;
    }

    /// <summary>
    /// Interacting with the world portal opens the zone selection on it, at the entry last chosen.
    /// </summary>
    public void Init_OpenMenu(Player _p, ZoneDifficulty _worldLevel)
    {
        ZoneSelectionManager _zoneSelect = ZoneSelectionManager._current;
        if (_zoneSelect == null || _p == null || _zoneSelect._isOpen)
            return;

        _zoneSelect._worldPortal = this;
        _zoneSelect.Refresh_ZoneEntries();
        // The stored selection is clamped to the listed entries, e.g. 7 with 4 entries opens at 3;
        // with no entries the selection step is skipped.
        if (_zoneSelect._zoneSelectContentContainers.Count > 0)
            _zoneSelect.SetZoneDestinationState(Mathf.Clamp(SelectedPortalEntry, 0, _zoneSelect._zoneSelectContentContainers.Count - 1));
        _zoneSelect._zoneSelectElement.EnableElement(true);
    }

    /// <summary>
    /// Server side of the zone selection: sends the player to the map of the chosen slot, at the
    /// player's difficulty. A slot out of range sends nowhere.
    /// </summary>
    [ServerCallback]
    public void Init_Port(Player _p, int _portalEntry)
    {
        if (_p == null || _worldPortalSlots == null || _portalEntry < 0 || _portalEntry >= _worldPortalSlots.Length || _worldPortalSlots[_portalEntry] == null)
            return;

        // The slot's _mapPortal data and the player's own difficulty are passed on unchanged.
        AtlyssNetworkManager._current.Server_ReceivePlayerPortalInteraction(_p.netIdentity, _worldPortalSlots[_portalEntry]._mapPortal, _p._zoneDifficulty);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _cachedAudioSources = GetComponentsInChildren<AudioSource>(true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (ActionManager._current._isInActionMap == false && _worldPortalCollider.gameObject.activeSelf == true)
        {
            _worldPortalCollider.gameObject.SetActive(false);
        }
    }
}
