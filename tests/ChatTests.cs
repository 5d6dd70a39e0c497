/*
 * xUnit tests of chat and the host console in a hosted game, each on a fresh test instance, so the
 * constructor hosts anew every time. Peers are added with Join, and the tests drive keys, clicks
 * and console commands as scripted strings. They then advance the engine with EngineLoop.RunFrames
 * and check the host's chat text, each player's message list, the console fields and the server's
 * connection table. Every check comes after frames have run, since sends and console actions only
 * show up once the loop advances.
 */
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Chat in a hosted game, and the host console acting on a second player (a further local connection).</summary>
public class ChatTests : SceneTest
{
    readonly Player _host;

    /// <summary>
    /// The player is read only after host-game.txt has run, so it is whichever main player that
    /// script left in place.
    /// </summary>
    public ChatTests()
    {
        InputFile("host-game.txt");
        _host = Player._mainPlayer;
    }


    /// <summary>
    /// Assertions compare this whole string, so lines appear in arrival order joined by "\n".
    /// </summary>
    string ChatBox => _host._cB._chatText.text;

    /// <summary>
    /// The null test uses Unity's overloaded ==, so a destroyed player counts as not connected
    /// without touching its netIdentity.
    /// </summary>
    static bool Connected(Player p) => p != null && NetworkServer.connections.Values.Any(c => c.identity == p.netIdentity);

    [Fact]
    public void ChatMessages_OfTheHostAndAPeer_ReachTheHostsChatBox()
    {
        Player peer = Join("Bob", "76561190000000002");
        Input("call ChatBehaviour.Send_ChatMessage hello there", "frames 2");
        peer._cB.Send_ChatMessage("hi Ayla");   // typed on the peer's client
        // Two frames let the host's send and the peer's send both arrive before the box is read.
        EngineLoop.RunFrames(2);

        Assert.Equal("[GLOBAL] Ayla: hello there\n[GLOBAL] Bob: hi Ayla", ChatBox);

        // A peer's line just before the host's chat would fade keeps it shown for the line's time.
        EngineLoop.RunFrames(150);
        peer._cB.Send_ChatMessage("still there?");
        EngineLoop.RunFrames(60);
        // 210 frames after the first lines, the group is still fully opaque only because the later
        // line reset its time.
        Assert.Equal(1f, _host._cB._chatboxTextGroup.alpha);
    }

    [Fact]
    public void ChatChannel_PickedInTheDock_TagsTheMessages()
    {
        // In Bob's party (his invite, the host's accept button), the host opens the chat (its dock
        // shows), clicks a channel, and types a line.
        Join("Bob", "76561190000000002").Cmd_InviteToParty(_host);
        Input("frames 2", "click PartyUIManager._acceptInviteButton", "frames 2");
        // The last pair returns to num01 after others, checking that a channel already used can be
        // picked again.
        foreach (var (button, tag) in new[] { ("map", "ZONE"), ("global", "GLOBAL"), ("num01", "CHANNEL_ONE"), ("num02", "CHANNEL_TWO"), ("num01", "CHANNEL_ONE") })
        {
            // The frame after the first Return lets the dock show before its button is clicked.
            Input("key Return", "frames 1", "click ChatBehaviour._channelButton_" + button, "key Return", "type ChatBehaviour._chatInput hi", "key Return");
            // EndsWith checks only the newest line, since the box keeps every earlier round's
            // line.
            Assert.EndsWith($"[{tag}] Ayla: hi", ChatBox);
        }
    }

    [Fact]
    public void ChatText_IsSplitOnSlashes_Escaped_AndSlashCommandsAreNotBroadcast()
    {
        Player peer = Join("Bob", "76561190000000002");
        peer._cB.Send_ChatMessage("a/<b>bold");
        peer._cB.Send_ChatMessage("/nosuchemote");
        EngineLoop.RunFrames(2);

        // The slash splits "a/<b>bold" into two lines, and the "<" is wrapped in noparse so the
        // text component shows the tag instead of applying it.
        Assert.Equal("[GLOBAL] Bob: a\n[GLOBAL] Bob: <noparse><</noparse>b>bold", ChatBox);
        Assert.StartsWith("Emote /nosuchemote not found!", peer._cB._chatMessages.Last());   // told to the sender alone
    }

    [Fact]
    public void ConsoleKick_DisconnectsThePeer_AndRemovesItsPlayer()
    {
        Player peer = Join("Bob", "76561190000000002");
        Console("/kick Bob");
        EngineLoop.RunFrames(2);

        Assert.False(Connected(peer));
        // Unity's == reports the destroyed player as null.
        Assert.True(peer == null);   // its player left the world
        Assert.Equal("", HostConsole._current._consoleInputField.text);
        Assert.True(Connected(_host));
    }

