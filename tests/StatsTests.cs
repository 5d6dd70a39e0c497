using System;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

/// <summary>Levels, attribute points spent through the stats menu, and the demo's end at level 10.</summary>
public class StatsTests : SceneTest
{
    readonly PlayerStats _stats;

    /// A hosted game whose player has taken the Fighter class (the class request an NPC's dialog sends).
    public StatsTests()
    {
        InputFile("host-game.txt");
        _stats = Player._mainPlayer._pStats;
        _stats.Cmd_RequestClass("Fighter", 1);
        EngineLoop.RunFrames(2);
    }

    /// The server hands the player exp; enough for the next level lifts it by that many levels.
    void GainLevels(int levels) { _stats.GainExp(_stats._statStruct.currentEXPToNextLevel - _stats._currentExp, levels); EngineLoop.RunFrames(10); }

    /// The stats page of the in-game menu (key C): one row per attribute; row 0, sturdiness, is the class's first attribute.
    static AttributeListDataEntry Row => (AttributeListDataEntry)UnityEngine.Object.FindObjectOfType<StatsMenuCell>()._listDataEntries[0];

    [Fact]
    public void ExpUpToTheNextLevel_RaisesTheLevelGivesPointsAndTheHudShowsIt()
    {
        Assert.Equal((1, 0, 100), (_stats._currentLevel, _stats._currentExp, _stats._statStruct.currentEXPToNextLevel));

        GainLevels(1);

        Assert.Equal((2, 1, 1), (_stats._currentLevel, _stats._currentAttributePoints, _stats._currentSkillPoints));
        Assert.Equal(400, _stats._statStruct.currentEXPToNextLevel);
        Assert.Equal(2, _stats._syncAttributes[0]._attributeValue);   // the class's attribute gain
        Assert.Equal("2", InGameUI._current._text_mainPlayerLevel.text);
        Assert.Equal("100/400", InGameUI._current._text_experienceCounter.text);
        Assert.Equal(100, _stats.Stat_Stamina);   // the new character's stamina stays
    }

    /// A level-up after class changes (the constructor's, then a tome's) logs nothing: the class's four attributes are listed once.
    [Fact]
    public void ALevelUpAfterClassChanges_LogsNoException()
    {
        var (inv, tome) = (Player._mainPlayer._pInventory, FirstScene._assets._tome);
        inv.Add_Item(inv.Create_ItemData(tome._itemName, 1));
        inv.Init_UseConsumable(tome, inv._heldItems.Single(h => h._item == tome));   // the item page's use button
        Assert.Empty(Errors(() => GainLevels(1)));
        Assert.Equal(("Mage", 4), (_stats._class._className, _stats._playerAttributes.Count));
    }

    [Fact]
    public void SpendingAnAttributePointInTheStatsMenu_RaisesTheAttributeAndMaxHealth()
    {
        GainLevels(1);
        int strength = _stats._syncAttributes[0]._attributeValue, health = _stats.Stat_Health;
        // The tab menu opens on the stats page; its next and previous buttons page on and back.
        var tab = UnityEngine.Object.FindObjectOfType<TabMenu>();
        Input("key C", "frames 2", "click TabMenu._button_nextCell");
        Assert.Equal(1, tab._currentCellSelection);
        Input("click TabMenu._button_previousCell", "click AttributeListDataEntry._attributeButton_singlePoint");
        Assert.Equal((0, 1), (tab._currentCellSelection, Row._pointsPutIn));
        Input("click StatsMenuCell._statsCell_applyAttributePointsButton", "frames 10");
        Assert.Equal(health + 20, UnityEngine.Object.FindObjectOfType<StatsMenuCell>()._projectionStatStruct._maxHealth);
        Assert.Equal("PlayerAttribute: 0 points left", UnityEngine.Object.FindObjectOfType<StatsMenuCell>()._statsCell_attributePointCounter.text);

        Assert.Equal(strength + 1, _stats._syncAttributes[0]._attributeValue);
        Assert.Equal(strength + 1, _stats._statStruct.strength);
        Assert.Equal(health + 20, _stats.Stat_Health);
        Assert.Equal(health + 20, _stats._statsInfo._statStruct._maxHealth);   // as the stats cell shows it
        Assert.Equal((0, 0), (_stats._currentAttributePoints, Row._pointsPutIn));
    }

    /// The stats page's rows show the player's attributes, a row's + button one more, and after apply the new values.
    [Fact]
    public void TheStatsPageRows_ShowTheAttributes_APointPutIn_AndTheAppliedValues()
    {
        GainLevels(1);
        int[] values = _stats._syncAttributes.Select(a => a._attributeValue).ToArray();
        string[] Shown() => UnityEngine.Object.FindObjectOfType<StatsMenuCell>()._listDataEntries.Select(e => ((AttributeListDataEntry)e)._attributeValueText.text).ToArray();
        Input("key C", "frames 2");
        Assert.Equal(values.Select(v => "" + v), Shown());
        Input("click AttributeListDataEntry._attributeButton_singlePoint", "frames 1");
        values[0]++;
        Assert.Equal(values.Select(v => "" + v), Shown());
        Input("click StatsMenuCell._statsCell_applyAttributePointsButton", "frames 10");
        Assert.Equal(values, _stats._syncAttributes.Select(a => a._attributeValue));
        Assert.Equal(values.Select(v => "" + v), Shown());
    }

    /// Without free points the + button puts none in; a point taken back returns to the pool.
    [Fact]
    public void AttributeRows_KeepPointsWithinThePool()
    {
        Input("key C", "frames 2", "click AttributeListDataEntry._attributeButton_singlePoint");
        Assert.Equal((0, 0), (Row._pointsPutIn, _stats._currentAttributePoints));

        GainLevels(1);
        Input("click AttributeListDataEntry._attributeButton_singlePoint", "click AttributeListDataEntry._attributeButton_removePoint");
        Assert.Equal((0, 1), (Row._pointsPutIn, _stats._currentAttributePoints));
    }

    /// The first scene holds the demo gate: the host console button stays hidden, and from level 10 the
    /// end-of-demo panel covers the game.
    [Fact]
    public void TheDemoEndsAtLevelTen()
    {
        var ui = InGameUI._current;
        Assert.NotNull(DorvatixDemo.current);
        Assert.False(ui._hostConsoleButton.gameObject.activeSelf);

        GainLevels(8);
        Assert.Equal(9, _stats._currentLevel);
        Assert.False(ui._endDemoMenuElement.isEnabled);

        GainLevels(1);
        Assert.True(ui._endDemoMenuElement.isEnabled);
        Assert.False(ui._hostConsoleButton.gameObject.activeSelf);
    }
}
