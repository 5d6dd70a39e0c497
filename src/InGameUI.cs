/*
 * Drives the in-game HUD for the local player by polling every frame. Awake registers this
 * instance as _current and wires the invite and host-console buttons, and Update runs
 * Handle_InGameUI, the escape-menu handler and the FPS/ping counter. Handle_InGameUI shows the HUD
 * only when the info buffer is off, the network client is active and ready, and the main player
 * exists with an inventory and is not buffering; otherwise it zeroes the base canvas alpha. While
 * the escape menu is closed it refreshes player references, bars, counters, condition icons,
 * notices and the map title every frame. While the menu is open it fades the HUD out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Mirror;
using Steamworks;
using TMPro;

public partial class InGameUI : MonoBehaviour {

	// Class Instance & Player
	public static InGameUI	_current;

	/// <summary>
	/// References to the main player's components. RefreshParams_LocatePlayer refreshes them from
	/// Player._mainPlayer every frame while the escape menu is closed.
	/// </summary>
	public PlayerPvp 		_pPvp;
	public PlayerInventory 	_pInventory;
	public PlayerStats 		_pStats;
	/// <summary>
	/// Status of the locally authoritative Player found by RefreshParams_LocatePlayer. Its
	/// _isInitialized flag gates the bars and the condition list.
	/// </summary>
	public StatusEntity 	_playerStatus;

	[Header("In-Game UI Parameters")]
	[SerializeField]
	public CanvasGroup _baseCanvasGroup;

	public RectTransform _heldListEntryCanvas;

	public bool 		_displayUI;
	public bool 		_hideUIHotkeyToggle;

	public Player 		_mainPlayer;
	/// <summary>
	/// While this is true, Handle_InGameUI skips all work and only zeroes the HUD alpha. Awake
	/// clears it.
	/// </summary>
	public bool 		_bufferPlayerInfo;
	public float 		_escapeMenuBuffer;

	[Header("Crosshair")]
	public Image 		_crosshairImage;

	[Header("FPS/PING Counter")]
	[SerializeField]
	public Text fpsCounter;
	public float _updateFpsCounterTime;

	[Header("Disconnect Game Elements")]
	[SerializeField]
	public Image _disconnectFadeoutImage;

	/// <summary>
	/// Set when the disconnect sequence starts; this class does not clear it.
	/// </summary>
	public bool _isDisconnecting;

	[Header("Escape Menu Tab")]
	[SerializeField]
	public MenuElement _escapeMenuElement;

	[SerializeField]
	public Text _quitGameButtonText;
	
	[SerializeField] 
	public Button _inviteToLobbyButton;

	[SerializeField]
	public Button _hostConsoleButton;

	public MenuElement _endDemoMenuElement;
	public AudioSource _endDemoASrc;

	[Space]
	[Header("Subscene Name Card")]
	[SerializeField]
	public TextMeshProUGUI _text_sceneCardName;

	[HideInInspector]
	public MapInstance _setInstance;

	[SerializeField]
	public TMP_ColorGradient[] _zoneTypeGradients;

	[Header("World Time Display")]
	[SerializeField]
	public Animator _dayNightPendulumAnim;

	[SerializeField]
	public Image 	_dayNightCycleIcon;

	[SerializeField]
	public Sprite _dayIcon;

	[SerializeField]
	public Sprite _nightIcon;

	[SerializeField]
	public Text _worldTimeCounterText;

	[Header("Portal Caption Prompt")]
	[SerializeField]
	public CanvasGroup _portalCaptionGroup;

	[SerializeField]
	public Text _portalCaptionText;

	[Space]
	[Header("Map Instance Title")]	
	public CanvasGroup _mapInstanceTitleGroup;
	[SerializeField]
	public Text _mapNameText;
	[SerializeField]
	public Text _mapZoneTypeText;
	[SerializeField]
	public GameObject _minimapImage;

	[Header("Context Prompt")]
	[SerializeField]
	public MenuElement _contextPromptElement;

	[SerializeField]
	public Text _contextPromptText;

	[SerializeField]
	public Text _interactKeyText;

	[Header("Player Info Cell")]
	[SerializeField]
    public Text _text_mainPlayerLevel;

	[SerializeField]
	public GameObject _pvpFlagIcon;

	[Header("Player Stats Cell")]

	[SerializeField]
    public Text _text_currentHealthCounter;

	[SerializeField]
    public Text _text_maxHealthCounter;

	[SerializeField]
    public Text _text_currentManaCounter;

	[SerializeField]
    public Text _text_maxManaCounter;

	[SerializeField]
    public Text _text_experienceCounter;

	[SerializeField]
    public Image _barFill_health;

	[SerializeField]
    public Image _barFill_mana;

	[SerializeField]
    public Image _barFill_experience;

	/// <summary>
	/// Eased fill values kept between frames. The bar images take these values rather than the raw
	/// ratios.
	/// </summary>
	public float _healthFillAmount;
	public float _manaFillAmount;
	public float _expFillAmount;

	[SerializeField]
	public MenuElement _statPointNoticeElement;

	[SerializeField]
	public MenuElement _skillPointNoticeElement;

	[SerializeField]
	public Text _statPointNoticeCounter;

	[SerializeField]
	public Text _statPointHotkeyText;

	[SerializeField]
	public Text _skillPointNoticeCounter;

	[SerializeField]
	public Text _skillPointHotkeyText;

	[Space]
	[SerializeField]
	public GameObject _absorbtionCell;

	[SerializeField]
	public Text _text_absorbtionCounter;

	[Header("Buffs / Conditions Cell")]
	[SerializeField]
	public GameObject _conditionIconPrefab;

	[SerializeField]
	public Transform _conditionIconContent;

	/// <summary>
	/// Each entry holds a ConditionData and its icon instance. An entry is removed in the same step
	/// that destroys its icon.
	/// </summary>
	public List<ConditionListDataEntry> _conditionDataEntries = new List<ConditionListDataEntry>();

	[Header("Bag Stats Cell")]
	[SerializeField]
    public Text _text_currencyCounter;

    [SerializeField]
    public Text _text_gearItemCounter;

    [SerializeField]
    public Text _text_consumableItemCounter;

    [SerializeField]
    public Text _text_tradeItemCounter;

	[SerializeField]
	public float _currencyTallySpeed;

	[HideInInspector]
	public int _currencyTally;
	
	[Header("Dungeon Elements")]
	public MenuElement _dungeonKeySlotElement;
	public Text _dungeonKeyCounter;

	[Space]
	public MenuElement _bossRoomQueueElement;
	public Text _bossRoomQueueText;

	[Header("PVP Arena Elements")]
	public MenuElement _autoPVPFlagElement;
	public Text _autoPVPFlagCounter;

	[Header("Audio")]
	[SerializeField]
	public AudioSource _currencyTallySrc;
	
	[SerializeField]
	public AudioSource _disconnectAsrc;

	// Initialize
	public void Awake () {

		_current 			= this;

		this.Init_DisableInfoBuffer();

		// Both listeners are added once here. Calling these init methods again would add a second
		// listener to each button.
		this.Init_SteamLobby_InviteFriends();
		this.Init_HostConsole();

		// Temporarily Disable DorvatixDemo UI elements
		if ( DorvatixDemo.current != null ) {
			// The host console button is hidden whenever a DorvatixDemo instance exists.
			this._hostConsoleButton.gameObject.SetActive ( false );
		}
	}

	public void Init_SteamLobby_InviteFriends () {

		// Clicking invite sets the lobby title to the main player's nickname and opens the Steam
		// overlay invite dialog for the current lobby ID. When the client is active and ready, it
		// also re-initialises the lobby and sends a RegisterCharacterMessage carrying the player's
		// race and class tags.
		_inviteToLobbyButton.onClick.AddListener( delegate {

			SteamLobby._current._steamLobbyTitle.text = Player._mainPlayer._nickname;
			SteamFriends.ActivateGameOverlayInviteDialog( new CSteamID( SteamLobby._current._currentLobbyID ) );

			SteamLobby._current.Init_SteamLobbyFaceIcon();
			if ( NetworkClient.active == true ) {
				if ( NetworkClient.ready == true ) {
					AtlyssNetworkManager system = AtlyssNetworkManager.singleton as AtlyssNetworkManager;
					RegisterCharacterMessage msg = new RegisterCharacterMessage();
					SteamLobby lobbyController = SteamLobby._current;

					msg._selectedRace 		= Player._mainPlayer._pStats._statsInfo._raceTag;
					msg._selectedClass 		= Player._mainPlayer._pStats._statsInfo._classTag;

					lobbyController.Init_SteamLobby ();
					NetworkClient.Send( msg );
				}
			}	
		});
	}

	public void Init_HostConsole () {

		// The escape menu closes before the host console opens, so this button never leaves both
		// shown.
		_hostConsoleButton.onClick.AddListener ( delegate {

			this._escapeMenuElement.EnableElement ( false );
			HostConsole._current._hostConsoleElement.EnableElement ( true );
		});
	}

	// Update
	public void Update () {

		this.Handle_InGameUI ();
		this.Handle_EscapeMenu ();

		this.Update_FpsCounter ();
	}

	public void Update_FpsCounter () {

		// The timer counts down in seconds, so the display refreshes every 1.5 seconds.
		this._updateFpsCounterTime = Mathf.MoveTowards ( this._updateFpsCounterTime, 0, Time.deltaTime );

		if ( _updateFpsCounterTime <= 0) {

			// 1 / deltaTime is the rate of the latest single frame, not an average, so a 0.02 s
			// frame shows 50 FPS. Round-trip time is in seconds: 0.0456 becomes 46 PING, and
			// anything above 0.999 s shows as 999.
			this.fpsCounter.text = System.Math.Round ( ( 1 / Time.deltaTime ), 0 ) + " FPS   " + Mathf.RoundToInt ( Mathf.Clamp ( ( ( float ) NetworkTime.rtt * 1000 ), 0, 999 ) ) + " PING ";

			this._updateFpsCounterTime = 1.5f;
		}
	}

	public void RefreshParams_LocatePlayer () {

		// Needs Player._mainPlayer to be set. Handle_InGameUI calls this only after checking it is
		// not null.
		this._pPvp			= Player._mainPlayer._pPvp;
		this._pInventory 	= Player._mainPlayer._pInventory;
		this._pStats		= Player._mainPlayer._pStats;

		Player[] playerConditions;
		// Every Player in the scene is scanned, and the one with authority on this client supplies
		// _playerStatus. If several had authority, the last one found would win.
		playerConditions = FindObjectsOfType(typeof(Player)) as Player[];

		foreach ( Player playerCondition in playerConditions ) {

			if ( playerCondition.netIdentity.hasAuthority == true ) {

				this._playerStatus = playerCondition.gameObject.GetComponent<StatusEntity> ();

				// Fetch Inital Equipment (buff-passives, collider torch)
				this._playerStatus._isInitialized = false;
				this._playerStatus.Initialize ();
			}
		}
	}

	public void Init_DisableInfoBuffer () {

		this._bufferPlayerInfo = false;
	}

	// Close the escape menu
	public void Close_EscapeMenu () {
		this._escapeMenuElement.EnableElement ( false );
	}

	public void Disconnect_Game () {

		StartCoroutine( Init_DisconnectGame () );
	}

	public IEnumerator Init_DisconnectGame () {

		// The overlay is set opaque, then cross-faded to clear over 0.69 s regardless of time
		// scale. The disconnect sound starts after 0.15 s and the application quits 0.1 s later,
		// so the sound plays for only about a tenth of a second.
		this._isDisconnecting = true;

		this._disconnectFadeoutImage.canvasRenderer.SetAlpha ( 1.0f );
		this._disconnectFadeoutImage.CrossFadeAlpha ( 0.0f, 0.69f, true );

		yield return new WaitForSeconds (0.15f);
		this._disconnectAsrc.Play ();
		yield return new WaitForSeconds (0.1f);

		Application.Quit ();
	}

	public void Init_SettingsMenu () {

		this._escapeMenuElement.EnableElement ( false );
		SettingsManager._current._settingsMenuElement.EnableElement ( true );
	}

	// Handle various param fetchs for In-Game UI
	public void Handle_InGameUI () {

		// Each guard below that fails zeroes the base canvas alpha at once, without the fade used
		// when the escape menu opens.
		if (this._bufferPlayerInfo == false) {

			StructShortcut.ShortcutStruct _sStruct;

			if (NetworkClient.active == true) {

				if (NetworkClient.ready == true) {

					if (Player._mainPlayer != null && Player._mainPlayer._pInventory != null && Player._mainPlayer._bufferingStatus == false) {

						// An open escape menu turns the invite button back on; the checks below turn
						// it off again where an invite is refused.
						if ( this._escapeMenuElement.isEnabled == true && this._inviteToLobbyButton.interactable == false ) {

							this._inviteToLobbyButton.interactable = true;
						}

						// Disable interactivity if Party is in a Shrine, Boss Room, Dungeon, or Arena
						if ( this._inviteToLobbyButton.interactable == true ) {

							if ( _pPvp != null && Player._mainPlayer._playerMapInstance != null ) {

								// Being flagged for full or arena PvP blocks invites outright,
								// before any map checks.
								if ( _pPvp._currentVersusCondition == VersusCondition.Full_PvP_Ready || _pPvp._currentVersusCondition == VersusCondition.Arena_PvP_Ready ) {

									this._inviteToLobbyButton.interactable = false;

								} else {

									// In a non-hub map, arenas block invites. Other zones block
									// them only while fewer players are in the instance than the
									// party has peers; for example, 2 in the instance with a
									// 3-peer party disables the button. If the party check has not
									// run yet, the button keeps its state.
									if ( Player._mainPlayer._playerMapInstance._isHubMap == false ) {
										
										if ( Player._mainPlayer._playerMapInstance._zoneType == ZoneType.Arena ) {

											this._inviteToLobbyButton.interactable = false;

										} else {

											if ( PartyUIManager._current != null ) {

												if ( PartyUIManager._current._hasCheckedParty == true ) {

													if ( Player._mainPlayer._partyObject != null ) {

														if ( Player._mainPlayer._playerMapInstance._playersInInstance < Player._mainPlayer._partyObject._syncPartyPeers.Count ) {

															this._inviteToLobbyButton.interactable = false;

														} else {

															this._inviteToLobbyButton.interactable = true;
														}

													} else {

														this._inviteToLobbyButton.interactable = true;
													}
												}
											}
										}

									} else {

										// Hub maps always allow invites.
										this._inviteToLobbyButton.interactable = true;
									}
								}
							}
						}

						// Handle UI Enable{d}
						if ( this._escapeMenuElement.isEnabled == false ) {

							this.RefreshParams_LocatePlayer ();

							// Entering a map shows its title card.
							if ( Player._mainPlayer._playerMapInstance != null && Player._mainPlayer._playerMapInstance != this._setInstance ) {

								// _setInstance is assigned before the coroutine starts because
								// MapTitleDisplay reads it for the zone gradient and the map name.
								this._setInstance = Player._mainPlayer._playerMapInstance;
								this.Init_MapTitleDisplay ();
							}

							// Crosshair
							{
								// The crosshair is tweened toward 64 while the weapon charges and
								// back to 48 otherwise. A new pair of size tweens starts every
								// frame.
								if ( Player._mainPlayer._pCombat._isChargingWeapon == true ) {

								 	_crosshairImage.LeanSizeX ( 64f, 0.333f ).setEase ( LeanTweenType.easeInOutCubic );
								 	_crosshairImage.LeanSizeY ( 64f, 0.333f ).setEase ( LeanTweenType.easeInOutCubic );

								} else {
								 	
								 	_crosshairImage.LeanSizeX ( 48, 0.333f ).setEase ( LeanTweenType.easeInOutCubic );
								 	_crosshairImage.LeanSizeY ( 48, 0.333f ).setEase ( LeanTweenType.easeInOutCubic );
								}
							}

							if ( this._autoPVPFlagElement != null && this._autoPVPFlagCounter != null ) {

								// While the element is open, Handle_PointNoticeBars eases
								// _pWorldTimer from 1 toward 0, so multiplying by 5 and rounding
								// up counts down from 5. At 0.43 it shows 3.
								this._autoPVPFlagCounter.text = System.Math.Ceiling ( this._autoPVPFlagElement._pWorldTimer * 5 )
									+ " / " + ( this._pPvp._arena_setAutoFlagTimer );
							}

							// Status Fill Bars
							if ( this._playerStatus._isInitialized == true ) {

								// Both need _playerStatus to be initialised, since the bars read
								// its health and mana.
								this.Handle_StatusFillBars ();
								this.Handle_PointNoticeBars ();

								// Icons of conditions that have ended go.
								for ( int i = this._conditionDataEntries.Count - 1; i >= 0; --i ) {

									// The loop runs from the end, so RemoveAt only shifts entries
									// that have already been checked.
									if ( !this._playerStatus._appliedConditions.Contains ( this._conditionDataEntries [ i ]._conditionData ) ) {

										Destroy ( this._conditionDataEntries [ i ]._conditionIconInstance );
										this._conditionDataEntries.RemoveAt ( i );
									}
								}

								// Update Condition List Entries
								for ( int i = this._playerStatus._appliedConditions.Count - 1; i >= 0; --i ) {
									
									// The applied condition at index i is paired with the entry at
									// the same index. A displayable condition adds an icon while i
									// is at or beyond the entry count. A condition not meant for
									// display removes the entry at i if one exists.
									ConditionData _instanceObj 	= this._playerStatus._appliedConditions [ i ];
									ConditionData _instance 			= this._playerStatus._appliedConditions [ i ];

									// Start Tracking Timer
									if ( _instance._scriptableCondition != null && _instanceObj._scriptableCondition._displayConditionOnUI == true ) {	
										
										if ( i >= this._conditionDataEntries.Count ) {

											this.Add_ConditionListEntry ( _instance );
										}

									} else {

										if ( i < this._conditionDataEntries.Count ) {

											Destroy ( this._conditionDataEntries [ i ]._conditionIconInstance );
											this._conditionDataEntries.RemoveAt( i );
										}
									}
								}
							}

							{
								// Init Health
								if ( ( int ) this._text_currentHealthCounter.GetComponent<MenuLerpText>()._value != this._playerStatus._currentHealth ) {
									// The counter restarts only when its shown integer differs
									// from current health, so an unchanged value is left alone.
									this._text_currentHealthCounter.GetComponent<MenuLerpText>().Handle_StatsDataInit ( (int)  this._playerStatus._currentHealth );
								}

								// Init Mana
								if ( ( int ) this._text_currentManaCounter.GetComponent<MenuLerpText>()._value != this._playerStatus._currentMana ) {
									this._text_currentManaCounter.GetComponent<MenuLerpText>().Handle_StatsDataInit ( (int)  this._playerStatus._currentMana );
								}
							}

							// World Server Time Display
							if ( NetworkClient.isConnected == true ) {
								if ( Player._mainPlayer._playerMapInstance != null ) {
								
									this.Handle_DayNightIconDisplay ();

									if ( ( int ) this._worldTimeCounterText.GetComponent<LerpTextNumber>()._value != Player._mainPlayer._playerMapInstance._instanceTime ) {
										
										// Handle_WorldTimeInit takes no value. It runs only when
										// the shown integer differs from the instance's
										// _instanceTime.
										this._worldTimeCounterText.GetComponent<LerpTextNumber>().Handle_WorldTimeInit ();
									}
								}
							
							} else {

								// Without a connection, the time text is set to "0" once rather
								// than rewritten every frame.
								if ( this._worldTimeCounterText.text != "0" ) {
									this._worldTimeCounterText.text = "0";
								}
							}

							// Main Player Character LVL
							if ( ( int ) this._text_mainPlayerLevel.GetComponent<MenuLerpText>()._value != Player._mainPlayer._pStats._currentLevel ) {
								this._text_mainPlayerLevel.GetComponent<MenuLerpText> ().Handle_StatsDataInit ( Player._mainPlayer._pStats._currentLevel );
							}

							// Exp Update
							if ( this._text_experienceCounter.text != this._pStats._currentExp + "/" + this._pStats._statStruct.currentEXPToNextLevel ) {

								this._text_experienceCounter.text = this._pStats._currentExp + "/" + this._pStats._statStruct.currentEXPToNextLevel;
							}

							// PVP Flag Icon
							if ( this._pvpFlagIcon != null ) {
								if ( this._playerStatus._isInitialized == true ) {
									
									if ( this._pPvp._currentVersusCondition != VersusCondition.PvE_Locked ) {

										if ( this._pPvp._currentVersusCondition == VersusCondition.Full_PvP_Ready ) {

											// While a flag is up, toggling the icon off and on
											// re-fires its OnEnable every frame, and the sprite is
											// then picked: index 1 for full PvP, 2 for arena. Any
											// other condition hides the icon.
											this._pvpFlagIcon.SetActive ( false );
											this._pvpFlagIcon.SetActive ( true );

											this._pvpFlagIcon.GetComponent<Image>().sprite = this._pPvp._pvpSprites [ 1 ];
										
										} else if ( this._pPvp._currentVersusCondition == VersusCondition.Arena_PvP_Ready ) {

											this._pvpFlagIcon.SetActive ( false );
											this._pvpFlagIcon.SetActive ( true );

											this._pvpFlagIcon.GetComponent<Image>().sprite = this._pPvp._pvpSprites [ 2 ];

										} else {

											this._pvpFlagIcon.SetActive ( false );
										}
									
									} else {
										
										this._pvpFlagIcon.SetActive ( false );
									}

								} else {
									
									this._pvpFlagIcon.SetActive ( false );
								}
							}

							// Available Stat / Skill Points
							if ( Player._mainPlayer._pStats._currentAttributePoints > 0 ) {

								// The notice is enabled only on the change from off to on, so
								// MenuElement resets its _pWorldTimer to 1 just once. The counter
								// text follows the current points.
								if ( this._statPointNoticeElement.isEnabled == false ) {

									this._statPointNoticeElement.EnableElement ( true );
								}

								this._statPointNoticeCounter.text = Player._mainPlayer._pStats._currentAttributePoints.ToString ();

							} else if ( this._statPointNoticeElement.isEnabled == true ) {
								this._statPointNoticeElement.EnableElement ( false );
							}

							if ( Player._mainPlayer._pStats._currentSkillPoints > 0 ) {

								if ( this._skillPointNoticeElement.isEnabled == false ) {
									
									this._skillPointNoticeElement.EnableElement ( true );
								}

								this._skillPointNoticeCounter.text = Player._mainPlayer._pStats._currentSkillPoints.ToString ();

							} else if ( this._skillPointNoticeElement.isEnabled == true ) {
								this._skillPointNoticeElement.EnableElement ( false );
							}

							// Shortcut Params
							{
								ShortcutController _shortcutController = ShortcutController._current;

								// _setShortcut starts at the empty-shortcut marker and takes the
								// first index whose _commonStringId equals the stat shortcut id.
								// Later matches are ignored because the marker check fails once a
								// match is found.
								_sStruct 			= _shortcutController.Get_ShortcutStruct ();
								int _setShortcut 	= _sStruct._emptyShortcutString;

								if ( _shortcutController._playerShortcutStrings.Length > 0 ) {

									for (int i = 0; i < _shortcutController._playerShortcutStrings.Length; i++) {

										if ( _setShortcut == _sStruct._emptyShortcutString ) {

											if ( _shortcutController._playerShortcutStrings[ i ]._commonStringId == _sStruct._statShortcutString ) {

												_setShortcut = i;
											}
										}
									}
								}

								if ( this._statPointNoticeElement.isEnabled == true ) {

									// Update Shortcut Key Text
									if ( this._statPointHotkeyText.text != _shortcutController._playerShortcutStrings[ _setShortcut ].ToString () ) {

										this._statPointHotkeyText.text = _shortcutController._playerShortcutStrings[ _setShortcut ]._shortcutKey
											.ToString ().Replace ( "Alpha", "" );
									}
								}

								if ( this._skillPointNoticeElement.isEnabled == true ) {
									
									// The search restarts from the empty marker and looks for the
									// skill shortcut id by the same rule.
									_setShortcut 		= _sStruct._emptyShortcutString;

									if ( _shortcutController._playerShortcutStrings.Length > 0 ) {

										for (int i = 0; i < _shortcutController._playerShortcutStrings.Length; i++) {

											if ( _setShortcut == _sStruct._emptyShortcutString ) {

												if ( _shortcutController._playerShortcutStrings[ i ]._commonStringId == _sStruct._skillShortcutString ) {

													_setShortcut = i;
												}
											}
										}
									}

									if ( this._skillPointHotkeyText.text != _shortcutController._playerShortcutStrings[ _setShortcut ].ToString () ) {

										this._skillPointHotkeyText.text = _shortcutController._playerShortcutStrings[ _setShortcut ]._shortcutKey
											.ToString ().Replace ( "Alpha", "" );
									}
								} 
							}

							// Bag Stats Counters
							if (this._text_currencyCounter != null) {

								this.Handle_CurrencyDisplay ();

								if (Player._mainPlayer._pInventory._heldItems != null) {

									if (_text_consumableItemCounter != null && _text_gearItemCounter != null && _text_tradeItemCounter != null) {

										int consumableCounter = 0;
										int gearCounter = 0;
										int tradeCounter = 0;

										// Items with a positive quantity are counted by quantity,
										// not by stack: consumables first, then gear, and
										// everything else as trade. For example, stacks of 3 and 2
										// potions give 5 consumables. Null entries, entries
										// without an item and empty stacks are skipped.
										foreach (ItemData _item in Player._mainPlayer._pInventory._heldItems) {

											if (_item != null && _item._item != null && _item._quantity > 0) {
												if (_item._itemType == ItemType.Consumable) {
													consumableCounter = consumableCounter + _item._quantity;

												} else if (_item._isGear == true) {
													gearCounter = gearCounter + _item._quantity;

												} else {
													tradeCounter = tradeCounter + _item._quantity;
												}
											}
										}

										this._text_consumableItemCounter.text = consumableCounter.ToString ();
										this._text_gearItemCounter.text = gearCounter.ToString ();
										this._text_tradeItemCounter.text = tradeCounter.ToString ();
									}
								}
							}

							// Dungeon Key & Boss Room Timers
							if ( this._dungeonKeySlotElement != null && this._dungeonKeyCounter != null ) {
								this.Handle_DungeonKeyDisplay ();
							}

							if ( this._bossRoomQueueElement != null ) {
								this.Handle_BossRoomQueueDisplay ();
							}

							// End-demo elements
							if ( DorvatixDemo.current == true ) {

								if ( Player._mainPlayer._pStats._currentLevel >= 10 ) {

									if ( this._endDemoMenuElement.isEnabled == false && _endDemoASrc.isPlaying == false ) {

										this._endDemoASrc.Play ();
									}

									this._endDemoMenuElement.EnableElement ( true );

								} else {

									if ( this._endDemoMenuElement.isEnabled == true ) {

										this._endDemoASrc.Stop ();
									}

									this._endDemoMenuElement.EnableElement ( false );
								}
							}

							if ( this._baseCanvasGroup != null ) {

								// The fade-in to full alpha restarts every frame and ignores time
								// scale, so it still runs when timeScale is 0.
								this._baseCanvasGroup.LeanAlpha ( 1f, 0.420f ).setEase ( LeanTweenType.easeInOutCubic ).setIgnoreTimeScale( true );
							}
						
						} else {
							if (this._baseCanvasGroup != null) {
								// With the escape menu open, the HUD fades out in 0.15 s, also
								// regardless of time scale.
								this._baseCanvasGroup.LeanAlpha (0f, 0.15f).setEase (LeanTweenType.easeInOutCubic).setIgnoreTimeScale( true );
							}
						}

					} else {
						if (this._baseCanvasGroup.alpha > 0) {
							this._baseCanvasGroup.alpha = 0.0f;
						}
					}

				} else {
					if (this._baseCanvasGroup.alpha > 0) {
						this._baseCanvasGroup.alpha = 0.0f;
					}
				}

			} else {
				if (this._baseCanvasGroup.alpha > 0) {
					this._baseCanvasGroup.alpha = 0.0f;
				}
			}
			
		} else {
			if (this._baseCanvasGroup.alpha > 0) {
				this._baseCanvasGroup.alpha = 0.0f;
			}
		}
	}

	// Handle health / mana / exp loss-fill-bars
	public void Handle_StatusFillBars () {

		// UNDERSHOT AND OVERSHOT ROUNDING ERROR WITH VALUE (BEING RECASTED AS ROUNDING ERROR GETS STUCK)
		if ( this._playerStatus._currentHealth >= 0 ) {
			// The bar moves a fraction deltaTime*3 of the way to current/max each frame. At 60
			// fps, going from 1.0 toward 0.5 it reaches about 0.975 after the first frame.
			// Negative health skips the update and leaves the last fill.
			this._healthFillAmount = Mathf.Lerp ( this._healthFillAmount, ( ( float ) this._playerStatus._currentHealth / ( float ) this._pStats.Stat_Health ), ( Time.deltaTime * 3 ) );
		}
		this._text_maxHealthCounter.text = this._pStats.Stat_Health.ToString ();
		this._text_maxManaCounter.text = this._pStats.Stat_Mana.ToString ();

		// Assign Alt To Fill Amt
		if ( this._barFill_health.fillAmount != this._healthFillAmount ) {

			this._barFill_health.fillAmount = this._healthFillAmount;
		}

		// Handle Absorb Bar Presence
		if ( this._playerStatus._damageAbsorbtion > 0 ) {

			// The absorption cell shows only while _damageAbsorbtion is above zero, and SetActive
			// is called only when that changes.
			if ( this._absorbtionCell.activeInHierarchy == false ) {

				this._absorbtionCell.SetActive( true );
			}
		
		} else {

			if ( this._absorbtionCell.activeInHierarchy == true ) {

				this._absorbtionCell.SetActive( false );
			}
		}

		// UNDERSHOT AND OVERSHOT ROUNDING ERROR WITH VALUE (BEING RECASTED AS ROUNDING ERROR GETS STUCK)
		if ( this._playerStatus._currentMana >= 0 ) {

			this._manaFillAmount = Mathf.Lerp ( this._manaFillAmount, ( ( float ) this._playerStatus._currentMana / ( float ) this._pStats.Stat_Mana ), ( Time.deltaTime * 3 ) );
		}
		// Assign Alt To Fill Amt
		if ( this._barFill_mana.fillAmount != this._manaFillAmount ) {

			this._barFill_mana.fillAmount = this._manaFillAmount;
		}

		// Experience has no sign guard. The ratio is current exp over the exp needed for the next
		// level, so 120/400 eases toward 0.3.
		this._expFillAmount = Mathf.Lerp ( this._expFillAmount, ( ( float ) this._pStats._currentExp / ( float ) this._pStats._statStruct.currentEXPToNextLevel ), ( Time.deltaTime * 3 ) );
		// Assign Alt To Fill Amt
		if ( this._barFill_experience.fillAmount != this._expFillAmount ) {

			this._barFill_experience.fillAmount = this._expFillAmount;
		}
	}

	public void Handle_PointNoticeBars () {

		// Each open notice fades and shrinks at once. _pWorldTimer is set to 1 when MenuElement
		// enables the notice, then eases toward 0 at 0.25*deltaTime per frame and is used directly
		// as alpha and uniform scale. It halves in about 2.8 s.
		if ( this._statPointNoticeElement.isEnabled == true ) {
			
			// The <= 0 branch pins the timer at exactly zero, which Lerp alone only approaches.
			if ( this._statPointNoticeElement._pWorldTimer <= 0 ) {

				this._statPointNoticeElement._pWorldTimer = 0;

			} else {

				this._statPointNoticeElement._pWorldTimer = Mathf.Lerp ( this._statPointNoticeElement._pWorldTimer, 0,
					( 0.25f * Time.deltaTime ) );
			}

			this._statPointNoticeElement._canvasGroup.alpha 				= this._statPointNoticeElement._pWorldTimer;
			this._statPointNoticeElement.transform.localScale 				= new Vector3 ( this._statPointNoticeElement._pWorldTimer,
				this._statPointNoticeElement._pWorldTimer, this._statPointNoticeElement._pWorldTimer );
		}

		if ( this._skillPointNoticeElement.isEnabled == true ) {
			
			if ( this._skillPointNoticeElement._pWorldTimer <= 0 ) {

				this._skillPointNoticeElement._pWorldTimer = 0;

			} else {

				this._skillPointNoticeElement._pWorldTimer = Mathf.Lerp ( this._skillPointNoticeElement._pWorldTimer, 0,
					( 0.25f * Time.deltaTime ) );
			}

			this._skillPointNoticeElement._canvasGroup.alpha 				= this._skillPointNoticeElement._pWorldTimer;
			this._skillPointNoticeElement.transform.localScale 				= new Vector3 ( this._skillPointNoticeElement._pWorldTimer,
				this._skillPointNoticeElement._pWorldTimer, this._skillPointNoticeElement._pWorldTimer );
		}

		// The auto PvP flag element is optional and checked for null, unlike the two point
		// notices.
		if ( this._autoPVPFlagElement != null && this._autoPVPFlagElement.isEnabled == true ) {

			if ( this._autoPVPFlagElement._pWorldTimer <= 0 ) {

				this._autoPVPFlagElement._pWorldTimer = 0;

			} else {

				this._autoPVPFlagElement._pWorldTimer = Mathf.Lerp ( this._autoPVPFlagElement._pWorldTimer, 0,
					( 0.25f * Time.deltaTime ) );
			}

			this._autoPVPFlagElement._canvasGroup.alpha 				= this._autoPVPFlagElement._pWorldTimer;
			this._autoPVPFlagElement.transform.localScale 				= new Vector3 ( this._autoPVPFlagElement._pWorldTimer,
				this._autoPVPFlagElement._pWorldTimer, this._autoPVPFlagElement._pWorldTimer );
		}
	}

    public void Add_ConditionListEntry ( ConditionData _conditionData ) {

    	// The icon is parented under _conditionIconContent, named after the condition's icon
    	// sprite and given the prefab's scale. That scale is the starting point when the
    	// appearance is animated.
    	GameObject _statusConditionObject 		= Instantiate ( this._conditionIconPrefab, Vector3.zero, Quaternion.identity, this._conditionIconContent );
		_statusConditionObject.name 			= _conditionData._scriptableCondition._conditionIcon.name;

		Image _statusConditionIcon 				= _statusConditionObject.GetComponent<Image> ();
		_statusConditionIcon.sprite 			= _conditionData._scriptableCondition._conditionIcon;
		
		_statusConditionObject.transform.localScale = this._conditionIconPrefab.transform.localScale;

		ConditionListDataEntry _tooltip				= _statusConditionObject.GetComponent<ConditionListDataEntry> ();
		// _conditionIndex is the list position the new entry will take, because Count is read
		// before the Add.
		_tooltip._conditionIndex 				= this._conditionDataEntries.Count;

		// Evaluate Divisibility For Display
		if ( _conditionData._divisibilityValue > 0 ) {

			this._conditionDataEntries.Add ( new ConditionListDataEntry ( _conditionData, _statusConditionObject,
				_statusConditionIcon, _tooltip, ( ( float ) 1 / ( float ) _conditionData._divisibilityValue ) ) );
		
		} else {

			this._conditionDataEntries.Add ( new ConditionListDataEntry ( _conditionData, _statusConditionObject,
				_statusConditionIcon, _tooltip, 1 ) );
		}
		
		if ( _conditionData._animateAppearance == false ) {
		
			_statusConditionObject.transform.localScale = new Vector3 ( 1, 1, 1 );
		
		} else {
			
			// Only X and Y are tweened to 1 over 0.25 s, regardless of time scale; Z keeps the
			// prefab's scale.
			LeanTween.scaleX ( _statusConditionObject, 1f, 0.250f).setEase(LeanTweenType.easeInOutCubic).setIgnoreTimeScale( true );
			LeanTween.scaleY ( _statusConditionObject, 1f, 0.250f).setEase(LeanTweenType.easeInOutCubic).setIgnoreTimeScale( true );
		}
    }

    public void Handle_DayNightIconDisplay () {

    	// Nothing changes while the icon is still tweening, so one spin finishes before the next
    	// clock check.
    	if ( LeanTween.isTweening ( this._dayNightCycleIcon.gameObject ) == true ) {
    		return;
    	}

    	// The icon switches to the night sprite when the instance clock reads PM and to the day
    	// sprite on AM, each only if that sprite is not already showing.
    	if ( this._dayNightCycleIcon.sprite != _nightIcon &&  Player._mainPlayer._playerMapInstance._instanceClockSetting == 
    		ClockSetting.PM ) {

				SpinDayNightIcon ( this._nightIcon, "Spin_Night" );

    	} else if ( this._dayNightCycleIcon.sprite != _dayIcon && Player._mainPlayer._playerMapInstance._instanceClockSetting == 
    		ClockSetting.AM ) {

				SpinDayNightIcon ( this._dayIcon, "Spin_Day" );
    	}

		void SpinDayNightIcon ( Sprite _setIcon, string _spinTrigger ) {

			// Each spin queues one random high-octave piano note as a solo track on the MIDI
			// controller and flags it to stream.
			TSPianoNote _midiNote 		= TSMidiController._current._pianoController.Get_RandomNote ( ( int ) TSPianoController.TARGET_OCTAVE.HIGH );

			TSMidiController._current._soloTrackDataInput 		= new List<int> ();
			TSMidiController._current._soloTrackDataInput 		= new List<int> { _midiNote._noteNumber };
			TSMidiController._current._streamSolo 				= true;

			// The icon squashes to zero width in 0.1 s. Only when that finishes are the sprite
			// swapped, the pendulum trigger set and the icon sprung back to full size over 1 s, so
			// the swap happens while the icon is flat.
			this._dayNightCycleIcon.gameObject.LeanScale ( new Vector3 ( 0, 1, 1 ), 0.1f ).setEase ( LeanTweenType.easeInCubic )
				.setOnComplete ( () => {

					this._dayNightCycleIcon.sprite 					= _setIcon;
					this._dayNightPendulumAnim.SetTrigger ( _spinTrigger );
					this._dayNightCycleIcon.gameObject.LeanScale ( new Vector3 ( 1, 1, 1 ), 1 ).setEase ( LeanTweenType.easeOutElastic );
				} );
		}
    }

    public void Handle_CurrencyDisplay () {

		if ( Player._mainPlayer != null && Player._mainPlayer._pInventory != null ) {
			
			// A new tally starts only when the tally sound is not playing and the shown text
			// differs from the held currency.
			if ( _currencyTallySrc.isPlaying == false && this._text_currencyCounter.text != Player._mainPlayer._pInventory._heldCurrency.ToString() ) {
				
				int _tallyToCurrentAmt = Player._mainPlayer._pInventory._heldCurrency - this._currencyTally;

				if ( _tallyToCurrentAmt > 0 ) {

					this._text_currencyCounter.text = _text_currencyCounter.text = ( Player._mainPlayer._pInventory._heldCurrency - this._currencyTally ).ToString ();
					this.CurrencyTally ();
				
				} else {
					
					this._text_currencyCounter.text = Player._mainPlayer._pInventory._heldCurrency.ToString ();
				}
			}

			// Every frame _currencyTally eases toward 0 by _currencyTallySpeed*deltaTime and is
			// truncated to int. With speed 2 at 60 fps, 100 becomes 96.
			this._currencyTally =
				( int ) Mathf.Lerp ( ( float ) this._currencyTally, 0, ( this._currencyTallySpeed * Time.deltaTime ) );
		}
	}

	public void CurrencyTally () {

		int _tallyToCurrentAmt = Player._mainPlayer._pInventory._heldCurrency - this._currencyTally;

		// With _currencyTallySpeed 2 the threshold is (int)(0.5/2) = 0, so any positive difference
		// eases the tally; otherwise the tally is cleared to 0. The tally sound plays in both
		// cases.
		if ( _tallyToCurrentAmt > ( int ) ( 0.5f / this._currencyTallySpeed ) ) {
			this._currencyTally =
				( int ) Mathf.Lerp ( ( float ) this._currencyTally, 0, ( this._currencyTallySpeed * Time.deltaTime ) );
		} else {
			this._currencyTally = 0;
		}

		_currencyTallySrc.Play();
	}

	public void Handle_DungeonKeyDisplay () {

		int 				_dungeonKeyCount 		= 0;
		bool 				_allEquipmentBroken 	= true;

		// Equipped items are scanned once. Key items are counted, and any equipped item with a
		// positive quantity marks the equipment as not all broken. With nothing equipped, the flag
		// stays true.
		foreach ( EquipData child in Player._mainPlayer._pEquipment._equips.Values ) {
			if ( child != null && child._item != null ) {

				if ( child._item._itemType == ItemType.KeyItem ) {

					_dungeonKeyCount++;
				}

				if ( child._item._quantity > 0 ) {

					_allEquipmentBroken 	= false;
				}
			}
		}

		// In a dungeon with no equipped item above zero quantity, an open key slot sends the
		// player back to the recalled instance and closes the slot. This fires once per opening of
		// the slot.
		if ( _allEquipmentBroken == true && Player._mainPlayer != null && Player._mainPlayer._playerMapInstance != null ) {

			if ( Player._mainPlayer._playerMapInstance._zoneType == ZoneType.Dungeon ) {

				if ( this._dungeonKeySlotElement.isEnabled == true ) {

					Player._mainPlayer.Cmd_ReturnToRecalledInstance ();
					this._dungeonKeySlotElement.EnableElement ( false );
				} 
			}
		}

		if ( this._dungeonKeyCounter.text != _dungeonKeyCount.ToString () ) {

			this._dungeonKeyCounter.text = _dungeonKeyCount.ToString ();
		}

		// The slot shows whenever at least one key item is equipped, which can reopen it on a
		// later frame.
		if ( _dungeonKeyCount > 0) {

			if (this._dungeonKeySlotElement.isEnabled == false) {

				this._dungeonKeySlotElement.EnableElement (true);
			}
		
		} else {
			
			if (this._dungeonKeySlotElement.isEnabled == true) {

				this._dungeonKeySlotElement.EnableElement (false);
			}
		}
	}

	public void Handle_ArenaElementDisplay () {

	}

	// Initialize map title display animations
	public void Init_MapTitleDisplay () {

		// A call while an earlier run is still waiting starts a second run beside it.
		StartCoroutine( "MapTitleDisplay" );
	}

	// Map title display animations Method / Coroutine
	public IEnumerator MapTitleDisplay () {

		// Missed INIT Interval (Player is entering a spawnpoint or in-progress)
		if ( _setInstance != null ) {

			// Declare the current color gradient
			_text_sceneCardName.colorGradientPreset = _zoneTypeGradients[ ( int ) _setInstance._zoneType ];

			// Stop any previous act lerp coroutines
			StopCoroutine( "InGameUI._current.Handle_ActTextScaleAnimation" );

			// If part of a dungeon an instance - display DUNGEON
			if ( _setInstance._zoneType == ZoneType.Dungeon ) {

				// Dungeon zones also show the zone type in upper case on the act text, as DUNGEON.
				InGameUI._current._actLevelText.text = _setInstance._zoneType.ToString ().ToUpper ();
				InGameUI._current.Handle_ActTextScaleAnimation ();
			}

			// Toggle the map title display
			this._mapNameText.text = _setInstance._mapName;
			// The title appears at full alpha at once, and the minimap image is turned on.
			this._mapInstanceTitleGroup.alpha = 1.0f;
			this._minimapImage.SetActive ( true );
			
		}

		// Standard wait-cycle for all other spawnpoint entrances (for matching)
		yield return new WaitUntil ( () => Player._mainPlayer != null && Player._mainPlayer._playerMapInstance == _setInstance );

		// The wait ends as soon as the main player exists and stands in _setInstance. A player
		// already there sees the title fade out over 0.75 s from the next frame.
		this._mapInstanceTitleGroup.LeanAlpha ( 0.0F, 0.75F ).setEase ( LeanTweenType.easeInOutCubic ).setIgnoreTimeScale( true );
	}


	// Assign Interaction Prompt / Tooltip Params
	public void ContextPrompt ( bool _isOpen, string _promptString ) {

        if (_isOpen == true ) {

			this._contextPromptElement.EnableElement ( true );
			this._contextPromptText.text = _promptString;

			// The target is the mouse position clamped to 32..height-98 vertically and 32..width
			// horizontally, so a y of 5 becomes 32. The prompt moves 12*deltaTime of the way
			// toward the target each frame, so it trails the cursor.
			Vector3 screenPos = Input.mousePosition;
			screenPos.y = Mathf.Clamp ( screenPos.y, 32.0f, ( Screen.height - 98.0f ) );

			screenPos.x = Mathf.Clamp ( screenPos.x, 32.0f, ( Screen.width - 0.0f ) );

			this._contextPromptElement.menuRect.anchoredPosition = Vector2.Lerp ( this._contextPromptElement.menuRect.anchoredPosition, screenPos, 12.0f * Time.deltaTime );

		} else {
			this._contextPromptElement.EnableElement ( false );
		}
	}

	// Clear and fade out the portal caption
	public void DisablePortalCaption () {

        // The text clears at once while the group fades over 0.333 s, so the caption is blank
        // during the fade.
        this._portalCaptionText.text = "";
		this._portalCaptionGroup.LeanAlpha ( 0.0f, 0.333f ).setEase ( LeanTweenType.easeInOutCubic ).setIgnoreTimeScale( true );
	}

	
	// Teleport/ Transfer Zone Portal Caption Params (Primarily for Transfer Zone prompts / captions for player)
	public void PortalCaptionPrompt ( string _caption ) {
		this._portalCaptionText.text = _caption;
		this._portalCaptionGroup.LeanAlpha ( 1.0f, 0.333f ).setEase ( LeanTweenType.easeInOutCubic ).setIgnoreTimeScale( true );
	}

	/// <summary>
	/// ----------------- Menu Options -------------------
	/// </summary>

	// Steam Page
	public void Init_SteamPageURL () {
		Application.OpenURL( "https://store.steampowered.com/app/YOUR_STEAM_APP_ID/REVEINE_ONLINE" );
	}

	// Twitter Page
	public void Init_twitterPageURL () {
		Application.OpenURL( "https://twitter.com/sample_dev" );
	} 

	// Itch.io Page
	public void Init_itchioPageURL () {
		Application.OpenURL( "https://sample-dev.example/reveine-online" );
	}
}
