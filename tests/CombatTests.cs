using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

/// <summary>
/// A hosted game whose map holds a creep spawner of the slime (the data assets' creep: 30 health,
/// 40 exp, a loot table of one gear item); the local player enters the map.
/// </summary>
public class CombatTests : SceneTest
{
    readonly Player _player;
    readonly CreepSpawner _spawner;
    readonly CombatCollider _weapon;

    public CombatTests()
    {
        InputFile("host-game.txt");
        _player = Player._mainPlayer;
        // The map's objects: its instance, a creep spawner with one spawn location, a death counter.
        var map = new GameObject("_map").AddComponent<MapInstance>();
        var go = new GameObject("_creepSpawner");
        go.AddComponent<NetworkIdentity>();
        go.transform.SetParent(map.transform);
        _spawner = go.AddComponent<CreepSpawner>();
        _spawner._mapInstance = map;
        _spawner._creepToSpawn = FirstScene._assets._creep;
        _spawner._spawnPositions = new[] { FirstScene.Part(go, "_spawnLocation", typeof(CreepSpawn_Location)).transform };
        SceneFill.FillObject(go);
        _spawner._deathCounterTrigger = FirstScene.Part(map.gameObject, "_deathCounter", typeof(NetworkIdentity), typeof(NetTrigger)).GetComponent<NetTrigger>();
        NetworkServer.Spawn(go);
        // The player's sword swing: its melee hitbox deals 10 base damage to creeps.
        _weapon = _player._pCombat._meleeDamageCollider;
        _weapon._damageCreeps = true;
        _weapon._damage = 10;
        // The player enters the map.
        _player._playerMapInstance = map;
        map.Init_IteratePlayerList(true);
        EngineLoop.RunFrames(300);
    }

    Creep Creep => _spawner._spawnedCreeps.Single();

    /// <summary>The weapon's hitbox meets the creep's collider, as the engine delivers it.</summary>
    void Hit() { _weapon.OnTriggerEnter(Creep.GetComponent<CapsuleCollider>()); EngineLoop.RunFrames(2); }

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
    public void WeaponHit_TakesTheRulesDamageAndTheCreepTargetsTheAttacker()
    {
        Hit();   // (10 base + 0 attack) against 0 defense at level 0
        Assert.Equal(20, Creep._statusEntity._currentHealth);
        Assert.Same(_player.netIdentity, Creep._aggroedNetObj);

        // A hitbox not made to damage creeps leaves it whole.
        _weapon._damageCreeps = false;
        Hit();
        Assert.Equal(20, Creep._statusEntity._currentHealth);
    }

    [Fact]
    public void KillingTheCreep_DropsItsLootAndTheKillerGainsItsExperience()
    {
        Creep creep = Creep;
        _weapon._damage = 100;
        Hit();
        Assert.True(creep._isDead);
        Assert.Equal(0, creep._statusEntity._currentHealth);
        Assert.Equal(40, _player._pStats._currentExp);
        var saved = NetGameWrapper._NetGame.Load_PlayerData(_player.netIdentity, false).Item1;
        Assert.Equal(ItemType.Gear, saved._inventoryData._inventoryGear.Single()._itemType);   // the loot table's gear pick
        Assert.Equal(1, _spawner._currentKillCount);
        Assert.Empty(_spawner._spawnedCreeps);
    }
}
