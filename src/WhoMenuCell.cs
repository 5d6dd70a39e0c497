/*
 * Who page of the tab menu. It lists one row per Player in the scene, lets the main player invite
 * the selected row's player to a party or leave one, and opens the Steamworks prompt window. A
 * refresh request only sets a one-second buffer; the page's per-frame update counts it down and
 * starts the listing coroutine when it runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class WhoMenuCell : TabMenuCell
{
    [Header("Who Menu Cell")]
    [SerializeField] public Text _refreshProgressText;
    [SerializeField] public Text _serverNameText;
    [SerializeField] public Text _foundPlayerCounterText;
    [SerializeField] public Text _localPingCounterText;

    [Space]
    public WhoListDataEntry _selectedDataEntry;

    [SerializeField] public Button _inviteToPartyButton;
    [SerializeField] public Button _leavePartyButton;
    [SerializeField] public Button _mutePeerButton;
    [SerializeField] public Button _refreshListButton;
    [SerializeField] public Button _whisperButton;
    /// <summary>
    /// These are aliases for the same two buttons.
    /// </summary>
    public Button _partyInviteButton => _inviteToPartyButton;   // as the who list rows name them
    public Button _partyKickButton => _leavePartyButton;

    [SerializeField] public Text _invitePartyButtonText;
    [SerializeField] public Text _leavePartyText;
    [SerializeField] public Text _mutePeerButtonText;
    [SerializeField] public Text _refreshListButtonText;
    public float _refreshListButtonBuffer;

    [Space]
    [Header("Steamworks Elements")]
    [SerializeField] public MenuElement _steamworksPromptWindow;
    [SerializeField] public Button _steamworksButton_openOverlay;
    [SerializeField] public Button _steamworksButton_openSteamProfile;

    #region Initializers

    public override void Cell_OnAwake()
    {
    }

    public void Init_OpenSteamOverlay()
    {
        _steamworksPromptWindow.EnableElement(true);
    }

    public void Init_OpenSteamProfile()
    {
        _steamworksPromptWindow.EnableElement(true);
    }

    /// <summary>
    /// A refresh asked for (the refresh button, a player joining) lists the players once its buffer runs out.
    /// </summary>
    public override void Handle_CellUpdate()
    {
        // Idle when no refresh is pending. A request during the countdown restarts it, so rapid
        // presses produce one listing, e.g. a press with 0.4s left resets the buffer to 1s.
        if (_refreshListButtonBuffer <= 0f) return;

        _refreshListButtonBuffer -= Time.deltaTime;
        // Fires only on the frame the buffer crosses zero.
        if (_refreshListButtonBuffer <= 0f) Create_PlayerDataEntries();
    }

    /// <summary>Invites the player of the selected row into the main player's party.</summary>
    public void Init_InviteToParty()
    {
        // Sends the selected row's player, so a row must be selected first.
        _mainPlayer.Cmd_InviteToParty(_selectedDataEntry._player);
    }

    public void Init_LeaveParty()
    {
        _mainPlayer.Cmd_LeaveParty();
    }

    public void Init_MutePeer()
    {
    }

    public void Refresh_PlayerList()
    {
        _refreshListButtonBuffer = 1f;
    }

    public void Create_PlayerDataEntries()
    {
        StartCoroutine(Process_FindEntries());
    }

    #endregion Initializers

    #region LifetimeFunctions

    public IEnumerator Process_FindEntries()
    {
        // Waits one frame before clearing and rebuilding the list.
        yield return null;

        // One row per player of the session, the main player's among them.
        Clear_ListData();
        // FindObjectsOfType returns only active objects.
        foreach (Player _player in FindObjectsOfType<Player>())
        {
            WhoListDataEntry _entry = Instantiate(_listDataObject_prefab, _cell_ScrollViewContent).GetComponent<WhoListDataEntry>();
            _entry._player = _player;
            _entry._netId = _player.netIdentity;
            _entry._pStats = _player._pStats;
            _entry._nicknameText.text = _player._nickname;
            _listDataEntries.Add(_entry);
        }
        // The counter shows the number of rows, which equals the number of players found.
        _foundPlayerCounterText.text = _listDataEntries.Count.ToString();
    }

    #endregion LifetimeFunctions
}