    [Fact]
    public void ConsoleBan_DisconnectsThePeer_WhoStaysOutUntilUnbanned()
    {
        Join("Bob", "76561190000000002");
        // This uses the connection-id form of the argument, and the failed rejoin below shows it
        // named Bob's connection.
        Console("/ban 1");
        // Cid has another ID and must stay, so the ban is tied to the banned ID and does not turn
        // away every joiner.
        Player again = Join("Bob", "76561190000000002"), other = Join("Cid", "76561190000000003");
        // 70 frames cover at least one run of the ban check.
        EngineLoop.RunFrames(70);   // the ban check runs every second
        Assert.False(Connected(again));
        Assert.True(Connected(other));

        Console("/unban 76561190000000002");
        again = Join("Bob", "76561190000000002");
        EngineLoop.RunFrames(70);
        Assert.True(Connected(again));
    }

    [Fact]
    public void ConsoleBan_OfAPeerSharingTheHostsID_NeverTurnsTheHostAway()
    {
        Player peer = Join("Bob", "");
        peer.Cmd_SetSteamID("0");   // without Steam every player is "Host_Player", the host too
        Console("/ban Bob");
        EngineLoop.RunFrames(70);

        // The IDs match, yet the host stays connected.
        Assert.Equal(_host._steamID, peer._steamID);
        Assert.False(Connected(peer));
        Assert.True(Connected(_host));
    }

    [Fact]
    public void ConsoleMute_RefusesThePeersChat_UntilUnmuted()
    {
        Player peer = Join("Bob", "76561190000000002");
        Console("/mute Bob");
        peer._cB.Send_ChatMessage("spam");
        EngineLoop.RunFrames(2);
        Assert.Equal("", ChatBox);
        // The refusal goes to the sender's own message list, not to the host's box.
        Assert.Equal("You are muted on this server.", peer._cB._chatMessages.Last());

        Console("/unmute Bob");
        peer._cB.Send_ChatMessage("sorry");
        EngineLoop.RunFrames(2);
        Assert.Equal("[GLOBAL] Bob: sorry", ChatBox);
    }

    [Fact]
    public void ConsoleCommands_Help_NoSuchPeer_NoSuchCommand_OnlyLog()
    {
        Player peer = Join("Bob", "76561190000000002");
        Console("/help");
        Console("/kick Nobody");
        Console("/frob");
        EngineLoop.RunFrames(70);

        // None of the three commands may disconnect the peer.
        Assert.True(Connected(peer));
        string log = HostConsole._current._consoleTextField.text;
        Assert.Contains("/kick [connection id | name] > disconnects a peer", log);
        Assert.Contains("No connected peer matches \"Nobody\".", log);
        Assert.Contains("Unknown command /frob.", log);
    }

    [Fact]
    public void AMessageTypedInTheChatBox_IsSentWithReturn_AndTheFieldLetsGo()
    {
        Player peer = Join("Bob", "76561190000000002");
        Input("key Return", "type ChatBehaviour._chatInput hello Bob", "key Return", "frames 2");

        Assert.Equal("[GLOBAL] Ayla: hello Bob", ChatBox);
        Assert.Equal("", _host._cB._chatInput.text);
        // After sending, the field is emptied and loses focus, so keys go back to the game.
        Assert.False(_host._cB._chatInput.isFocused);
    }

    [Fact]
    public void TheChatField_TakesTheFocusOnlyWhenReturnOpensIt()
    {
        EngineLoop.RunFrames(10);
        Assert.False(_host._cB._chatInput.isFocused);   // the game's keys stay with the game

        Input("key Return");
        Assert.True(_host._cB._chatInput.isFocused);
        Assert.Equal("Type /help for Chat Guide", _host._cB.inputPlaceHolderText.text);
    }

    [Fact]
    public void TheMainPlayersChat_GoingAwayWithNoNetworkManager_EndsTheProgram()
    {
        AtlyssNetworkManager manager = AtlyssNetworkManager._current;
        Object.Destroy(manager.gameObject);
        EngineLoop.RunFrames(1);
        // Destroying the manager alone does not request a quit; the chat's removal, checked next,
        // is what follows it.
        Assert.False(EngineLoop.QuitRequested);
        Object.Destroy(_host._cB.gameObject);
        EngineLoop.RunFrames(1);
        manager.StopHost();   // ends the session that the destroyed manager held
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void EachEmote_ShowsItsLine()
    {
        foreach (var emote in new[] { "/help", "/hello", "/wave", "/chuckle", "/sit", "/cry", "/flex", "/dance", "/angry", "/spin" })
            Input("call ChatBehaviour.Send_ChatMessage " + emote, "frames 1");

        // "/hello" shows only in this trigger text, which is why the list below holds nine entries
        // for ten emotes, "/help" giving the help text and "/dance" a line without "...".
        Assert.Equal("Hello!", _host._cB._triggerMessageText.text);
        Assert.Equal(new[] { FirstScene._assets._emoteList._emoteHelp, "GLOBAL *Ayla ... /waves", "GLOBAL *Ayla ... /chuckles", "GLOBAL *Ayla ... /sits down",
            "GLOBAL *Ayla ... /cries", "GLOBAL *Ayla ... /flexes", "GLOBAL *Ayla /dances", "GLOBAL *Ayla ... /is angry", "GLOBAL *Ayla ... /spins" }, _host._cB._chatMessages);
    }
}
