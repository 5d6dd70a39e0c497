/*
 * Tests hosting from the menu and what the host then sees: the spawned local player and its
 * in-game interface, the host console opened with F1 and its commands, the headless server setup
 * and console, the load screen and the Steam lobby's kick prompt. Most tests host by replaying
 * host-game.txt. One also builds a hub map object when the Hub scene loads, and two act on the
 * menu state without hosting. Each test then runs engine frames and reads interface texts, alpha
 * values, connections or the quit flag.
 */
using System;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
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
        Assert.Equal("", Errors(() => EngineLoop.RunFrames(60)));
    }

    /// <summary>Hosted from the menu, with the hub map loaded as the engine would load its scene.</summary>
    static void HostWithHub()
    {
        // Declared first and assigned after, so the handler can unsubscribe itself by name.
        Action<Scene, LoadSceneMode> load = null;
        load = (scene, mode) =>
        {
            // Other scenes pass through untouched; the first Hub load removes the handler, so the
            // map is built only once.
            if (scene.name != "Hub") return;
            SceneManager.sceneLoaded -= load;
            var map = new GameObject("HubMap");
            // Kept inactive while its components are added and filled, and activated only after it
            // has been moved into the Hub scene.
            map.SetActive(false);
            map.AddComponent<NetworkIdentity>();
            map.AddComponent<MapInstance>()._isHubMap = true;
            map.AddComponent<MapInstanceIdentity>();
            map.AddComponent<PatternInstanceManager>();
            SceneFill.FillObject(map);
            map.GetComponent<MapInstance>()._mapVisuals._useNaturalLighting = false;
            SceneManager.MoveGameObjectToScene(map, scene);
            map.SetActive(true);
        };
        SceneManager.sceneLoaded += load;
        InputFile("host-game.txt");
        // The Hub load starts only after hosting, and five frames pass before the test goes on.
        MapInstancingManager._current.Init_LoadSubScene("Hub");
        EngineLoop.RunFrames(5);
    }



    [Fact]
    public void F1_OpensTheConsole_ListingThePlayersAndTheLoadedMapInstance()
    {
        HostWithHub();
        Join("Bob", "76561190000000002");
        Join("Cid", "76561190000000003");
        Console("/mute Cid");

        Assert.Equal("", Errors(() => Input("key F1")));
        HostConsole console = HostConsole._current;
        Assert.True(console._isOpen);
        // Sorted because the order of the list is not what is checked; the host's own player is
        // among the entries.
        Assert.Equal(new[] { "Ayla", "Bob", "Cid" }, console._peerListEntries.Select(e => e.Call_PeerName()).OrderBy(n => n));
        // Single also asserts that the hub map is the only instance listed.
        Assert.Equal("Scene Hub", console._instanceListEntries.Single()._entryExtra.text);
        Input("type HostConsole._consoleInputField /peers", "key Return");
        Assert.Contains(": Cid (76561190000000003)", console._consoleTextField.text);
    }

    /// The console's window fades in once F1 opens it, and out once its close button closes it.
    [Fact]
    public void TheConsoleWindow_FadesInWhenOpened_AndOutWhenClosed()
    {
        InputFile("host-game.txt");
        CanvasGroup window = HostConsole._current._hostConsoleElement._canvasGroup;
        Input("key F1", "frames 60");
        // Compared to three decimals, so a fade that ends a hair short of 1 still passes.
        Assert.Equal(1f, window.alpha, 3);
        Input("click HostConsole._closeConsoleButton", "frames 60");
        Assert.Equal(0f, window.alpha, 3);
    }

    [Fact]
    public void ConsoleShutdown_CountsDown_EjectsEveryPlayer_AndEndsTheHost()
    {
        InputFile("host-game.txt");
        Player bob = Join("Bob", "76561190000000002"), cid = Join("Cid", "76561190000000003");
        // The count given is 2; the test checks that it has not yet ended after 60 frames and that
        // it has ended after 210.
        Console("/shutdown 2");
        EngineLoop.RunFrames(60);
        // bob still being non-null means his player is still in the world.
        Assert.True(bob != null && !EngineLoop.QuitRequested);   // still counting down

        EngineLoop.RunFrames(150);
        Assert.True(bob == null && cid == null && Player._mainPlayer == null);
        Assert.Empty(NetworkServer.connections);
        Assert.True(EngineLoop.QuitRequested);
        Assert.Contains("DISCONNECTING SERVER", HostConsole._current._consoleTextField.text);
    }

    [Fact]
    public void ConsoleClearBans_LetsABannedPeerBackIn()
    {
        InputFile("host-game.txt");
        Join("Bob", "76561190000000002");
        Console("/ban Bob");
        // Clearing comes straight after the ban, so Bob's later rejoin tests the emptied list.
        Console("/clearbans");
        Player again = Join("Bob", "76561190000000002");
        EngineLoop.RunFrames(70);   // the ban check runs every second

        Assert.Contains(NetworkServer.connections.Values, c => c.identity == again.netIdentity);
        Assert.Contains("Ban List has been cleared! Anyone can join now.", HostConsole._current._consoleTextField.text);
    }

    [Fact]
    public void InTheLobby_TheMapTitleCardIsHidden()
    {
        InputFile("host-game.txt");
        Input("frames 60");
        Assert.Equal(0f, InGameUI._current._mapInstanceTitleGroup.alpha);   // entering a map shows it (InterfaceTests)
    }

    [Fact]
    public void WithoutSteam_TheServerRunsTheHeadlessSetup()
    {
        InputFile("host-game.txt");

        Assert.True(AtlyssNetworkManager._current._serverMode);
        Assert.Equal("Non-Steamworks Server", NetConsoleUI._netConsoleUI._lobbyIDText.text);
    }

    [Fact]
    public void TheHeadlessConsole_RunsACommandTypedBetweenTwoReturns()
    {
        // No hosting here: allowing console input opens the headless console, then Return, a key
        // and Return run the typed command.
        AtlyssNetworkManager._current._allowConsoleInput = true;
        Input("key Return", "key Alpha3", "key Return");

        Assert.Equal("<#FF77D3>A B A N D O N</color> <#6BD3FF>H O P E</color>", NetConsoleUI._netConsoleUI._consoleTextArray.Last());
        Assert.False(NetConsoleUI._isTyping);   // the hotkeys work again
    }

    [Fact]
    public void TheLoadScreen_FadesIn_AndOutOnceThePlayerIsPlaced()
    {
        InputFile("host-game.txt");
        // Called directly on the local player's setup component to start the HUD preparation
        // again; 30 frames in the screen is up, and after 120 more it is gone.
        Player._mainPlayer.GetComponent<__PlayerNetworkPeerSetup>().Client_HUDPreparation();
        EngineLoop.RunFrames(30);
        Assert.True(LoadSceneManager._current._isLoadingScreen);

        EngineLoop.RunFrames(120);
        Assert.False(LoadSceneManager._current._isLoadingScreen);
        Assert.Equal(0f, LoadSceneManager._current._fadeGroup.alpha);
        Assert.True(__PlayerNetworkPeerSetup._current._hasSpawned_peer);
    }

    [Fact]
    public void AKickFromTheSteamLobby_ShowsTheErrorPrompt_ForAWhile()
    {
        SteamLobby._current.OnLobbyKicked(default);   // as Steam delivers it
        EngineLoop.RunFrames(60);
        // After 60 frames the prompt is fully shown; 180 frames later its text has been emptied.
        Assert.Equal("You were kicked from the lobby.", ErrorPromptTextManager.current.errorPromptText.text);
        Assert.Equal(1f, ErrorPromptTextManager.current.errorPromptGroup.alpha);

        EngineLoop.RunFrames(180);
        Assert.Equal("", ErrorPromptTextManager.current.errorPromptText.text);
    }
}
