/*
 * Drives a Steam-enabled first scene through lobby hosting, joining and banning, achievement and
 * lexicon triggers, and character creation through the host, then checks the results in the game's
 * static singletons. Every test starts with Launch, which builds the scene and runs two frames.
 * Input hands script lines to Program.Run one after another. Most tests then let ten more frames
 * pass, which is when the hosted server and the host's main player exist. Because state lives in
 * statics such as SteamLobby._current and Player._mainPlayer, each test reads whatever the latest
 * launch set up.
 */
using System;
using System.IO;
using System.Linq;
using Mirror;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>The first scene with Steam running (a SteamManager there from the start) and a fresh Steam client.</summary>
public class LobbyTests : EngineTest
{
    /// <summary>
    /// Builds the first scene with Steam enabled and runs two frames; callers still wait further
    /// frames before the server counts as active.
    /// </summary>
    static void Launch()
    {
        FirstScene.Build(steam: true);
        EngineLoop.RunFrames(2);
    }

    [Fact]
    public void WithSteamRunning_TheGameHostsAnInvisibleLobbyAtLaunch_WhoseCreationStartsTheHost()
    {
        Launch();
        EngineLoop.RunFrames(10);

        Assert.True(NetworkServer.active);
        // The lobby ID is kept as a raw number, so it is wrapped in a CSteamID before its lobby
        // data can be read.
        var lobby = new CSteamID(SteamLobby._current._currentLobbyID);
        // The lobby's HostAddress must be the host's own Steam ID as a string, the same value a
        // joining client later ends up with as its network address.
        Assert.Equal(SteamUser.GetSteamID().ToString(), SteamMatchmaking.GetLobbyData(lobby, "HostAddress"));
        SteamMatchmaking.RequestLobbyList();
        Assert.NotEqual(lobby, SteamMatchmaking.GetLobbyByIndex(0));   // invisible: others' lists don't show it
    }

    /// <summary>A hosted game (Steam running) and an achievement trigger set up as the editor leaves it.</summary>
    static SteamAchievementTrigger HostedWithTrigger()
    {
        Launch();
        EngineLoop.RunFrames(10);
        // The trigger is made only after hosting, so Player._mainPlayer already exists when it is
        // entered.
        var trigger = new GameObject("RuinsTrigger").AddComponent<SteamAchievementTrigger>();
        // The tag doubles as the stat name that the tests read back through
        // SteamUserStats.GetStat.
        trigger._triggerTag = "REACHED_RUINS";
        trigger.OnValidate();
        trigger.OnValidate();   // the editor's second pass picks up the manager the first one made
        return trigger;
    }

    [Fact]
    public void ThePlayerReachingAnAchievementTrigger_SetsItsStat()
    {
        var trigger = HostedWithTrigger();
        // The main player's collider is handed straight to OnTriggerEnter, with no physics step,
        // so the stat is set within the same frame.
        trigger.OnTriggerEnter(Player._mainPlayer.GetComponent<Collider>());
        Assert.True(SteamUserStats.GetStat("REACHED_RUINS", out float value));
        Assert.Equal(0.1f, value);
    }

    [Fact]
    public void AnAchievementTrigger_CountsOnlyTheLocalPlayer_AndOnlyOnce()
    {
        var trigger = HostedWithTrigger();
        // AddLocalConnection gives the server a second player object; its entry must leave the
        // stat unset, so GetStat returns false.
        Player other = NetworkServer.AddLocalConnection().identity.GetComponent<Player>();
        trigger.OnTriggerEnter(other.GetComponent<Collider>());
        Assert.False(SteamUserStats.GetStat("REACHED_RUINS", out _));

        trigger.OnTriggerEnter(Player._mainPlayer.GetComponent<Collider>());
        Assert.False(trigger.gameObject.activeSelf);   // closed behind the player
    }

    [Fact]
    public void WithSteamRunning_TheServerSkipsTheHeadlessSetup()
    {
        Launch();
        EngineLoop.RunFrames(10);

        Assert.True(NetworkServer.active);
        Assert.False(AtlyssNetworkManager._current._serverMode);
        Assert.Equal("", NetConsoleUI._netConsoleUI._lobbyIDText.text);
    }

