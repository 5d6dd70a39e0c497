using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Maps, portals and dungeons in a hosted game: the server loads a map instance and sends the
/// host's player into it; from there it goes through portals, the world portal's zone selection
/// and a dungeon's key door.
/// </summary>
public class WorldTests : SceneTest, IDisposable
{
    Player _player;
    readonly List<Action<Scene, LoadSceneMode>> _maps = new List<Action<Scene, LoadSceneMode>>();

    void IDisposable.Dispose()
    {
        foreach (var m in _maps) SceneManager.sceneLoaded -= m;
        Dispose();
    }

    /// <summary>
    /// A map scene as the engine would load it: its map instance (the first root, no day cycle) with
    /// an "Entrance" spawn point at spawnAt, the start position peers arrive at, and what content
    /// adds (objects of that map). Made when the scene of that name loads. The hub stays loaded,
    /// other maps are unloaded once empty.
    /// </summary>
    void MapScene(string name, Vector3 spawnAt, Action<Scene, MapInstance> content = null)
    {
        Action<Scene, LoadSceneMode> load = (scene, mode) =>
        {
            if (scene.name != name) return;
            var map = Root(scene, name + "Map", typeof(MapInstance), typeof(MapInstanceIdentity), typeof(PatternInstanceManager)).GetComponent<MapInstance>();
            map._mapVisuals._useNaturalLighting = false;
            map._isHubMap = name == "Hub";
            map._unloadMapIfEmpty = !map._isHubMap;
            var point = FirstScene.Part(map.gameObject, "SpawnPoint", typeof(SpawnPoint));
            point.tag = "Entrance";
            point.transform.position = spawnAt;
            map._instanceSpawnPoints.Add(point.GetComponent<SpawnPoint>());
            Root(scene, "StartPosition", typeof(StartPositionManager)).GetComponent<StartPositionManager>()._defaultSpawnPosition = point.transform;
            content?.Invoke(scene, map);
            foreach (var go in scene.GetRootGameObjects()) go.SetActive(true);
        };
        _maps.Add(load);
        SceneManager.sceneLoaded += load;
    }

    /// <summary>An inactive networked root object of the scene with these components, filled.</summary>
    static GameObject Root(Scene scene, string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<NetworkIdentity>();
        foreach (var t in types) go.AddComponent(t);
        SceneFill.FillObject(go);
        SceneManager.MoveGameObjectToScene(go, scene);
        return go;
    }

    /// <summary>A portal of the scene, open, leading to the target scene's entrance, away from the maps' spawn points.</summary>
    static Portal PortalTo(Scene scene, string target)
    {
        var portal = Root(scene, "Portal to " + target, typeof(Portal)).GetComponent<Portal>();
        portal.transform.position = new Vector3(0, 0, -20);
        portal._portalVisualContainer.SetActive(true);
        portal._scenePortal = new ScenePortalData { _targetScene = target, _spawnPointTag = "Entrance" };
        return portal;
    }

    /// <summary>A dungeon key of the map: its trigger, when interacted with, picks it up (once).</summary>
    static NetTrigger Key(Scene scene, MapInstance map)
    {
        var go = Root(scene, "Dungeon Key", typeof(NetTrigger), typeof(DungeonKey));
        var trigger = go.GetComponent<NetTrigger>();
        trigger._triggerCast = go.AddComponent<BoxCollider>();
        trigger._triggerEnabled = trigger._oneTimeOnly = true;
        var key = go.GetComponent<DungeonKey>();
        key._interactTrigger = trigger;
        key._dungeonInstance = map.GetComponent<PatternInstanceManager>();
        trigger._OnTriggerEvent.AddListener(key.Init_PickupKey);
        return trigger;
    }

    /// <summary>A door of the map, closed at z 5 (open 5 units up), guarded by a trigger box before it at x that takes a dungeon key.</summary>
    static NetTrigger KeyDoor(Scene scene, string name, float x, out DoorTrigger door)
    {
        var guard = Root(scene, name + " Trigger", typeof(NetTrigger)).GetComponent<NetTrigger>();
        guard.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        guard.transform.position = new Vector3(x, 0, 3);
        guard._triggerEnabled = guard._requireDungeonKey = guard._playerOnlyTrigger = true;
        guard._triggerCollider = null;
        door = Root(scene, name, typeof(DoorTrigger), typeof(LerpPosition)).GetComponent<DoorTrigger>();
        var points = new[] { new Vector3(0, 0, 5), new Vector3(0, 5, 5) }.Select(p => { var t = Root(scene, name + " Point", typeof(SpawnPoint)).transform; t.position = p; return t; });
        door._doorLerpPosition._positionIndex = points.ToList();
        door._doorLerpPosition._interactTrigger = guard;
        guard._OnTriggerEvent.AddListener(door.Server_OpenDoor);
        return guard;
    }

