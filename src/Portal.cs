using System.Collections.Generic;
using Mirror;
using UnityEngine;

// A special type of trigger that initialized a map instance

public class Portal : NetworkBehaviour
{
    [Header("Portal Parameters")]
    public ScenePortalData _scenePortal; // the portal data

    /// <summary>
    /// Set only through Toggle_NetDisabler, which is server-only, so client calls leave it
    /// unchanged.
    /// </summary>
    [Space()] [SyncVar] public bool _netDisablePortal;
    public bool _isPortalOpen;
    public bool _disableIfSoloMode;

    [Header("Visual")]
    public GameObject _portalVisualContainer; // the visual container to be disabled or enabled
    public ParticleSystem _portalEffect; // portal effect

    /// <summary>
    /// Filled in OnValidate with every child AudioSource, each given full volume and a random
    /// spatial blend on every validation.
    /// </summary>
    public AudioSource[] _aSrcCache;

    [Header("Quest Attunement")]
    public ScriptableQuest _scriptQuestOverride; // the quest conditions override so it doenst default to mainquest
    public bool _openPortalIfQuestComplete;
    public bool _openPortalIfOnQuest;

    public override void OnValidate()
    {
        // Get all Audio src with random 3d volume force
        List<AudioSource> _audSrcList = new List<AudioSource>();
        foreach (Transform _child in this.GetComponentsInChildren<Transform>(true))
        {
            if (_child.GetComponent<AudioSource>())
            {
                // Set Max Volume and random spatial blend
                _child.GetComponent<AudioSource>().spatialBlend = Random.value;
                _child.GetComponent<AudioSource>().volume = 1;

                // add to cache
                _audSrcList.Add(_child.GetComponent<AudioSource>());

            }
        }

        // convert to array
        _aSrcCache = _audSrcList.ToArray();
    }

    [ServerCallback]
    public void Toggle_NetDisabler(bool _isTrue)
    {
        // set a neat disabler
        _netDisablePortal = _isTrue;
    }

    /// <summary>
    /// Registers the portal in the static dungeon portal list.
    /// </summary>
    public void Awake()
    {
        // Set the portal to the set dungeon portal list
        SceneDungeonPortal.AddPortal(this);
    }

    /// <summary>
    /// Runs on both server and client. While hidden, it re-checks quest gates against all connected
    /// players and silences the audio.
    /// </summary>
    public virtual void Update()
    {
        // Client Initialize on Disabled
        if (_portalVisualContainer.active == false)
        {
            // Filter out quest attunement
            Handle_QuestOverrideConditions(null);

            // Disable all Audiosource
            foreach (AudioSource _aSrc in _aSrcCache)
            {
                _aSrc.gameObject.SetActive(false);
            }
        }
        else
        {
            Client_PortalRuntime();
        }

        // Solo rule: two or more players on the map set the net disabler to false, and fewer set
        // it to true.
        if(_portalVisualContainer.active == true && _isPortalOpen == true && _disableIfSoloMode == true) // only when configurable
        {
            // See if there are more than 1 player on map
            if(_playersInMap >= 2)
            {
                // Toggle netDisabler
                Toggle_NetDisabler(false);
            }
            else
            {
                // Toggle netDisabler
                Toggle_NetDisabler(true);
            }
        }
        else if(_portalVisualContainer.active == false && _isPortalOpen == false && _disableIfSoloMode == true) // only when configurable
        {
            // See if there is at most 1 player on map
            if (_playersInMap <= 1 && Random.Range(0, 50) == 3 && AtlyssNetworkManager._current._soloMode) // only when limited
            {
                // Toggle netDisabler
                Toggle_NetDisabler(false);
            }
        }
    }

    ScenePortalDataHolder _shPortal; // the zone event marker this portal keeps above itself

    [ClientCallback]
    public void Client_PortalRuntime()
	{
        // Run Quest Override Conditions
        Handle_QuestOverrideConditions(Player._mainPlayer);

        // Enable all Audiosource
        foreach (AudioSource _aSrc in _aSrcCache)
        {
            // Change Sound FX mix to 3D
            _aSrc.gameObject.SetActive(true);

        }

        // Only the local player within 5 units sends the portal interaction, and not through a
        // disabled portal (as its menu and Init_Port refuse it).
        if (_scenePortal != null && !_netDisablePortal)
        {
            // Get all colliders within the portal range
            Collider[] _collide = Physics.OverlapSphere(transform.position, 5f);

            // Looping Colliders
            for (int i = 0; i < _collide.Length; i++)
            {
                // find the local player
                if (Player._mainPlayer != null && _collide[i].gameObject.GetComponent<Player>() == Player._mainPlayer)
                {
                    // Search for network identity
                    if (_collide[i].gameObject.GetComponent<NetworkIdentity>())
                    {
                        // Init network
                        AtlyssNetworkManager._current.Server_ReceivePlayerPortalInteraction(_collide[i].gameObject.GetComponent<NetworkIdentity>(),_scenePortal);
                    }

                    // Create a zone event update field: one marker above the portal (not a copy of the
                    // portal, which would itself copy on the next frame), carrying where it leads.
                    if (_shPortal == null)
                    {
                        _shPortal = new GameObject("Zone Event").AddComponent<ScenePortalDataHolder>();
                        _shPortal.transform.SetParent(transform); // it goes with the portal's map
                    }
                    _shPortal.transform.position = this.transform.position + Vector3.up;
                    _shPortal._portalData = _scenePortal;
                }
            }
        }
    }

