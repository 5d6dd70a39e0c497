/*
 * Keeps one party member's row in step with that member's Player each frame. It updates the level
 * counter through MenuLerpText, the map name, and health and mana bars that ease toward current
 * over max. The condition fields and ResetMemberHasConditionFlags hold per-member condition state
 * that Update does not read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class PartyUIDataEntry : MonoBehaviour {

	[Header("Party UI Data Entry")]
	public Player _player;
	public NetworkIdentity _netID;

	[Space]
	[SerializeField]
	public Text _playerNameText;
	[SerializeField]
	public Text _playerLevelCounterText;

	[SerializeField]
	public Text _playerMapLocationText;

	[SerializeField]
	public GameObject _playerVersusTagObject;

	[SerializeField]
	public GameObject _partyLeaderCrownObject;

	[SerializeField]
	public Image _raceAvatar;

	[SerializeField]
	public Image _healthbarFill;

	[SerializeField]
	public Image _manabarFill;

	[SerializeField]
	public Image _classIcon;

	// Update
	[Header("Member Conditions")]
	public Text _conditionInfoSection;            // names of the conditions on the member
	public Transform _conditionIconContent;       // icons of those conditions
	public List<string> _hadConditionList = new List<string>();   // condition tags already shown for the member
	public bool _memberHasBuff, _memberHasDebuff;

	// Forgets which kinds of condition the member was shown with.
	public void ResetMemberHasConditionFlags () {
		_memberHasBuff = false;
		_memberHasDebuff = false;
	}

	public void Update () {

		// Update LVL
		if ( ( int ) this._playerLevelCounterText.GetComponent<MenuLerpText>()._value != this._player._pStats._currentLevel ) {

			// The call runs only when the shown integer differs from the member's level.
			this._playerLevelCounterText.GetComponent<MenuLerpText>().Handle_StatsDataInit ( this._player._pStats._currentLevel );
		}

		// Update Map Location
		if ( this._player._mapName != null && this._playerMapLocationText.text != this._player._mapName ) {
			
			this._playerMapLocationText.text = this._player._mapName;
			// Toggling the text object re-fires its OnDisable and OnEnable callbacks whenever the
			// map name changes.
			this._playerMapLocationText.gameObject.SetActive ( false );
			this._playerMapLocationText.gameObject.SetActive ( true );
		}

		// Scale is forced to one every frame, overriding any other change to the row's scale.
		this.transform.localScale = new Vector3 ( 1f, 1f, 1f );

		// Update Health Bar
		float _healthbarSetFill = Mathf.Lerp ( this._healthbarFill.fillAmount,
			( ( float ) this._player._statusEntity._currentHealth / ( float ) this._player._pStats.Stat_Health ), ( Time.deltaTime * 5 ) );
			
		// The bar moves deltaTime*5 of the way to current/max health each frame. At 60 fps, going
		// from 1.0 toward 0.5 it drops to about 0.96 on the first frame.
		if ( this._healthbarFill.fillAmount != _healthbarSetFill ) {
			this._healthbarFill.fillAmount = _healthbarSetFill;
		}

		// Update Mana Bar
		float _manabarSetFill = Mathf.Lerp ( this._manabarFill.fillAmount,
			( ( float ) this._player._statusEntity._currentMana / ( float ) this._player._pStats.Stat_Mana ), ( Time.deltaTime * 5 ) );
		
		if ( this._manabarFill.fillAmount != _manabarSetFill ) {
			this._manabarFill.fillAmount = _manabarSetFill;
		}
	}
}
