using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

/// <summary>The player in a hosted game, from its own keys: moving, jumping, climbing, fighting, levels, death, PvP and parties.</summary>
public class PlayerTests : SceneTest
{
    readonly Player _player;

    public PlayerTests()
    {
        InputFile("host-game.txt");
        _player = Player._mainPlayer;
    }

    /// <summary>The map the player stands in, with a creep spawner of the slime (as CombatTests builds it); its creep.</summary>
    Creep CreepMap()
    {
        var spawner = SlimeMap(_player, 1);
        EngineLoop.RunFrames(300);
        return spawner._spawnedCreeps.Single();
    }

    /// <summary>The attack key's swing: its clip's events open the hitbox, which meets the creep (the engine's contact), and close it.</summary>
    void Swing() => Input("key Mouse0", "frames 30");

    /// <summary>The PvP key (its axis), pressed once.</summary>
    void PvpKey() { UnityEngine.Input.SetAxis("PvP", 0.5f); Input("frames 1"); UnityEngine.Input.SetAxis("PvP", 0); Input("frames 40"); }

    Vector3 Moved(params string[] lines)
    {
        Vector3 start = _player.transform.position;
        Input(lines);
        return _player.transform.position - start;
    }

    [Fact]
    public void WalkingKeys_MoveThePlayer_AndTheDashKeyDashesFurther()
    {
        Vector3 walked = Moved("press W", "frames 9", "release W", "frames 20");
        Assert.True(walked.z > 1f && walked.z < 3f, walked.ToString());     // ten frames' walk at the move speed

        Vector3 dashed = Moved("press W", "press Sprint", "frames 30", "release Sprint", "release W");
        Assert.True(dashed.magnitude > 8f, dashed.ToString());               // a fifth of a second at the dash speed, then the walk
        Assert.False(_player._statusEntity.isDash);
    }

    [Fact]
    public void TheStrafeKey_TogglesStrafing_AndThePvPKeyFlagsThePlayer()
    {
        Input("key StrafeMode");
        Assert.True(_player._pMove._strafeToggle);
        Input("key StrafeMode");
        Assert.False(_player._pMove._strafeToggle);
        Input("key PvP", "frames 2");
        Assert.Equal(VersusCondition.Arena_PvP_Ready, _player._pPvp._currentVersusCondition);
    }

    [Fact]
    public void TheJumpKey_LiftsThePlayerOnce()
    {
        Vector3 jumped = Moved("key Space", "frames 10");
        Assert.True(jumped.y > 0.1f, jumped.ToString());
        Assert.False(_player._pMove._isJumpInput);
        Assert.Equal(1, _player._pMove._currentJumps);
    }

    [Fact]
    public void TouchingARope_TheUpKeyClimbsIt()
    {
        var rope = new GameObject("Rope") { layer = 2 };
        rope.AddComponent<CapsuleCollider>().isTrigger = true;
        rope.transform.position = new Vector3(0, 5, 0.5f);
        var climb = _player.GetComponent<PlayerClimbing>();
        Input("frames 5");
        Assert.False(climb._onRope);
        rope.transform.position = _player.transform.position + new Vector3(0, 1, 0.5f);   // the player stands at the rope
        Input("frames 20");
        Vector3 climbed = Moved("key W", "key W", "key W");
        Assert.True(climb._onRope);
        Assert.True(climbed.y > 0.1f, climbed.ToString());
    }

    [Fact]
    public void AttackingACreep_DamagesAndKillsIt_AndANewCharacterLevelsUpWithPointsToSpend()
    {
        Assert.Equal("Novice", _player._pStats._statStruct.classTag);
        int strength = _player._pStats._statStruct.strength;
        FirstScene._assets._creep._creepStatStruct.currentEXP = 100;
        Creep creep = CreepMap();
        Assert.Empty(Errors(Swing));                                          // bare-handed: the swing clip's shot event looses nothing
        Assert.Equal(15, creep._statusEntity._currentHealth);                 // 15 base damage
        Swing();
        Assert.True(creep._isDead);
        Assert.Equal((2, 1, 1), (_player._pStats._currentLevel, _player._pStats._currentAttributePoints, _player._pStats._currentSkillPoints));
        Assert.Equal(strength + 1, _player._pStats._syncAttributes[0]._attributeValue);   // the novice's gain
    }