    [Fact]
    public void ALobbyHostedFromTheWindow_IsListedByTheBrowserWithItsNameAndFocus_AndJoinedFromItsRow()
    {
        Launch();
        // The lobby name is typed and the focus dropdown set to index 1 before the host button is
        // clicked; once F4 and three frames have passed, the browser must hold exactly one row, or
        // Single throws.
        Input("frames 10", "key F3", "type LobbyListManager._lobbyNameInput Ayla's Den", "set LobbyListManager._lobbyFocusDropdown 1",
            "click LobbyListManager._hostLobbyButton", "frames 3", "key F4", "frames 3");

        LobbyDataEntry row = LobbyListManager._current._lobbyListEntries.Single().GetComponent<LobbyDataEntry>();
        Assert.Equal("Ayla's Den", row._lobbyNameText.text);
        // Focus index 1 is expected to appear as the row's "PvP" tag sprite.
        Assert.Equal("PvP", row._lobbyTagIcon.sprite.name);
        // "1/16" is the player count shown while only the host is in the lobby.
        Assert.Equal("1/16", row._lobbyPlayerCountText.text);

        Input("key F12");   // another game's player: no server of its own
        // The join button's handler is invoked directly; three frames later the client must be
        // active and aimed at the host's Steam ID.
        row._joinLobbyButton.onClick.Invoke();
        EngineLoop.RunFrames(3);
        Assert.True(NetworkClient.active);
        Assert.Equal(SteamUser.GetSteamID().ToString(), NetworkManager.singleton.networkAddress);
    }

    [Fact]
    public void WithSteamRunning_APeerBannedByTheHost_IsRefusedWhenItJoinsAgain()
    {
        Launch();
        // Bob joins, the host bans him through the console, Bob joins again, and seventy frames
        // give the refusal time to take effect.
        Input("frames 10", "peer Bob", "key F1", "type HostConsole._consoleInputField /ban Bob", "key Return", "peer Bob", "frames 70");

        // After the refusal only the host's player object is left, and the host's own connection
        // is the only one.
        Assert.Equal(new[] { Player._mainPlayer }, UnityEngine.Object.FindObjectsOfType<Player>());
        Assert.Single(NetworkServer.connections);
    }

    /// <summary>The player walks (its character controller) to z, and a few frames pass.</summary>
    static void WalkTo(float z)
    {
        // Moves by the difference between the target z and the current z, with zero x and y. Going
        // through the CharacterController rather than setting the transform is what lets trigger
        // colliders see the movement; for example, from z 0, WalkTo(5) moves by (0, 0, 5).
        Player._mainPlayer.GetComponent<CharacterController>().Move(new Vector3(0, 0, z - Player._mainPlayer.transform.position.z));
        EngineLoop.RunFrames(3);
    }

    [Fact]
    public void ThePlayerWalkingIntoAFriendlyNPCsHitbox_EarnsItsAchievementOnce()
    {
        Launch();
        EngineLoop.RunFrames(10);
        // The NPC stands at z 5, and its trigger sphere sits on a child Hitbox object that carries
        // the achievement tag.
        var npc = new GameObject("Angela").AddComponent<NetNPC>();
        npc._animator = npc.gameObject.AddComponent<Animator>();
        npc.transform.position = new Vector3(0, 0, 5);
        var hitbox = new GameObject("Hitbox");
        hitbox.transform.SetParent(npc.transform, false);
        hitbox.AddComponent<SphereCollider>().isTrigger = true;
        hitbox.AddComponent<FriendlyNPC_Hitbox>()._achievementTag = "PET_ANGELA";

        // Console output is captured so the test can count achievement lines; restoring it in
        // finally keeps a failed walk from redirecting later output.
        var log = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(log);
        // Walking in, out and in again enters the hitbox twice, yet exactly one line may equal the
        // achievement text.
        try { WalkTo(5); WalkTo(0); WalkTo(5); } finally { Console.SetOut(stdout); }
        Assert.Single(log.ToString().Split('\n'), l => l == "Achievement: PET_ANGELA");
    }