    /// <summary>
    /// With a null player and a hidden portal, checks every connected player. With a null player
    /// and a visible portal, does nothing.
    /// </summary>
    public void Handle_QuestOverrideConditions(Player _p)
    {
        // No player given: check all connected players while the portal is hidden
        if(_p == null && _portalVisualContainer.active == false)
        {
            foreach (Player _player in AtlyssNetworkManager._current._playerTable.Keys)
            {
                if (_player != null)
                {
                    // Check current quest requirement
                    if (_openPortalIfQuestComplete == true && _scriptQuestOverride != null)
                    {
                        // Check to see if the player has already completed this quest before
                        if (!_player.GetComponent<PlayerQuesting>()._finishedQuests.ContainsValue(_scriptQuestOverride))
                        {
                            // Disable the portal if its not open
                            _portalVisualContainer.SetActive(_isPortalOpen);
                        }
                    }
                }
            }

            return;
        }

        // Returns early so the per-player checks below never read a null player.
        if (_p == null)
        {
            return;
        }

        // Check current quest requirement
        if (_openPortalIfQuestComplete == true && _scriptQuestOverride != null)
        {
            // Check to see if the player has already completed this quest before
            if (!_p.GetComponent<PlayerQuesting>()._finishedQuests.ContainsValue(_scriptQuestOverride))
            {
                // Disable the portal if its not open
                _portalVisualContainer.SetActive(_isPortalOpen);
            }
            else
            {
                // Enable the visual container
                _portalVisualContainer.SetActive(true);
            }
        }


        // Check current quest requirement
        if (_openPortalIfOnQuest == true && _scriptQuestOverride != null)
        {
            // Check to see if the player is currently on dquest
            if (!_p.GetComponent<PlayerQuesting>()._scriptableQuests.Contains(_scriptQuestOverride))
            {
                // Disable the portal if its not open
                _portalVisualContainer.SetActive(_isPortalOpen);
            }
            else
            {
                // Enable the visual container
                _portalVisualContainer.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Stores this portal on the player first, so the teleport at the destination can read it.
    /// </summary>
    [ServerCallback]
    public void Server_InteractPortal(NetworkIdentity _netID, ZoneDifficulty _setDifficulty)
    {
        if (_scenePortal != null)
        {
            // Set player to this portal to allow teleport on the target destination
            _netID.GetComponent<Player>()._interactingPortal = this;

            AtlyssNetworkManager._current.Server_ReceivePlayerPortalInteraction(_netID.GetComponent<NetworkIdentity>(),_scenePortal, _setDifficulty);
        }
    }

    // Players in the map instance this portal stands in (0 while that map is not an instance).
    public int _playersInMap
    {
        get
        {
            MapInstance _map = MapInstancingManager._current != null ? MapInstancingManager._current._loadedInstances.Find(_m => _m != null && _m._sceneName == gameObject.scene.name) : null;
            return _map != null ? _map._playersInInstance : 0;
        }
    }

    // The local player stands within the portal's 5-unit reach.
    public bool isNearby => _scenePortal != null && Player._mainPlayer != null && Vector3.Distance(Player._mainPlayer.transform.position, transform.position) <= 5f;
    public bool _isHovered;

    /// <summary>
    /// The local player came near: the dungeon portal menu takes this portal and the caption shows
    /// where it leads (once, until the player leaves).
    /// </summary>
    public void OnHoverIn()
    {
        if (_isHovered)
            return;
        _isHovered = true;

        DungeonPortalManager._current._setPortal = this;
        DungeonPortalManager._current._scenePortal = _scenePortal;
        if (InGameUI._current != null)
            InGameUI._current.PortalCaptionPrompt(_scenePortal._targetScene);
    }

    public void OnHoverOut()
    {
        if (!_isHovered)
            return;
        _isHovered = false;

        if (InGameUI._current != null)
            InGameUI._current.DisablePortalCaption();
    }

    /// <summary>
    /// Interacting with the portal opens the dungeon portal menu on it; where the scene has no such
    /// menu the player goes through at once, at the given difficulty.
    /// </summary>
    [ClientCallback]
    public void Init_OpenMenu(Player _p, ZoneDifficulty _worldLevel)
    {
        if (_p == null)
            _p = Player._mainPlayer;
        if (_p == null || _scenePortal == null || _netDisablePortal)
            return;

        DungeonPortalManager _menu = DungeonPortalManager._current;
        if (_menu == null)
        {
            _p.GetComponent<PlayerInteract>().Cmd_InteractWithPortal(this, _worldLevel);
            return;
        }

        _menu._setPortal = this;
        _menu._scenePortal = _scenePortal;
        _menu._pQuest = _p.GetComponent<PlayerQuesting>();
        _menu._isOpen = true;
        _menu._menuElement.EnableElement(true);
        _menu.Handle_MenuState();
    }

    /// <summary>
    /// Server side of the interact command: sends the player through the given portal.
    /// </summary>
    [ServerCallback]
    public void Init_Port(Portal _portal, Player _p, ZoneDifficulty _setDifficulty)
    {
        if (_portal != null && _p != null && !_portal._netDisablePortal)
            _portal.Server_InteractPortal(_p.netIdentity, _setDifficulty);
    }

    /// <summary>
    /// Draws a 5-unit cube centred 3 units above the portal.
    /// </summary>
    public virtual void OnDrawGizmos()
    {
        // Draw the portal area
        Gizmos.color = new Color(182f / 255f, 225f / 255f, 182f / 255f, 0.4f);

        // draw a cube above the portal
        Gizmos.DrawCube(this.transform.position + Vector3.up * 3f, new Vector3(5, 5, 5));
    }
}
