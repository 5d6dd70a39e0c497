using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mirror;

/// <summary>
/// One online player row in the who list, showing location, latency and party status.
/// </summary>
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
		// Clicking a selected row clears the selection and disables whisper and party buttons;
		// clicking another row moves the highlight to it.
		if (_highlightImage.enabled != false) {
			_highlightImage.enabled = false;
			UIManager._current._broadcastDataEntry = null;
			_dataEntryButton.interactable = false;
			UIManager._current._whoListMenu._whisperButton.interactable = false;
			UIManager._current._whoListMenu._partyInviteButton.interactable = false;
			UIManager._current._whoListMenu._partyKickButton.interactable = false;
		} else {
			if (UIManager._current._broadcastDataEntry != null) {
				UIManager._current._broadcastDataEntry._highlightImage.enabled = false;
			}

			_highlightImage.enabled = true;
			UIManager._current._broadcastDataEntry = this;
			_dataEntryButton.interactable = true;
			UIManager._current._whoListMenu._whisperButton.interactable = true;

			bool _inParty = false;
			for (int i = 0; i < PlayerParty._currentPartyMembers.Count; i++) {
				if (_player == PlayerParty._currentPartyMembers[i]) {
					_inParty = true;
				}
			}

			// Party buttons are left as they were when the row has no player.
			if (_player != null) {
				if (_inParty == false) {
					UIManager._current._whoListMenu._partyInviteButton.interactable = true;
					UIManager._current._whoListMenu._partyKickButton.interactable = false;
				} else {
					UIManager._current._whoListMenu._partyInviteButton.interactable = false;
					UIManager._current._whoListMenu._partyKickButton.interactable = true;
				}
			}
		}
	}

	public void Update () {
		if (_highlightImage == null) { return; }
		Handle_WhoDataEntry ();

		if (_highlightImage.enabled != false) {
			if (_player != null) {
				_nicknameText.text = _player._namePlate._amnesiaMask == false ? "<b>" + _player._nickname + "</b>" : "";
			}
		}

		// A player who left clears the highlight, but the buttons and broadcast entry stay set.
		if (_player == null) { _highlightImage.enabled = false; }
	}

	public void Handle_WhoDataEntry () {
		if (_netId != null) {
			NetPrivate _privateState = _netId.gameObject.GetComponent<NetPrivate> ();

			if (_privateState == null) {
				// Rows with no NetPrivate show the raw network id in place of a realm.
				_locationText.text = "NetworkID: " + _player.netId;
				return;
			}

			// Realm ids "1" to "4" map to names; anything else shows "Error".
			_locationText.text = _privateState._currentRealm == "1" ? "Vryzia" : _privateState._currentRealm == "2" ? "Beasthaven" : _privateState._currentRealm == "3" ? "Hyrule" : _privateState._currentRealm == "4" ? "Summit Wuhrtam" : "Error";

			// Latency is shown only for input device type 1 and never on the local player's own
			// row.
			if (_pStats._inputDeviceType == 1 && _netId != _pStats._localPlayerStats.netIdentity) {
				_latencyText.text = UIManager._current.Init_PercentageTranslate (_pStats._pHandler._networkDistance, _privateState._networkDistance) + "ms";
			} else {
				_latencyText.text = "-   ";
			}

			bool _inParty = false;
			for (int i = 0; i < PlayerParty._currentPartyMembers.Count; i++) {
				if (_player == PlayerParty._currentPartyMembers[i]) {
					_inParty = true;
				}
			}

			// Party buttons are refreshed every frame for the selected row, except the local
			// player's own.
			if (_highlightImage.enabled == true && _netId != UIManager._current._localPlayer.GetComponent<NetworkIdentity> ()) {
				if (_inParty == false) {
					UIManager._current._whoListMenu._partyInviteButton.interactable = true;
					UIManager._current._whoListMenu._partyKickButton.interactable = false;
				} else {
					UIManager._current._whoListMenu._partyInviteButton.interactable = false;
					UIManager._current._whoListMenu._partyKickButton.interactable = true;
				}
			}
		}
	}
}
