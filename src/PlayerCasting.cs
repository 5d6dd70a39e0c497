/*
 * Runs a networked player's skills. It builds the skill library from race, class and generic
 * skills, and keeps a four-slot loadout that is mirrored into profile arrays. Number keys select a
 * loadout slot, and the local client checks silence, movement, cooldown, target and cost before it
 * queues a cast. The queued cast sets the cast parameters and raises _castInput, which Update
 * sends to the server; RPCs then replay it on every client. Channelled casts count down locally
 * and, at zero, ask the server to pay the cost and spawn the skill object. Skill structs built
 * from the loadout and bonus tags are broadcast so that every client rebuilds its passive objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class PlayerCasting : NetworkBehaviour {
    public Player _player;
    public PlayerMove _pMove;
    public PlayerCombat _pCombat;
    public PlayerTargeting _pTargeting;
    public PlayerInventory _pInventory;
    public PlayerVisual _pVisual;
    public PlayerStats _pStats;
    public StatusEntity _pStatus;

    [Header("Player Caster Loadout")]
    public List<SkillLibrarySlot> _skillLibrary;
    /// <summary>
    /// The names and ranks last broadcast by the owner; cast lookups search this list, so a skill
    /// missing here cannot be cast.
    /// </summary>
    public List<SkillStruct> _playerSkillStructs;
    /// <summary>
    /// Names that Init_QuerySkillStructs always sends at rank 1, after the loadout skills.
    /// </summary>
    public List<string> _bonusSkillTags;
    // Skills learned from skill scrolls (ScriptableSkillScroll); their names join _bonusSkillTags.
    public List<SkillParams> _skillSlots = new List<SkillParams>();
    /// <summary>
    /// The name is null unless a cast is running with a skill set, but the rank is _currentCastRank
    /// either way.
    /// </summary>
    public SkillStruct _readySkill => new SkillStruct(_isCasting && _currentCastSkill != null ? _currentCastSkill._skillName : null, _currentCastRank);
    /// <summary>
    /// A bonus tag is matched by its string, and a library skill by its asset name rather than
    /// _skillName; a null list counts as no match.
    /// </summary>
    public bool Skill_NameExist(string _name) => (_bonusSkillTags != null && _bonusSkillTags.Contains(_name)) || (_skillLibrary != null && _skillLibrary.Exists(_s => _s._scriptSkill != null && _s._scriptSkill.name == _name));
    public void Net_UpdateSkillSlots(List<SkillParams> _slots)
    {
        if (_bonusSkillTags == null) _bonusSkillTags = new List<string>();
        // Each name is added only once, so calling this again with the same slots adds no
        // duplicates.
        foreach (SkillParams _slot in _slots) if (!_bonusSkillTags.Contains(_slot._skillName)) _bonusSkillTags.Add(_slot._skillName);
        // Only the owner queries the structs, because the query is sent as a command from its
        // client.
        if (isLocalPlayer) Init_QuerySkillStructs();
    }
    // Server: the learned skill of slot _slotNumber (1-based) takes the first loadout entry that is empty or holds _freeTag.
    [Command]
    public void Cmd_AllocateSkillToHotkey(string _keyHandle, int _slotNumber, string _freeTag)
    {
        // Slot numbers are 1-based, so with two learned skills only 1 and 2 pass and 3 returns
        // here.
        if (_slotNumber < 1 || _slotNumber > _skillSlots.Count) return;
        // With sync_eq {"A", "", "B", ""} the free entry is index 1; if none is empty or equal to
        // _freeTag, nothing is allocated.
        int _free = System.Array.FindIndex(sync_eq, _e => string.IsNullOrEmpty(_e) || _e == _freeTag);
        // The server writes the name first, then sends the owner the 0-based index and that same
        // name.
        if (_free >= 0) { sync_eq[_free] = _skillSlots[_slotNumber - 1]._skillName; Target_AllocateSkillToHotkey(_free, sync_eq[_free]); }
    }
    // The owner's loadout slot of that entry takes the skill, at rank 1 as a learned scroll gives it.
    [TargetRpc]
    public void Target_AllocateSkillToHotkey(int _loadoutIndex, string _skillName) { Set_LoadoutSlot(_loadoutIndex, GameManager._current.LocateSkill(_skillName), 1); }
    // Loadout slot _index (0-based) holds the skill at a rank; the skill structs are queried again.
    [ClientCallback]
    public void Set_LoadoutSlot(int _index, ScriptableSkill _skill, int _rank) {
        (_skillLoadoutSlots[_index]._scriptSkill, _skillLoadoutSlots[_index]._currentRank) = (_skill, _rank);
        // The slot is refreshed before its _currentSkillName is read back into sync_eq.
        _skillLoadoutSlots[_index].Update_SkillLoadoutSlot();
        // The character file keeps the slot's skill and rank.
        (sync_eq[_index], _skillProgression[_index]) = (_skillLoadoutSlots[_index]._currentSkillName, _skillLoadoutSlots[_index]._currentRank);
        // The structs are broadcast again, so the new skill becomes castable and passive objects
        // are rebuilt everywhere.
        Init_QuerySkillStructs();
    }
    /// <summary>Skills every player's library holds, whatever the race and class.</summary>
    public List<ScriptableSkill> _genericSkills = new List<ScriptableSkill>();
    /// <summary>
    /// Slot i is selected by number key i+1, and its cooldown is held in _skillCoolDowns[i+1].
    /// </summary>
    public SkillLoadOutSlot[] _skillLoadoutSlots;

    [Header("Recall Skill")]
    public ScriptableSkill _recallSkill;
    /// <summary>
    /// Any positive value makes Check_ConditionToCast refuse every loadout cast.
    /// </summary>
    public float _recallCurrentCooldown;

    [Header("Player Caster Runtime")]
    public ScriptableSkill _currentCastSkill;
    /// <summary>
    /// A 1-based slot index into _skillCoolDowns; index 0 is the global cooldown, and the value is
    /// sent with Cmd_InitSkill.
    /// </summary>
    public int _currentCoolDownIndex;
    public int _currentCastRank;
    /// <summary>
    /// Seconds left in the cast. Handle_ChannelCasting counts it down and caps it at 5.
    /// </summary>
    public float _castTimer;
    public bool _isCasting;
    /// <summary>
    /// Builds up once the cast is within its last 0.1 s; control returns when it passes the skill's
    /// lock time plus 0.15 s.
    /// </summary>
    public float _lockControlBuffer;
    /// <summary>
    /// The divisor applied to cast time, either the player's cast speed or, for Hearth, its
    /// cast-time reduction.
    /// </summary>
    public float _castTimerMod;
    public bool _isQueuedSkill;
    public float _castEndBuffer;
    public float _commandBuffer;
    public KeyCode _cachedInput;
    public bool _ignoreCost;
    public bool _locatingPassives;
    public bool _earlySkillObjectEmitted;
    public bool _initCastInterruptInput;
    /// <summary>
    /// While this is true, Update sends Cmd_InitSkill every frame; Cmd_InitSkill and the RPCs lower
    /// it again.
    /// </summary>
    public bool _castInput;

    [Header("Runtime Passive Objects")]
    public List<GameObject> _passiveSkillObjects;

    public ProjectileObject _cachedProjectileObj;

    [Header("Casting Effect")]
    public PlayerCastEffect _playerCastEffect;
    public SkillObject _pendingSkillEffect;

    [Header("Skill Cooldown")]
    public float _globalCooldown;
    public float _cooldownTimer;
    public bool _underGlobalCooldown;
    /// <summary>
    /// Index 0 is the global cooldown and indices 1 to 4 are the loadout slots, so the array needs
    /// at least five entries.
    /// </summary>
    public float[] _skillCoolDowns;

    [Header("Cast Movement")]
    public bool _isChargeCasting;
    /// <summary>The attack force comes from a dodge, which keeps the player's own input direction.</summary>
    public bool _isDodgeAttack;
    /// <summary>Rev-up a slowed cast movement needs to reach full speed.</summary>
    public float _slowRevUpSpeed = 100f;
    /// <summary>Direction of a skill's forward jump (ForwardJump).</summary>
    public Vector3 _castObjectForward;
    /// <summary>A cast with its timer still running.</summary>
    public bool _isChanneling => _isCasting && _castTimer > 0f;

    [Header("Skill Block Charges")]
    public int _currentBlockCount;
    public int _maxBlockCount;

    /// <summary>Where level-up and cast-opening effects spawn.</summary>
    [System.Serializable]
    public class CastOpening
    {
        public GameObject _spawnvfxPos;
        public Vector3 _rotationOffset;
        public GameObject _vfxLevelUp;
    }
    public CastOpening _castOpening = new CastOpening();

    [Header("Skills Profile (server)")]
    public readonly SyncList<string> SyncList_hotbarSkills = new SyncList<string>();
    /// <summary>Skill names, bar layout and ranks of the four loadout slots, as loaded from the profile.</summary>
    public string[] sync_eq = new string[4];
    public int[] _skillLayout = new int[4];
    /// <summary>
    /// Set_LoadoutSlot writes these together with sync_eq, so a slot's name and rank stay at the
    /// same index.
    /// </summary>
    public int[] _skillProgression = new int[4];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() { if (isLocalPlayer) Init_QuerySkillStructs(); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() {
        // With -1 no slot is read; this returns before selecting anything.
        if (!_pVisual._isDissolving) Client_SelectSkill(-1);
        // The cast is sent by the skill's asset name, with the rank and the cooldown index that
        // was selected.
        if (_castInput) Cmd_InitSkill(_currentCastSkill.name, _currentCastRank, _currentCoolDownIndex);
        else if (_initCastInterruptInput) Cmd_InitCastInterrupt();
        // The input, timers and UI below run only for the owning client.
        if (!isLocalPlayer) return;
        Handle_GlobalCoolDown();
        Handle_ChannelCasting();
        // Handle_CastingControl reads fields of the skill, so it needs one to be set.
        if (_isCasting && _currentCastSkill != null) Handle_CastingControl();
        Client_IterateLoadoutSlots();
        Client_SkillControl();
        Client_SelectRecallSkill();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
	public void Init_QuerySkillStructs() {
		List<SkillStruct> _skillStructs = new List<SkillStruct>();
		SkillStruct _tempSkillStruct;
		// A dead player sends an empty array, which clears the structs and passive objects on all
		// clients.
		if (!_pStatus._syncIsDead) {
			foreach (SkillLoadOutSlot _slot in _skillLoadoutSlots) {
                // Only skills flagged _requireRankOne with a rank of 0 or more are sent; with rank
                // 7 and _maxRank 5 the rank sent is 5.
                if (_slot._scriptSkill != null && _slot._scriptSkill._requireRankOne && _slot._currentRank >= 0) {
					_tempSkillStruct = new SkillStruct(_slot._scriptSkill.name, Mathf.Clamp(_slot._currentRank, 0, _slot._scriptSkill._maxRank));
                    _skillStructs.Add(_tempSkillStruct);
                } else continue;
            }
			// Bonus tags follow the loadout skills, each at rank 1.
			foreach (string _bonusSkillTag in _bonusSkillTags) {
				_tempSkillStruct = new SkillStruct(_bonusSkillTag, 1);
				_skillStructs.Add(_tempSkillStruct);
			}
		}
		// The array is sent even when empty, so stale structs are replaced everywhere.
		Cmd_QuerySkillStructs(_skillStructs.ToArray());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]
    public void Cmd_QuerySkillStructs(SkillStruct[] _skillStructs) { Rpc_QuerySkillStructs(_skillStructs); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc]
    public void Rpc_QuerySkillStructs(SkillStruct[] _skillStructs) {
        _playerSkillStructs = new List<SkillStruct>(_skillStructs);
        // Old passive objects are destroyed first, so repeated queries do not stack copies.
        Clear_PassiveObjects();
        // Building waits in the coroutine until the player's components are initialised.
        StartCoroutine(Set_PassiveSkillEffects(_skillStructs));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear_PassiveObjects() {
        // Unity defers Destroy to the end of the frame, so the list is cleared straight away
        // rather than waiting on it.
        for (int i = 0; i < _passiveSkillObjects.Count; i++) Destroy(_passiveSkillObjects[i]);
        _passiveSkillObjects.Clear();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_PassiveObjectCache(SkillStruct[] _skillStructs) {
        _passiveSkillObjects.Clear();
        ScriptableSkill _scriptSkill;
        GameObject _passiveObj;
        foreach (SkillStruct _skillStruct in _skillStructs) {
            _scriptSkill = GameManager._current.LocateSkill(_skillStruct._skillName);
            // Only skills that are passive and flagged to spawn an object get one.
            if (!_scriptSkill._isPassive || !_scriptSkill._spawnPassiveObject) continue;
            // The object is parented to the player, so it follows the player and is destroyed with
            // it.
            _passiveObj = Instantiate(_scriptSkill._passiveSkillObject, transform);
            _passiveSkillObjects.Add(_passiveObj);
        }
        _locatingPassives = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Set_PassiveSkillEffects(SkillStruct[] _skillStructs) {
        while (!_player._initComponents) yield return null;
        // Nothing is built while _locatingPassives is set.
        if (!_locatingPassives) Init_PassiveObjectCache(_skillStructs);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [TargetRpc]
    public void Target_InitSkillLibrary(string _raceTag, string _classTag, int _classTier) {
        // The race library is loaded from the Resources asset named "RaceLibrary".
        ScriptableRaceLibrary _raceLibrary = Resources.Load<ScriptableRaceLibrary>("RaceLibrary");
        ScriptablePlayerRace _scriptRace = _raceLibrary.Find_ScriptRace(_raceTag);
        ScriptablePlayerBaseClass _scriptClass = GameManager._current.LocateClass(_classTag);
        Init_SkillLibrary(_scriptRace, _scriptClass, _classTier);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Init_SkillLibrary(ScriptablePlayerRace _scriptRace, ScriptablePlayerBaseClass _scriptBaseClass, int _classTier) {
        // Cleared first, so a reload replaces the library; with no class it stays empty.
        _skillLibrary.Clear();
        if (_scriptBaseClass == null) { 
            Debug.LogError("ScriptableBaseClass from Init_SkillLibrary doesn't exist, this player will need to reconnect if they haven't rolled a class yet!"); 
            return; 
        }
        // Race skills come first, then class skills, then generic skills; duplicates are kept.
        foreach (ScriptableSkill _raceSkill in _scriptRace._racialSkills) {
            SkillLibrarySlot _raceSkillLibrarySlot = new SkillLibrarySlot(_raceSkill, _raceSkill._minSkillTierRequired, _raceSkill._maxRank);
            _skillLibrary.Add(_raceSkillLibrarySlot);
        }
        foreach (ScriptableSkill _classSkill in _scriptBaseClass._classSkills) {
            SkillLibrarySlot _classSkillLibrarySlot = new SkillLibrarySlot(_classSkill, _classSkill._minSkillTierRequired, _classSkill._maxRank);
            _skillLibrary.Add(_classSkillLibrarySlot);
        }
        foreach (ScriptableSkill _genericSkill in _genericSkills) {
            SkillLibrarySlot _genericSkillLibrarySlot = new SkillLibrarySlot(_genericSkill, _genericSkill._minSkillTierRequired, _genericSkill._maxRank);
            _skillLibrary.Add(_genericSkillLibrarySlot);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [TargetRpc]
    public void Target_New_SkillsProfile() { Clear_SkillLoadout(); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Upgrade_SkillRank(int _index) {
        // _index is 1-based, so upgrading slot 1 raises _skillLoadoutSlots[0]; the structs are not
        // sent again here.
        int _modIndex = _index - 1;
        _skillLoadoutSlots[_modIndex]._currentRank++;
        _skillLoadoutSlots[_modIndex].Update_SkillLoadoutSlot();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Clear_SkillStructRanks() {
        // Only library entries are reset to rank 0; loadout slots keep their ranks.
        _skillLibrary.ForEach(_skillSlotStr => {
            _skillSlotStr._skillStruct._skillRank = 0;
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Clear_SkillLoadout() {
        // Every client clears the slots, but only the owner sends the query and clears the visual
        // loadout.
        foreach (SkillLoadOutSlot _slot in _skillLoadoutSlots) _slot.Clear_Loadout();
        if (!isLocalPlayer) return;
        Init_QuerySkillStructs();
        GlobalControls _globalControls = FindObjectOfType<GlobalControls>();
        _globalControls.HideAndClear_VisualSkillLoadout();
        _globalControls.Clear_VisualSkillLoadout();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Client_IterateLoadoutSlots() { for (int i = 0; i < _skillLoadoutSlots.Length; i++) { _skillLoadoutSlots[i].Client_PressToActivate(i + 1); } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
	public void Client_SkillControl() {
		// No keys are read without the in-game UI, or while its ignore-input object is active.
		if (InGameUI._current == null) return;
		if (!InGameUI._current._ignoreInput.activeInHierarchy) {
			// The top-row digit and the keypad digit select the same slot.
			if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1)) Client_SelectSkill(1);
			if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2)) Client_SelectSkill(2);
			if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3)) Client_SelectSkill(3);
			if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4)) Client_SelectSkill(4);
		}
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Reset_CastInput() {
        _castInput = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Client_SelectSkill(int _index) {  
        // The owner's per-frame call with -1 stops here; real selections come from
        // Client_SkillControl.
        if (isLocalPlayer && _index <= -1) return;
        int _modIndex = _index - 1;
        // A disabled player controller blocks selection whether or not the UI exists, and the
        // pending key is dropped.
        if (InGameUI._current != null && (InGameUI._current._ignoreInput.activeInHierarchy || !_pMove._playerController.enabled) || !_pMove._playerController.enabled) {
            _cachedInput = KeyCode.None;
            return;
        }
        _cachedInput = KeyCode.None;
        SkillLoadOutSlot _cachedSlot = null;
        if (_index == -1 && _cachedInput == KeyCode.None) return; 
        if (_index != -1) { 
            _cachedInput = _skillLoadoutSlots[_modIndex]._cachedInput;
            _cachedSlot = _skillLoadoutSlots[_modIndex];
        }
        if (_cachedInput == KeyCode.None) return;
        _currentCoolDownIndex = _index;   // the selected slot's cooldown is the one Check_ConditionToCast reads
		// The target must be a player or a reconciler, and a slot that requires a friendly target
		// is refused while an enemy is targeted.
		if (Check_ConditionToCast() && !_pCombat._weaponSwapQueued && (_pTargeting._targetingPlayer || _pTargeting._targetingReconciler) && (!_cachedSlot._requireFriendlyTarget || !_pTargeting._targetingEnemy)) {
			// The first struct whose name contains the slot's name and has a rank above 0 wins, so
			// slot "Fire" matches "Fireball" if that comes first.
			SkillStruct _foundSkillStruct = _playerSkillStructs.Find(skillStruct => skillStruct._skillName.Contains(_cachedSlot._currentSkillName) && skillStruct._skillRank > 0);
			// When no struct is found, Find returns the default struct, whose name is null.
			if (_foundSkillStruct._skillName == null || (_cachedSlot._currentSkillName == null || _cachedSlot._currentSkillName == "")) return;
			// A cost the caster cannot pay clears the slot's key, so it does not retry every
			// frame.
			if (!Check_SkillCost(GameManager._current.LocateSkill(_foundSkillStruct._skillName), _foundSkillStruct._skillRank)) { _cachedSlot._cachedInput = KeyCode.None; _player._pSound.Play_InterfaceCancel(); return; }
			// Carrying a flag that moves slowly blocks any skill whose name contains "Hearth".
			if (_pVisual._isCarryingFlag && _pVisual._carriedFlagParent._movementType == FlagMovementType.SLOW && _foundSkillStruct._skillName.Contains("Hearth")) return;
			// The pending key is cleared on both this component and the slot, so one press queues
			// one cast.
			_isQueuedSkill = true;
			StartCoroutine(Queue_SkillCast_Local(_index, _foundSkillStruct, false));
			_cachedInput = KeyCode.None;
			_cachedSlot._cachedInput = KeyCode.None;
		} else if (Input.anyKeyDown && _pCombat._weaponSwapQueued) { _pCombat.Client_CancelWeaponSwap(); _player._pSound.Play_InterfaceCancel(); } 
		else if (Input.anyKeyDown && _player._statusEntity._isSilenced) _player._pSound.Play_InterfaceCancel();
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Queue_SkillCast_Local(int _index, SkillStruct _foundSkillStruct, bool _wepSwapQueued) {
        // Puts the global cooldown on the slot itself; the skill cooldown set later waits for it,
        // so a 1 s global and a 3 s skill cooldown keep the slot blocked for 4 s.
        StartCoroutine(Init_SetCooldown(_index, _globalCooldown));
        while(_wepSwapQueued == true) yield return null;
        Client_InitCastParams(_foundSkillStruct._skillName);
        if (_currentCastSkill._useCooldown && _currentCastSkill._cooldownTime > 0f) Set_Cooldown(_index, _currentCastSkill._cooldownTime);
        GlobalControls _globalControls = FindObjectOfType<GlobalControls>();
        // Only the owner's UI highlights the slot that was used.
        if (isLocalPlayer && _globalControls != null) _globalControls.Client_ClickSlot(_index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Client_SelectRecallSkill() { if (Input.GetKeyDown(InputControlManager.current._recall)) Client_InitCastParams(_recallSkill.name); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Client_InitCastParams(string _skillName) {
        // The first struct whose name contains the given name is used.
        SkillStruct _foundSkillStruct = _playerSkillStructs.Find(skillStruct => skillStruct._skillName.Contains(_skillName));
        _currentCastSkill = GameManager._current.LocateSkill(_foundSkillStruct._skillName);
        // Hearth uses the player's Hearth cast-time reduction as its divisor.
        if (_currentCastSkill._skillName == "Hearth") _castTimerMod = (_currentCastSkill._skillName == "Hearth") ? _player.Calculate_HearthCastTimeReduction() : _player._pStats._skillCastSpeed;
        else _castTimerMod = _player._pStats._skillCastSpeed;
        _player._pVisual._isPerformingSkill = false;
        // The rank is clamped to 0.._maxRank, so a struct at rank 6 casts at rank 5 when _maxRank
        // is 5.
        _currentCastRank = Mathf.Clamp(_foundSkillStruct._skillRank, 0, _currentCastSkill._maxRank);
        // With base 2 s, 0.5 s per level, rank 3 and a divisor of 1.5, the cast takes (2 + 1) /
        // 1.5 = 2 s.
        _castTimer = _currentCastSkill._baseCastTime + _currentCastSkill._cTimePerLevel * (_currentCastRank - 1);
        _castTimer /= _castTimerMod;
        // A fixed cast time ignores the divisor, so the same example takes 3 s.
        if (_currentCastSkill._fixedCastTime) _castTimer = _currentCastSkill._baseCastTime + _currentCastSkill._cTimePerLevel * (_currentCastRank - 1);
        // Draws a line as tall as the cast time in the scene view for 2 s.
        Debug.DrawLine(transform.position, transform.position + Vector3.up * _castTimer, Color.white, 2f);
        // A skill not flagged as casting never counts down in Handle_ChannelCasting.
        _isCasting = _currentCastSkill._isCasting;
        _castInput = true;
        // With _castInput raised, this starts the global cooldown at index 0.
        Handle_GlobalCoolDown();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public bool Check_ConditionToCast() {
        bool _isSilenced = _pStatus._isSilenced;
        // The player must not have moved during the last _modMovedBuffer seconds.
        bool _isNotMovingClassfy = Time.time > _player._pMove._lastMovedTime + _player._pMove._modMovedBuffer;
        // The caller sets _currentCoolDownIndex to the selected slot before calling this.
        bool _isNoCooldown = _skillCoolDowns[_currentCoolDownIndex] <= 0f;
        // Recall cooldown, an attack, a ceased attack, a running skill or dissolving each block
        // the cast.
        bool _isNotInHoldProcess = _recallCurrentCooldown <= 0f 
            && !_pCombat._isAttacking 
            && !_pCombat._ceaseAttack 
            && !_pVisual._isPerformingSkill 
            && !_pVisual._isDissolving;     
		// A pressed key must still be pending.
		bool _isNotBuffering = _cachedInput != KeyCode.None 
            && !_pVisual._isDissolving;	
		return !_isSilenced && _isNotMovingClassfy && _isNoCooldown && _isNotInHoldProcess && _isNotBuffering;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command] 
	public void Cmd_InitSkill(string _skillName, int _rank, int _cooldownIndex) { 
        // A cast with 0.5 s or less left also plays its gesture on every client right away.
        if (_castTimer <= 0.5f) { Rpc_InitSkill(_skillName); Rpc_CastSkill(_skillName, _rank, _cooldownIndex); } 
        else Rpc_InitSkill(_skillName);
        if (_castTimer <= 0f) { Rpc_SpawnEarlySkillObj(_rank); Server_CastSkill(); }   // an instant cast ends at once, as a channelled one does
        _castInput = false;
    }
	
	[MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc]
    public void Rpc_InitSkill(string _skillName) { 
        // Raised so that Handle_GlobalCoolDown inside Client_InitCastParams starts the global
        // cooldown on this client too.
        _castInput = true;
        Client_InitCastParams(_skillName);
        _castInput = false;   // the server has taken this input: the owner's Update sends no second command
    }

	/// <summary>
	/// Update calls this every frame; it acts only while _castInput is raised, and each call adds
	/// an Init_SetCooldown coroutine on index 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Handle_GlobalCoolDown() { 
		// Once, as a cast is chosen (its input not yet sent).
		if (_globalCooldown > 0f && _castInput) Set_Cooldown(0, _globalCooldown);
	}
	
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Set_Cooldown(int _index, float _timeAmount) { StartCoroutine(Init_SetCooldown(_index, _timeAmount)); }
	
	[MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Init_SetCooldown(int _index, float _timeAmount) { 
		// Index 0 is global; otherwise the slot at _index-1 has its key cleared, so a press made
		// during the wait does not fire.
		int _modIndex = _index - 1;
		if (_index == 0) _underGlobalCooldown = true;
		else _skillLoadoutSlots[_modIndex]._cachedInput = KeyCode.None; 
		while (_skillCoolDowns[_index] > 0) yield return null;
		_skillCoolDowns[_index] = _timeAmount;
		if (_index == 0) _underGlobalCooldown = false;
		while (_skillCoolDowns[_index] > 0) { 
			// Counts down by frame time and clamps at 0, so a 1.5 s cooldown lasts about 90 frames
			// at 60 fps.
			_skillCoolDowns[_index] = Mathf.Clamp(_skillCoolDowns[_index] - Time.deltaTime, 0, int.MaxValue); 
            yield return null; 
        } 
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Handle_ChannelCasting() { 
        // Only a running channel with time left is ticked.
        if (_castTimer <= 0 || !_isCasting) return;
        // An 8 s timer drops to 5 s on its first tick, because of the cap.
        _castTimer = Mathf.Clamp(_castTimer - Time.deltaTime, 0, 5f);
        // At zero the early object is emitted first, then the server pays the cost and spawns the
        // skill in the same frame.
        if (_castTimer <= 0f) Cmd_SpawnEarlySkillObj();
        if (_castTimer <= 0f) Cmd_CastInit();
        if (_castTimer <= 0f && _currentCastSkill == _recallSkill) _player.Cmd_ReturnToRecalledInstance();   // the recall takes the player back to its recall point
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]
    public void Cmd_SpawnEarlySkillObj() { 
        // The rank is broadcast to all clients; the emitted flag is set on the server copy.
        Rpc_SpawnEarlySkillObj(_currentCastRank);
        _earlySkillObjectEmitted = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc]
    public void Rpc_SpawnEarlySkillObj(int _castRank) {
        _currentCastRank = _castRank;
        // Outside the Arena zone the cast ends here; inside it, the skill's own casting flag is
        // kept.
        _isCasting = _player._playerZoneType == ZoneType.Arena ? _currentCastSkill._isCasting : false;
        // The channel effect plays only while still casting and only for skills flagged with a
        // pre-effect.
        if (_isCasting && _currentCastSkill._spawnPreEffect && _pTargeting != null) _playerCastEffect?.Play_ChannelEffect(_currentCastSkill);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientCallback]
    public void Handle_CastingControl() {  
        // A ceased attack or a queued weapon swap interrupts the cast through the server.
        if (_pCombat._ceaseAttack || _pCombat._weaponSwapQueued) Cmd_InitCastInterrupt();
        else if (_castTimer <= 0.1f) {
            // With a lock time of 0.3 s, control returns after 0.45 s of this buffer.
            _lockControlBuffer = Mathf.Clamp(_lockControlBuffer + Time.deltaTime, 0, 10f);
            if (_lockControlBuffer < _currentCastSkill._controlLockTime + 0.15f) return;
            _lockControlBuffer = 0f;
            _pMove.Reset_MoveSpeed();
            // Hearth and Blink stop their channel effect and drop the reference to it.
            if (_playerCastEffect != null && (_currentCastSkill.name.Contains("Hearth") || _currentCastSkill.name.Contains("Blink"))) { _playerCastEffect.Stop_ChannelEffect(); _playerCastEffect = null; }
            if (!_pVisual._isDissolving) { 
                // The ground gesture plays when grounded, otherwise the air gesture.
                if (_pMove._playerController.isGrounded) _player._pVisual.Rpc_CrossFadeAnim(_currentCastSkill._gestureName, 0.1f, 0);
                else _player._pVisual.Rpc_CrossFadeAnim(_currentCastSkill._airCastGestureName, 0.1f, 0);
            }
            _pMove.Reset_CastStrafeLock();
        } else if (_castTimer <= 0.5f) _player._pVisual.Cmd_CanCancelActionGesture(_currentCastSkill._gestureName);
        else _player._pVisual.Cmd_CantCancelActionGesture(_currentCastSkill._gestureName);
    }
    
	#region Interrupt Skill
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]
    public void Cmd_InitCastInterrupt() { Server_InterruptCast(); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Server_InterruptCast() {
        Rpc_InterruptCast();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ClientRpc]
    public void Rpc_InterruptCast() {
        _isCasting = false;
        _castTimer = 0f;
        // A pending skill object is marked as interrupted before the cast state is reset.
        if (_pendingSkillEffect != null) _pendingSkillEffect._interrupted = true;
        Reset_CastConditions();
    }
	#endregion

	#region Reset + Clean Up Casting Params
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]
    public void Cmd_CastInit() { Server_CastSkill(); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Server_CastSkill() {
        // The cast has ended: its cost is paid and its skill object spawned on the caster.
        if (_currentCastSkill == null || !Check_SkillCost(_currentCastSkill, _currentCastRank)) return;
        int _cost = Get_SkillCost(_currentCastSkill, _currentCastRank);
        // With _ignoreCost the stat change is still applied, but with a cost of 0.
        if (_ignoreCost) _cost = 0;
        if (_currentCastSkill._costStat == CostStat.COST_Mana) _pStatus.Change_Mana(_cost);
        else if (_currentCastSkill._costStat == CostStat.COST_Health) _pStatus.Subtract_health(_cost);
        else if (_currentCastSkill._costStat == CostStat.COST_Stamina) _pStatus.Change_Stamina(_cost);
        // A skill without an object only pays its cost.
        if (_currentCastSkill._skillObject == null) return;
        // The object is parented to the caster and told its owner, skill and rank.
        GameObject _obj = Instantiate(_currentCastSkill._skillObject, transform);
        SkillObject _skillObj = _obj.GetComponent<SkillObject>();
        if (_skillObj != null) { _skillObj._pEntity = _player; _skillObj._scriptSkill = _currentCastSkill; _skillObj._skillData._skillRank = _currentCastRank; }
        // Only objects with a NetworkIdentity are spawned to clients.
        if (_obj.GetComponent<NetworkIdentity>() != null) NetworkServer.Spawn(_obj);
    }

    /// <summary>A skill's cost at a rank (as its tooltip shows it): the base cost, times the rank when it grows with upgrades.</summary>
    public int Get_SkillCost(ScriptableSkill _skill, int _rank) => _skill._useUpgradeCost ? Mathf.RoundToInt((int)_skill._baseCost * _rank) : (int)_skill._baseCost;

    /// <summary>The caster has the mana, health or stamina a skill costs (an item cost is not checked here).</summary>
    public bool Check_SkillCost(ScriptableSkill _skill, int _rank) {
        // A null skill or an ignored cost always passes.
        if (_skill == null || _ignoreCost) return true;
        int _cost = Get_SkillCost(_skill, _rank);
        switch (_skill._costStat) {
            case CostStat.COST_Mana: return _pStatus._currentMana >= _cost;
            // Health must stay above the cost: 20 health fails a cost of 20, while 20 mana passes
            // a mana cost of 20.
            case CostStat.COST_Health: return _pStatus._currentHealth > _cost;
            case CostStat.COST_Stamina: return _pStatus._currentStamina >= _cost;
            default: return true;
        }
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	[ClientRpc]
	public void Rpc_CastSkill(string _skillName, int _rankValue, int _cooldownIndex) {
		// Other players' copies always use the ground gesture; the owner's copy picks ground or
		// air.
		_castInput = false;
        _player._memberOutlineColor = _player._resetOutlineColor;
		if (!isLocalPlayer) _player._pVisual.Rpc_CrossFadeAnim(_currentCastSkill._gestureName, 0.1f, 0);
		else if (_pMove._playerController.isGrounded) _player._pVisual.Rpc_CrossFadeAnim(_currentCastSkill._gestureName, 0.1f, 0);
		else _player._pVisual.Rpc_CrossFadeAnim(_currentCastSkill._airCastGestureName, 0.1f, 0);
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset_CastConditions() {
        // Only the skill, rank and buffers are reset; _isCasting and _castTimer are left to the
        // caller.
        _earlySkillObjectEmitted = false;
        _currentCastRank = 0;
        _lockControlBuffer = 0f;
        _currentCastSkill = null;
    }
	#endregion

    /// <summary>The player's skill library (race, class and generic skills).</summary>
    public List<SkillLibrarySlot> GetCurrentSkillBundle() => _skillLibrary;

    /// <summary>The skills of a library, each once and in order; null when it holds none.</summary>
    public ScriptableSkill[] ConstructCustomSkillBundle(List<SkillLibrarySlot> _bundle) {
        List<ScriptableSkill> _skills = new List<ScriptableSkill>();
        if (_bundle != null) foreach (SkillLibrarySlot _slot in _bundle)
            if (_slot != null && _slot._scriptSkill != null && !_skills.Contains(_slot._scriptSkill)) _skills.Add(_slot._scriptSkill);
        return _skills.Count > 0 ? _skills.ToArray() : null;
    }

    /// <summary>Ends the cast in progress (charge and channel included) without a cooldown.</summary>
    public void EndCast() {
        // No cooldown is set or cleared here.
        _isCasting = _isChargeCasting = _castInput = false;
        _castTimer = 0f;
    }

    /// <summary>A skill's jump along _castObjectForward (backwards: away from it).</summary>
    public void ForwardJump(float _forwardForce, float _upForce, float _gravityMod, bool _backwards) {
        // A zero direction leaves the facing unchanged; going backwards negates only the forward
        // force.
        if (_castObjectForward != Vector3.zero) transform.forward = _castObjectForward.normalized;
        _pMove.Init_Jump(_upForce, _backwards ? -_forwardForce : _forwardForce, _gravityMod);
    }

    /// <summary>Spawns an effect object on the server at a position, turned by the offset.</summary>
    [Command]
    public void CmdSpawnProjectile(Vector3 _position, Quaternion _rotation, Vector3 _rotationOffset, GameObject _prefab) {
        if (_prefab == null) return;
        // The offset turns about the prefab's own axes after _rotation, so (0, 90, 0) yaws it 90°
        // about its own up axis.
        GameObject _obj = Instantiate(_prefab, _position, _rotation * Quaternion.Euler(_rotationOffset));
        // An object without a NetworkIdentity exists only on the server.
        if (_obj.GetComponent<NetworkIdentity>() != null) NetworkServer.Spawn(_obj);
    }
}
