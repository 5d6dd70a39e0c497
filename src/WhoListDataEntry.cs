/*
 * Shows one player's row in the who list and drives the list's whisper and party buttons.
 * Select_Entry toggles the row's highlight, keeping InGameUI._broadcastDataEntry pointing at the
 * one selected row and unhighlighting the previous one. Update refreshes location and latency
 * every frame. While the row is selected it also refreshes the nickname and whether invite or kick
 * is offered, based on membership in the main player's party.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mirror;

public class WhoListDataEntry : ListDataEntry {

	[Header ("Who List Data Entry")]
	public Player _player = null;
	public NetworkIdentity _netId = null;

	//Who Entry Components
	[Space]
	public Image _highlightImage;
	public Text _nicknameText;
	public Text _locationText;
	public Text _inPartyText;
	public Text _latencyText;
	public Text _mutedText;

	public Button _dataEntryButton;
	public PlayerStats _pStats;

	// Initialize Who Data Entry
	public void Awake () {
	}

	// OnClick Select This Data Entry
	public void Select_Entry () {
		// A highlighted row is deselected: the selection is cleared and the whisper, invite and
		// kick buttons are disabled.
		if (_highlightImage.enabled != false) {
			_highlightImage.enabled = false;
			InGameUI._current._broadcastDataEntry = null;
			_dataEntryButton.interactable = false;
			InGameUI._current._whoListMenu._whisperButton.interactable = false;
			InGameUI._current._whoListMenu._partyInviteButton.interactable = false;
			InGameUI._current._whoListMenu._partyKickButton.interactable = false;
		} else {
			if (InGameUI._current._broadcastDataEntry != null) {
				InGameUI._current._broadcastDataEntry._highlightImage.enabled = false;
			}

			_highlightImage.enabled = true;
			InGameUI._current._broadcastDataEntry = this;
			_dataEntryButton.interactable = true;
			InGameUI._current._whoListMenu._whisperButton.interactable = true;

			bool _inParty = false;
			// The loop condition includes the null checks, so with no main player or no party the
			// player counts as not in the party.
			for (int i = 0; Player._mainPlayer != null && Player._mainPlayer._partyObject != null && i < Player._mainPlayer._partyObject._syncPartyPeers.Count; i++) {
				if (_player == Player._mainPlayer._partyObject._syncPartyPeers[i]) {
					_inParty = true;
				}
			}

			// Party buttons change only when the row has a player: invite for outsiders, kick for
			// members.
			if (_player != null) {
				if (_inParty == false) {
					InGameUI._current._whoListMenu._partyInviteButton.interactable = true;
					InGameUI._current._whoListMenu._partyKickButton.interactable = false;
				} else {
					InGameUI._current._whoListMenu._partyInviteButton.interactable = false;
					InGameUI._current._whoListMenu._partyKickButton.interactable = true;
				}
			}
		}
	}

	public void Update () {
		if (_highlightImage == null) { return; }
		Handle_WhoDataEntry ();

		if (_highlightImage.enabled != false) {
			if (_player != null) {
				// Hidden players show an empty name.
				_nicknameText.text = _player._isHidden == false ? "<b>" + _player._nickname + "</b>" : "";
			}
		}

		if (_player == null) { _highlightImage.enabled = false; }
	}

	public void Handle_WhoDataEntry () {
		if (_netId != null) {
			Player _privateState = _netId.gameObject.GetComponent<Player> ();

			// A NetworkIdentity without a Player component shows its net id and skips the rest of
			// the refresh.
			if (_privateState == null) {
				_locationText.text = "NetworkID: " + _player.netId;
				return;
			}

			_locationText.text = string.IsNullOrEmpty ( _privateState._mapName ) ? "Error" : _privateState._mapName;

			// The main player's own row shows a dash instead of a latency.
			if (Player._mainPlayer != null && _netId != Player._mainPlayer.netIdentity) {
				_latencyText.text = _privateState._latency + "ms";
			} else {
				_latencyText.text = "-   ";
			}

			bool _inParty = false;
			for (int i = 0; Player._mainPlayer != null && Player._mainPlayer._partyObject != null && i < Player._mainPlayer._partyObject._syncPartyPeers.Count; i++) {
				if (_player == Player._mainPlayer._partyObject._syncPartyPeers[i]) {
					_inParty = true;
				}
			}

			// The local player's own row never changes the party buttons. For other selected rows
			// the check runs every frame, so the buttons follow party changes.
			if (_highlightImage.enabled == true && _netId != InGameUI._current._localPlayer.GetComponent<NetworkIdentity> ()) {
				if (_inParty == false) {
					InGameUI._current._whoListMenu._partyInviteButton.interactable = true;
					InGameUI._current._whoListMenu._partyKickButton.interactable = false;
				} else {
					InGameUI._current._whoListMenu._partyInviteButton.interactable = false;
					InGameUI._current._whoListMenu._partyKickButton.interactable = true;
				}
			}
		}
	}
}