    /// <summary>The map the player stands in, with its creep, and a spawn point at (4, 0, 4).</summary>
    void MapWithSpawnPoint()
    {
        CreepMap();
        var spawn = FirstScene.Part(_player._playerMapInstance.gameObject, "SpawnPoint", typeof(SpawnPoint));
        spawn.transform.position = new Vector3(4, 0, 4);
        _player._playerMapInstance._instanceSpawnPoints.Add(spawn.GetComponent<SpawnPoint>());
    }

    [Fact]
    public void ReleasingTheSoulOnTheDeathPrompt_RespawnsAtTheMapsSpawnPoint()
    {
        MapWithSpawnPoint();
        _player._statusEntity.Subtract_health(_player._statusEntity._currentHealth);   // fallen
        Input("frames 2");
        Assert.True(_player._pCombat._isDead);

        Input("key E_Key", "click DeathPromptManager._releaseSoulButton", "frames 10");
        Assert.Equal(new Vector3(4, 0, 4), _player.transform.position);
        Assert.True(_player._statusEntity._currentHealth > 0);
        Assert.False(_player._pCombat._isDead);
    }

    /// The death prompt opens by its key at any time; with the player alive its release respawns nothing and throws nothing.
    [Fact]
    public void TheDeathPromptsRelease_WithThePlayerAlive_RespawnsNothing_InTheLobbyOrAMap()
    {
        Assert.Equal("", Errors(() => Input("key E_Key", "click DeathPromptManager._releaseSoulButton", "frames 10")));   // in the lobby
        MapWithSpawnPoint();
        _player._statusEntity.Subtract_health(5);
        Vector3 at = _player.transform.position;
        Assert.Equal("", Errors(() => Input("key E_Key", "click DeathPromptManager._releaseSoulButton", "frames 10")));
        Assert.True(_player._statusEntity._currentHealth <= 95);   // not restored (the creep may hit it meanwhile)
        Assert.Equal(at, _player.transform.position);               // nor moved to the spawn point
    }

    [Fact]
    public void TwoPlayersFlaggedForFullPvP_HitEachOther()
    {
        Player bob = Join("Bob", "76561190000000002");
        PvpKey(); PvpKey();                                                   // PvE, arena, full PvP
        bob._pPvp.Cmd_FlagPvp(false); bob._pPvp.Cmd_FlagPvp(false);           // Bob's key, on his client
        Input("frames 2");
        Assert.Equal((VersusCondition.Full_PvP_Ready, VersusCondition.Full_PvP_Ready), (_player._pPvp._currentVersusCondition, bob._pPvp._currentVersusCondition));
        Assert.Equal("PvP", InGameUI._current._pvpFlagIcon.GetComponent<UnityEngine.UI.Image>().sprite.name);

        bob.transform.position = _player.transform.position + _player.transform.forward;
        int health = bob._statusEntity._currentHealth;
        Swing();
        Assert.True(bob._statusEntity._currentHealth < health);

        health = _player._statusEntity._currentHealth;
        bob._pCombat._meleeDamageCollider.OnTriggerEnter(_player.GetComponent<Collider>());
        Input("frames 2");
        Assert.True(_player._statusEntity._currentHealth < health);
    }

    [Fact]
    public void TheLockOnKey_SinglesOutTheCreepAimedAt()
    {
        Creep creep = CreepMap();
        creep.transform.position = _player.transform.position + _player.transform.forward * 3f;
        Input("frames 5", "key A", "frames 2");
        Assert.Same(creep._statusEntity, _player._pTargeting._targetedEntity);
        Assert.Same(creep.netIdentity, _player._pTargeting._syncSelectedEntity);
        Assert.True(_player._pCombat._lockonTargetIndicator.activeSelf);
    }