    [Fact]
    public void ThePlayerWalkingIntoALexiconTrigger_GetsItsEntry()
    {
        Launch();
        EngineLoop.RunFrames(10);
        var trigger = new GameObject("_lexiconTrigger").AddComponent<LexiconTrigger>();
        trigger._lexiconInfo = "The ruins were a temple once.";
        // The test relies on a SphereCollider being present right after
        // AddComponent<LexiconTrigger> and turns it into a trigger.
        trigger.GetComponent<SphereCollider>().isTrigger = true;
        trigger.transform.position = new Vector3(0, 0, 5);

        WalkTo(5);
        // Walking onto the trigger copies its text into the player's held lexicon string.
        Assert.Equal("The ruins were a temple once.", Player._mainPlayer.GetComponent<PlayerLexicon>()._lexiconHeldString);
    }

    /// <summary>Lyra, an Elf with a point in strength, made and selected (the host runs from launch).</summary>
    static readonly string[] MakeLyra = { "frames 10", "call MainMenuManager.Set_MenuCondition 2", "click CharacterSelectManager._characterCreateButton", "call CharacterCreationManager.SelectRace 1", "call CharacterCreationManager.ApplyRaceTemplate",
        "click CharacterCreationManager._addPointButtons[0]", "type CharacterCreationManager._characterNameInputField Lyra", "click CharacterCreationManager._createCharacterButton", "frames 30",
        "click CharacterSelectListDataEntry._characterFileSelectButton" };

    /// <summary>
    /// Reads the "name" lobby data of the lobby currently hosted.
    /// </summary>
    static string LobbyName() => SteamMatchmaking.GetLobbyData(new CSteamID(SteamLobby._current._currentLobbyID), "name");

    /// <summary>The select screen's enter button, through the multiplayer host.</summary>
    [Fact]
    public void WithSteamRunning_ACharacterEnteredThroughTheMultiplayerHost_IsTheHostsPlayer_InTheSessionsLobby()
    {
        Launch();
        Input(MakeLyra);
        // Init_MultiplayerHost runs before the enter button, and 120 frames give the selected
        // character time to spawn as the host's main player.
        Input("call MainMenuManager.Init_MultiplayerHost", "click CharacterSelectManager._enterGameButton", "frames 120");

        Player p = Player._mainPlayer;
        Assert.Equal(("Lyra", "Elf", 2, 1), (p._nickname, p._pVisual._playerAppearanceStruct._raceName, p._pStats._statStruct.strength, p._pStats._currentLevel));
        // Without a typed server name, the lobby is named after the host's persona followed by "'s
        // Game Session".
        Assert.Equal(SteamFriends.GetPersonaName() + "'s Game Session", LobbyName());
    }

    [Fact]
    public void WithSteamRunning_ASingleplayerHost_KeepsItsTypedName()
    {
        Launch();
        Input(MakeLyra);
        // The name is typed before Init_SingleplayerHost runs, and both the server name and the
        // lobby name must keep it rather than the default seen in the multiplayer test.
        Input("type MainMenuManager._serverNameInput Lyra's Den", "call MainMenuManager.Init_SingleplayerHost", "click CharacterSelectManager._enterGameButton", "frames 120");
        Assert.Equal(("Lyra's Den", "Lyra's Den"), (AtlyssNetworkManager._current._serverName, LobbyName()));
    }

    /// <summary>The host's player's status entity carries its nickname, as a peer's target display shows it.</summary>
    [Fact]
    public void WithSteamRunning_TheHostsPlayersStatusEntity_CarriesItsNickname()
    {
        Launch();
        EngineLoop.RunFrames(10);
        Assert.Equal(SteamFriends.GetPersonaName(), Player._mainPlayer._statusEntity.masterEntityName);
    }

    /// <summary>
    /// Runs each script line through Program.Run, in the order given.
    /// </summary>
    static void Input(params string[] lines) { foreach (var l in lines) Program.Run(l); }
}
