/*
 * Tests the in-game interface of a hosted game by feeding it the start's input lines or calling
 * game methods directly, then asserting on interface fields and player state. Each test's
 * constructor hosts a game from host-game.txt, keeps the main player and its questing component,
 * and builds a two-slime map that the player enters. The helpers HandOff, Quest, KillASlime and
 * PickUp set up quests, kills and pick-ups, and each runs engine frames so the game reacts before
 * a test asserts. Because the class derives from SceneTest, every test starts from a reset engine
 * loop, a stopped session and an empty data folder.
 */
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game interface in a hosted game whose map holds a spawner of slimes: the tab menu and its
/// pages, the quest tracker and log, the HUD, the escape menu, the lexicon and the target info.
/// </summary>
public class InterfaceTests : SceneTest
{
    readonly Player _player;
    readonly PlayerQuesting _pQuest;
    readonly MapInstance _map;
    readonly CreepSpawner _spawner;
    readonly ScriptableQuest _quest;

    public InterfaceTests()
    {
        // Hosting runs first because the fields below take the main player and its components from
        // the hosted game.
        InputFile("host-game.txt");
        // The scene's quest asset; the tests expect its name to be "Slime Hunt" and its tracker
        // line "Slime 1/2" after one of the two slimes dies.
        _quest = FirstScene._assets._quest;
        _player = Player._mainPlayer;
        _pQuest = _player.GetComponent<PlayerQuesting>();
        // The map's instance and its spawner of two slimes; the player enters the map.
        _spawner = SlimeMap(_player, 2, "Sanctum Fields");
        _map = _spawner._mapInstance;
    }

    /// <summary>An NPC whose dialog hands the quest over when it ends; the player talks to it (the interact key's handler).</summary>
    void HandOff(ScriptableQuest quest)
    {
        var npc = new GameObject("_npc").AddComponent<DialogTrigger>();
        // The dialog asset is built in memory: one branch holding one line marked as the end, so
        // the talk ends on its first line.
        npc._scriptDialogData = ScriptableObject.CreateInstance<ScriptableDialogData>();
        npc._scriptDialogData._dialogBranches = new[] { new DialogBranch { _dialogHistory = new[] { new Dialog { _dialogText = "Take this.", _isEndDialog = true } } } };
        npc.gameObject.AddComponent<DialogToQuest>()._questToGrant = quest;
        _player.GetComponent<PlayerInteract>().InteractQueue_DialogTrigger(npc);
        // Five frames give the dialog time to end and the quest time to be granted before the
        // caller asserts on it.
        EngineLoop.RunFrames(5);
    }

    static ScriptableQuest Quest(string name, params ScriptableItem[] toGather)
    {
        var q = ScriptableObject.CreateInstance<ScriptableQuest>();
        (q.name, q._questName) = (name, name);
        // There is one progression entry per item, tagged with the item's name. For example,
        // Quest("Gather Supplies", potion) yields one entry tagged "Health Potion", which the
        // tracker shows as "Health Potion 0/1".
        q._questItemProgression = toGather.Select(i => new QuestItemReward { _itemGained = i, _itemTag = i._itemName, _itemProgressionMessage = i._itemName + " found." }).ToArray();
        return q;
    }

    /// <summary>A hit from the player fells a spawned slime (it dies on the next frame).</summary>
    void KillASlime()
    {
        // The 300 frames let the spawner put its slimes out first. If every spawned creep is
        // already dead, First throws, so with two slimes a third call fails the test.
        EngineLoop.RunFrames(300);
        var creep = _spawner._spawnedCreeps.First(c => !c._isDead);
        creep._statusEntity.DamageEntity(_player.gameObject, 1, DamageType.Normal, default, 9999, null, null, Vector3.zero, false, 1);
        EngineLoop.RunFrames(1);
    }

    /// <summary>An item lying on the ground; the interact key finds it in front of the player.</summary>
    void PickUp(ScriptableItem item)
    {
        // The drop is a fresh copy of the item's prefab, marked as pick-upable and holding one of
        // the item, so each PickUp adds a quantity of one.
        var drop = Object.Instantiate(item._itemPrefab).GetComponent<ItemObject>();
        drop._isItemObjectPickUpable = true;
        drop.Client_SetLocalItemData(_player._pInventory.Create_ItemData(item._itemName, 1));
        NetworkServer.Spawn(drop.gameObject);
        // One frame lets the spawned drop settle before the interact handler is given it; the two
        // frames after that let the pick-up complete.
        EngineLoop.RunFrames(1);
        _player.GetComponent<PlayerInteract>().InteractQueue_ItemObject(drop);
        EngineLoop.RunFrames(2);
    }

