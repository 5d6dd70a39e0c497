using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A hosted game whose map holds a creep spawner of the slime (the data assets' creep: 30 health,
/// 40 exp, a loot table of one gear item); the local player, its sword drawn, enters the map.
/// </summary>
public class CombatTests : SceneTest
{
    readonly Player _player;
    readonly MapInstance _map;
    readonly CreepSpawner _spawner;
    readonly CombatCollider _weapon;

    public CombatTests()
    {
        InputFile("host-game.txt");
        _player = Player._mainPlayer;
        // The map's objects: its instance, a creep spawner with one spawn location, a death counter.
        _map = new GameObject("_map").AddComponent<MapInstance>();
        _spawner = Spawner("_creepSpawner", FirstScene._assets._creep, new Vector3(0, 0, 20), 1, Vector3.zero);
        // The player's sword swing (its melee hitbox); the sword put on (the item page's equip button) and drawn.
        _weapon = _player._pCombat._meleeDamageCollider;
        var inv = _player._pInventory;
        inv.Add_Item(inv.Create_ItemData(FirstScene._assets._weapon._itemName, 1));
        _player._pEquipment.Init_EquipItem(inv._heldItems.Last());
        Input("key " + InputControlManager.current._sheatheWeapon, "key " + InputControlManager.current._quickSwapWeapon);
        // The player enters the map.
        _player._playerMapInstance = _map;
        Enter();
    }

    /// <summary>A spawner of the map at a point, spawning count creeps at its spawn locations (offsets from it).</summary>
    CreepSpawner Spawner(string name, ScriptableCreep creep, Vector3 at, int count, params Vector3[] points) => Spawner(_map, name, creep, at, count, points);
    CreepSpawner Spawner(MapInstance map, string name, ScriptableCreep creep, Vector3 at, int count, params Vector3[] points)
    {
        var go = new GameObject(name);
        go.AddComponent<NetworkIdentity>();
        go.transform.SetParent(map.transform);
        go.transform.position = at;
        var spawner = go.AddComponent<CreepSpawner>();
        spawner._mapInstance = map;
        spawner._creepToSpawn = creep;
        spawner._creepCount = count;
        spawner._spawnPositions = points.Select(p => { var t = FirstScene.Part(go, "_spawnLocation", typeof(CreepSpawn_Location)).transform; t.position = at + p; return t; }).ToArray();
        SceneFill.FillObject(go);
        spawner._deathCounterTrigger = FirstScene.Part(map.gameObject, "_deathCounter", typeof(NetworkIdentity), typeof(NetTrigger)).GetComponent<NetTrigger>();
        NetworkServer.Spawn(go);
        return spawner;
    }

    /// <summary>The player enters the map (its spawners with nothing out spawn), and time passes.</summary>
    void Enter() { _map.Init_IteratePlayerList(true); EngineLoop.RunFrames(300); }

    Creep Creep => _spawner._spawnedCreeps.Single();

    /// <summary>The player walks to a point, along z, then along x (creeps in its way stop it).</summary>
    void WalkTo(float x, float z)
    {
        var body = _player.GetComponent<CharacterController>();
        body.Move(new Vector3(0, 0, z - _player.transform.position.z));
        body.Move(new Vector3(x - _player.transform.position.x, 0, 0));
    }

    /// <summary>
    /// The player steps up before the creep, facing it, and swings (the attack key): the swing clip's
    /// events open its hitbox, which meets the creep, and close it.
    /// </summary>
    void Hit() => Hit(Creep);
    void Hit(Creep creep)
    {
        WalkTo(creep.transform.position.x, creep.transform.position.z - 1.5f);
        Input("key Mouse0", "frames 30");
    }

    [Fact]
    public void ABowsArrowFliesIntoTheCreepAndHurtsIt_AndStoppedIsReusedWithItsHitbox()
    {
        var inv = _player._pInventory;
        inv.Add_Item(inv.Create_ItemData(FirstScene._assets._bow._itemName, 1));
        _player._pEquipment.Init_EquipItem(inv._heldItems.Last());              // the bow in hand
        Creep creep = Creep;
        WalkTo(creep.transform.position.x, creep.transform.position.z - 5);
        // The attack key: the shot clip's event looses the arrow.
        Input("key Mouse0", "frames 10");
        var arrow = Object.FindObjectsOfType<ProjectileObject>().Single();
        for (int i = 0; i < 60 && creep._statusEntity._currentHealth == 30; i++) EngineLoop.RunFrames(1);   // it flies on to the creep
        Assert.Equal(20, creep._statusEntity._currentHealth);   // 10 base damage
        EngineLoop.RunFrames(150);   // its lifetime (2 s) ends: it stops
        Assert.True(arrow._isStopped);
        // Fired again as it is, from 5 units before the creep: its hitbox hurts it once more.
        Vector3 from = creep.transform.position - new Vector3(0, 0, 5);
        arrow.Initialize_Projectile(_player, from, creep.transform.position, Quaternion.identity, from, null, 1, _player.gameObject, true);
        for (int i = 0; i < 60 && creep._statusEntity._currentHealth == 20; i++) EngineLoop.RunFrames(1);
        Assert.InRange(creep._statusEntity._currentHealth, 1, 19);   // one hit (10, or 15 on a critical roll)
    }

    [Fact]
    public void PlayerEnteringTheMap_SpawnerSpawnsItsCreepWhoseBehaviourRuns()
    {
        Creep creep = Creep;
        Assert.Same(FirstScene._assets._creep, creep._scriptCreep);
        Assert.Equal(30, creep._statusEntity._currentHealth);
        Assert.Same(creep.GetComponent<CreepBehavior>(), creep._creepBehavior);   // its own behaviour, not the prefab's
        Assert.True(creep.CreepBehavior_IsBehavingActive && creep._creepBehavior.enabled);
    }

    [Fact]
    public void TheAttackKeysSwing_HurtsEachCreepInReachOnceByTheRules_AndTheCreepTargetsTheAttacker()
    {
        var beside = Spawner("_besideSpawner", FirstScene._assets._creep, new Vector3(1, 0, 20), 1, Vector3.zero)._spawnedCreeps;
        Enter();
        _player.GetComponent<Statistics>().accy.pysCritRate = 0;   // the seeded roll would crit one of them
        Hit();   // (15 base + 0 attack) against 0 defense at level 0, once
        Assert.Equal((15, 15), (Creep._statusEntity._currentHealth, beside.Single()._statusEntity._currentHealth));
        Assert.Same(_player.netIdentity, Creep._aggroedNetObj);

        // A hitbox not made to damage creeps leaves it whole.
        _weapon._damageCreeps = false;
        Hit();
        Assert.Equal(15, Creep._statusEntity._currentHealth);

        // A sword rolled with 5 attack put on, its hitbox tagged as the player's attack (not a projectile's), of 5 base
        // damage: its swing counts the player's attack too, (5 + 5) times 1.1 for the attack over the creep's level.
        var inv = _player._pInventory;
        inv.Add_Item(inv.Create_ItemData(FirstScene._assets._weapon._itemName, 1));
        inv._heldItems.Last().ItemBuffs._wAtkBonus = 5;
        _player._pEquipment.Init_EquipItem(inv._heldItems.Last());
        (_weapon._damageCreeps, _weapon._damage, _weapon.tag) = (true, 5, "PlayerAttack");
        Hit();
        Assert.Equal(15 - 11, Creep._statusEntity._currentHealth);
    }

    [Fact]
    public void TheAttackKeyHeldASecond_SwingsOn_AndItsSwingsKillTheCreepInReach()
    {
        Creep creep = Creep;
        WalkTo(creep.transform.position.x, creep.transform.position.z - 1.5f);
        int actions = 0;
        _player._pCombat._attackEvents.weaponAction.AddListener(() => actions++);
        UnityEngine.Input.Press(KeyCode.Mouse0);
        Input("frames 60");
        UnityEngine.Input.Release(KeyCode.Mouse0);
        Assert.True(creep._isDead);   // two swings of 15 against its 30 health
        Assert.True(actions > 1, actions.ToString());   // the attack goes off at each step of the queue, not at the press alone
    }

    [Fact]
    public void TheDrawnSword_SwingsByItsTypesSwing_WithNoErrorLogged()
    {
        Assert.Same(FirstScene._assets._weapon.weaponType, _player._pCombat._currentScriptableWeaponType);
        Assert.Equal("", Errors(() => Hit()));
        Assert.Equal(15, Creep._statusEntity._currentHealth);
    }

    [Fact]
    public void KillingTheCreep_DropsItsLootAndTheKillerGainsItsExperience()
    {
        Creep creep = Creep;
        Hit(); Hit();   // two swings
        Assert.True(creep._isDead);
        Assert.Equal(0, creep._statusEntity._currentHealth);
        Assert.Equal(40, _player._pStats._currentExp);
        var saved = NetGameWrapper._NetGame.Load_PlayerData(_player.netIdentity, false).Item1;
        Assert.Equal(ItemType.Gear, saved._inventoryData._inventoryGear.Single()._itemType);   // the loot table's gear pick
        Assert.Equal(1, _spawner._currentKillCount);
        Assert.Empty(_spawner._spawnedCreeps);
    }

    [Fact]
    public void AKillThatLevelsThePlayer_CompletesItsDeath()
    {
        FirstScene._assets._creep._creepStatStruct.currentEXP = 100;   // a slime worth a level
        var spawner = Spawner("_bigSlimeSpawner", FirstScene._assets._creep, new Vector3(-20, 0, 0), 1, Vector3.zero);
        Enter();
        _weapon._damage = 100;
        Hit(spawner._spawnedCreeps.Single());
        Assert.Equal(2, _player._pStats._currentLevel);
        Assert.Equal(1, spawner._currentKillCount);                      // its death callbacks ran
        Assert.Single(spawner._deadCreeps);                              // and it waits for its respawn
    }

    [Fact]
    public void Spawner_MakesItsCountAtItsPoints_AndAKilledCreepComesBackAfterItsTime()
    {
        var wolves = Spawner("_wolfSpawner", FirstScene._assets._creep, new Vector3(20, 0, 0), 2, new Vector3(3, 0, 0), new Vector3(-3, 0, 0));
        wolves._chanceToRespawn = 1;
        var lone = Spawner("_loneSpawner", FirstScene._assets._creep, new Vector3(-20, 0, 0), 1);   // no points: on itself
        Enter();
        Assert.Equal(new[] { 17f, 23f }, wolves._spawnedCreeps.Select(c => c.transform.position.x).OrderBy(x => x));
        Assert.Equal(-20f, lone._spawnedCreeps.Single().transform.position.x);

        Creep killed = wolves._spawnedCreeps[0];
        _weapon._damage = 100;
        Hit(killed);
        Assert.Single(wolves._spawnedCreeps);
        EngineLoop.RunFrames(60 * 5 + 300);   // its respawn time (5 s), then the spawn's own delays
        Assert.Equal(2, wolves._spawnedCreeps.Count);
        Assert.True(killed == null);   // the dead one cleared
        Assert.All(wolves._spawnedCreeps, c => Assert.True(c._meshRends[0].enabled && !c._isDead));
    }

    [Fact]
    public void ACreepSeesThePlayer_ChasesAndHitsIt_AndItsHealthFalls()
    {
        Creep creep = Creep;
        int health = _player._statusEntity._currentHealth;
        // The player walks to 8 units from the creep, within its awareness.
        WalkTo(0, 12);
        for (int i = 0; i < 240 && _player._statusEntity._currentHealth == health; i++) EngineLoop.RunFrames(1);
        Assert.Same(_player.netIdentity, creep._aggroedNetObj);
        Assert.Same(_player.gameObject, creep._combatScript._combatTarget);
        Assert.True(creep.transform.position.z < 15, creep.transform.position.ToString());   // it came to the player
        EngineLoop.RunFrames(30);   // its swing's hitbox is open a quarter second
        Assert.Equal(health - 5, _player._statusEntity._currentHealth);   // one hit of its 5 base damage
    }

    [Fact]
    public void TheSpittingSlime_SeesThePlayerBeyondItsReach_AndEachGlobItSpitsHurts()
    {
        Spawner("_spitterSpawner", FirstScene._assets._spitter, new Vector3(0, 0, -30), 1, Vector3.zero);
        Enter();
        WalkTo(0, -21);   // 9 units from it
        var healths = new System.Collections.Generic.List<int> { _player._statusEntity._currentHealth };
        for (int i = 0; i < 300 && healths.Count < 4; i++)
        {
            EngineLoop.RunFrames(1);
            if (_player._statusEntity._currentHealth != healths.Last()) healths.Add(_player._statusEntity._currentHealth);
        }
        Assert.Equal(4, healths.Count);
        Assert.All(healths.Zip(healths.Skip(1), (a, b) => a - b), lost => Assert.InRange(lost, 8, 12));   // three globs of 8 base damage (12 on a critical roll)
    }

    /// <summary>Two spitting slimes spit at the player, whose health is topped up after each glob, until one is critical:
    /// its 8 base damage times the crit power (1.5) once, 12, with the crit effect shown.</summary>
    [Fact]
    public void ASpittingSlimesCriticalGlob_TakesItsDamageTimesTheCritPowerOnce()
    {
        Spawner("_spitterSpawner", FirstScene._assets._spitter, new Vector3(0, 0, -30), 2, new Vector3(-2, 0, 0), new Vector3(-0.5f, 0, 0));
        Enter();
        WalkTo(0, -21);   // 9 units from them
        StatusEntity status = _player._statusEntity;
        int full = status._currentHealth, lost = 8;
        for (int i = 0; i < 3000 && lost == 8; i++)
        {
            EngineLoop.RunFrames(1);
            if (status._currentHealth != full) (lost, status._currentHealth) = (full - status._currentHealth, full);
        }
        Assert.Equal(12, lost);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "_hitCritPrefab(Clone)");
    }

    /// <summary>With the start's crit rate (the prefab's, one hit in twenty), the attack key held on a pack of slimes lands
    /// a critical hit: its 15 damage times the player's crit power (1.5) once, 22, its number red; the others take 15, white.</summary>
    [Fact]
    public void APlayersCriticalHitOnACreep_TakesItsDamageTimesTheCritPowerOnce_ShownRed()
    {
        Spawner("_packSpawner", FirstScene._assets._creep, new Vector3(0, 0, 20), 20, Vector3.zero);
        Enter();
        WalkTo(0, 18.5f);
        (string, Color)[] Numbers() => Object.FindObjectsOfType<DamageNumberSlot>().Select(n => (n._text.text, new Color(n._text.color.r, n._text.color.g, n._text.color.b))).ToArray();   // fading
        UnityEngine.Input.Press(KeyCode.Mouse0);
        for (int i = 0; i < 150 && !Numbers().Contains(("22", Color.red)); i++) EngineLoop.RunFrames(1);
        UnityEngine.Input.Release(KeyCode.Mouse0);
        var numbers = Numbers();
        Assert.Contains(("22", Color.red), numbers);
        Assert.All(numbers, n => Assert.True(n == ("22", Color.red) || n == ("15", Color.white)));
    }

    [Fact]
    public void TheMekboarSeesThePlayer_RevsUpAndCharges()
    {
        var boar = Spawner("_boarSpawner", FirstScene._assets._mekboar, new Vector3(0, 0, -30), 1, Vector3.zero)._spawnedCreeps;
        Enter();
        Creep creep = boar.Single();
        var mekboar = (CreepBehavior_Mekboar)creep._creepBehavior;
        // The player walks to 8 units from it.
        WalkTo(2, -22);
        for (int i = 0; i < 300 && !mekboar._isChargeAttacking; i++) EngineLoop.RunFrames(1);
        Assert.True(mekboar._isChargeAttacking);
        Assert.Same(_player.transform, creep._pathFindCtrl._target);
        float distance = Vector3.Distance(creep.transform.position, _player.transform.position);
        EngineLoop.RunFrames(30);
        Assert.Equal(6f, creep._pathFindCtrl._dashVelocity);   // dashing on the player
        Assert.True(distance - Vector3.Distance(creep.transform.position, _player.transform.position) > 2);   // half a second (turning to it), faster than its walk (4)
    }

    [Fact]
    public void TheSlimeDivaSeesThePlayer_AndMovesToHerMarkerNearestIt()
    {
        var diva = Spawner("_divaSpawner", FirstScene._assets._slimeDiva, new Vector3(0, 0, -30), 1, Vector3.zero)._spawnedCreeps;
        // Her room's markers.
        foreach (var point in new[] { new Vector3(6, 0, -26), new Vector3(-6, 0, -34) })
            FirstScene.Part(_map.gameObject, "_divaMarker", typeof(SlimeDivaPosition)).transform.position = point;
        Enter();
        WalkTo(0, -22);   // 8 units from her, nearer the first marker
        EngineLoop.RunFrames(300);
        Creep creep = diva.Single();
        Assert.Equal(CreepBehavior.CreepBehaviorState.engage, creep._creepBehavior._currentCreepBehaviorState);
        Vector3 at = creep.transform.position;
        Assert.True(Vector3.Distance(new Vector3(at.x, 0, at.z), new Vector3(6, 0, -26)) < 1.5f, at.ToString());
    }

    [Fact]
    public void TheKingGolemWakesAsThePlayerWalksIn_AttacksAndIsKilled()
    {
        var golems = Spawner("_golemSpawner", FirstScene._assets._kingGolem, new Vector3(0, 0, -30), 1, Vector3.zero)._spawnedCreeps;
        Enter();
        Creep creep = golems.Single();
        var golem = (CreepBehavior_kingGolem)creep._creepBehavior;
        Assert.Equal(CreepBehavior_kingGolem.KingGolemState.ASLEEP, golem._currentState);
        // The player walks to 11 units from it, within its wake-up collider (12).
        WalkTo(0, -19);
        EngineLoop.RunFrames(60 * 4);   // it wakes (1.5 s), gets up (2 s) and stands idle
        Assert.Same(_player.netIdentity, creep._aggroedNetObj);
        for (int i = 0; i < 300 && golem._currentState <= CreepBehavior_kingGolem.KingGolemState.IDLE; i++) EngineLoop.RunFrames(1);
        Assert.Contains(golem._currentState, new[] { CreepBehavior_kingGolem.KingGolemState.SHOCKWAVE, CreepBehavior_kingGolem.KingGolemState.RAIL, CreepBehavior_kingGolem.KingGolemState.DASHCLAP });

        // The player steps aside (it came up to the player) and strikes it from its front.
        _weapon._damage = 10000;
        WalkTo(3, _player.transform.position.z);
        Hit(creep);
        Assert.True(creep._isDead);
        Assert.Equal(CreepBehavior_kingGolem.KingGolemState.DEAD, golem._currentState);
    }

    /// <summary>
    /// The player goes into a dungeon map scene, as the engine loads it (as WorldTests.MapScene builds
    /// one): its instance, entrance, pattern dealer and boss teleporter (away at z -20, opening once
    /// every arena of the pattern is won); the pattern holds a creep arena (a trigger box at z 10 with
    /// two wave slots, each with its wall and join teleport) whose spawner of count creeps at z 20 is
    /// its own by the spawner's quest, named as the arena; the spawner stands in the first slot, off
    /// until the session.
    /// </summary>
    (CreepArena, CreepSpawner) EnterArenaCave(ScriptableCreep creep, int count)
    {
        CreepArena arena = null;
        CreepSpawner spawner = null;
        System.Action<Scene, LoadSceneMode> load = (scene, mode) =>
        {
            if (scene.name != "Arena Cave") return;
            var root = new GameObject("Arena CaveMap");
            root.SetActive(false);
            root.AddComponent<NetworkIdentity>();
            var map = root.AddComponent<MapInstance>();
            root.AddComponent<MapInstanceIdentity>();
            var pattern = root.AddComponent<PatternInstanceManager>();
            SceneFill.FillObject(root);
            (map._mapVisuals._useNaturalLighting, map._zoneType) = (false, ZoneType.Dungeon);
            var entrance = FirstScene.Part(root, "SpawnPoint", typeof(SpawnPoint));
            entrance.tag = "Entrance";
            map._instanceSpawnPoints.Add(entrance.GetComponent<SpawnPoint>());
            SceneFill.FillObject(FirstScene.Part(root, "Pattern Dealer", typeof(DungeonPattern)));
            var teleporter = FirstScene.Part(root, "Boss Teleporter", typeof(BossRoomTeleporter));
            teleporter.transform.position = new Vector3(0, 0, -20);
            SceneFill.FillObject(teleporter);
            (pattern._bossRoomTeleporter = teleporter.GetComponent<BossRoomTeleporter>())._patternInstanceManager = pattern;
            pattern._traitObject = FirstScene.Part(root, "Trait Editor", typeof(NetworkIdentity), typeof(InstanceTraitObject)).GetComponent<InstanceTraitObject>();
            var box = FirstScene.Part(root, "Arena", typeof(BoxCollider), typeof(CreepArena));
            (box.transform.position, box.GetComponent<BoxCollider>().isTrigger, box.GetComponent<BoxCollider>().size) = (new Vector3(0, 0, 10), true, Vector3.one * 4);
            arena = box.GetComponent<CreepArena>();
            var slots = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                var slot = slots[i] = FirstScene.Part(box, "Slot " + i, typeof(CreepArenaSlot));
                // Its wall stands lowered, or risen 3 units (its own trigger, off, moves it no further).
                var wall = FirstScene.Part(slot, "Wall", typeof(LerpPosition)).GetComponent<LerpPosition>();
                wall._positionIndex = new[] { 0f, 3f }.Select(y => { var t = FirstScene.Part(slot, "Wall Point").transform; t.localPosition = new Vector3(0, y, 0); return t; }).ToList();
                wall._interactTrigger = FirstScene.Part(slot, "Wall Trigger", typeof(NetTrigger)).GetComponent<NetTrigger>();
                FirstScene.Part(slot, "Join Teleport", typeof(Teleporter));
                foreach (var part in slot.GetComponentsInChildren<Transform>(true)) SceneFill.FillObject(part.gameObject);
                slot.SetActive(false);
            }
            SceneFill.FillObject(box);
            (arena._creepArenaChests, arena._arenaResetTime) = (new ItemDropEntity_Chest[0], 5);
            spawner = Spawner(map, "Arena Spawner", creep, new Vector3(0, 0, 20), count, new[] { new Vector3(-3, 0, 0), new Vector3(3, 0, 0) }.Take(count).ToArray());
            spawner._creepQuest = ScriptableObject.CreateInstance<ScriptableQuest>();
            spawner._creepQuest._questName = "Arena";
            spawner.transform.SetParent(slots[0].transform, true);
            pattern._instancePatterns = new[] { new InstancePattern { _patternID = 1, _creepArenas = { arena } } };
            SceneManager.MoveGameObjectToScene(root, scene);
            root.SetActive(true);
        };
        SceneManager.sceneLoaded += load;
        _spawner._creepQuest = FirstScene._assets._quest;   // the open map's spawner serves the slime quest
        MapInstancingManager._current.Init_SendPeer_ToScene(_player.connectionToClient, "Main", "Arena Cave", "Entrance", ZoneDifficulty.Normal);
        EngineLoop.RunFrames(300);
        SceneManager.sceneLoaded -= load;
        return (arena, spawner);
    }

    [Fact]
    public void TheCreepArena_StartsAsThePlayerWalksIn_CountsItsWavesAndEnds()
    {
        var (arena, spawner) = EnterArenaCave(FirstScene._assets._creep, 2);
        // It hands out chests at random: listing fewer than twelve, it takes four of the five in the cave.
        arena._randomize_activateChests = true;
        for (int i = 0; i < 5; i++) SceneFill.FillObject(FirstScene.Part(arena.gameObject, "Chest", typeof(NetworkIdentity), typeof(BoxCollider), typeof(ItemDropEntity_Chest)));
        Assert.Equal("Arena Cave", _player._playerMapInstance._sceneName);
        Assert.Equal(new[] { spawner }, arena._setSpawners);
        Assert.Empty(spawner._spawnedCreeps);   // shut until the session starts

        // The player walks into the arena: the session starts at wave 1, its spawner spawns.
        WalkTo(0, 10);
        EngineLoop.RunFrames(300);
        Assert.True(arena._arenaEnabled);
        Assert.Equal(1, arena._currentWave);
        Assert.Equal(2, spawner._spawnedCreeps.Count);
        Assert.Same(arena._patternInstanceManager.gameObject, arena._patternInstanceManager._traitObject._traitInstanceObject);   // its trait editor set to this instance

        // Each kill counts; the wave's last one starts the next wave, and the last wave cleared ends it.
        _weapon._damage = 100;
        Hit(spawner._spawnedCreeps[0]);
        Assert.Equal((1, 1), (arena._currentWave, arena._killedCreepsInWave));
        EngineLoop.RunFrames(120);   // the other comes at the player
        Hit(spawner._spawnedCreeps[0]);
        EngineLoop.RunFrames(60);
        Assert.True(arena._arenaCompleted && !arena._arenaEnabled);
        Assert.Equal(0, arena._currentWave);
        Assert.True(arena._patternInstanceManager._allArenasBeaten && arena._patternInstanceManager._bossRoomTeleporter._isEnabled);
    }

    [Fact]
    public void AJoinedPlayerSentOnTheSameSpawnPoint_LeavesThePlayerWholeWithoutASwing()
    {
        EnterArenaCave(FirstScene._assets._creep, 1);
        int health = _player._statusEntity._currentHealth;
        Player bob = Join("Bob", "76561190000000002");
        MapInstancingManager._current.Init_SendPeer_ToScene(bob.connectionToClient, "Main", "Arena Cave", "Entrance", ZoneDifficulty.Normal);
        EngineLoop.RunFrames(120);
        Assert.Equal(_player.transform.position, bob.transform.position);
        Assert.Equal(health, _player._statusEntity._currentHealth);
    }

    [Fact]
    public void TheSlimeDivaInHerArena_GoesThroughHerAttacks_EachHurtingThePlayerItReaches()
    {
        _weapon._damage = 100;
        Hit();   // the open map's slime, which would come at the player in the cave's arena
        var (arena, spawner) = EnterArenaCave(FirstScene._assets._slimeDiva, 1);
        WalkTo(0, 11.5f);   // the session starts, she spawns (at -3, 20) and sees the player (9 away)
        EngineLoop.RunFrames(60 * 4);   // her boss behaviour begins 3 s after her spawn
        var diva = (CreepBehavior_slimeDiva)spawner._spawnedCreeps.Single()._creepBehavior;
        Assert.True(diva._initBehavior);
        Assert.Equal(CreepBehavior.CreepBehaviorState.engage, diva._currentCreepBehaviorState);
        // The player steps into her orb's way (it flies north); she turns to it. Each 2 s the next: the ground
        // spike's swing, an orb, a volley of bullets; each takes health from the player.
        WalkTo(-6, 11.5f);
        WalkTo(-3, 26);
        var lost = new int[3];
        for (int i = 0; i < 60 * 6; i++)
        {
            int health = _player._statusEntity._currentHealth;
            EngineLoop.RunFrames(1);
            lost[(diva._currentAttack + 2) % 3] += health - _player._statusEntity._currentHealth;   // by her last attack
        }
        Assert.Equal(3, diva._currentAttack);
        Assert.Single(Object.FindObjectsOfType<NetworkIdentity>(), n => n.name == "Slime Orb(Clone)");
        Assert.Equal(4, Object.FindObjectsOfType<NetworkIdentity>().Count(n => n.name == "Slime Bullet(Clone)"));   // two rounds, left and right
        Assert.True(lost[0] >= 12 && lost[1] >= 10 && lost[2] >= 16, string.Join(", ", lost));   // the spike's 12 base damage, the orb's 10, four bullets' 4 (more on a critical roll)
    }

    [Fact]
    public void AHitShowsItsNumberOverTheCreep_AndAConditionShowsItsVisualOnTheEntity()
    {
        Hit();
        DamageNumberSlot number = Object.FindObjectsOfType<DamageNumberSlot>().Single();
        Assert.Equal("15", number._text.text);
        Assert.Same(Creep.gameObject, number._followObj);

        // A poison applied to the player (as a skill or consumable applies it) shows its visual on the player.
        _player._statusEntity.Cmd_AddCondition("Poison", 1);
        EngineLoop.RunFrames(2);
        ConditionObject visual = Object.FindObjectsOfType<ConditionObject>().Single();
        Assert.Same(_player._statusEntity, visual._statusEntity);
        Assert.Equal(_player.transform.position, visual.transform.position);
    }
}
