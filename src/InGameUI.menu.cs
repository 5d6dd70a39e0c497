using UnityEngine;
using UnityEngine.UI;

public partial class InGameUI
{
	// Parent of the character menus (select, creation); the main menu shows it when a character is chosen.
	public GameObject _character;

	// Toggles of the inventory and message panels; the load screen switches them off while it fades in.
	public Toggle _inventoryToggle;
	public Toggle _messageToggle;

	// Escape opens the escape menu over the game, and closes it again.
	public void Handle_EscapeMenu () {

		if ( Player._mainPlayer != null && Input.GetKeyDown ( KeyCode.Escape ) ) {
			this._escapeMenuElement.EnableElement ( !this._escapeMenuElement.isEnabled );
		}
	}
}
