using UnityEngine;

/// <summary>The first scene's part for the maps: the world's clock and the dungeon portal menu.</summary>
public static partial class FirstScene
{
    static partial void Scene_World()
    {
        // The world's time of day, which the map instances follow: it starts at 08:00 and a minute
        // passes each second.
        var world = SceneFill.Create("_GameWorldManager", typeof(GameWorldManager)).GetComponent<GameWorldManager>();
        world._worldTime = 480;
        world._dayNightCycleInterval = 1;
        // The dungeon portal menu: a portal's name, its party queue and its three difficulty buttons.
        SceneFill.Create("_DungeonPortalManager", typeof(DungeonPortalManager));
        // A dungeon's pattern is the one its instance picks at run time.
        SceneFill.Leave<PatternInstanceManager>(nameof(PatternInstanceManager._setInstancePattern));
    }

    static partial void Filled_World()
    {
        // Its buttons enter the dungeon at easy (basic), normal and hard (advance) difficulty, or open
        // the party's quest board.
        var menu = SceneFill.Get<DungeonPortalManager>();
        Window(menu._menuElement, menu._enterDungeonButton_easy, menu._enterDungeonButton_normal, menu._enterDungeonButton_hard, menu._enterPartyButton);   // closed until a portal opens it
        menu._enterDungeonButton_easy.onClick.AddListener(() => menu.OnPress_EnterDungeon(ZoneDifficulty.Basic));
        menu._enterDungeonButton_normal.onClick.AddListener(() => menu.OnPress_EnterDungeon(ZoneDifficulty.Normal));
        menu._enterDungeonButton_hard.onClick.AddListener(() => menu.OnPress_EnterDungeon(ZoneDifficulty.Advance));
        menu._enterPartyButton.onClick.AddListener(menu.OnPress_EnterPartyDungeon);
    }
}