    /// <summary>
    /// The lookup runs on every read, so Tab always reflects the TabMenu that exists at that
    /// moment; if none exists, the asserts that use it throw.
    /// </summary>
    static TabMenu Tab => Object.FindObjectOfType<TabMenu>();

    [Fact]
    public void KeyC_OpensTheTabMenu_AndItsPagesShowThePlayersStatsSkillsItemsQuestsAndTheWhoList()
    {
        HandOff(_quest);
        Input("key C", "frames 2");
        Assert.True(Tab._isOpen);
        Assert.Same(Tab, TabMenu._current);

        Assert.Equal("Ayla", Tab._statsCell._statsCell_nicknameTag.text);
        Assert.Equal(_player._pStats._currentLevel.ToString(), Tab._statsCell._statsCell_levelCounter.text);
        // Each "key E" turns one page, and the 25 frames let the turn finish before the next
        // page's fields are read.
        Input("key E", "frames 25");
        Assert.Equal(_player._pStats._currentSkillPoints.ToString(), Tab._skillsCell._skillsCell_skillPointCounter.text);
        Input("key E", "frames 25");
        Assert.Equal("Ayla", Tab._itemCell._equipTabHeader.text);
        Input("key E", "frames 25");
        Assert.Equal("Slime Hunt", Tab._questCell._questMenuCellSlots[0]._slotTag.text);
        Input("key E", "frames 25", "call WhoMenuCell.Refresh_PlayerList", "frames 70");
        // Four turns from page 0 leave the selection at 4, the who page. Assert.Single requires
        // exactly one row, since only the host is in the session.
        Assert.Equal(4, Tab._currentCellSelection);
        var row = Assert.IsType<WhoListDataEntry>(Assert.Single(Tab._whoCell._listDataEntries));
        Assert.Contains("Ayla", row._nicknameText.text);
        Assert.Equal("1", Tab._whoCell._foundPlayerCounterText.text);
    }

    [Fact]
    public void TheQuestTracker_FollowsTheHeldQuests_AndTabHidesAndShowsIt()
    {
        HandOff(_quest);
        HandOff(Quest("Gather Supplies", FirstScene._assets._potion));
        KillASlime();
        EngineLoop.RunFrames(20);

        var tracker = _player.GetComponent<QuestTrackerManager>();
        // The tracker lists quests in hand-off order, and after one kill of two the slime line
        // reads 1/2.
        Assert.Equal(new[] { "Slime Hunt", "Gather Supplies" }, tracker._questTrackElements.Select(e => e._trackQuestNameText.text));
        Assert.Equal(new[] { "Slime 1/2", "Health Potion 0/1" }, tracker._questTrackElements.Select(e => e._trackElementText.text));
        Assert.Equal(1f, tracker._canvasGroup.alpha);
        // Tab toggles the tracker's alpha from 1 to 0, and a second press restores it.
        Input("key Tab", "frames 10");
        Assert.Equal(0f, tracker._canvasGroup.alpha);
        Input("key Tab", "frames 10");
        Assert.Equal(1f, tracker._canvasGroup.alpha);
    }

    [Fact]
    public void AQuestByItems_CountsThePickUps_AndIsTurnedInWhenAllAreGathered()
    {
        var gather = Quest("Gather Supplies", FirstScene._assets._potion, FirstScene._assets._weapon);
        HandOff(gather);

        PickUp(FirstScene._assets._potion);
        // _itemProgression holds the gathered tag or null per entry, in the quest's item order:
        // after the potion only, it is ["Health Potion", null]. Single also checks that just one
        // quest is in progress.
        Assert.Equal(new[] { "Health Potion", null }, _pQuest._questProgressData.Single()._itemProgression);
        PickUp(FirstScene._assets._weapon);
        EngineLoop.RunFrames(20);
        // With both items gathered, the 20 frames let the quest be turned in and recorded as
        // finished.
        Assert.True(_pQuest._finishedQuests.ContainsKey("Gather Supplies"));
    }

