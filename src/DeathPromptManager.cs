/*
 * Wires the death prompt's two buttons at Start, and each frame lets the E_Key input toggle the
 * prompt once _currentPromptBuffer has grown past _deathPromptOpenBuffer. Release respawns the
 * fallen main player through its command and closes the prompt. Use tear hands the request to the
 * main player's inventory.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class DeathPromptManager : MonoBehaviour {

	[Header("Death Prompt UI")]
	[SerializeField]
	public MenuElement _deathPromptElement;

	[SerializeField]
	public Button _releaseSoulButton;

	[SerializeField]
	public Button _useTearButton;

	[SerializeField]
	public Text _useTearButtonText;

	[SerializeField]
	public float _deathPromptOpenBuffer;

	public float _currentPromptBuffer;

	public bool _requestedRecall;

	// Initialize
	public void Start () {

		this.Init_ReleaseSoul ();
		this.Init_UseTear ();
	}

	// Update
	public void Update () {

		this.Handle_DeathPromptWindow ();
	}

	public void Handle_DeathPromptWindow () {

		// Nothing in this class resets the buffer, so once the first _deathPromptOpenBuffer
		// seconds have passed every later E_Key press toggles the prompt.
		this._currentPromptBuffer += Time.deltaTime;

		if( this._currentPromptBuffer >= this._deathPromptOpenBuffer ) {
			
			if( Input.GetButtonDown ("E_Key") && this._deathPromptElement.isEnabled ) {
				
				this._deathPromptElement.EnableElement (false);

			} else if( Input.GetButtonDown ("E_Key") && !this._deathPromptElement.isEnabled ) {

				this._deathPromptElement.EnableElement (true);
			}
		}
		
	}

	public void Init_ReleaseSoul () {

		this._releaseSoulButton.onClick.AddListener (delegate {

			// Only a fallen main player is respawned; the prompt closes either way.
			if ( Player._mainPlayer != null && Player._mainPlayer._pCombat._isDead ) Player._mainPlayer.Cmd_Respawn ();
			this._deathPromptElement.EnableElement (false);
		});
	}

	public void Init_UseTear () {

		this._useTearButton.onClick.AddListener (delegate {

			Player._mainPlayer._pInventory.Online_UseTearItem ();
		});
	}
}
