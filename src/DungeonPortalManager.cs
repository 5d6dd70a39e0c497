using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton for the portal menu: tracks whether a portal is in range and which entry buttons are
/// enabled.
/// </summary>
public class DungeonPortalManager : MonoBehaviour
{
    public static DungeonPortalManager _current;
    public PlayerInteract _pInteract;
    public PlayerQuesting _pQuest;

    public Portal _setPortal;
    public ScenePortalData _scenePortal;

    [Space]
    [SerializeField]
    public Text _dungeonNameHeaderText;
    [SerializeField]
    public MenuElement _menuElement;

    [SerializeField]
    public GameObject _questPartyQueueHeader;
    [SerializeField]
    public Button _enterDungeonButton_easy;
    [SerializeField]
    public Button _enterDungeonButton_normal;
    [SerializeField]
    public Button _enterDungeonButton_hard;
    [SerializeField]
    public Button _enterPartyButton;

    public bool _isOpen;

    public void Awake()
    {
        _current = this;
    }

    public void OnPress_EnterDungeon(ZoneDifficulty _setDifficulty)
    {
        _menuElement.EnableElement(false);
        // Needs _setPortal to be assigned; the portal sets it (with _scenePortal) when it opens the menu or is hovered.
        Player._mainPlayer.GetComponent<PlayerInteract>().Cmd_InteractWithPortal(this._setPortal, _setDifficulty);
    }

    public void OnPress_EnterPartyDungeon()
    {
        Debug.Log("ATTEMPTING TO OPEN PARTY MENU...");
        QuestSelectionManager._current.Open_QuestBoard();
    }

    /// <summary>
    /// Runs every frame. _isOpen ends true only when some portal is nearby; the loop stops at the
    /// first portal that is nearby.
    /// </summary>
    public void Update()
    {
        // Check if we're still in proximity of the portal...
        foreach(Portal _portal in FindObjectsOfType<Portal>())
        {
            // Every portal checked before a nearby one gets OnHoverOut, and portals after it are
            // not visited.
            _portal.OnHoverOut();
            _isOpen = false;

            if (_portal.isNearby)
            {
                _portal.OnHoverIn();
                _isOpen = true;
                break;
            }
        }
    }

    /// <summary>
    /// The quest whose objective lies in the given scene (compared by scene name), or null.
    /// </summary>
    public ScriptableQuest Find_PartyQuestBySceneReference(string _sceneName)
    {
        foreach (ScriptableQuest _quest in GameManager._current._cachedScriptableQuests.Values)
        {
            if (!string.IsNullOrEmpty(_quest._scenePath) && System.IO.Path.GetFileNameWithoutExtension(_quest._scenePath) == _sceneName)
                return _quest;
        }
        return null;
    }

    // Update when we open/close the menu.
    public void Handle_MenuState()
    {
        // Fills the menu once a portal is nearby; otherwise every entry button is disabled.
        if (_isOpen)
        {
            // Set the menu header...
            _dungeonNameHeaderText.text = this._scenePortal._targetScene;

            // Enable/disable interaction buttons depending on quest party queue state.
            // Scriptable party quest (for determining whether a player can only reenter the dungeon, or combination of party quest + instanced dungeon).
            ScriptableQuest _foundScriptablePartyQuest = Find_PartyQuestBySceneReference(this._scenePortal._targetScene);

            // A party quest tied to the scene disables the party button while already in a party,
            // and the easy button is enabled only inside a party. The normal and hard buttons keep
            // their previous state.
            if (_foundScriptablePartyQuest != null)
            {
                // Keep the party button visible.
                _questPartyQueueHeader.SetActive(true);
                _enterPartyButton.interactable = !_pQuest._isParty;

                // Keep the dungeon button hidden other than if we're only in the party quest list.
                _enterDungeonButton_easy.interactable = (_pQuest._isParty);
            }
            else
            {
                // Hide the party button other than if we're only in the party quest list.
                _questPartyQueueHeader.SetActive(false);
                _enterPartyButton.interactable = (_pQuest._isParty);

                // We're good to go.
                _enterDungeonButton_easy.interactable = true;
                _enterDungeonButton_normal.interactable = true;
                _enterDungeonButton_hard.interactable = true;
            }
        }
        else
        {
            _enterDungeonButton_easy.interactable = false;
            _enterDungeonButton_normal.interactable = false;
            _enterDungeonButton_hard.interactable = false;
            _enterPartyButton.interactable = false;
        }
    }
}