    [Fact]
    public void AQuestsItemRewards_ArePaidOnce_WhileAnotherQuestIsHeld()
    {
        HandOff(_quest);
        HandOff(Quest("Gather Supplies", FirstScene._assets._potion));
        KillASlime();
        // Two kills complete "Slime Hunt" (1/2, then 2/2) while "Gather Supplies" stays held.
        KillASlime();
        EngineLoop.RunFrames(20);

        Assert.True(_pQuest._finishedQuests.ContainsKey(_quest._questName));
        // The sum runs over every stack, so the count of two holds whether the potions share a
        // stack or not.
        Assert.Equal(2, _player._pInventory._heldItems.Where(i => i._itemName == "Health Potion").Sum(i => i._quantity));
    }

    /// <summary>Buttons of closed windows take no click, and the start says why.</summary>
    [Fact]
    public void ClosedWindowsButtons_AreRefused_WithTheirReason()
    {
        HandOff(_quest);
        int ear = _player._pVisual._pProfile._earVariation;
        // Said captures the start's console output. None of these windows is open, so each click
        // or typed line should be refused with its reason.
        string said = Said("click TabMenu._button_nextCell", "click QuestMenuCell._abandonQuestButton", "click ItemMenuCell._equipButton",
            "click VanityMirrorManager._earSelectorObj/Ear 2", "click ZoneSelectionManager._nextPageButton", "click DungeonPortalManager._enterDungeonButton_normal",
            "click ShopkeepManager._sellQuantityButton", "click ShopkeepManager._gearTabButton", "click EnchanterManager._enchantItemButton", "click DeathPromptManager._releaseSoulButton",
            "click ItemStorageManager._gearTabButton", "click QuestSelectionManager._questAcceptButton", "click PartyUIManager._acceptInviteButton", "click LobbyListManager._hostLobbyButton",
            "click HostConsole._shutdownHostButton", "type HostConsole._consoleInputField /peers", "click SettingsManager.keyBindButtons[6]");

        Assert.Contains("TabMenu._button_nextCell is in _dollyElement, which takes no clicks", said);
        Assert.Contains("QuestMenuCell._abandonQuestButton is not shown", said);
        Assert.Contains("ItemMenuCell._equipButton is in _itemPromptWindow, which takes no clicks", said);
        Assert.Contains("Ear 2 is in _menuElement, which takes no clicks", said);
        Assert.Contains("ZoneSelectionManager._nextPageButton is in _zoneSelectElement, which takes no clicks", said);
        Assert.Contains("DungeonPortalManager._enterDungeonButton_normal is in _menuElement, which takes no clicks", said);
        // These eight windows share one suffix check, which confirms that each refused click had
        // no effect.
        foreach (var window in new[] { "_sellPromptWindowElement", "_shopKeepWindowElement", "_enchanterMenuElement", "_deathPromptElement", "_storageWindowElement", "_questSelectionElement",
            "_partyInviteElement", "_lobbyHostWindow_element" })
            Assert.Contains(" is in " + window + ", which takes no clicks: the click does nothing", said);
        Assert.Contains("HostConsole._shutdownHostButton is in _hostConsoleElement, which takes no clicks", said);
        Assert.Contains("HostConsole._consoleInputField is in _hostConsoleElement, which takes no clicks: nothing is typed", said);
        Assert.Contains("SettingsManager.keyBindButtons[6] is in _settingsMenuCanvas, which is hidden", said);
        // Nothing changed: the tab menu is still on page 0, the quest is still held, and the ear
        // variation is what it was before the clicks.
        Assert.Equal((0, 1, ear), (Tab._currentCellSelection, _pQuest._scriptableQuests.Count, _player._pVisual._pProfile._earVariation));
    }

