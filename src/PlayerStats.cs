using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public partial class PlayerStats : NetworkBehaviour
{
    //Essential GameObjects
    public Player _player = null;
    public PlayerVisual _pVisual = null;
    public PlayerSound _pSound = null;
    public PlayerCombat _pCombat = null;
    public PlayerCasting _pCasting = null;
    public PlayerEquipment _pEquipment = null;
    public StatusEntity _playerStatus = null;
    public ChatBehaviour _cB = null;

    [Header("General Parameters")]
    //Synchro Stats for Level
    [SyncVar]
    public int _currentLevel = 1;
    //Synchro Current Exp
    [SyncVar]
    public int _currentExp = 0;
    //Check Passed Level Command Buffer
    public float _commandBuffer = 0;


    [Header("Stat Struct Repository")]
    //Synchro Stats Struct for Current Level State
    [SyncVar(hook = nameof(OnStatStructChange))]
    public StatStruct _statStruct = new StatStruct
    {
        classTag = "NULL",
        classTier = 1,
        level = 1,
        intellect = 1,
        strength = 1,
        dexterity = 1,
        maxHP = 1,
        maxMP = 1,
        attackRange = 1,
        attackSpeed = 1,
        attackElement = Element_Database.Type.NULL,
        attackMagic = Element_Database.Type.NULL,
        defense = 1,
        fervorMultiplier = 1,
        currentHP = 1,
        currentMP = 1,
        gearSlots = new List<StatGearSlot>()
    };

    //Synchro Bonus Stats Struct
    [SyncVar]
    public StatStruct _bonusStatStruct = new StatStruct
    {
        intellect = 0,
        strength = 0,
        dexterity = 0,
        maxHP = 0,
        maxMP = 0,
        attackRange = 0,
        attackSpeed = 0,
        attackElement = Element_Database.Type.NULL,
        attackMagic = Element_Database.Type.NULL,
        defense = 0,
        fervorMultiplier = 0,
        currentHP = 0,
        currentMP = 0
    };

    //Synchro Base Stats Struct
    [SyncVar]
    public StatStruct _baseStatStruct = new StatStruct
    {
        level = 1,
        intellect = 0,
        strength = 0,
        dexterity = 0,
        maxHP = 0,
        maxMP = 0,
        attackRange = 0,
        attackSpeed = 0,
        attackElement = Element_Database.Type.NULL,
        attackMagic = Element_Database.Type.NULL,
        defense = 0,
        fervorMultiplier = 0,
        currentHP = 0,
        currentMP = 0
    };


    public StatStruct _newStatStruct;


    [Header("Class")]
    //Synchro Class Tag
    [SyncVar(hook = nameof(OnSyncClassChange))]
    public string _syncClass = null;

    //Synchro for Class Tier
    [SyncVar]
    public int _classTier;

    //Class Object Container
    public ScriptablePlayerBaseClass _class = null;


    [Header("Points")]
    public int _currentSkillPoints;

    //Passed Level up triggers sync attribute change for client to add points.
    [SyncVar(hook = nameof(OnAttributePointChange))]
    public int _currentAttributePoints;

    [Header("Stats Profile")]
    //Stat Profile Object
    public PlayerStats_Profile _playerStatsProfile = null;

    //Base Attributes Displayed in Stat Panel. Pass Scriptable Class Icon, Attribute Tags, Values and Attribute cashe for we click on.
    public List<AttributeStruct> _playerAttributes;
    public readonly SyncList<AttributeStruct> _syncAttributes = new SyncList<AttributeStruct> { };

    //Caches string value for EXP float failsave
    public FloatingValue _cachedExpFloatValue = null;

    //Trigger when Sync Attributes Change to pass +1 addition.
    public void OnAttributePointChange(int _old, int _new)
    {
        // At level 1 the local attribute list is left as is; past level 1 only the owning client
        // rebuilds it.
        if (_statStruct.level > 1)
        {
            if (hasAuthority)
            {
                // Copies the four synced attribute slots into the local list, so the list must
                // already hold at least four entries or the indexer throws.
                _playerAttributes = new List<AttributeStruct> { _syncAttributes[0], _syncAttributes[1], _syncAttributes[2], _syncAttributes[3] };
            }
        }

        // Runs on every change of the point count, including at level 1 and on clients without
        // authority.
        Reset_SkillPoints();
    }

    public void OnSyncClassChange(string _old, string _new)
    {
        // The server sets the class tag and then "finish", so only the second hook call loads the
        // class and builds the attribute listing.
        if (_new == "finish")
        {
            if (hasAuthority)
            {
                // Reads _syncClass while it already holds "finish", so the class lookup receives
                // that value and not the requested tag.
                _class = GameManager._current.LocateClass(_statStruct.classTag);
                Init_AttributeListing();
            }
        }
    }

    public void OnStatStructChange(StatStruct _old, StatStruct _new)
    {
        if (hasAuthority)
        {
            // Each stat struct change refreshes only the owning client's profile panel.
            Apply_ToStatProfile();
        }
    }

    //Default Awake Caches
    public void Awake()
    {
        _player = GetComponent<Player>();
        _playerStatus = GetComponent<StatusEntity>();
        _pVisual = GetComponentInChildren<PlayerVisual>();
        _pSound = GetComponentInChildren<PlayerSound>();
        _pCombat = GetComponent<PlayerCombat>();
        _pCasting = GetComponent<PlayerCasting>();
        _pEquipment = GetComponent<PlayerEquipment>();
        _cB = GetComponentInChildren<ChatBehaviour>();

        // Subscribed in Awake so the callback exists before any synced list change arrives.
        _syncAttributes.Callback += OnAttributesUpdated;
    }


    public void Start()
    {
        // The exp the first level asks for.
        if (isServer) Server_Calculate_NextLevelEXP();

        //Pass Change Values to UI
        if (hasAuthority)
        {
            //Pass Player Reference back into Profile for HUD Use.
            _playerStatsProfile = PlayerStats_Profile._current;
            _playerStatsProfile._playerStats = this;

            _playerStatsProfile._statusLV.text = _playerStatus._statStruct.level.ToString();

            //Display HP
            _playerStatsProfile.OnHPChange(_playerStatus._statStruct.currentHP, _playerStatus._statStruct.maxHP);

            //Display MP
            _playerStatsProfile.OnMPChange(_playerStatus._statStruct.currentMP, _playerStatus._statStruct.maxMP);
        }
    }


    public void Update()
    {
        if (hasAuthority)
        {
            //Command Buffer
            if (_commandBuffer > 0)
            {
                // Counts down toward zero each frame; the branch below clamps any overshoot back
                // to exactly 0.
                _commandBuffer -= Time.deltaTime;
            }
            else
            {
                if (_commandBuffer < 0)
                {
                    _commandBuffer = 0;
                }
            }


            // Pressing C toggles the stats panel; this needs _playerStatsProfile, which is set in
            // Start only for the owner.
            if (Input.GetKeyDown(KeyCode.C))
            {
                if (_playerStatsProfile._playerStatsContainer.gameObject.activeSelf)
                {
                    _playerStatsProfile._playerStatsContainer.gameObject.SetActive(false);
                }
                else
                {
                    _playerStatsProfile._playerStatsContainer.gameObject.SetActive(true);
                }
            }
        }
    }

    //Handle Runtime Stats in Client Side
    [ClientCallback]
    public void Client_HandleRuntimeStats()
    {
        //Up Level Stat Calculator to Server Side
        Server_HandleRuntimeStats();
    }
    //--> using Server Side, pass in Stat formulas

    [ServerCallback]
    public void Server_HandleRuntimeStats()
    {
        //Up Level

        //Sum
        _currentAttributePoints += 1;
        _currentSkillPoints += _skillPointAmtStat;

        // Level is copied into the struct after the point is added, so both change together on the
        // server.
        _statStruct.level = _currentLevel;
    }

    //Reset Attribute to 0 via Cmd
    [ServerCallback]
    public void Reset_AttributePoints()
    {
        for (int i = 0; i < _syncAttributes.Count; i++)
        {
            // Every slot goes back to tier 0 and value 1, the same start values
            // Init_AttributeListing uses.
            AttributeStruct _temp = new AttributeStruct { attribTier = 0, _attributeValue = 1 };
            _syncAttributes[i] = _temp;
        }

        _currentAttributePoints = 0;
        Init_ServerResetSkillPoints();

        // Sent after the server slots and counters are reset so the owning client clears its own counters too.
        Target_ResetSkillPoints();
    }

    [ServerCallback]
    public void Init_ServerResetSkillPoints()
    {
        _currentSkillPoints = 0;
    }

    [TargetRpc]
    public void Target_ResetSkillPoints()
    {
        // Runs only on the owning client. The synced list is the server's to write: a remote client's
        // copy takes the server's reset through the sync, so only a host writes it here.
        _currentSkillPoints = 0;
        _currentAttributePoints = 0;
        if (!isServer) return;

        for (int i = 0; i < _syncAttributes.Count; i++)
        {
            AttributeStruct _modifyAttrib = _syncAttributes[i];
            _modifyAttrib.attribTier = 0;
            _modifyAttrib._attributeValue = 1;
            _syncAttributes[i] = _modifyAttrib;
        }
    }

    //Repass End Result for Skill Point Count
    [ClientCallback]
    public void Reset_SkillPoints()
    {
        //Adjust Level Up in Text
        _playerStatsProfile.Adjust_SkillPoints(_currentSkillPoints);
    }

    public void OnAttributesUpdated(SyncList<AttributeStruct>.Operation op, int _i, AttributeStruct _oldAttribute, AttributeStruct _newAttribute)
    {
        //Update Visually
        switch (op)
        {
            case SyncList<AttributeStruct>.Operation.OP_CLEAR:
                break;
            case SyncList<AttributeStruct>.Operation.OP_ADD:
                break;
            case SyncList<AttributeStruct>.Operation.OP_INSERT:
                break;
            case SyncList<AttributeStruct>.Operation.OP_REMOVEAT:
                break;
            case SyncList<AttributeStruct>.Operation.OP_SET:
                // Only index writes trigger the refresh; clear, add, insert and remove do nothing
                // here.
                StartCoroutine(DelayTimerForCanvas(_i));
                break;
            default:
                break;
        }

        IEnumerator DelayTimerForCanvas(int _index)
        {
            // The argument 4 matches the four attribute slots read by index below.
            _playerStatsProfile.Set_AttributePoints(4);

            // Waits one short delay before reading the synced list, so all slots written in the
            // same update can land first.
            yield return new WaitForSeconds(0.01f);

            //Parse into Local Struct
            if (_i == 0)
            {
                // Slots 0 to 3 map to strength, intellect, dexterity and fervorMultiplier; any
                // other index is ignored here.
                _statStruct.strength = _syncAttributes[_i]._attributeValue;
            }
            if (_i == 1)
            {
                _statStruct.intellect = _syncAttributes[_i]._attributeValue;
            }
            if (_i == 2)
            {
                _statStruct.dexterity = _syncAttributes[_i]._attributeValue;
            }
            if (_i == 3)
            {
                _statStruct.fervorMultiplier = _syncAttributes[_i]._attributeValue;
            }


            //Send into Server
            Cmd_ApplyAttributePoints(new int[] { _syncAttributes[0]._attributeValue, _syncAttributes[1]._attributeValue, _syncAttributes[2]._attributeValue, _syncAttributes[3]._attributeValue },
            new int[] { _syncAttributes[0].attribTier, _syncAttributes[1].attribTier, _syncAttributes[2].attribTier, _syncAttributes[3].attribTier });

            //Send into Client
            for (int i = 0; i < _playerAttributes.Count; i++)
            {
                // Each local entry is rebuilt from the synced slot with the class icon and tag
                // added.
                AttributeStruct _temp = new AttributeStruct { attribIcon = _class.baseIcon, _attributeName = _class.tag, attribTier = _syncAttributes[i].attribTier, _attributeValue = _syncAttributes[i]._attributeValue };
                _playerAttributes[i] = _temp;
            }

            int _totalAttributes = 0;

            //Count Point Usage
            for (int i = 0; i < _playerAttributes.Count; i++)
            {
                _totalAttributes += _playerAttributes[i].attribTier;
            }

            // Points left equal 5 minus the sum of tiers; tiers 2, 1, 0, 1 leave 1 point shown.
            int _temp2 = 5 - _totalAttributes;
            _playerStatsProfile._attributePointsText.text = _temp2.ToString();

            //Change Stat Visuals
            _playerStatsProfile.Display_AttributeStat();


            // Runs before the stat calculations, so the HUD message goes out ahead of the stat
            // recalculation.
            SendMessage_HUD_OnPlayerStatChanged();

            //Apply Stats Calculator
            Apply_StatCalculations();

            yield break;
        }
    }

    //Caches Attribute Points
    [Command]
    public void Cmd_ApplyAttributePoints(int[] _attributeValues, int[] _pointsSpent)
    {
        if (_attributeValues == null || _pointsSpent == null)
        {
            return;
        }

        // The count follows the server's local list, and both arrays and the synced list must be
        // at least that long or the call is dropped.
        int _count = _playerAttributes.Count;
        if (_attributeValues.Length < _count || _pointsSpent.Length < _count || _syncAttributes.Count < _count)
        {
            return;
        }

        //Only accept values that match the server's synced attributes
        for (int i = 0; i < _count; i++)
        {
            // Any value or tier that differs from the server's synced slot drops the whole request
            // without changing anything.
            if (_attributeValues[i] != _syncAttributes[i]._attributeValue || _pointsSpent[i] != _syncAttributes[i].attribTier)
            {
                return;
            }
        }

        for (int i = 0; i < _playerAttributes.Count; i++)
        {
            AttributeStruct _temp = new AttributeStruct
            {
                attribIcon = _class.baseIcon,
                _attributeName = _class.tag,
                attribTier = _pointsSpent[i],
                _attributeValue = _attributeValues[i]
            };
            _playerAttributes[i] = _temp;
        }
    }

    //Init List Insert
    [ServerCallback]
    public void Init_AttributeListing()
    {
        // Class defaults set how many attribute slots are added; the reads below assume the synced
        // list already holds that many.
        List<AttributeStruct> _attrito = _class._defaultAttributes;

        //Init _playerAttributes
        _playerAttributes.Clear();
        int _attribSpread;
        for (int i = 0; i < _attrito.Count; i++)
        {
            // Each new attribute starts with a spread of 1, and that value goes into the queued
            // event.
            _attribSpread = 1;
            AttributeStruct _temp = new AttributeStruct
            {
                attribTier = 0,
                _attributeValue = 1,
                attribIcon = _attrito[i].attribIcon,
                _attributeName = _attrito[i]._attributeName
            };
            // The list was cleared above, so a class change lists the class's attributes once.
            _playerAttributes.Add(_temp);
            // The server's synced slots are listed with the class's attributes.
            if (_syncAttributes.Count <= i) _syncAttributes.Add(_temp);

            //Spawn Custom Event
            GameEvents.AttributeValues _gA = new GameEvents.AttributeValues(i, _attrito[i]._attributeName, _attrito[i].attribIcon, _attribSpread);
            // Tags the event with the owner's network id so receivers can tell which player it is
            // for.
            _gA.nId = netId;
            Game_EventHandler.Get(this).Queue_Event(_gA);
        }

        //Parse into Local Struct
        for (int i = 0; i < _playerAttributes.Count; i++)
        {
            if (i == 0)
            {
                _statStruct.strength = _syncAttributes[i]._attributeValue;
            }
            if (i == 1)
            {
                _statStruct.intellect = _syncAttributes[i]._attributeValue;
            }
            if (i == 2)
            {
                _statStruct.dexterity = _syncAttributes[i]._attributeValue;
            }
            if (i == 3)
            {
                _statStruct.fervorMultiplier = _syncAttributes[i]._attributeValue;
            }
        }

        //Adjust Stat Panel
        _playerStatsProfile._profileClassPortrait.sprite = GameManager._current.LocateClass(_statStruct.classTag).baseIcon;
        _playerStatsProfile.Display_AttributeStat();
    }


    //-----------------EXP SECTION//-----------------EXP SECTION//-----------------EXP SECTION-----------------//
    [ServerCallback]
    public void GainExp(int _expGain, int _passedLevel)
    {
        _currentExp += _expGain;

        //check if Passing Level 1
        if (_passedLevel > 0)
        {
            //Add Level
            _currentLevel += _passedLevel;

            // Stat changes apply only once the level is above 1; otherwise only the exp text is
            // shown.
            if (_currentLevel > 1)
            {
                //Base Stats for Server
                _baseStatStruct = GameManager._current.LocateClass(_statStruct.classTag)._baseStats;

                List<int> _attrList = _class._levelUpAttribute;

                //Adjust Level.
                _statStruct.level = _currentLevel;


                // Runs once per level gained, so a jump of 3 levels plays 3 effects and adds the
                // class bonus 3 times.
                for (int i = 0; i < _passedLevel; i++)
                {
                    //------------------Assign Calculated EXP Rate
                    Server_Calculate_NextLevelEXP();

                    OnLevelUp();
                    // The level's points.
                    Server_HandleRuntimeStats();


                    //Adjust Attributes to Baseline
                    _syncAttributes[0] = new AttributeStruct { _attributeValue = _statStruct.strength + _attrList[0] };
                    // These reads use _statStruct, which stays unchanged inside the loop, so each
                    // pass writes the same values.
                    _syncAttributes[1] = new AttributeStruct { _attributeValue = _statStruct.intellect + _attrList[1] };
                    _syncAttributes[2] = new AttributeStruct { _attributeValue = _statStruct.dexterity + _attrList[2] };
                    _syncAttributes[3] = new AttributeStruct { _attributeValue = _statStruct.fervorMultiplier + _attrList[3] };
                }

                // Recalculated once after all levels are applied, not once per level.
                Apply_StatCalculations();

                Target_DisplayExpFloatText(_expGain);
            }
            else
            {
                Target_DisplayExpFloatText(_expGain);
            }
        }
        else
        {
            //else only add exp
            Target_DisplayExpFloatText(_expGain);
        }
    }


    [ServerCallback]
    public void OnLevelUp()
    {
        //Calls for Level Up Effect on Passed Level Up
        Rpc_LevelUpEffect();
    }

    [ClientRpc]
    public void Rpc_LevelUpEffect()
    {
        // Clears the owner's level command buffer on each client when a level-up is shown.
        _commandBuffer = 0;

        //SFX 9
        if (isClient || isServer)
        {
            _pSound.Set_PlaySound(_pSound._aSrcGeneral, 9);
        }

        //Spawn _vfxParent Level UP
        if (_pCasting != null)
        {
            // The level-up effect spawns 1.5 seconds after the sound.
            StartCoroutine(DelayHittableCollision(_pCasting._castOpening._spawnvfxPos, _pCasting._castOpening._rotationOffset, _pCasting._castOpening._vfxLevelUp, 1.5f));

            IEnumerator DelayHittableCollision(GameObject _currentPos, Vector3 _rotationOffset, GameObject _vfxRef, float timeDelay)
            {
                yield return new WaitForSeconds(timeDelay);

                // Sends a command from every client that gets this RPC; Mirror runs it only where
                // the client owns the object.
                _pCasting.CmdSpawnProjectile(_currentPos.transform.position, _currentPos.transform.rotation, _rotationOffset, _vfxRef);
            }
        }
    }


    [TargetRpc]
    public void Target_DisplayExpFloatText(int _value)
    {
        //Display Local EXP Float value
        Game_EventHandler.Get(this).Queue_Event(new GameEvents.FloatingValueCreate(FloatingValue.Type.EXP, _player.transform.position, _player.transform.rotation, _player.transform, _value, new Vector3(0, 0, -0.25f)));

        // HUD exp change is delayed 0.25 seconds and uses the struct's exp fields, not
        // _currentExp.
        Game_EventHandler.Get(this).Queue_Event(new GameEvents.FunctionCall(0.25f, _playerStatsProfile.OnEXPChange, _statStruct.currentEXP, _statStruct.currentEXPToNextLevel));

        if (_playerStatsProfile._expBar != null)
        {
            //Display EXP BAR HERE
            _playerStatsProfile._expBar.fillAmount = (float)_currentExp / (float)_statStruct.currentEXPToNextLevel;
            _playerStatsProfile._expAmountText.text = _currentExp + "/" + _statStruct.currentEXPToNextLevel;
        }
    }



    //CLASS UPGRADE AREA//CLASS UPGRADE AREA//CLASS UPGRADE AREA//CLASS UPGRADE AREA//CLASS UPGRADE AREA
    public bool Check_RequestForClass(string _classTag, int _classTier, bool _isButtonPrompt)
    {
        if (_classTag != "NULL")
        {
            // Class must be set and the level must meet the class level for that tier.
            if (_statStruct.level >= Get_ClassLevelRequest(_classTag, _classTier))
            {
                //Button Prompt Override
                if (_isButtonPrompt)
                {
                    //Pass Task Event
                    GetComponent<PlayerQuesting>().Apply_QuestTriggerProgress(_classTag);
                }

                // Returns true even without a button prompt; the task event fires only for
                // prompts.
                return true;
            }
        }

        return false;
    }

    //Request For Class Change During NPC Diolog
    [Command]
    public void Cmd_RequestClass(string _classTag, int _classTier)
    {
        // Runs on the server with the client's chosen tag and tier; every check happens in
        // Apply_RequestClass.
        Apply_RequestClass(_classTag, _classTier);
    }

    [ServerCallback]
    public void Apply_RequestClass(string _classTag, int _classTier)
    {
        //Immediately Send Class Requirement
        if (Check_RequestForClass(_classTag, _classTier, false))
        {
            //Exact Class - Base et Necessary
            Network_syncClass = _classTag;
            // Tier is written as a SyncVar before the "finish" marker, so clients have it when the
            // hook runs.
            this._classTier = _classTier;
            // The stat struct carries the class tag that the class hook and the level-up look the class up by.
            _statStruct.classTag = _classTag;
            _class = GameManager._current.LocateClass(_classTag);
            _baseStatStruct = GameManager._current.LocateClass(_classTag)._baseStats;

            // Set after the real tag so the hook sees a value change and runs its "finish" branch.
            Network_syncClass = "finish";
            // The owner's skill library: its race's, the class's and the generic skills.
            _pCasting.Target_InitSkillLibrary(_player._pVisual._playerAppearanceStruct._raceName, _classTag, _classTier);
        }
    }
    //CLASS UPGRADE AREA//CLASS UPGRADE AREA//CLASS UPGRADE AREA//CLASS UPGRADE AREA//CLASS UPGRADE AREA


    //Cascade of Stat Struct Calculator
    //Includes Gear, Upgrade Level Changes, Equips.
    //Server manage EXP updates into client.
    [ServerCallback]
    public void Apply_StatCalculations()
    {
        //1. Apply Level Stats
        //Parse Update to Client UI.

        //2. Apply Total Stambase Stats
        Apply_BonusStats(_statStruct);

        //3. Apply Gear to totalstats - Only Attack, Defence, Elemental 
        Apply_EquipmentStats(new StatStruct());

        //4. Apply Parameters into Networking - Update ONCE Only - Refresh Stats for Client Side.
        _statStruct = _newStatStruct;
    }

    public void Apply_BonusStats(StatStruct _struct)
    {
        // Attributes and the level come from the current stats while the exp limit and affinities
        // come from base stats; the parameter goes unused.
        _newStatStruct = new StatStruct
        {
            intellect = _statStruct.intellect,
            strength = _statStruct.strength,
            dexterity = _statStruct.dexterity,
            attackElement = _statStruct.attackElement,
            attackMagic = _statStruct.attackMagic,
            attackRange = _statStruct.attackRange,
            attackSpeed = _statStruct.attackSpeed,
            defense = _statStruct.defense,
            fervorMultiplier = _statStruct.fervorMultiplier,
            maxHP = _statStruct.maxHP,
            maxMP = _statStruct.maxMP,
            _maxStamina = _statStruct._maxStamina,

            level = _statStruct.level,
            maxEXPToNextLevel = _baseStatStruct.maxEXPToNextLevel,
            magicAffinity = _baseStatStruct.magicAffinity,
            physicalAffinity = _baseStatStruct.physicalAffinity,
            classTag = _statStruct.classTag,
            classTier = _statStruct.classTier,
            currentEXPToNextLevel = _statStruct.currentEXPToNextLevel,
            weaponEffect = _statStruct.weaponEffect,
            weaponSc1 = _statStruct.weaponSc1,
            weaponSc2 = _statStruct.weaponSc2,
            currentEXP = _statStruct.currentEXP,
            currentHP = _statStruct.currentHP,
            currentMP = _statStruct.currentMP,
            skillEffect = _statStruct.skillEffect,
            skillSc1 = _statStruct.skillSc1,
            skillSc2 = _statStruct.skillSc2,
            gearSlots = _statStruct.gearSlots
        };
    }

    public void Apply_EquipmentStats(StatStruct _struct)
    {
        foreach (var _item in _statStruct.gearSlots)
        {
            //Add and items stats from Gear Slots
            if (_item.item != null)
            {
                ItemData _Idata = _item.item;
                // The cast throws if the looked-up item is not ScriptableEquipment.
                ScriptableEquipment _scriptEquip = (ScriptableEquipment)_Idata._item;

                // Attribute bonuses add onto the copy each time, so the steps must run in order or
                // bonuses stack twice.
                _newStatStruct.intellect += _scriptEquip._statArray.intellect;
                _newStatStruct.strength += _scriptEquip._statArray.strength;
                _newStatStruct.dexterity += _scriptEquip._statArray.dexterity;

                // Only the hand slot item sets the attack and magic element.
                if (_item.index == (int)ItemEquipType.Weapon)
                {
                    _newStatStruct.attackElement = _scriptEquip._statArray.attackElement;
                    _newStatStruct.attackMagic = _scriptEquip._statArray.attackMagic;
                }
            }
        }
    }

    //Apply StatStruct to _playerStatsProfiles.
    public void Apply_ToStatProfile()
    {
        //Add Stats to Profile
        foreach (var _item in _statStruct.gearSlots)
        {
            //Add and items stats from Gear Slots
            if (_item.item != null)
            {
                ItemData _Idata = _item.item;
                ScriptableEquipment _scriptEquip = (ScriptableEquipment)_Idata._item;
                // The profile is updated once per equipped item in slot order.
                _playerStatsProfile.Update_Profile_Equipment(_Idata, _scriptEquip);
            }
        }
    }
}