    /// <summary>The player goes through a portal: interacts with it and picks a difficulty on its menu.</summary>
    void Through(Portal portal, string difficulty = "Normal")
    {
        _player.GetComponent<PlayerInteract>().InteractQueue_Portal(portal);
        Input("call DungeonPortalManager.OnPress_EnterDungeon " + difficulty, "frames 90");
    }

    /// <summary>The player moves (its character controller) to that point, and a few frames pass.</summary>
    void MoveTo(Vector3 at)
    {
        _player.GetComponent<CharacterController>().Move(at - _player.transform.position);
        EngineLoop.RunFrames(3);
    }

    /// <summary>An object of the map with these components and a trigger box of that size, at that point.</summary>
    static T Trigger<T>(Scene scene, string name, Vector3 at, float size, params Type[] more) where T : Component
    {
        var go = Root(scene, name, new[] { typeof(T), typeof(BoxCollider) }.Concat(more).ToArray());
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.GetComponent<BoxCollider>().size = Vector3.one * size;
        go.transform.position = at;
        return go.GetComponent<T>();
    }

    /// <summary>A spawn point of the map, tagged so, at that position.</summary>
    static void SpawnPoint(MapInstance map, string tag, Vector3 at)
    {
        var point = FirstScene.Part(map.gameObject, tag, typeof(SpawnPoint));
        point.tag = tag;
        point.transform.position = at;
        map._instanceSpawnPoints.Add(point.GetComponent<SpawnPoint>());
    }

    /// <summary>Hosts from the menu; the server loads the map and sends the host's player into it.</summary>
    void HostIn(string scene)
    {
        InputFile("host-game.txt");
        _player = Player._mainPlayer;
        MapInstancingManager._current.Init_SendPeer_ToScene(_player.connectionToClient, "Main", scene, "Entrance", ZoneDifficulty.Normal);
        EngineLoop.RunFrames(90);
        Assert.Equal(scene, _player._playerMapInstance._sceneName);
    }

    static MapInstance Instance(string scene) => MapInstancingManager._current._loadedInstances.SingleOrDefault(m => m != null && m._sceneName == scene);

    void AssertIn(string scene, Vector3 spawn)
    {
        MapInstance map = Instance(scene);
        Assert.NotNull(map);
        Assert.Same(map, _player._playerMapInstance);
        Assert.Equal(scene, _player.gameObject.scene.name);
        Assert.Equal(new[] { _player.netIdentity }, map._peersInInstance);
        Assert.Equal(spawn, _player.transform.position);
    }

    /// <summary>The hub with a portal to the dungeon, whose entrance is at (10, 0, 20); the host's player in the hub. The portal.</summary>
    Portal InTheHub()
    {
        Portal portal = null;
        MapScene("Hub", new Vector3(1, 0, 1), (scene, map) => portal = PortalTo(scene, "Dungeon"));
        MapScene("Dungeon", new Vector3(10, 0, 20));
        HostIn("Hub");
        return portal;
    }

    [Fact]
    public void WalkingIntoAPortal_MovesThePlayerIntoTheTargetMapInstanceAtItsSpawnPoint()
    {
        Portal portal = InTheHub();
        MoveTo(portal.transform.position);
        EngineLoop.RunFrames(90);

        AssertIn("Dungeon", new Vector3(10, 0, 20));
        Assert.Equal(0, Instance("Hub")._playersInInstance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Portal>());   // the portal left no copies of itself
    }

