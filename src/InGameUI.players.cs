using System.Collections.Generic;

public partial class InGameUI
{
	// Players of the session other than the main player, as they connect (Player.Start adds them).
	public List<Player> _connectedPlayers = new List<Player>();

	// Drops players that left and has the who list refresh its entries.
	public void Update_PlayerListContents () {
		_connectedPlayers.RemoveAll(p => p == null);
		if (TabMenu._current != null && TabMenu._current._whoCell != null)
			TabMenu._current._whoCell.Refresh_PlayerList();
	}
}
