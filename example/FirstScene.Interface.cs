using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>The in-game interface's part of the first scene: the tab menu and its pages, the HUD's managers, the quest tracker and lexicon.</summary>
public static partial class FirstScene
{
    static partial void Scene_Interface()
    {
        // What the item entries and slots of the pages hold is set as items are listed, held and dragged.
        SceneFill.Leave<ItemMenuCell>(nameof(ItemMenuCell._heldItemListDataEntry));
        SceneFill.Leave<ItemListDataEntry>(nameof(ItemListDataEntry._parentOwner), nameof(ItemListDataEntry._parentItemSlotUI), nameof(ItemListDataEntry._originItemSlotUI),
            nameof(ItemListDataEntry._inventorySlotsUI), nameof(ItemListDataEntry._storageSlotsUI));
        SceneFill.Leave<ItemData>(nameof(ItemData._itemObject));
        // On the in-game canvas: the interface's state (MainGUI, following the HUD's canvas group) with the
        // HUD managers that read it (party frames, target info, tutorial hints, the quick item bar).
        SceneFill.Leave<MainGUI>(nameof(MainGUI._tabCanvasGroup));
        var hud = SceneFill.Get<InGameUI>();
        foreach (var t in new[] { typeof(MainGUI), typeof(PartyUIManager), typeof(TargetInfoDisplayManager), typeof(TutorialManager), typeof(QuickItemActionBarGUI) })
            hud.gameObject.AddComponent(t);
        // The HUD's and the target info's condition icons.
        hud._conditionIconPrefab = hud.GetComponent<TargetInfoDisplayManager>()._conditionIconPrefab = SceneFill.Prefab("_conditionIcon", typeof(UnityEngine.UI.Image), typeof(ConditionListDataEntry));
        // The tab menu (key C), its pages in its panel (the dolly) in order: stats, skills, items, quests, who list.
        var tab = Part(hud.gameObject, "_TabMenu", typeof(TabMenu));
        var tabMenu = tab.GetComponent<TabMenu>();
        var dolly = Part(tab, "_dollyElement", typeof(MenuElement));
        tabMenu._dollyElement = dolly.GetComponent<MenuElement>();
        var cells = new[] { typeof(StatsMenuCell), typeof(SkillsMenuCell), typeof(ItemMenuCell), typeof(QuestMenuCell), typeof(WhoMenuCell) }
            .Select(t => (TabMenuCell)Part(dolly, t.Name, t).GetComponent(t)).ToArray();
        // The skills page's three tier groups, each holding its entries' content, and its prompt window.
        var skills = (SkillsMenuCell)cells[1];
        Transform Tier(string group, out CanvasGroup canvasGroup)
        {
            canvasGroup = Part(skills.gameObject, group, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            return Part(canvasGroup.gameObject, "_content").transform;
        }
        skills._noviceSkillContent = Tier("_noviceSkillGroup", out skills._noviceSkillGroup);
        skills._classSkillContent = Tier("_classSkillGroup", out skills._classSkillGroup);
        skills._tier2SkillContent = Tier("_tier2SkillGroup", out skills._tier2SkillGroup);
        skills._itemPromptWindowElement = Part(skills.gameObject, "_skillPromptWindow", typeof(MenuElement)).GetComponent<MenuElement>();
        // The item page's preview model with its equipment display; its face is not made (as the menu's race display).
        var preview = Part(cells[2].gameObject, "_setRaceModel", typeof(PlayerRaceModel), typeof(RaceModelEquipDisplay)).GetComponent<PlayerRaceModel>();
        ((ItemMenuCell)cells[2])._setRaceModel = preview;
        // The quest log's six slots; the who list's rows.
        var log = (QuestMenuCell)cells[3];
        log._questMenuCellSlots = Enumerable.Range(0, 6).Select(i => Part(log.gameObject, "_questSlot " + i, typeof(QuestMenuCellSlot), typeof(Button)).GetComponent<QuestMenuCellSlot>()).ToArray();
        var who = SceneFill.Prefab("_whoListEntry", typeof(WhoListDataEntry)).GetComponent<WhoListDataEntry>();
        cells[4]._listDataObject_prefab = who.gameObject;
        who._highlightImage.enabled = false;   // a row starts unselected
        who._dataEntryButton.onClick.AddListener(who.Select_Entry);
        // The stats page lists a row per attribute, copies of its row prefab, each with a + and - button.
        var stats = (StatsMenuCell)cells[0];
        var row = SceneFill.Prefab("_attributeRow", typeof(AttributeListDataEntry)).GetComponent<AttributeListDataEntry>();
        row._attributeButton_singlePoint.onClick.AddListener(row.Init_ApplyAttributePoint);
        row._attributeButton_removePoint.onClick.AddListener(row.Init_RemoveAttributePoint);
        (stats._listDataObject_prefab, stats._scriptableStatAttributes) = (row.gameObject, _assets._statAttributes);
        foreach (var part in tab.GetComponentsInChildren<Transform>(true)) SceneFill.FillObject(part.gameObject);
        preview._faceMesh = null;
        tabMenu._menuCells = cells;
        // The tab menu starts closed, holding its paging buttons; so does the skills page's prompt, holding its buttons.
        Window(tabMenu._dollyElement, tabMenu._button_previousCell, tabMenu._button_nextCell);
        Window(skills._itemPromptWindowElement, skills._cancelButton, skills._unassignSkillButton, skills._unlearnSkillButton);
        hud._whoListMenu = (WhoMenuCell)cells[4];
        // The apply button's error feedback plays on its own animator.
        stats._statsCell_applyAttributePointsButton.gameObject.AddComponent<Animator>();
    }

    static partial void Filled_Interface()
    {
        // The book of condition icons the target info shows; the map title card's colour per kind of zone.
        var hud = SceneFill.Get<InGameUI>();
        hud.GetComponent<ContainerBook>()._conditionBook.AddRange(new ScriptableCondition[] { _assets._condition, _assets._blessing });
        hud._zoneTypeGradients = Enum.GetNames(typeof(ZoneType)).Select(z => new TMPro.TMP_ColorGradient { name = z }).ToArray();
        // The settings menu is a window on its own canvas, holding its key-bind buttons and its video, audio and
        // other controls; the canvas starts hidden. The main menu shows the canvas (Open_SettingsMenu), the game
        // opens the window (the escape menu's settings button); either closes with the canvas (Close_SettingsMenu).
        var settings = SceneFill.Get<SettingsManager>();
        settings._settingsMenuElement.transform.SetParent(settings._settingsMenuCanvas.transform);
        foreach (var control in typeof(SettingsManager).GetFields().Select(f => f.GetValue(settings)).OfType<Selectable>().Concat(settings.keyBindButtons.Select(b => b.GetComponent<Button>())))
            control.transform.SetParent(settings._settingsMenuElement.transform);
        settings._settingsMenuCanvas.gameObject.SetActive(false);
        // The host console starts closed over the game, holding its buttons and its input field; the map title card
        // faded out, until a map is entered.
        var console = SceneFill.Get<HostConsole>();
        Window(console._hostConsoleElement, console._shutdownHostButton, console._consoleClearFieldButton, console._closeConsoleButton, console._kickPeerButton, console._banPeerButton, console._consoleInputField);
        hud._mapInstanceTitleGroup.alpha = 0;
        // The escape menu holds its resume, settings and quit buttons (the quit button's label is the menu's quit text);
        // the settings button shows the settings menu's canvas and opens its window.
        var escape = hud._escapeMenuElement.gameObject;
        JoinedButton(escape, "_resumeButton", hud.Close_EscapeMenu);
        JoinedButton(escape, "_settingsButton", () => settings._settingsMenuCanvas.gameObject.SetActive(true)).onClick.AddListener(hud.Init_SettingsMenu);
        var quit = Part(escape, "_quitGameButton", typeof(Button)).GetComponent<Button>();
        hud._quitGameButtonText.transform.SetParent(quit.transform);
        quit.onClick.AddListener(hud.Disconnect_Game);

        // The buttons' persistent calls: the tab menu's paging; the stats page's apply (the projection of the
        // rows' points, then their application); the skills page's tabs (class, subclass) and prompt's cancel,
        // and each skill entry's rank-up; the quest log's slots and abandon button; the who page's buttons.
        var tab = hud.GetComponentInChildren<TabMenu>(true);
        tab._button_previousCell.onClick.AddListener(tab.SelectPreviousCell);
        tab._button_nextCell.onClick.AddListener(tab.SelectNextCell);
        var stats = hud.GetComponentInChildren<StatsMenuCell>(true);
        stats._statsCell_applyAttributePointsButton.onClick.AddListener(stats.Project_PhantomAttributeStats);
        stats._statsCell_applyAttributePointsButton.onClick.AddListener(stats.Apply_AttributePoints);
        var skills = hud.GetComponentInChildren<SkillsMenuCell>(true);
        skills._skillsCell_baseClassTab.onClick.AddListener(() => skills.Select_SkillTab((int)SkillTier.Tier1));
        skills._skillsCell_subClassTab.onClick.AddListener(() => skills.Select_SkillTab((int)SkillTier.Tier2));
        skills._cancelButton.onClick.AddListener(skills.Cancel_SkillPromptWindow);
        // The novice icon is the novice tab's button; the page opens on that tab, as its click leaves it.
        skills._skillsCell_noviceIcon.gameObject.AddComponent<Button>().onClick.AddListener(() => skills.Select_SkillTab((int)SkillTier.Novice));
        skills.Select_SkillTab((int)SkillTier.Novice);
        // A skill entry's icon is a button that slots its skill.
        foreach (var entry in Object.FindObjectsOfType<SkillListDataEntry>(true))
        {
            Private<Button>(entry, "_skillRankUpButton").onClick.AddListener(entry.Init_UpgradeSkillRank);
            Private<Image>(entry, "_skillIcon").gameObject.AddComponent<Button>().onClick.AddListener(entry.OnClick_SkillIcon);
        }
        var log = hud.GetComponentInChildren<QuestMenuCell>(true);
        foreach (var slot in log._questMenuCellSlots) slot.GetComponent<Button>().onClick.AddListener(slot.OnPointerClick);
        log._abandonQuestButton.onClick.AddListener(log.Button_onClick_AbandonQuest);
        log._abandonQuestButton.gameObject.SetActive(false);   // hidden while no quest is chosen
        // The who page's invite, leave and whisper buttons are for a chosen row: off until one is chosen.
        var who = hud._whoListMenu;
        who._inviteToPartyButton.interactable = who._leavePartyButton.interactable = who._whisperButton.interactable = false;
        who._inviteToPartyButton.onClick.AddListener(who.Init_InviteToParty);
        who._leavePartyButton.onClick.AddListener(who.Init_LeaveParty);
        who._mutePeerButton.onClick.AddListener(who.Init_MutePeer);
        who._refreshListButton.onClick.AddListener(who.Refresh_PlayerList);
        who._steamworksButton_openOverlay.onClick.AddListener(who.Init_OpenSteamOverlay);
        who._steamworksButton_openSteamProfile.onClick.AddListener(who.Init_OpenSteamProfile);
        // The quest board, closed, holds its accept button, which takes the chosen quest.
        var board = SceneFill.Get<QuestSelectionManager>();
        var accept = Private<Button>(board, "_questAcceptButton");
        accept.onClick.AddListener(board.Accept_SelectedQuest);
        Window(board._questSelectionElement, accept);
        // The party invite, closed, holds its accept and decline buttons.
        var party = hud.GetComponent<PartyUIManager>();
        Window(party._partyInviteElement, party._acceptInviteButton, party._declineInviteButton);
        // The world portal's zone list pages back and on.
        var zones = hud.GetComponent<ZoneSelectionManager>();
        zones._previousPageButton.onClick.AddListener(() => zones.Change_ZoneSelectionPage(zones.CurrentZoneSelectionPage - 1));
        zones._nextPageButton.onClick.AddListener(() => zones.Change_ZoneSelectionPage(zones.CurrentZoneSelectionPage + 1));
    }

    static partial void Player_Interface(GameObject player)
    {
        // The player's lexicon (key L) and quest tracker (key Tab), listing its quests as copies of the track entry.
        var lexicon = player.AddComponent<PlayerLexicon>();
        lexicon._lexiconIcoObject = Part(player, "_lexiconIcon", typeof(UnityEngine.UI.Image));
        player.AddComponent<QuestTrackerManager>()._questTrackPrefab = SceneFill.Prefab("_questTrackElement", typeof(QuestTrackElement));
    }
}