    [Fact]
    public void ThePartyLeaderWalkingIntoAPortal_PullsItsMembersAlong()
    {
        Portal portal = null;
        MapScene("Hub", new Vector3(10, 0, 1), (scene, map) => { portal = PortalTo(scene, "Dungeon"); portal.transform.position = new Vector3(10, 0, -20); });   // away from the lobby's Bob
        MapScene("Dungeon", new Vector3(10, 0, 20), (scene, map) =>
        {
            map._zoneType = ZoneType.Dungeon;   // with one pattern
            SceneFill.FillObject(FirstScene.Part(map.gameObject, "Pattern Dealer", typeof(DungeonPattern)));
            map.GetComponent<PatternInstanceManager>()._instancePatterns = new[] { new InstancePattern { _patternID = 7 } };
        });
        HostIn("Hub");
        Player bob = Join("Bob", "76561190000000002");
        OpenWhoList();   // the host's who list
        Input("click WhoListDataEntry#2._dataEntryButton");   // Bob's row
        Assert.Same(bob, InGameUI._current._whoListMenu._selectedDataEntry._player);
        Input("click WhoMenuCell._inviteToPartyButton", "frames 2");
        bob.Cmd_SetPartyInviteCondition(PartyInviteStatus.AcceptedInvite);   // Bob's accept, on his client
        Input("frames 2");
        Assert.Same(_player, bob._partyObject._partyLeaderPlayer);

        MoveTo(portal.transform.position);
        EngineLoop.RunFrames(90);

        Assert.Equal(new[] { "Dungeon", "Dungeon" }, new[] { _player, bob }.Select(p => p._playerMapInstance._sceneName));
        Assert.Equal(new[] { new Vector3(10, 0, 20), new Vector3(10, 0, 20) }, new[] { _player, bob }.Select(p => p.transform.position));
        Assert.Same(bob._partyObject, Instance("Dungeon")._patternInstance._instanceParty);   // the dungeon's pattern is the party's
        Assert.Equal(7, Instance("Dungeon")._patternInstance._instancePatternID);
    }

    [Fact]
    public void TwoRoundTrips_EachLandAtThePortalsTaggedSpawnPoint_AndUnloadTheMapLeftEmpty()
    {
        Portal toDungeon = null, toHub = null;
        MapScene("Hub", new Vector3(1, 0, 1), (scene, map) => { toDungeon = PortalTo(scene, "Dungeon"); SpawnPoint(map, "FromDungeon", new Vector3(6, 0, 6)); });
        MapScene("Dungeon", new Vector3(10, 0, 20), (scene, map) => { toHub = PortalTo(scene, "Hub"); toHub._scenePortal._spawnPointTag = "FromDungeon"; });
        HostIn("Hub");
        MapInstance hub = Instance("Hub");

        for (int trip = 0; trip < 2; trip++)
        {
            Through(toDungeon);
            AssertIn("Dungeon", new Vector3(10, 0, 20));
            MapInstance dungeon = Instance("Dungeon");

            Through(toHub);
            AssertIn("Hub", new Vector3(6, 0, 6));
            Assert.Same(hub, Instance("Hub"));
            Assert.True(dungeon == null);   // its objects are gone from the server
            Assert.False(SceneManager.GetSceneByName("Dungeon").isLoaded);
            Assert.DoesNotContain(dungeon, MapInstancingManager._current._loadedInstances);
        }
    }

    [Fact]
    public void PortalsThatSendNowhere_ADisabledOne_AndOneToTheMapThePlayerIsIn()
    {
        Portal disabled = null, toHub = null;
        MapScene("Hub", new Vector3(1, 0, 1), (scene, map) =>
        {
            disabled = PortalTo(scene, "Dungeon");
            disabled._netDisablePortal = true;
            toHub = PortalTo(scene, "Hub");
            toHub.transform.position = new Vector3(20, 0, 0);
        });
        MapScene("Dungeon", new Vector3(10, 0, 20));
        HostIn("Hub");

        MoveTo(disabled.transform.position);   // walks into the disabled one
        EngineLoop.RunFrames(60);
        _player.GetComponent<PlayerInteract>().InteractQueue_Portal(disabled);
        Assert.False(DungeonPortalManager._current._menuElement.isEnabled);   // its menu does not open
        MoveTo(toHub.transform.position);   // walks into the one to the hub
        EngineLoop.RunFrames(60);
        Through(toHub);

        Assert.Null(Instance("Dungeon"));
        Assert.Same(Instance("Hub"), _player._playerMapInstance);
        Assert.Equal(new Vector3(20, 0, 0), _player.transform.position);
    }

