using UnityEngine;
using UnityEngine.UI;

public partial class InGameUI
{
	[Header("Item Rarity Colors")]
	[SerializeField]
	public Color[] _itemRarityColors = new Color[0];   // indexed by ItemRarity

	[Header("Map Title Act Text")]
	[SerializeField]
	public Text _actLevelText;

	// Pops the act text of the map title in: squashed flat, then scaled back with an elastic ease.
	public void Handle_ActTextScaleAnimation () {

		if ( this._actLevelText == null ) return;

		this._actLevelText.transform.localScale = new Vector3 ( 1, 0, 1 );
		this._actLevelText.gameObject.LeanScale ( Vector3.one, 0.75f ).setEase ( LeanTweenType.easeOutElastic ).setIgnoreTimeScale ( true );
	}

	// While this overlay is active in the hierarchy, the main player's skill keys are ignored.
	[SerializeField]
	public GameObject _ignoreInput;

	[Header("Who List")]
	[SerializeField]
	public WhoMenuCell _whoListMenu;   // the tab menu's who cell, whose buttons the who list rows drive

	// The who list row selected (the who cell's selection).
	public WhoListDataEntry _broadcastDataEntry {
		get { return this._whoListMenu != null ? this._whoListMenu._selectedDataEntry : null; }
		set { if ( this._whoListMenu != null ) this._whoListMenu._selectedDataEntry = value; }
	}

	public Player _localPlayer => Player._mainPlayer;

	// Number of menus open over the game: escape menu, tab menu, settings, host console and dialogue.
	public int GetOpenMenuCount () {

		int _count = 0;
		if ( this._escapeMenuElement != null && this._escapeMenuElement.isEnabled ) _count++;
		if ( TabMenu._current != null && TabMenu._current._isOpen ) _count++;
		if ( SettingsManager._current != null && SettingsManager._current._settingsMenuElement != null && SettingsManager._current._settingsMenuElement.isEnabled ) _count++;
		if ( HostConsole._current != null && HostConsole._current._hostConsoleElement != null && HostConsole._current._hostConsoleElement.isEnabled ) _count++;
		if ( DialogManager._current != null && DialogManager._current._isDialogEnabled ) _count++;
		return _count;
	}

	// Shows how many of the party stand in the boss room teleporter that holds the main player.
	public void Handle_BossRoomQueueDisplay () {

		BossRoomTeleporter _teleporter = null;

		foreach ( BossRoomTeleporter _bossTeleporter in FindObjectsOfType<BossRoomTeleporter> () ) {

			if ( _bossTeleporter._isEnabled && _bossTeleporter._playersWithinRadius != null && _bossTeleporter._playersWithinRadius.Contains ( Player._mainPlayer ) ) {

				_teleporter = _bossTeleporter;
				break;
			}
		}

		if ( _teleporter == null ) {

			if ( this._bossRoomQueueElement.isEnabled == true ) {
				this._bossRoomQueueElement.EnableElement ( false );
			}
			return;
		}

		int _partySize = Player._mainPlayer._partyObject != null ? Player._mainPlayer._partyObject._syncPartyPeers.Count : 1;
		string _queueString = _teleporter._playersWithinRadius.Count + " / " + _partySize;

		if ( this._bossRoomQueueText != null && this._bossRoomQueueText.text != _queueString ) {
			this._bossRoomQueueText.text = _queueString;
		}

		if ( this._bossRoomQueueElement.isEnabled == false ) {
			this._bossRoomQueueElement.EnableElement ( true );
		}
	}
}
