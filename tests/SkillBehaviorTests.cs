/*
 * Exercises each SkillBehavior_* type by building a throwaway skill-object prefab that holds it,
 * assigning that prefab to the first scene's skill and pressing key 1 to cast it. The constructor
 * hosts the game, builds a slime map around the player, levels the player once so the skill point
 * can learn the skill and slot it, and waits until the spawner has produced its creep. Each test
 * runs its body inside Errors and asserts that nothing was reported. Tests then count SkillObjects
 * to see when a behaviour's object has ended, and read the flags that the behaviour sets on the
 * caster.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The skill behaviours, each on the skill object that the loadout key's cast spawns on the caster, in a map with a creep.</summary>
public class SkillBehaviorTests : SceneTest
{
    readonly Player _player;
    readonly Creep _creep;
    readonly ScriptableSkill _skill;

    /// <summary>Hosts the game in a slime map; the skill point learns the first scene's skill, whose icon puts it in loadout slot 1 (as SkillTests).</summary>
    public SkillBehaviorTests()
    {
        InputFile("host-game.txt");
        (_player, _skill) = (Player._mainPlayer, FirstScene._assets._skill);
        // SlimeMap returns the spawner. Its creep is read only after the 300 frames below, and
        // Single requires that exactly one was spawned.
        var spawner = SlimeMap(_player, 1);
        // Gaining exactly the experience still needed reaches the next level, which yields the
        // skill point that Init_UpgradeSkillRank spends.
        _player._pStats.GainExp(_player._pStats._statStruct.currentEXPToNextLevel, 1);
        // The skills menu must hold exactly one list entry, and that entry must be a
        // SkillListDataEntry, or the cast throws.
        var entry = (SkillListDataEntry)UnityEngine.Object.FindObjectOfType<SkillsMenuCell>()._listDataEntries.Single();
        entry.Init_UpgradeSkillRank();
        entry.OnClick_SkillIcon();
        EngineLoop.RunFrames(300);
        _creep = spawner._spawnedCreeps.Single();
    }

    /// <summary>The skill's object is a prefab with these behaviours, its parts made by build; key 1 casts it. The object on the caster.</summary>
    SkillObject Cast(Action<GameObject> build, params Type[] behaviours)
    {
        // The prefab always holds SkillObject first, followed by the given behaviours. The
        // two-second lifetime is set before build runs, so a build may override it; the bomb test
        // sets it to 0.
        var prefab = SceneFill.Prefab("_skillObject", go => { go.GetComponent<SkillObject>()._skillObjectLifetime = 2f; build?.Invoke(go); },
            new[] { typeof(SkillObject) }.Concat(behaviours).ToArray());
        // The prefab must be assigned before the key press, because the cast spawns whatever
        // _skillObject holds at that moment.
        _skill._skillObject = prefab;
        Input("key Alpha1", "frames 2");
        // Returns the first SkillObject under the caster, or null if the cast has not spawned one
        // yet.
        return _player.GetComponentInChildren<SkillObject>();
    }

    /// <summary>
    /// Passing true includes inactive children, so parts that a behaviour has hidden are still
    /// found.
    /// </summary>
    static T Of<T>(GameObject go) => go.GetComponentInChildren<T>(true);
    /// <summary>
    /// Counts active SkillObjects anywhere in the scene; 0 means every cast's object has ended.
    /// </summary>
    int SkillObjects => UnityEngine.Object.FindObjectsOfType<SkillObject>().Length;

    [Fact]
    public void ManaflowReflectAndBulwark_FlagTheCasterWhileTheyLast_BulwarkHidingTheObjectsFirstPart()
    {
        Assert.Equal("", Errors(() =>
        {
            // The bulwark script sits on a part of the skill object beside its first part (an effect).
            var o = Cast(go => { FirstScene.Part(go, "_effect"); FirstScene.Part(go, "_bulwark", typeof(SkillBehavior_bulwark)); },
                typeof(SkillBehavior_manaflow), typeof(SkillBehavior_Reflect));
            var status = _player._statusEntity;
            Assert.True(status.effManaflowEquipped && status.effBulwarkEquipped);
            // Child 0 is the _effect part; only that part is hidden, while the player's visual
            // root stays active.
            Assert.False(o.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(_player._pVisual.gameObject.activeSelf);
            // The frames run past the object's lifetime, so both flags must be cleared by the time
            // it is gone.
            Input("frames 120");
            Assert.False(status.effManaflowEquipped || status.effBulwarkEquipped);
            Assert.Equal(0, SkillObjects);
        }));
    }

    [Fact]
    public void Lifetap_AbsorbsItsRankShareOfDamageWhileACreepIsLockedOn()
    {
        Assert.Equal("", Errors(() =>
        {
            // The test expects a rank of 20 to yield an absorption of 0.2 once a target is locked.
            var o = Cast(go => go.GetComponent<SkillBehavior_lifetap>()._setRank = 20, typeof(SkillBehavior_lifetap));
            Assert.Equal(0f, _player._statusEntity._damageAbsorbtion);                 // no target
            // The creep is placed three units in front of the player before key A locks onto it.
            _creep.transform.position = _player.transform.position + _player.transform.forward * 3f;
            Input("frames 5", "key A", "frames 2");
            Assert.Equal(0.2f, _player._statusEntity._damageAbsorbtion, 3);
            Input("frames 120");
            Assert.Equal(0f, _player._statusEntity._damageAbsorbtion);
        }));
    }

    [Fact]
    public void Blink_TakesTheCasterThreeUnitsAhead_AndEnds()
    {
        Assert.Equal("", Errors(() =>
        {
            // A null build leaves the prefab with only the default lifetime.
            Cast(null, typeof(SkillBehavior_Blink));
            Input("frames 10");
            Assert.Equal(3f, _player.transform.position.z, 3);
            Assert.Equal(0, SkillObjects);
        }));
    }

    [Fact]
    public void Cyclone_SpinsWithFlinchSupport_UntilItsGestureEnds()
    {
        Assert.Equal("", Errors(() =>
        {
            // Because of the half-second cast time, the object appears only after the cast ends,
            // so the value Cast returns is ignored and the object is looked up again after thirty
            // frames.
            _skill._baseCastTime = 0.5f;
            Cast(null, typeof(SkillBehavior_cyclone));
            Input("frames 30");
            var o = _player.GetComponentInChildren<SkillObject>();
            Assert.True(_player._pCombat._supportingSkillFlinch);
            // A y rotation above zero shows the object has started spinning.
            Assert.True(o.transform.localEulerAngles.y > 0f);
            Input("frames 40");
            Assert.Equal(0, SkillObjects);
            Assert.False(_player._pCombat._supportingSkillFlinch);
        }));
    }

    [Fact]
    public void Bounce_InTheAirTheForwardKeyLaunchesTheCasterAhead_UntilItLands()
    {
        Assert.Equal("", Errors(() =>
        {
            // Jumping first means the caster is airborne when the bounce starts.
            Input("key Space", "frames 3");
            Cast(go => { var b = go.GetComponent<SkillBehavior_bounce>(); (b._isBouncing, b._initBounceJumpForce, b._initBounceJumpForwardForce, b._initBounceJumpGravityMod) = (true, 5, 10, 1); },
                typeof(SkillBehavior_bounce));
            // Forward input is held for five frames and then released; the object must still exist
            // afterwards, since the bounce lasts until landing.
            UnityEngine.Input.SetAxis("Vertical", 1);
            Input("frames 5");
            UnityEngine.Input.SetAxis("Vertical", 0);
            Assert.Equal(1, SkillObjects);
            Input("frames 60");
            // The position is passed as the failure message so a short launch shows where the
            // caster stopped.
            Assert.True(_player.transform.position.z > 3f, _player.transform.position.ToString());
            Assert.Equal(0, SkillObjects);
        }));
    }

    [Fact]
    public void AgileTechnique_RaisesTheJumps_LongJumpsFromADash_AndAJumpAtAWallWhileLockedOnKicksOffIt()
    {
        Assert.Equal("", Errors(() =>
        {
            var o = Cast(go => { var a = go.GetComponent<SkillBehavior_agileTechnique>();
                (a._enableDashLongjump, a._enableWallKick, a._wallKickDetection, a._staminaCostForKick, a._timeBeforeWallkick) = (true, true, 2f, 10, 0.1f); },
                typeof(SkillBehavior_agileTechnique));
            // While the technique is active, the caster's maximum number of jumps is 10.
            Assert.Equal(10, _player._pMove._maxJumps);
            UnityEngine.Input.SetAxis("Sprint", 1);                                                   // the dash key held
            Input("frames 2", "key Space", "frames 2"); UnityEngine.Input.SetAxis("Sprint", 0);
            Assert.Equal(998, Of<SkillBehavior_agileTechnique>(o.gameObject)._dashPresses);         // a jump in the dash: the dash long jump
            Input("frames 60");
            // The creep is moved in front of the player and locked with key A, because the wall
            // kick needs a lock-on.
            _creep.transform.position = _player.transform.position + _player.transform.forward * 3f;
            Input("frames 5", "key A", "frames 2");
            // The wall is 4 by 4 by 0.5 units and stands 1.5 units ahead along z, inside the
            // 2-unit wall detection range.
            var wall = new GameObject("_wall"); wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.5f); wall.transform.position = _player.transform.position + new Vector3(0, 0, 1.5f);
            Input("frames 5", "key Space", "frames 20");
            Assert.Equal(-1, Of<SkillBehavior_agileTechnique>(o.gameObject)._currentWallKicks);    // one kick
            Assert.Equal(2, _player._pMove._currentJumps);                                          // the jump, and one more the kick gives
        }));
    }

    [Fact]
    public void BombTrap_HidesTheModelOnly_SetsOnTheGround_AndExplodesUnderAnotherPlayer()
    {
        // The ground is one unit thick and centred at y -2.5, so its top is at -2, which is why
        // the bomb is expected between -2.5 and -2.
        var ground = new GameObject("_ground") { layer = LayerMask.NameToLayer("Terrain") };
        ground.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
        ground.transform.position = new Vector3(0, -2.5f, 0);
        // The second player starts at (10, 0, 10), far from the bomb, and is moved onto it only
        // after the bomb has been set.
        Player bob = Join("Bob", "76561190000000002");
        bob.transform.position = new Vector3(10, 0, 10);
        // The explosion prefab holds a SkillObject and a NetworkIdentity; it is later found by its
        // name prefix and by its _pEntity being the caster.
        var explosion = SceneFill.Prefab("_explosion", typeof(SkillObject), typeof(Mirror.NetworkIdentity));
        Assert.Equal("", Errors(() =>
        {
            var o = Cast(go => { go.AddComponent<SphereCollider>().isTrigger = true;
                var b = go.GetComponent<SkillBehavior_bombtrap>(); (b._groundDetection, b._bombExplosionObject) = (5f, explosion);
                go.GetComponent<SkillObject>()._skillObjectLifetime = 0f; },                    // until it has exploded
                typeof(SkillBehavior_bombtrap));
            // Only the race model is hidden; the visual root stays active.
            Assert.False(_player._pVisual._raceModelContainer.gameObject.activeSelf);
            Assert.True(_player._pVisual.gameObject.activeSelf);
            Input("frames 40");                                                          // thrown half a unit ahead, then set
            // The dot product with the caster's forward vector measures how far ahead of the
            // caster the bomb landed, which must be between 0.4 and 0.6.
            Assert.InRange(Vector3.Dot(o.transform.position - _player.transform.position, _player.transform.forward), 0.4f, 0.6f);
            Assert.InRange(o.transform.position.y, -2.5f, -2f);                       // on the ground (sinking into it a little)
            Assert.True(Of<SkillBehavior_bombtrap>(o.gameObject)._setToExplode);
            // Putting the other player on the bomb is what sets it off.
            bob.transform.position = o.transform.position;
            Input("frames 5");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<SkillObject>(), s => s.name.StartsWith("_explosion") && s._pEntity == _player);
            // Once the explosion has ended, every skill object is gone and the model is shown
            // again.
            Input("frames 130");
            Assert.Equal(0, SkillObjects);
            Assert.True(_player._pVisual._raceModelContainer.gameObject.activeSelf);
        }));
    }
}
