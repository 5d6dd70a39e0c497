using System;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

public class HostTests : SceneTest
{
    [Fact]
    public void HostingFromTheMenu_SpawnsTheLocalPlayerCarryingTheSelectedCharacter()
    {
        InputFile("host-game.txt");

        Assert.True(NetworkServer.active);
        Player player = Player._mainPlayer;
        Assert.True(player != null && player.isLocalPlayer);
        Assert.Equal("Ayla", player._nickname);
        Assert.Same(player._pStats, InGameUI._current._pStats);   // the in-game interface follows it

        // The game runs on: no exception in its frames.
        var errors = new StringWriter();
        TextWriter stderr = Console.Error;
        Console.SetError(errors);
        try { EngineLoop.RunFrames(60); } finally { Console.SetError(stderr); }
        Assert.Equal("", errors.ToString());
    }
}