    /// <summary>The vanity mirror's reset body button puts the body's proportions back to their defaults, on the model and its sliders.</summary>
    [Fact]
    public void TheVanityMirrorsResetBody_PutsTheBodyBackToItsDefaults()
    {
        var mirror = VanityMirrorManager._current;
        var model = mirror._setRaceModel;
        // The female preset is chosen first, so the reset has proportions to undo; all six weights
        // and both sliders should then read 1.
        Input("call VanityMirrorManager.Open_VanityMirror", "frames 30", "call VanityMirrorManager.SelectBodyPreset_Female", "call VanityMirrorManager.Reset_Body");
        Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f, 1f }, new[] { model._heightWeight, model._widthWeight, model._armWeight, model._boobWeight, model._bellyWeight, model._bottomWeight });
        Assert.Equal((1f, 1f), (mirror._bodySlider_height.value, mirror._bodySlider_bottomWidth.value));
    }

    [Fact]
    public void TheTabMenusPagingButtons_PageItOnceKeyCOpensIt()
    {
        // Without "key C" first, the paging button lies in _dollyElement and its click is refused,
        // as the closed-windows test shows.
        Input("key C", "frames 2", "click TabMenu._button_nextCell", "frames 25");
        Assert.Equal(1, Tab._currentCellSelection);
        Input("click TabMenu._button_previousCell", "frames 25");
        Assert.Equal(0, Tab._currentCellSelection);
    }

    /// <summary>The skills page's class and subclass tabs each show their own group of entries; the page and its tabs stay shown.</summary>
    [Fact]
    public void TheSkillsPagesTabs_EachShowTheirOwnEntries_AndThePageStaysShown()
    {
        Input("key C", "frames 2", "click TabMenu._button_nextCell", "frames 25");
        var skills = Tab._skillsCell;
        // Reads the alphas of the novice, class and tier-two groups, in that order; 1 marks the
        // group that is shown.
        float[] Shown() => new[] { skills._noviceSkillGroup, skills._classSkillGroup, skills._tier2SkillGroup }.Select(g => g.alpha).ToArray();
        Assert.Equal("Slash", skills._noviceSkillContent.GetComponentInChildren<SkillListDataEntry>()._scriptSkill._skillName);

        Input("click SkillsMenuCell._skillsCell_baseClassTab");
        Assert.Equal(new[] { 0f, 1f, 0f }, Shown());
        // The subclass tab's click must not be refused, so "does nothing" must not appear in the
        // output.
        Assert.DoesNotContain("does nothing", Said("click SkillsMenuCell._skillsCell_subClassTab"));
        Assert.Equal(new[] { 0f, 0f, 1f }, Shown());
        // The cancel button sits in the skill prompt window, which is not open, so its click is
        // refused; the asserts below then check that the skills page stayed shown, interactable
        // and current.
        Assert.Contains("_cancelButton is in _skillPromptWindow", Said("click SkillsMenuCell._cancelButton", "frames 25"));
        var page = skills.GetComponent<CanvasGroup>();
        Assert.True(page.alpha == 1 && page.interactable && Tab._skillsCell == Tab._menuCells[Tab._currentCellSelection]);
    }

    [Fact]
    public void TheWhoPagesInvite_IsRefusedUntilARowIsChosen()
    {
        OpenWhoList();
        // The invite stays non-interactable until the row button below selects a player.
        Assert.Contains("WhoMenuCell._inviteToPartyButton is not interactable", Said("click WhoMenuCell._inviteToPartyButton"));
        Input("click WhoListDataEntry._dataEntryButton");
        Assert.True(Tab._whoCell._inviteToPartyButton.interactable);
    }

    /// <summary>The quest log's abandon button shows once a quest is chosen; its first click asks, the second abandons.</summary>
    [Fact]
    public void AQuestIsAbandoned_FromTheQuestLog()
    {
        HandOff(_quest);
        // Three turns bring the menu to page 3, the quest page.
        Input("key C", "frames 2", "key E", "frames 25", "key E", "frames 25", "key E", "frames 25");
        // Before a quest slot is chosen, the abandon button is hidden and its click is refused.
        Assert.Contains("QuestMenuCell._abandonQuestButton is not shown", Said("click QuestMenuCell._abandonQuestButton"));
        Input("click QuestMenuCell._questMenuCellSlots[0]", "click QuestMenuCell._abandonQuestButton");
        Assert.Single(_pQuest._scriptableQuests);   // the first click asks for confirmation
        Input("click QuestMenuCell._abandonQuestButton", "frames 2");

        Assert.Empty(_pQuest._scriptableQuests);
        Assert.Empty(_pQuest._questProgressData);
        // Abandoning clears the quest and its progress without counting it as finished.
        Assert.Empty(_pQuest._finishedQuests);
    }

    [Fact]
    public void TwoOverlappingConditions_ShowTheirIcons_AndEndWithTheStatsBackWhereTheyWere()
    {
        var status = _player.GetComponent<StatusEntity>();
        int atk = _player._pStats._statStruct._atk;
        status.Net_ApplySelfStatusCondition("Poison", _player.gameObject);
        Input("frames 2");
        status.Net_ApplySelfStatusCondition("Blessing", _player.gameObject);
        Input("frames 2");

        // Poison lowers attack by 2 and Blessing raises it by 5; from an attack of 10, that gives
        // 13.
        Assert.Equal(atk - 2 + 5, _player._pStats._statStruct._atk);
        Assert.Equal(new[] { "Poison", "Blessing" }, InGameUI._current._conditionDataEntries.Select(e => e._conditionIconInstance.name));
        // After the blessing ends, attack falls to 8 (10 − 2), and only the poison icon is left.
        Input("frames 200");   // the blessing ends
        Assert.Equal(atk - 2, _player._pStats._statStruct._atk);
        Assert.Equal("Poison", Assert.Single(InGameUI._current._conditionDataEntries)._conditionIconInstance.name);
        Input("frames 200");   // the poison ends
        // After the poison ends as well, attack returns to 10 and no condition entries remain.
        Assert.Equal(atk, _player._pStats._statStruct._atk);
        Assert.Empty(InGameUI._current._conditionDataEntries);
    }

    [Fact]
    public void TheHud_ShowsTheTrueHealthManaAndCurrency()
    {
        // The currency is set directly on the inventory, and the 120 frames let the HUD refresh
        // its counters.
        _player._pInventory._heldCurrency = 150;
        Input("frames 120");

        var hud = InGameUI._current;
        var status = _player.GetComponent<StatusEntity>();
        // Health above zero ensures the counter comparison is not met trivially by a dead player.
        Assert.True(status._currentHealth > 0);
        Assert.Equal(status._currentHealth.ToString(), hud._text_currentHealthCounter.text);
        Assert.Equal(_player._pStats.Stat_Health.ToString(), hud._text_maxHealthCounter.text);
        Assert.Equal(status._currentMana.ToString(), hud._text_currentManaCounter.text);
        Assert.Equal(_player._pStats.Stat_Mana.ToString(), hud._text_maxManaCounter.text);
        Assert.Equal("150", hud._text_currencyCounter.text);
    }

    /// <summary>Escape opens the escape menu and closes it again, and so does its resume button; its quit button ends the program.</summary>
    [Fact]
    public void Escape_OpensAndClosesTheEscapeMenu_ItsResumeClosesIt_AndItsQuitEndsTheProgram()
    {
        Input("key Escape", "frames 2");
        Assert.True(InGameUI._current._escapeMenuElement.isEnabled);
        // A second Escape closes the menu that the first one opened.
        Input("key Escape", "frames 2");
        Assert.False(InGameUI._current._escapeMenuElement.isEnabled);
        Input("key Escape", "frames 2", "click InGameUI._escapeMenuElement/_resumeButton");
        Assert.False(InGameUI._current._escapeMenuElement.isEnabled);
        Input("key Escape", "frames 2", "click InGameUI._escapeMenuElement/_quitGameButton", "frames 30");
        // The quit request is read from EngineLoop after 30 frames have run.
        Assert.True(EngineLoop.QuitRequested);
    }

    /// <summary>The escape menu's lobby invite button opens the invite overlay each time the menu is open, and is refused while it is closed.</summary>
    [Fact]
    public void TheEscapeMenusInviteButton_OpensTheInviteOverlay_OnlyWhileTheMenuIsOpen()
    {
        Assert.Contains("Steam overlay: invite friends to lobby", Said("key Escape", "frames 2", "click InGameUI._inviteToLobbyButton"));
        // Escape toggles the menu, so here it closes the menu the previous line opened, and the
        // click is refused; the next line reopens the menu.
        Assert.Contains("_inviteToLobbyButton is in _escapeMenuElement, which takes no clicks", Said("key Escape", "frames 2", "click InGameUI._inviteToLobbyButton"));
        Assert.Contains("Steam overlay: invite friends to lobby", Said("key Escape", "frames 2", "click InGameUI._inviteToLobbyButton"));
    }

    /// <summary>The escape menu's settings button opens the settings, where a key is rebound; closed, the settings leave the game's interface shown.</summary>
    [Fact]
    public void TheEscapeMenusSettings_RebindAKey_AndCloseOverTheGame()
    {
        // After the click on binding button 6, the next key pressed (J) is bound; the assert below
        // shows that this button holds the jump binding.
        Input("key Escape", "frames 2", "click InGameUI._escapeMenuElement/_settingsButton", "frames 2", "click SettingsManager.keyBindButtons[6]", "key J", "call SettingsManager.Close_SettingsMenu");
        Assert.Equal(KeyCode.J, InputControlManager.current._jump);
        Assert.True(InGameUI._current.gameObject.activeInHierarchy);
        Assert.False(SettingsManager._current._settingsMenuCanvas.gameObject.activeInHierarchy);
    }

    [Fact]
    public void EnteringAMap_ShowsItsTitle()
    {
        Input("frames 1");
        Assert.Equal("Sanctum Fields", InGameUI._current._mapNameText.text);
        // The check is above 0.9 rather than exactly 1, since the title card begins fading right
        // away.
        Assert.True(InGameUI._current._mapInstanceTitleGroup.alpha > 0.9f);
        Input("frames 60");   // and the card fades
        // After 60 more frames, the title card has faded out completely.
        Assert.Equal(0f, InGameUI._current._mapInstanceTitleGroup.alpha);
    }

    [Fact]
    public void ATutorialTrigger_ShowsItsHintWhenThePlayerWalksIn()
    {
        // A map's tutorial trigger, as the map holds it: a trigger box ten units ahead.
        var go = new GameObject("_tutorialTrigger");
        // The object stays inactive while it is configured, so TutorialTrigger's Awake and
        // OnEnable run only at SetActive(true), after its tag and prompt are set.
        go.SetActive(false);
        go.AddComponent<BoxCollider>().isTrigger = true;
        var trigger = go.AddComponent<TutorialTrigger>();
        (trigger._tutorialTag, trigger._tutorialPrompt) = ("tabMenu", "Press E and Q to turn the pages.");
        go.transform.position = new Vector3(0, 0, 10);
        go.SetActive(true);

        // The player walks in on the plain HUD.
        _player.GetComponent<CharacterController>().Move(new Vector3(0, 0, 10) - _player.transform.position);
        Input("frames 5");

        Assert.Equal("Press E and Q to turn the pages.", TutorialManager._current._tutorialText.text);
        // The hint also appears among the player's chat messages.
        Assert.Contains("Press E and Q to turn the pages.", _player._cB._chatMessages);
    }

    [Fact]
    public void KeyL_OpensAndClosesTheLexicon()
    {
        var lexicon = _player.GetComponent<PlayerLexicon>();
        // Each press of L toggles the lexicon window: the first shows it, the second hides it.
        Input("key L", "frames 1");
        Assert.True(lexicon._lexiconWindowObject.activeSelf);
        Input("key L", "frames 1");
        Assert.False(lexicon._lexiconWindowObject.activeSelf);
    }

    [Fact]
    public void ATargetsInfo_Shows()
    {
        // The target display's binding ("Map", M in the scene's settings) selects it; the lock-on key singles out the slime ahead.
        Input("frames 300", "key M");
        Creep creep = _spawner._spawnedCreeps[0];
        // The slime is placed 3 units in front of the player, so the lock-on key can single it
        // out.
        creep.transform.position = _player.transform.position + _player.transform.forward * 3f;
        // The frames around "key A" let the creep's new position register and the lock-on take
        // effect before the display is read.
        Input("frames 5", "key A", "frames 5");

        var info = TargetInfoDisplayManager._current;
        Assert.Equal("Slime", info._targetNameField.text);
        Assert.Equal(1f, info._displayGroup.alpha);

        _player._pTargeting.Event_SetPlayerTargetOnly(_player);   // a player singled out (as the revive does)
        // Two frames later, the display shows the player's nickname instead of the slime's.
        Input("frames 2");
        Assert.Equal("Ayla", info._targetNameField.text);
    }
}