    [Fact]
    public void SelectingAZoneOnTheWorldPortal_SendsThePlayerToThatZone()
    {
        WorldPortal worldPortal = null;
        MapScene("Hub", new Vector3(1, 0, 1), (scene, map) =>
        {
            worldPortal = Root(scene, "World Portal", typeof(WorldPortal)).GetComponent<WorldPortal>();
            worldPortal._worldPortalSlots = new[] { "Hub", "Meadow" }.Select(s =>
            {
                var data = ScriptableObject.CreateInstance<ScriptableMapData>();
                data._mapCode = s;
                data._mapPortal = new ScenePortalData { _targetScene = s, _spawnPointTag = "Entrance" };
                return data;
            }).ToArray();
        });
        MapScene("Meadow", new Vector3(-4, 0, 7));
        InGameUI._current.GetComponent<ContainerBook>()._zoneSelectionDataList.AddRange(new[] { "Hub", "Meadow" }.Select(s => new ContainerBook.ZoneSelectionData { _zoneTitle = s }));
        HostIn("Hub");

        _player.GetComponent<PlayerInteract>().InteractQueue_WorldPortal(worldPortal);
        EngineLoop.RunFrames(30);
        Assert.True(ZoneSelectionManager._current._isOpen);
        ZoneSelectionManager._current._zoneSelectPrefabs[1].GetComponent<ZoneSelectionEntry>().Select_Entry();
        EngineLoop.RunFrames(90);

        AssertIn("Meadow", new Vector3(-4, 0, 7));
    }

    [Fact]
    public void PickingUpADungeonKey_OpensTheDoorItsTriggerGuards()
    {
        NetTrigger key = null, guard = null;
        DoorTrigger door = null;
        MapScene("Dungeon", new Vector3(10, 0, 20), (scene, map) => { key = Key(scene, map); guard = KeyDoor(scene, "Door", 0, out door); });
        HostIn("Dungeon");

        _player.GetComponent<PlayerInteract>().InteractQueue_NetTrigger(key);
        EngineLoop.RunFrames(10);
        MoveTo(new Vector3(0, 0, 3));   // into the door's trigger
        EngineLoop.RunFrames(120);

        Assert.True(door._isOpen);
        Assert.Equal(new Vector3(0, 5, 5), door.transform.position);
    }

    [Fact]
    public void KeyDoors_StayShutWithoutAKey_AndOneKeyOpensOnlyOne()
    {
        NetTrigger key = null, first = null, second = null;
        DoorTrigger firstDoor = null, secondDoor = null;
        MapScene("Dungeon", new Vector3(10, 0, 20), (scene, map) => { key = Key(scene, map); first = KeyDoor(scene, "First Door", 0, out firstDoor); second = KeyDoor(scene, "Second Door", 10, out secondDoor); });
        HostIn("Dungeon");

        MoveTo(new Vector3(0, 0, 3));   // into the first door's trigger
        Assert.False(firstDoor._isOpen);
        Assert.True(first._triggerEnabled);

        _player.GetComponent<PlayerInteract>().InteractQueue_NetTrigger(key);
        _player.GetComponent<PlayerInteract>().InteractQueue_NetTrigger(key);   // a key is picked up once
        EngineLoop.RunFrames(10);
        MoveTo(new Vector3(0, 0, 3.5f));   // still in the first door's trigger
        MoveTo(new Vector3(10, 0, 3));   // into the second's
        EngineLoop.RunFrames(60);

        Assert.True(firstDoor._isOpen);
        Assert.False(secondDoor._isOpen);
        Assert.Equal(new Vector3(0, 0, 5), secondDoor.transform.position);
        Assert.Equal(0, _player._playerMapInstance._patternInstance._dungeonKeysAquired);
    }

    /// <summary>
    /// The hub with a portal to the dungeon, the dungeon with a recall portal to the hub's entrance; the host's player,
    /// its skill learned and slotted, goes through to the dungeon and through the recall portal back to the hub.
    /// </summary>
    Portal RecalledToTheHub()
    {
        Portal toDungeon = null;
        RecallPortal recall = null;
        MapScene("Hub", new Vector3(1, 0, 1), (scene, map) => toDungeon = PortalTo(scene, "Dungeon"));
        MapScene("Dungeon", new Vector3(10, 0, 20), (scene, map) =>
        {
            recall = Root(scene, "Recall Portal", typeof(RecallPortal)).GetComponent<RecallPortal>();
            recall._isPortalOpen = true;
            recall._scenePortal = new ScenePortalData { _targetScene = "Hub", _spawnPointTag = "Entrance" };
        });
        HostIn("Hub");
        // A level's skill point learns the race's skill (the skills menu's rank-up button), whose icon slots it.
        _player._pStats.GainExp(_player._pStats._statStruct.currentEXPToNextLevel, 1);
        Input("call SkillListDataEntry.Init_UpgradeSkillRank", "call SkillListDataEntry.OnClick_SkillIcon");
        Through(toDungeon);

        _player.GetComponent<PlayerInteract>().InteractQueue_RecallPortal(recall);
        EngineLoop.RunFrames(90);
        return toDungeon;
    }