    [Fact]
    public void AfterTwoLevelUpsByKills_TheLevelHolds_AndATrainersDialogChoiceGivesItsClass()
    {
        FirstScene._assets._creep._creepStatStruct.currentEXP = 400;   // slimes worth a level at level 1 and at 2
        SlimeMap(_player, 2);
        EngineLoop.RunFrames(300);
        Swing(); Swing();                                                    // both fall to the second swing
        Assert.Equal(("3", 3), (PlayerStats_Profile._current._statusLV.text, _player._pStats._statStruct.level));
        var dialog = ScriptableObject.CreateInstance<ScriptableDialogData>();
        dialog._dialogBranches = new[] { new DialogBranch { _branchTag = "train", _dialogHistory = new[] {
            new Dialog { _npcId = "Trainer", _dialogText = "Become a fighter?", _isSelectionDialog = true,
                _dialogSelections = new[] { new DialogSelection { _selectionText = "Yes", _selectableClass = FirstScene._assets._class, _selectableClassTier = 1 } } } } } };
        var npc = new GameObject("Trainer");
        npc.AddComponent<NetworkIdentity>();
        npc.AddComponent<NetNPC>()._npcName = "Trainer";
        npc.AddComponent<DialogTrigger>()._scriptDialogData = dialog;
        SceneFill.FillObject(npc);
        NetworkServer.Spawn(npc);
        _player.GetComponent<PlayerInteract>().InteractQueue_DialogTrigger(npc.GetComponent<DialogTrigger>());   // the interact key, facing it
        Input("frames 30", "call DialogManager.Select_DialogButton 0", "frames 2");
        Assert.Equal(("Fighter", "Fighter", 1), (_player._pStats._class._className, _player._pStats._statStruct.classTag, _player._pStats._classTier));
    }

    [Fact]
    public void ReadingAClassTome_GivesItsClassAtItsTier_AndTheClassAssetKeepsItsOwn()
    {
        var tome = FirstScene._assets._tome;
        var inv = _player._pInventory;
        inv.Add_Item(inv.Create_ItemData(tome._itemName, 1));
        inv.Init_UseConsumable(tome, inv._heldItems.Single(h => h._item == tome));
        Input("frames 2");
        Assert.Equal(("Mage", "Mage", 1), (_player._pStats._class._className, _player._pStats._statStruct.classTag, _player._pStats._classTier));
        Assert.Equal(0, tome._scriptableClass._currentTier);
    }

    [Fact]
    public void TheSheatheKey_WithoutAWeapon_LeavesThePlayerUnarmed()
    {
        var combat = _player._pCombat;
        UnityEngine.Input.Press(InputControlManager.current._sheatheWeapon); Input("frames 2");
        UnityEngine.Input.Release(InputControlManager.current._sheatheWeapon); Input("frames 2");
        Assert.Equal(WeaponSheatheCondition.UNARMED, combat._currentSheathCondition);
        Assert.Same(combat._unarmedScriptableWeaponType, combat._currentScriptableWeaponType);
    }

