/*
 * Checks small visual components on bare GameObjects by adding the component, setting its fields
 * and stepping the engine loop. The tests cover spinning and lerped rotation, following a target
 * by local position, and how a race model's look profile and colours apply. Each test builds its
 * own objects, and none of them depends on another.
 */
using UnityEngine;
using Xunit;

public class VisualHelperTests : EngineTest
{
    [Fact]
    public void RotateObject_SpinsThirtyTimesItsValuePerSecond()
    {
        var rot = new GameObject("spinner").AddComponent<RotateObject>();
        rot._rotY = 2;
        EngineLoop.RunSeconds(1f);
        // A _rotY of 2 at thirty times per second gives 60 degrees after one second; the range
        // allows for frame rounding.
        Assert.InRange(rot.transform.localEulerAngles.y, 59.5f, 60.5f);
    }

    [Fact]
    public void RotateObject_LerpReachesTheEndAngleAndHolds()
    {
        var go = new GameObject("lerp");
        // Unity runs Awake and OnEnable only once the object becomes active, so these are delayed
        // until after _lerpRotation and _rotZ are set.
        go.SetActive(false);
        var rot = go.AddComponent<RotateObject>();
        rot._lerpRotation = true;
        rot._rotZ = 90;
        go.SetActive(true);
        EngineLoop.RunSeconds(2f);
        // Two seconds are enough to reach 90 on z and hold it there, and the other axes stay at 0.
        Assert.InRange(rot.transform.localEulerAngles.z, 89.5f, 90.5f);
        Assert.InRange(rot.transform.localEulerAngles.x, -0.5f, 0.5f);
    }

    [Fact]
    public void PositionSet_WithLocalPosition_KeepsTheObjectOnItsTargetUnderTheirParent()
    {
        var parent = new GameObject("parent");
        // The parent at x 10 and the target's local (1, 2, 0) put the target at (11, 2, 0) in the
        // world, which the follower must match.
        parent.transform.position = new Vector3(10, 0, 0);
        var target = new GameObject("target");
        target.transform.SetParent(parent.transform, false);
        target.transform.localPosition = new Vector3(1, 2, 0);
        var follower = new GameObject("follower");
        follower.transform.SetParent(parent.transform, false);
        var set = follower.AddComponent<PositionSet>();
        set.target = target.transform;
        set.useLocalPosition = true;
        EngineLoop.RunFrames(2);
        Assert.Equal(target.transform.position, follower.transform.position);
    }

    /// <summary>A look profile (as the vanity mirror sends it) sets the chest, bottom and belly dynamic bones each by its own weight.</summary>
    [Fact]
    public void ALookProfile_SetsEachBodyPartsDynamicBonesByItsOwnWeight()
    {
        var model = new GameObject("raceModel").AddComponent<PlayerRaceModel>();
        DynamicBone Bone() => new GameObject("bone").AddComponent<DynamicBone>();
        (model._boobDynamicBones, model._assDynamicBones, model._bellyDynamicBone) = (new[] { Bone() }, new[] { Bone() }, new[] { Bone() });
        // Each weight goes to its own part's elasticity: chest 1.2, bottom 0.8, belly 0.5.
        model.Apply_AppearanceProfile(new PlayerAppearance_Profile { _boobWeight = 1.2f, _bellyWeight = 0.5f, _bottomWeight = 0.8f });
        Assert.Equal((1.2f, 0.8f, 0.5f), (model._boobDynamicBones[0]._Elasticity, model._assDynamicBones[0]._Elasticity, model._bellyDynamicBone[0]._Elasticity));
        // The belly's 0.5 weight divided by 100 gives 0.005 for both inert and damping.
        Assert.Equal((0.005f, 0.005f), (model._bellyDynamicBone[0]._Inert, model._bellyDynamicBone[0]._Damping));   // a hundredth of its weight, as the chest's and bottom's
    }

    /// <summary>Two characters whose ears and tails share one material each show their own ear and tail colours.</summary>
    [Fact]
    public void CharactersSharingAPartsMaterial_EachShowTheirOwnColours()
    {
        // One material shared by every ear and tail renderer of both characters; Renderer.material
        // gives each renderer its own copy, and the colours are read from that copy.
        var shared = new Material((Shader)null);
        SkinnedMeshRenderer Part() { var r = new GameObject("part").AddComponent<SkinnedMeshRenderer>(); r.sharedMaterial = shared; return r; }
        PlayerRaceModel Model(Color ear, Color tail)
        {
            var go = new GameObject("player");
            var player = go.AddComponent<Player>();
            player._pStats = go.AddComponent<PlayerStats>();
            (player._pStats._earColor, player._pStats._tailColor) = (ear, tail);
            var model = go.AddComponent<PlayerRaceModel>();
            (model._player, model._setSkinColorProfile, model._earDisplays, model._tailDisplays, model._miscSkinnedDisplays) =
                (player, new ColorAdjustShader_Profile(), new[] { Part() }, new[] { Part() }, new SkinnedMeshRenderer[0]);
            model.Apply_CharacterDisplay();
            return model;
        }
        var first = Model(Color.red, Color.green);
        // The second character is built after the first with other colours, so the first must keep
        // red and green. It would not if tints were written to the shared material.
        Model(Color.blue, Color.yellow);
        Assert.Equal((Color.red, Color.green), (first._earDisplays[0].material.GetColor(PlayerRaceModel._TINT), first._tailDisplays[0].material.GetColor(PlayerRaceModel._TINT)));
        // Helm hair hides the ears; the display applied again without it shows them again.
        first._useHelmHair = true;
        first.Apply_CharacterDisplay();
        Assert.False(first._earDisplays[0].enabled);
        first._useHelmHair = false;
        first.Apply_CharacterDisplay();
        Assert.True(first._earDisplays[0].enabled);
    }
}