    [Fact]
    public void TheRecallPortal_TakesThePlayerBackToItsScene()
    {
        Portal toDungeon = RecalledToTheHub();

        AssertIn("Hub", new Vector3(1, 0, 1));
        Assert.Equal("Hub", _player._recalledMapInstance);
        ShownAndCasts();

        // Back in the dungeon, the recall key's cast (three seconds) takes it there again.
        Through(toDungeon);
        Input("key R", "frames 240");
        AssertIn("Hub", new Vector3(1, 0, 1));
        ShownAndCasts();
    }

    /// <summary>After a recall by its key, which uses the recall point up, a second press leaves the player in the map.</summary>
    [Fact]
    public void ASecondRecallKey_WithNoRecallPointLeft_LeavesThePlayerInTheMap()
    {
        Through(RecalledToTheHub());
        Input("key R", "frames 240", "key R", "frames 240");
        AssertIn("Hub", new Vector3(1, 0, 1));
        ShownAndCasts();
    }

    /// <summary>
    /// A peer's client sends its recall from its own copy of the player, whose recall point the server's recall does
    /// not null: after a trip to the dungeon, its recall portal (the point set) and a recall, a second recall, sent with
    /// no point left, leaves the peer in the hub, shown.
    /// </summary>
    [Fact]
    public void APeersSecondRecall_WithNoRecallPointLeft_LeavesItInItsMap()
    {
        Portal toDungeon = RecalledToTheHub();
        Player bob = Join("Bob", "76561190000000002");
        void Sent(Action command) { command(); EngineLoop.RunFrames(90); }                                   // by Bob's client
        Sent(() => bob.GetComponent<PlayerInteract>().Cmd_InteractWithPortal(toDungeon, ZoneDifficulty.Normal));   // his dungeon menu
        Sent(() => bob.Cmd_SceneTransport("Hub", "Entrance", ZoneDifficulty.Normal));                           // the dungeon's recall portal
        Sent(() => bob.GetComponent<PlayerInteract>().Cmd_InteractWithPortal(toDungeon, ZoneDifficulty.Normal));
        Sent(bob.Cmd_ReturnToRecalledInstance);                                                                // his recall key's cast, twice
        Sent(bob.Cmd_ReturnToRecalledInstance);
        Assert.Same(Instance("Hub"), bob._playerMapInstance);
        Assert.Contains(bob.netIdentity, Instance("Hub")._peersInInstance);
        Assert.False(bob._pVisual._forceHidden);
    }

    /// <summary>The player is shown, and its skill's key casts from loadout slot 1.</summary>
    void ShownAndCasts()
    {
        Assert.False(_player._pVisual._forceHidden);
        Input("key Alpha1");
        Assert.Same(FirstScene._assets._skill, _player._pCasting._currentCastSkill);
        Input("frames 120");
    }

