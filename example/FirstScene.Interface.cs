using System;
using System.Linq;
using UnityEngine;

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
        // The tab menu (key C), its pages in order: stats, skills, items, quests, who list.
        var tab = Part(hud.gameObject, "_TabMenu", typeof(TabMenu));
        var cells = new[] { typeof(StatsMenuCell), typeof(SkillsMenuCell), typeof(ItemMenuCell), typeof(QuestMenuCell), typeof(WhoMenuCell) }
            .Select(t => (TabMenuCell)Part(tab, t.Name, t).GetComponent(t)).ToArray();
        // The item page's preview model with its equipment display; its face is not made (as the menu's race display).
        var preview = Part(cells[2].gameObject, "_setRaceModel", typeof(PlayerRaceModel), typeof(RaceModelEquipDisplay)).GetComponent<PlayerRaceModel>();
        ((ItemMenuCell)cells[2])._setRaceModel = preview;
        // The quest log's six slots; the who list's rows.
        var log = (QuestMenuCell)cells[3];
        log._questMenuCellSlots = Enumerable.Range(0, 6).Select(i => Part(log.gameObject, "_questSlot " + i, typeof(QuestMenuCellSlot)).GetComponent<QuestMenuCellSlot>()).ToArray();
        cells[4]._listDataObject_prefab = SceneFill.Prefab("_whoListEntry", typeof(WhoListDataEntry));
        cells[4]._listDataObject_prefab.GetComponent<WhoListDataEntry>()._highlightImage.enabled = false;   // a row starts unselected
        foreach (var part in tab.GetComponentsInChildren<Transform>(true)) SceneFill.FillObject(part.gameObject);
        preview._faceMesh = null;
        tab.GetComponent<TabMenu>()._menuCells = cells;
        hud._whoListMenu = (WhoMenuCell)cells[4];
    }

    static partial void Filled_Interface()
    {
        // The book of condition icons the target info shows; the map title card's colour per kind of zone.
        var hud = SceneFill.Get<InGameUI>();
        hud.GetComponent<ContainerBook>()._conditionBook.AddRange(new ScriptableCondition[] { _assets._condition, _assets._blessing });
        hud._zoneTypeGradients = Enum.GetNames(typeof(ZoneType)).Select(z => new TMPro.TMP_ColorGradient { name = z }).ToArray();
        // The settings menu and the host console start closed over the game, their panels faded out; so does
        // the map title card, until a map is entered.
        SceneFill.Get<SettingsManager>()._settingsMenuElement._canvasGroup.alpha = 0;
        SceneFill.Get<HostConsole>()._hostConsoleElement._canvasGroup.alpha = 0;
        hud._mapInstanceTitleGroup.alpha = 0;
    }

    static partial void Player_Interface(GameObject player)
    {
        // The player's lexicon (key L) and quest tracker (key Tab), listing its quests as copies of the track entry.
        var lexicon = player.AddComponent<PlayerLexicon>();
        lexicon._lexiconIcoObject = Part(player, "_lexiconIcon", typeof(UnityEngine.UI.Image));
        player.AddComponent<QuestTrackerManager>()._questTrackPrefab = SceneFill.Prefab("_questTrackElement", typeof(QuestTrackElement));
    }
}
