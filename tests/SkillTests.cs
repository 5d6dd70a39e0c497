/*
 * Checks skill casting in a hosted game, driven through the same input script, key presses and
 * frame steps a player would use. The constructor hosts the game and fetches the player, its
 * casting, status and the first scene's skill. It gives that skill a skill object prefab and
 * levels the player once, then clicks through the skills menu to learn the skill and put it in
 * slot 1. Each test then changes the skill's cost, cast time, cooldown or lifetime. It reads
 * casting state, mana and the live SkillObject count at points set by frame counts, at 60 frames
 * to a second.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Skills in a hosted game: casting from the loadout by its key, the cast's cost and cooldown, and conditions.</summary>
public class SkillTests : SceneTest
{
    /// <summary>
    /// Set in the constructor from Player._mainPlayer, which exists only after the hosting script
    /// has run.
    /// </summary>
    Player _player;
    PlayerCasting _cast;
    StatusEntity _status;
    ScriptableSkill _skill;

    /// <summary>
    /// The one row of the skills menu's list, read again by the menu test to check the rank text.
    /// </summary>
    SkillListDataEntry _entry;

    /// <summary>Hosts the game; at level 2 the skill point learns the first scene's skill ("Slash", the race's) by its rank-up
    /// button in the skills menu (key C opens the tab menu, E pages on to the skills), and a click on its icon puts it in
    /// loadout slot 1: its skill object runs the manaflow behaviour.</summary>
    public SkillTests()
    {
        InputFile("host-game.txt");
        _player = Player._mainPlayer; _cast = _player._pCasting; _status = _player._statusEntity;
        _skill = FirstScene._assets._skill;
        // The prefab's one-second lifetime and the manaflow behaviour are what the cast test
        // watches: a SkillObject appears when a cast ends and goes away with the manaflow effect.
        var skillObject = SceneFill.Prefab("_slashObject", typeof(SkillObject), typeof(SkillBehavior_manaflow));
        skillObject.GetComponent<SkillObject>()._skillObjectLifetime = 1f;
        _skill._skillObject = skillObject;
        // Exp equal to the amount to the next level, with one level, takes the player from level 1
        // to 2; this gives the single skill point that the rank-up click spends.
        _player._pStats.GainExp(_player._pStats._statStruct.currentEXPToNextLevel, 1);
        // Single throws unless the skills cell lists exactly one entry, so the scene must offer
        // only this one skill.
        _entry = (SkillListDataEntry)Object.FindObjectOfType<SkillsMenuCell>()._listDataEntries.Single();
        Input("key C", "frames 25", "key E", "frames 25", "click SkillListDataEntry._skillRankUpButton", "click SkillListDataEntry._skillIcon", "key C", "frames 25");
    }

    /// <summary>
    /// The number of live skill objects in the scene, used to count completed casts: a cast adds
    /// one when it ends, and each one goes away when its lifetime runs out.
    /// </summary>
    int SkillObjects => Object.FindObjectsOfType<SkillObject>().Length;

    [Fact]
    public void CastingFromTheLoadout_PaysTheManaAndRunsTheSkillObjectWhenTheCastEnds()
    {
        int mana = _status._currentMana;
        Assert.True(mana > 0);
        // A cost equal to the whole mana pool makes the drain exact: a finished cast leaves 0, and
        // an unfinished one leaves it unchanged.
        _skill._baseCost = mana; _skill._baseCastTime = 0.5f;

        Input("key Alpha1");
        Assert.True(_cast._isCasting && _cast._currentCastSkill == _skill);
        Assert.Equal((mana, 0), (_status._currentMana, SkillObjects));      // nothing before the cast ends

        // 40 frames are about 0.67 s, past the 0.5 s cast time.
        Input("frames 40");
        Assert.Equal((0, 1), (_status._currentMana, SkillObjects));
        Assert.True(_status.effManaflowEquipped);                            // Init_SkillBehavior ran

        // 60 more frames are one second, the lifetime set in the constructor.
        Input("frames 60");
        Assert.Equal(0, SkillObjects);
        Assert.False(_status.effManaflowEquipped);                           // End_SkillBehavior ran at the end of its lifetime
    }

    [Fact]
    public void TheSkillsMenu_LearnsASkillWithAPoint_AndItsIconSlotsIt()
    {
        // "1/1" and no points left show that the single level-up point went into this skill.
        Assert.Equal(("1/1", 0), (_entry._skillRankText.text, _player._pStats._currentSkillPoints));
        Assert.Equal(("Slash", 1), (_cast._skillLoadoutSlots[0]._currentSkillName, _cast._skillLoadoutSlots[0]._currentRank));
        Assert.Contains(new SkillStruct("Slash", 1), _cast._playerSkillStructs);

        (_skill._castingTime, _skill._cooldownTime) = (0.5f, 3f);              // the icon's tooltip shows the skill's cooldown
        // Said returns what the script printed, so the 3 s cooldown must appear in the tooltip
        // text as "3s".
        Assert.Contains("_coolDown.text: 3s", Said("call SkillListDataEntry.Init_SkillToolTipInfo", "frames 1", "show SkillToolTip._coolDown.text"));
    }

    /// <summary>The class tab hides the novice skills, whose icons then take no click; the novice icon shows them again.</summary>
    [Fact]
    public void TheNoviceIcon_GoesBackToTheNoviceSkills()
    {
        Input("key C", "frames 25", "key E", "frames 25", "click SkillsMenuCell._skillsCell_baseClassTab");
        Assert.Contains("_noviceSkillGroup, which takes no clicks", Said("click SkillListDataEntry._skillIcon"));
        Assert.DoesNotContain("does nothing", Said("click SkillsMenuCell._skillsCell_noviceIcon", "click SkillListDataEntry._skillIcon"));
        Assert.Equal(SkillTier.Novice, Object.FindObjectOfType<SkillsMenuCell>()._currentSkillTab);
    }

    [Fact]
    public void ReadingASkillScroll_PutsItsSkillInTheNextSlot_WhoseKeyCastsIt()
    {
        var scroll = FirstScene._assets._scroll;
        // Giving the scroll's skill the same skill object lets SkillObjects count its cast.
        scroll._scriptableSkill._skillObject = _skill._skillObject;
        var inv = _player._pInventory;
        inv.Add_Item(inv.Create_ItemData(scroll._itemName, 1));
        inv.Init_UseConsumable(scroll, inv._heldItems.Single(h => h._item == scroll));
        Input("frames 2");
        // Slot index 1 is the second loadout slot, the one key Alpha2 casts.
        Assert.Equal("Fireball", _cast._skillLoadoutSlots[1]._currentSkillName);

        Input("key Alpha2", "frames 5");
        Assert.Equal(1, SkillObjects);
    }

    [Fact]
    public void InAMap_ACastEnds_AndTheNextCastStarts()
    {
        _player._playerMapInstance = new GameObject("_map").AddComponent<MapInstance>();
        _skill._baseCost = 1; _skill._baseCastTime = 0.5f;
        int mana = _status._currentMana;
        Input("key Alpha1", "frames 60");
        Assert.False(_cast._isCasting);
        Input("key Alpha1");
        Assert.True(_cast._isCasting);
        Input("frames 60");
        Assert.Equal((false, mana - 2), (_cast._isCasting, _status._currentMana));
    }

    [Fact]
    public void ASkill_IsNotCastWithoutEnoughManaNorWhileOnCooldown()
    {
        // A ten-second lifetime keeps every spawned object alive, so the count climbs 1, 1, 2, 3
        // with each cast that goes through.
        _skill._skillObject.GetComponent<SkillObject>()._skillObjectLifetime = 10f;
        int mana = _status._currentMana;
        // One more than the pool: the cast is refused, so mana stays, nothing spawns and no skill
        // is being cast.
        _skill._baseCost = mana + 1;
        Input("key Alpha1", "frames 5");
        Assert.Equal((mana, 0, null), (_status._currentMana, SkillObjects, _cast._currentCastSkill));

        // With no cost set at zero cast time, the object is expected within the next 5 frames.
        _skill._baseCost = 0; _skill._cooldownTime = 1f;                     // an instant cast, then a second's cooldown
        Input("key Alpha1", "frames 5");
        Assert.Equal((1, false), (SkillObjects, _cast._isCasting));          // ended at once
        // This press falls inside the one-second cooldown, so the count stays at 1.
        Input("key Alpha1", "frames 5");
        Assert.Equal(1, SkillObjects);
        var scroll = FirstScene._assets._scroll;                              // a scroll's skill in slot 2, off cooldown, casts meanwhile
        scroll._scriptableSkill._skillObject = _skill._skillObject;
        var inv = _player._pInventory;
        inv.Add_Item(inv.Create_ItemData(scroll._itemName, 1));
        inv.Init_UseConsumable(scroll, inv._heldItems.Single(h => h._item == scroll));
        Input("frames 2", "key Alpha2", "frames 5");
        Assert.Equal(2, SkillObjects);
        // By now about 72 frames, over one second, have passed since the first cast, so the
        // cooldown is over and a third object spawns.
        Input("frames 60", "key Alpha1", "frames 5");
        Assert.Equal(3, SkillObjects);
    }

    [Fact]
    public void AnInterruptedCast_CostsNothingAndSpawnsNoSkillObject()
    {
        int mana = _status._currentMana;
        _skill._baseCost = mana; _skill._baseCastTime = 0.5f;
        Input("key Alpha1");
        Assert.True(_cast._isCasting);
        // The interrupt comes before the 0.5 s cast ends, so neither the cost nor the spawn
        // happens.
        Input("call PlayerCasting.Cmd_InitCastInterrupt", "frames 60");
        Assert.Equal((mana, 0), (_status._currentMana, SkillObjects));
    }

    [Fact]
    public void AConditionAppliedBySkill_TakesEffectAndEndsAfterItsDuration()
    {
        var poison = (ScriptableStatusCondition)FirstScene._assets._condition;
        // A +5 attack for one second, applied as soon as the condition is received.
        poison._statStruct._atk = 5; poison._duration = 1f; poison._applyConditionOnRecieve = true;
        int atk = _player._pStats._statStruct._atk;

        _status.Net_ApplySelfStatusCondition(poison.name, _player.gameObject);
        Input("frames 2");
        Assert.Equal(atk + 5, _player._pStats._statStruct._atk);
        Assert.Contains("Poison", _status._syncConditions);

        // 60 frames are the one-second duration, after which the bonus and both condition lists
        // are cleared.
        Input("frames 60");
        Assert.Equal(atk, _player._pStats._statStruct._atk);
        Assert.Empty(_status._appliedConditions);
        Assert.Empty(_status._syncConditions);
    }

    [Fact]
    public void TheRecallKey_CastsTheRecallSkill_WhichTakesThePlayerBackToItsRecallPoint()
    {
        // The hub the player stands in; its recall point (as a recall portal leaves it) is the hub's entrance.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Hub", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        // The recall target must be a loaded map instance in the "Hub" scene with a spawn point
        // tagged "Entrance" at (5, 0, 5).
        var hub = new GameObject("_hub").AddComponent<MapInstance>();
        UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(hub.gameObject, UnityEngine.SceneManagement.SceneManager.GetSceneByName("Hub"));
        var entrance = FirstScene.Part(hub.gameObject, "_entrance", typeof(SpawnPoint));
        (entrance.GetComponent<SpawnPoint>()._spawnPointTag, entrance.transform.position) = ("Entrance", new Vector3(5, 0, 5));
        hub._instanceSpawnPoints.Add(entrance.GetComponent<SpawnPoint>());
        MapInstancingManager._current._loadedInstances.Add(hub);
        _player._playerMapInstance = hub;
        (_player._recalledMapInstance, _player._recalledSpawnPointTag) = ("Hub", "Entrance");

        Input("key R", "frames 2");
        Assert.True(_cast._isCasting);
        Assert.Same(FirstScene._assets._recall, _cast._currentCastSkill);
        Input("frames 100");
        // 100 frames are about 1.7 s, short of the three-second cast.
        Assert.NotEqual(new Vector3(5, 0, 5), _player.transform.position);     // still casting
        Input("frames 120");                                                   // its three seconds
        // After 220 frames, about 3.7 s in all, the cast has ended and the player stands on the
        // entrance.
        Assert.Equal(new Vector3(5, 0, 5), _player.transform.position);
    }
}