    [Fact]
    public void TheDungeonPortalMenu_SendsASoloPlayerIn_AtTheChosenDifficulty_WithItsPatternAndLootTables()
    {
        Portal toCrypt = null;
        PatternInstanceManager pattern = null;
        ItemDropEntity_Chest chest = null;
        BreakableObject breakable = null;
        ScriptableLootTable[] Tables(string kind) => new[] { "Normal", "Basic", "Advance", "Expert" }.Select(d => { var t = ScriptableObject.CreateInstance<ScriptableLootTable>(); t.name = kind + " " + d; return t; }).ToArray();
        MapScene("Hub", new Vector3(1, 0, 1), (scene, map) => toCrypt = PortalTo(scene, "Crypt"));
        MapScene("Crypt", new Vector3(0, 0, 8), (scene, map) =>
        {
            // A dungeon with one pattern holding a chest and a breakable, and loot tables by difficulty.
            map._zoneType = ZoneType.Dungeon;
            pattern = map.GetComponent<PatternInstanceManager>();
            SceneFill.FillObject(FirstScene.Part(map.gameObject, "Pattern Dealer", typeof(DungeonPattern)));
            chest = FirstScene.Part(map.gameObject, "Chest", typeof(ItemDropEntity_Chest)).GetComponent<ItemDropEntity_Chest>();
            SceneFill.FillObject(chest.gameObject);
            breakable = Root(scene, "Barrel", typeof(BreakableObject), typeof(ItemDropEntity)).GetComponent<BreakableObject>();
            pattern._instancePatterns = new[] { new InstancePattern { _patternID = 7, _clippedObjects = { chest.transform, breakable.transform } } };
            pattern._difficultyChestLootTables = Tables("Chest");
            pattern._difficultyBreakableLootTables = Tables("Breakable");
        });
        HostIn("Hub");

        _player.GetComponent<PlayerInteract>().InteractQueue_Portal(toCrypt);
        EngineLoop.RunFrames(2);
        Assert.True(DungeonPortalManager._current._menuElement.isEnabled);
        Assert.Equal("Crypt", DungeonPortalManager._current._dungeonNameHeaderText.text);
        Assert.True(DungeonPortalManager._current._enterDungeonButton_hard.interactable);
        DungeonPortalManager._current._enterDungeonButton_hard.onClick.Invoke();
        EngineLoop.RunFrames(150);

        AssertIn("Crypt", new Vector3(0, 0, 8));
        Assert.Equal(ZoneDifficulty.Advance, _player._playerMapInstance._dungeonDifficulty);
        Assert.Equal(7, pattern._instancePatternID);
        Assert.Same(pattern._difficultyChestLootTables[(int)ZoneDifficulty.Advance], chest._lootTableOverride);
        Assert.Same(pattern._difficultyBreakableLootTables[(int)ZoneDifficulty.Advance], breakable._scriptLootTable);
    }

    /// <summary>The dungeon portal menu closes as its trip starts: after the trip its Normal button takes no click, and the player stays.</summary>
    [Fact]
    public void TheDungeonPortalMenu_ClosesAtItsTrip()
    {
        Portal toDungeon = InTheHub();
        _player.GetComponent<PlayerInteract>().InteractQueue_Portal(toDungeon);
        Input("click DungeonPortalManager._enterDungeonButton_normal", "frames 90");
        AssertIn("Dungeon", new Vector3(10, 0, 20));
        Assert.Contains("DungeonPortalManager._enterDungeonButton_normal is in _menuElement, which takes no clicks",
            Said("click DungeonPortalManager._enterDungeonButton_normal", "frames 90"));
        AssertIn("Dungeon", new Vector3(10, 0, 20));
    }