    [Fact]
    public void WithAShield_TheBlockButtonBlocks_AndTheSwapKeyTurnsToTheAltWeaponAndBack()
    {
        var combat = _player._pCombat; var inv = _player._pInventory;
        foreach (var item in new ScriptableItem[] { FirstScene._assets._weapon, FirstScene._assets._shield })
        {
            inv.Add_Item(inv.Create_ItemData(item._itemName, 1));
            _player._pEquipment.Init_EquipItem(inv._heldItems.Last());              // the item page's equip button
        }
        Input("frames 2");
        Assert.Same(FirstScene._assets._shield, combat._equippedShield);

        UnityEngine.Input.Press(KeyCode.Mouse1); Input("frames 2");
        Assert.True(combat._isBlocking && combat._inParryWindow);
        Input("frames 30");
        Assert.True(combat._isBlocking && !combat._inParryWindow);            // the parry window closes, the block holds
        UnityEngine.Input.Release(KeyCode.Mouse1); Input("frames 2");
        Assert.False(combat._isBlocking);

        Input("key " + InputControlManager.current._quickSwapWeapon, "frames 2");
        Assert.True(combat._isUsingAltWeapon);
        Assert.Same(FirstScene._assets._weapon, combat._equippedWeapon);       // no second weapon held: the main one stays in hand
        inv.Add_Item(inv.Create_ItemData(FirstScene._assets._bow._itemName, 1));
        _player._pEquipment.Init_EquipItem(inv._heldItems.Last());              // put on while the alt set is in hand
        Input("key " + InputControlManager.current._quickSwapWeapon, "frames 2");
        Assert.True(combat._isUsingAltWeapon);                                 // within the swap's half second
        Assert.Same(FirstScene._assets._bow, combat._equippedWeapon);
        Input("frames 40", "key " + InputControlManager.current._quickSwapWeapon, "frames 2");
        Assert.False(combat._isUsingAltWeapon);
        Assert.Same(FirstScene._assets._weapon, combat._equippedWeapon);
        Input("frames 40", "key " + InputControlManager.current._quickSwapWeapon, "frames 2");
        Assert.Same(FirstScene._assets._bow, combat._equippedWeapon);
        inv.Cmd_DropItem(inv._heldItems.First(h => h._item == FirstScene._assets._weapon), 1);
        Input("frames 40", "key " + InputControlManager.current._quickSwapWeapon, "frames 2");
        Assert.Same(FirstScene._assets._bow, combat._equippedWeapon);          // the main set's sword is no longer held
    }

    [Fact]
    public void AnInvitedPlayer_AcceptsJoinsTheParty_AndLeavesIt()
    {
        Player bob = Join("Bob", "76561190000000002");
        bob.Cmd_InviteToParty(_player);                                       // Bob's who menu, on his client
        Input("frames 2");
        Assert.Equal(PartyInviteStatus.PendingInvite, _player._partyInviteStatus);
        Assert.True(PartyUIManager._current._partyInviteElement.isEnabled);   // her invite window

        Input("click PartyUIManager._acceptInviteButton", "frames 2");
        Assert.Same(bob._partyObject, _player._partyObject);
        Assert.Equal(new[] { bob, _player }, bob._partyObject._syncPartyPeers.ToArray());

        Input("call WhoMenuCell.Init_LeaveParty", "frames 2");                 // the who menu's leave button
        Assert.Null(_player._partyObject);
        Assert.Equal(new[] { bob }, bob._partyObject._syncPartyPeers.ToArray());
    }

    /// An invite left unanswered for a minute is declined: her window closes and Bob may invite again.
    [Fact]
    public void AnUnansweredInvite_IsDeclinedAfterAMinute()
    {
        Player bob = Join("Bob", "76561190000000002");
        bob.Cmd_InviteToParty(_player);
        EngineLoop.RunSeconds(59);
        Assert.True(PartyUIManager._current._partyInviteElement.isEnabled);
        EngineLoop.RunSeconds(2);
        Assert.Equal(PartyInviteStatus.DeclinedInvite, _player._partyInviteStatus);
        Assert.False(PartyUIManager._current._partyInviteElement.isEnabled);
        Assert.Null(bob._cachedInvitedPlayer);
        Assert.Null(_player._partyObject);
    }

    /// The host's invite from the who page opens the invite window on Bob's machine, not on hers.
    [Fact]
    public void TheHostsInvite_LeavesHerOwnInviteWindowClosed()
    {
        Player bob = Join("Bob", "76561190000000002");
        OpenWhoList();
        Input("click WhoListDataEntry#2._dataEntryButton", "click WhoMenuCell._inviteToPartyButton", "frames 2");
        Assert.Equal(PartyInviteStatus.PendingInvite, bob._partyInviteStatus);
        Assert.False(PartyUIManager._current._partyInviteElement.isEnabled);
    }
}
