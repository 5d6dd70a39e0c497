using Mirror;
using UnityEngine;
using Xunit;

/// <summary>The engine's physics as the game's jobs meet it in a hosted game: a trigger the player walks into, the interact key's cast.</summary>
public class PhysicsTests : SceneTest
{
    readonly Player _player;

    public PhysicsTests()
    {
        InputFile("host-game.txt");
        _player = Player._mainPlayer;
    }

    /// <summary>A map's trigger, as the map holds it: a spawned trigger box, fired by players, whose event calls onEvent.</summary>
    static NetTrigger Trigger(string name, Vector3 at, System.Action onEvent)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<NetworkIdentity>();
        go.AddComponent<BoxCollider>().isTrigger = true;
        var trigger = go.AddComponent<NetTrigger>();
        SceneFill.FillObject(go);
        (trigger._triggerEnabled, trigger._playerOnlyTrigger, trigger._triggerCollider) = (true, true, null);
        trigger._OnTriggerEvent.AddListener(() => onEvent());
        go.transform.position = at;
        go.SetActive(true);
        NetworkServer.Spawn(go);
        return trigger;
    }

    [Fact]
    public void ThePlayerMovedIntoATeleporter_IsSentToItsPoint()
    {
        // A map's teleporter, as the map holds it: a trigger box with its point 30 units away.
        var go = new GameObject("Teleporter");
        go.SetActive(false);
        go.AddComponent<BoxCollider>().isTrigger = true;
        var teleporter = go.AddComponent<Teleporter>();
        teleporter._isEnabled = true;
        SceneFill.FillObject(go);
        go.transform.position = new Vector3(0, 0, 10);
        teleporter._teleportPoint.position = new Vector3(30, 0, 10);
        go.SetActive(true);
        EngineLoop.RunFrames(10);
        Assert.NotEqual(new Vector3(30, 0, 10), _player.transform.position);

        _player.GetComponent<CharacterController>().Move(new Vector3(0, 0, 10) - _player.transform.position);
        EngineLoop.RunFrames(30);

        Assert.Equal(new Vector3(30, 0, 10), _player.transform.position);
    }

    [Fact]
    public void ThePlayerStayingInATriggerWithADelay_FiresItsEventOnceAfterTheDelay()
    {
        // A map's trigger, as the map holds it: a trigger box whose event fires a second after a player steps in.
        int fired = 0;
        var trigger = Trigger("Delayed Trigger", new Vector3(0, 0, 10), () => fired++);
        trigger._timeBeforeEventInvoke = 1;
        EngineLoop.RunFrames(10);

        _player.GetComponent<CharacterController>().Move(new Vector3(0, 0, 10) - _player.transform.position);
        EngineLoop.RunFrames(30);
        Assert.Equal(0, fired);

        EngineLoop.RunFrames(120);   // staying in it
        Assert.Equal(1, fired);

        trigger._resetInvokeOnExit = true;   // leaving resets its delay: back in, it fires again after it
        _player.GetComponent<CharacterController>().Move(new Vector3(0, 0, 20) - _player.transform.position);
        EngineLoop.RunFrames(10);
        _player.GetComponent<CharacterController>().Move(new Vector3(0, 0, 10) - _player.transform.position);
        EngineLoop.RunFrames(120);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void ThePlayerStayingInATriggerWithAResetTime_FiresItsEventOnceUntilThatTimeRunsOut_AndAOneTimeOneOnce()
    {
        // A map's triggers, as the map holds them: trigger boxes whose event fires as a player steps in.
        int fired = 0, firedOnce = 0;
        Trigger("Plain Trigger", new Vector3(0, 0, 10), () => fired++)._resetTimer = 2;   // rests 2 seconds after it fires
        Trigger("One-Time Trigger", new Vector3(0, 0, 20), () => firedOnce++)._oneTimeOnly = true;
        EngineLoop.RunFrames(10);

        _player.GetComponent<CharacterController>().Move(new Vector3(0, 0, 10) - _player.transform.position);
        EngineLoop.RunFrames(60);   // staying in it
        Assert.Equal(1, fired);

        EngineLoop.RunFrames(90);   // its reset time ran out: it fires again
        Assert.Equal(2, fired);

        _player.GetComponent<CharacterController>().Move(new Vector3(0, 0, 20) - _player.transform.position);
        EngineLoop.RunFrames(60);
        Assert.Equal(1, firedOnce);
    }

    [Fact]
    public void AnotherPlayerStayingInTriggersThatResetOnExit_FiresTheirEvents()
    {
        // A map's triggers that fire while the one in them is within reach: one set off by a peer's own collider, one after a
        // second's delay. The peer walks in; the host's player stays at its spawn, away from both.
        Player bob = Join("Bob", "76561190000000002");
        int fired = 0, firedDelayed = 0;
        var reach = Trigger("Reach Trigger", new Vector3(0, 0, 10), () => fired++);
        var delayed = Trigger("Delayed Reach Trigger", new Vector3(0, 0, 20), () => firedDelayed++);
        (reach._triggerCollider, delayed._timeBeforeEventInvoke) = (bob.GetComponent<CharacterController>(), 1);
        foreach (var trigger in new[] { reach, delayed })
            (trigger._resetInvokeOnExit, trigger._resetTimer) = (true, 5);
        EngineLoop.RunFrames(10);

        bob.GetComponent<CharacterController>().Move(new Vector3(0, 0, 10) - bob.transform.position);
        EngineLoop.RunFrames(30);
        Assert.Equal(1, fired);

        bob.GetComponent<CharacterController>().Move(new Vector3(0, 0, 20) - bob.transform.position);
        EngineLoop.RunFrames(120);
        Assert.Equal(1, firedDelayed);
    }

    [Fact]
    public void AProjectileDestroyedOnStop_WithNoAnimator_IsDestroyedAsItsLifetimeEnds()
    {
        // A projectile's prefab whose visual has no animator, flying for half a second.
        var prefab = SceneFill.Prefab("Thrown Stone", typeof(Rigidbody), typeof(ProjectileObject)).GetComponent<ProjectileObject>();
        (prefab._destroyOnStop, prefab._projectileLifetime, prefab._projectileAnim) = (true, 0.5f, null);
        var stone = Object.Instantiate(prefab.gameObject);
        EngineLoop.RunFrames(60);
        Assert.True(stone == null);
    }

    [Fact]
    public void AJumpPadThatOnlyWorksMidAir_LeavesAPlayerWalkingInOnTheGround()
    {
        // A map's jump pad, as the map holds it: a trigger box that launches a player who is in the air over it.
        var go = new GameObject("Jump Pad");
        go.SetActive(false);
        go.AddComponent<BoxCollider>().isTrigger = true;
        var pad = go.AddComponent<PlayerJumpCollider>();
        (pad._upwardsForce, pad._gravityMod, pad._onlyWorkMidAir) = (20, 1, true);
        go.transform.position = new Vector3(0, 0, 10);
        go.SetActive(true);
        EngineLoop.RunFrames(10);

        _player.GetComponent<CharacterController>().Move(new Vector3(0, 0, 10) - _player.transform.position);
        EngineLoop.RunFrames(30);
        Assert.Equal(0, _player._pMove._jumpForce);
    }

    [Fact]
    public void TheInteractKey_FacingAnNpc_StartsItsDialog()
    {
        EngineLoop.RunFrames(5);
        Assert.False(DialogManager._current._isDialogEnabled);

        // A town NPC, as the map holds it: a networked friendly NPC with its dialog trigger and its body, two units ahead.
        var npc = new GameObject("Greeter");
        npc.SetActive(false);
        npc.AddComponent<NetworkIdentity>();
        npc.AddComponent<NetNPC>()._npcName = "Greeter";
        npc.AddComponent<CapsuleCollider>();
        npc.AddComponent<DialogTrigger>()._scriptDialogData = FirstScene._assets._dialog;
        SceneFill.FillObject(npc);
        npc.transform.position = _player.transform.position + _player.transform.forward * 2f;
        npc.SetActive(true);
        NetworkServer.Spawn(npc);

        Input("key " + InputControlManager.current._interact);
        EngineLoop.RunFrames(30);

        Assert.True(DialogManager._current._isDialogEnabled);
        Assert.Equal("Greeter", DialogManager._current._characterNameText.text);
    }
}