    [Fact]
    public void TheTimeOfDay_Advances_AndTheMapsSunFollowsIt()
    {
        MapInstance map = null;
        MapScene("Hub", new Vector3(1, 0, 1), (scene, m) => { map = m; map._mapVisuals._useNaturalLighting = true; });
        HostIn("Hub");
        int before = map._instanceTime;

        EngineLoop.RunFrames(600);   // ten seconds: ten minutes of the day

        Assert.Equal(GameWorldManager._current._worldTime, map._instanceTime);
        Assert.InRange(map._instanceTime, before + 9, before + 11);
        Assert.InRange(map._instanceTime, 470, 900);   // morning: the sun turns with the minutes
        Assert.Equal(map._instanceTime * 0.18f, map._directionalLightObj.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void AVisualOverrideZone_AppliesInside_AndEndsOutside()
    {
        MapVisualOverrideTrigger zone = null;
        MapScene("Hub", new Vector3(1, 0, 1), (scene, map) =>
        {
            map._mapVisuals._useNaturalLighting = true;
            map._mapVisuals._fogDensity = 0.01f;
            zone = Trigger<MapVisualOverrideTrigger>(scene, "Cave Zone", new Vector3(5, 0, 5), 4);
            zone._setMapInstance = map;
            zone._overrideVisuals = new MapInstanceVisuals { _fogDensity = 0.05f };
        });
        HostIn("Hub");
        Assert.Equal(0.01f, RenderSettings.fogDensity);

        MoveTo(new Vector3(5, 0, 5));   // into the zone
        Assert.Equal(0.05f, RenderSettings.fogDensity);

        MoveTo(new Vector3(1, 0, 1));   // and out
        Assert.Equal(0.01f, RenderSettings.fogDensity);
    }

    [Fact]
    public void TheBossTeleporter_TakesThePlayersInItToTheBossRoom()
    {
        BossRoomTeleporter teleporter = null;
        MapScene("Crypt", new Vector3(0, 0, 8), (scene, map) =>
        {
            // An instance whose arenas are won (level 6), with its teleporter to the boss room at z 50.
            var pattern = map.GetComponent<PatternInstanceManager>();
            pattern._instanceLevel = 6;
            teleporter = Trigger<BossRoomTeleporter>(scene, "Boss Teleporter", new Vector3(0, 0, 14), 2);
            teleporter._patternInstanceManager = pattern;
            var point = Root(scene, "Boss Room", typeof(SpawnPoint)).transform;
            point.position = new Vector3(0, 0, 50);
            teleporter._teleportPoints = new[] { point };
        });
        HostIn("Crypt");
        EngineLoop.RunFrames(2);
        Assert.True(teleporter._isEnabled);

        MoveTo(new Vector3(0, 0, 14));   // into the teleporter
        EngineLoop.RunFrames(60);

        Assert.Equal(new Vector3(0, 0, 50), _player.transform.position);
        Assert.False(teleporter._allPlayersInTeleporter);   // it left the teleporter on the way
    }

    [Fact]
    public void AFloorSwitch_IsPressedWhileAPlayerStandsOnIt()
    {
        FloorSwitch floorSwitch = null, slowSwitch = null;
        MapScene("Crypt", new Vector3(0, 0, 8), (scene, map) =>
        {
            floorSwitch = Trigger<FloorSwitch>(scene, "Floor Switch", new Vector3(4, 0, 8), 2, typeof(NetTrigger));
            floorSwitch._unpressOnTriggerExit = true;
            slowSwitch = Trigger<FloorSwitch>(scene, "Slow Floor Switch", new Vector3(-4, 0, 8), 2, typeof(NetTrigger));
            slowSwitch._setPlayerStepBuffer = 0.5f;   // pressed after half a second on it
        });
        HostIn("Crypt");
        Assert.False(floorSwitch._isPressed);

        MoveTo(new Vector3(4, 0, 8));   // onto the switch
        Assert.True(floorSwitch._isPressed);
        Assert.Contains(floorSwitch._netTrigger, _player._peersOnFloorSwitch);

        MoveTo(new Vector3(0, 0, 8));   // and off
        Assert.False(floorSwitch._isPressed);

        MoveTo(new Vector3(-4, 0, 8));   // onto the slow one
        Assert.False(slowSwitch._isPressed);
        EngineLoop.RunFrames(30);
        Assert.True(slowSwitch._isPressed);
    }

    [Fact]
    public void PushingAPushBlock_MovesItAwayFromThePlayer()
    {
        PushBlock block = null;
        MapScene("Crypt", new Vector3(0, 0, 0), (scene, map) =>
        {
            block = Root(scene, "Push Block", typeof(PushBlock), typeof(Rigidbody), typeof(BoxCollider)).GetComponent<PushBlock>();
            block.transform.position = new Vector3(0, 0, 2);
            block.GetComponent<Rigidbody>().isKinematic = true;
            (block._pushBlockRange, block._pushblockSpeed) = (4, 1);   // four units a push, in a second
        });
        HostIn("Crypt");

        Input("key " + InputControlManager.current._interact, "frames 90");   // facing it: a push takes 3 stamina

        Assert.True(Vector3.Distance(new Vector3(0, 0, 6), block.transform.position) < 0.001f);
        Assert.False(block._isMoving);
        Assert.Equal(97, _player._statusEntity._currentStamina);
        Assert.Null(block.netIdentity.connectionToClient);   // let go of, for any player to push next
    }

    [Fact]
    public void APushBlockPushedFromOneFloorSwitchOntoAnother_PressesBoth_AndItsPusherIsCountedOnce()
    {
        PushBlock block = null;
        FloorSwitch from = null, onto = null;
        MapScene("Crypt", new Vector3(0, 0, 0), (scene, map) =>
        {
            block = Root(scene, "Push Block", typeof(PushBlock), typeof(Rigidbody), typeof(BoxCollider)).GetComponent<PushBlock>();
            block.tag = "Environment";
            block.transform.position = new Vector3(0, 0, 2);
            block.GetComponent<Rigidbody>().isKinematic = true;
            (block._pushBlockRange, block._pushblockSpeed) = (4, 1);
            // Switches that only a push block presses: one under the block's far side, and one where its push ends.
            from = Trigger<FloorSwitch>(scene, "Floor Switch", new Vector3(0, 0, 2.9f), 1, typeof(NetTrigger));
            onto = Trigger<FloorSwitch>(scene, "Floor Switch 2", new Vector3(0, 0, 6), 2, typeof(NetTrigger));
            from._floorSwitchType = onto._floorSwitchType = FloorSwitch.FloorSwitchType.PUSHBLOCK_STEP;
        });
        HostIn("Crypt");

        Input("key " + InputControlManager.current._interact, "frames 90");   // the block leaves the one and comes to rest on the other

        Assert.True(from._isPressed && onto._isPressed);
        Assert.Equal(new[] { _player }, from._peersOnSwitch);
        Assert.Equal(new[] { from._netTrigger }, _player._peersOnFloorSwitch);
    }

    [Fact]
    public void ABeamStatue_LocksOntoAPlayerInItsRadius_AndReadiesItsBeam()
    {
        BeamStatue statue = null;
        MapScene("Crypt", new Vector3(0, 0, 8), (scene, map) =>
        {
            // A statue at z 14 whose detection sphere reaches 4 units.
            statue = Root(scene, "Beam Statue", typeof(BeamStatue), typeof(SphereCollider)).GetComponent<BeamStatue>();
            statue.transform.position = new Vector3(0, 0, 14);
            (statue._detectionCollider.isTrigger, statue._detectionCollider.radius) = (true, 4);
            statue._beamHitBox = FirstScene.Part(statue.gameObject, "Beam Hit Box", typeof(CombatCollider), typeof(BoxCollider)).GetComponent<CombatCollider>();
            SceneFill.FillObject(statue._beamHitBox.gameObject);
            statue._timeBeforeBeamInit = 1;
        });
        HostIn("Crypt");
        Assert.Null(statue._focusedTarget);

        MoveTo(new Vector3(0, 0, 12));   // into its radius
        Assert.Same(_player, statue._focusedTarget);
        Assert.True(statue._beamLineRender.enabled);
        Assert.False(statue._detectionCollider.enabled);
        Assert.False(statue._beginInitBeam);

        EngineLoop.RunFrames(70);
        Assert.True(statue._beginInitBeam);
        Assert.True(statue._beamHitBox._collider.enabled);
    }

    [Fact]
    public void FivePlayersFellingSixteenSlimesOfAMap_KeepItsSpawnersRespawnChanceBetweenNeverAndAlways()
    {
        InputFile("host-game.txt");
        _player = Player._mainPlayer;
        foreach (string name in new[] { "Bob", "Cid", "Dee", "Eve" }) Input("peer " + name);
        FirstScene._assets._creep._creepStatStruct.currentEXP = 0;   // slimes worth no experience: the host stays at its level
        CreepSpawner spawner = SlimeMap(_player, 16);
        EngineLoop.RunFrames(300);

        foreach (Creep creep in spawner._spawnedCreeps.ToArray())   // the host fells each with a hit
        {
            creep._statusEntity.DamageEntity(_player.gameObject, 1, DamageType.Normal, default, 9999, null, null, Vector3.zero, false, 1);
            EngineLoop.RunFrames(1);
        }

        Assert.Equal(16, spawner._currentKillCount);
        Assert.InRange(spawner._chanceToRespawn, 0f, 1.2f);   // a rise of at most 0.4 under 0.8
    }

    [Fact]
    public void ABreakable_Breaks_DropsItsLoot_AndIsGone()
    {
        BreakableObject barrel = null;
        MapScene("Crypt", new Vector3(0, 0, 8), (scene, map) =>
        {
            barrel = Trigger<BreakableObject>(scene, "Barrel", new Vector3(0, 0, 12), 1, typeof(ItemDropEntity));
            barrel._scriptLootTable = FirstScene._assets._loot;   // one gear item
            var drops = barrel.GetComponent<ItemDropEntity>();
            drops._itemDrops = new[] { new ItemDrop { _itemData = new ItemData { _useLootTable = true }, _dropChance = 100 } };   // certain to drop
            drops._currencyRate = drops._currentCoinRate = 1;
        });
        HostIn("Crypt");

        MoveTo(new Vector3(0, 0, 12));   // into the barrel
        Assert.True(barrel._isBroken);
        Assert.False(barrel._objectVisualObject.activeSelf);
        var saved = NetGameWrapper._NetGame.Load_PlayerData(_player.netIdentity, false).Item1;
        Assert.Equal(ItemType.Gear, saved._inventoryData._inventoryGear.Single()._itemType);

        EngineLoop.RunFrames(120);
        Assert.True(barrel == null);
    }
}
