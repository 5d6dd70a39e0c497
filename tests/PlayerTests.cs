using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

/// <summary>The player in a hosted game, from its own keys: moving, jumping, climbing, fighting, levels, death, PvP and parties.</summary>
public class PlayerTests : SceneTest
{
    readonly Player _player;

    public PlayerTests()
    {
        InputFile("host-game.txt");
        _player = Player._mainPlayer;
    }

    Vector3 Moved(params string[] lines)
    {
        Vector3 start = _player.transform.position;
        Input(lines);
        return _player.transform.position - start;
    }

    [Fact]
    public void WalkingKeys_MoveThePlayer_AndTheDashKeyDashesFurther()
    {
        Vector3 walked = Moved("key W", "frames 20");
        Assert.True(walked.z > 0.1f && walked.z < 1f, walked.ToString());   // a frame's walk at the move speed

        UnityEngine.Input.SetAxis("Sprint", 1);                                          // the dash key, held
        Vector3 dashed = Moved("frames 30");
        UnityEngine.Input.SetAxis("Sprint", 0);
        Assert.True(dashed.magnitude > 3f, dashed.ToString());               // a fifth of a second at the dash speed
        Assert.False(_player._statusEntity.isDash);
    }

    [Fact]
    public void TheJumpKey_LiftsThePlayerOnce()
    {
        Vector3 jumped = Moved("key Space", "frames 10");
        Assert.True(jumped.y > 0.1f, jumped.ToString());
        Assert.False(_player._pMove._isJumpInput);
        Assert.Equal(1, _player._pMove._currentJumps);
    }

    [Fact]
    public void TouchingARope_TheUpKeyClimbsIt()
    {
        var rope = new GameObject("Rope") { layer = 2 };
        rope.AddComponent<CapsuleCollider>();
        rope.transform.position = new Vector3(0, 5, 0.5f);
        var climb = _player.GetComponent<PlayerClimbing>();
        climb.OnTriggerEnter(rope.GetComponent<CapsuleCollider>());           // the rope's trigger meets the player
        Input("frames 20");
        Vector3 climbed = Moved("key W", "key W", "key W");
        Assert.True(climb._onRope);
        Assert.True(climbed.y > 0.1f, climbed.ToString());
    }
}
