using Mirror;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>The first scene with Steam running (a SteamManager there from the start) and a fresh Steam client.</summary>
public class LobbyTests : EngineTest
{
    static void Launch()
    {
        new GameObject("SteamManager").AddComponent<SteamManager>();
        FirstScene.Build();
        EngineLoop.RunFrames(2);
    }

    [Fact]
    public void WithSteamRunning_TheGameHostsAnInvisibleLobbyAtLaunch_WhoseCreationStartsTheHost()
    {
        Launch();
        EngineLoop.RunFrames(10);

        Assert.True(NetworkServer.active);
        var lobby = new CSteamID(SteamLobby._current._currentLobbyID);
        Assert.Equal(SteamUser.GetSteamID().ToString(), SteamMatchmaking.GetLobbyData(lobby, "HostAddress"));
        SteamMatchmaking.RequestLobbyList();
        Assert.NotEqual(lobby, SteamMatchmaking.GetLobbyByIndex(0));   // invisible: others' lists don't show it
    }

    /// <summary>A hosted game (Steam running) and an achievement trigger set up as the editor leaves it.</summary>
    static SteamAchievementTrigger HostedWithTrigger()
    {
        Launch();
        EngineLoop.RunFrames(10);
        var trigger = new GameObject("RuinsTrigger").AddComponent<SteamAchievementTrigger>();
        trigger._triggerTag = "REACHED_RUINS";
        trigger.OnValidate();
        trigger.OnValidate();   // the editor's second pass picks up the manager the first one made
        return trigger;
    }

    [Fact]
    public void ThePlayerReachingAnAchievementTrigger_SetsItsStat()
    {
        var trigger = HostedWithTrigger();
        trigger.OnTriggerEnter(Player._mainPlayer.GetComponent<Collider>());
        Assert.True(SteamUserStats.GetStat("REACHED_RUINS", out float value));
        Assert.Equal(0.1f, value);
    }

    [Fact]
    public void AnAchievementTrigger_CountsOnlyTheLocalPlayer_AndOnlyOnce()
    {
        var trigger = HostedWithTrigger();
        Player other = NetworkServer.AddLocalConnection().identity.GetComponent<Player>();
        trigger.OnTriggerEnter(other.GetComponent<Collider>());
        Assert.False(SteamUserStats.GetStat("REACHED_RUINS", out _));

        trigger.OnTriggerEnter(Player._mainPlayer.GetComponent<Collider>());
        Assert.False(trigger.gameObject.activeSelf);   // closed behind the player
    }
}
