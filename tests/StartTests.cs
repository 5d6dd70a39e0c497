/*
 * Drives a built scene through EngineLoop and scripted input lines, then checks the engine state
 * that results. It covers key bindings read back from a JSON settings file, a peer joining and
 * leaving a hosted game, a peer refused during a shutdown countdown, and picking one of several
 * same-typed components with a "#" number. The bindings test rebuilds the scene itself after
 * rewriting the file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start's part of the engine: the scene's key bindings, and its input lines for controls and a second player.</summary>
public class StartTests : SceneTest
{
    static string InputFile => Path.Combine(Application.dataPath, "StreamingAssets", "InputControl_Data", "InputControlSettings.json");


    [Fact]
    public void KeyBindings_AreSavedUnderTheDataPath_AndReadBackOnTheNextStart()
    {
        // Only the two bindings are swapped, by plain string replacement, so the asserts below
        // also guard that the JSON holds exactly the compact "key":"value" text the replacements
        // look for.
        string saved = File.ReadAllText(InputFile);
        Assert.StartsWith(Application.persistentDataPath, InputFile);
        Assert.Contains("\"_interactInput\":\"KeyF\"", saved);
        Assert.Contains("\"_attackInput\":\"Mouse0\"", saved);

        File.WriteAllText(InputFile, saved.Replace("\"_interactInput\":\"KeyF\"", "\"_interactInput\":\"KeyG\"").Replace("\"_attackInput\":\"Mouse0\"", "\"_attackInput\":\"Mouse1\""));
        // The new bindings are read only after the scene is reset, built again and run for two
        // frames.
        EngineLoop.Reset(); FirstScene.Build(); EngineLoop.RunFrames(2);
        Assert.Equal((KeyCode.G, KeyCode.Mouse1), (InputControlManager.current._interact, InputControlManager.current._attack));
    }

    [Fact]
    public void APeer_JoinsWithItsCharacter_IsListedInTheHostConsole_AndLeaves()
    {
        InputFile("host-game.txt");
        string errors = Errors(() => Input("peer Bob", "key F1"));

        Assert.Equal("", errors);
        // The host's own player, Ayla, is listed before the peer.
        Assert.Equal(new[] { "Ayla", "Bob" }, HostConsole._current._peerListEntries.Select(e => e._peerPlayer._nickname).ToArray());
        Input("peer Bob leave", "frames 2");
        Assert.Equal(new[] { "Ayla" }, UnityEngine.Object.FindObjectsOfType<Player>().Select(p => p._nickname).ToArray());
    }

    [Fact]
    public void APeerLine_DuringTheShutdownCountdown_IsTurnedAway_AndTheCountdownEndsTheProgram()
    {
        InputFile("host-game.txt");
        Console("/shutdown 2");
        // An empty error string means turning the peer away raises no error.
        string errors = Errors(() => Input("frames 30", "peer Bob"));

        Assert.Equal("", errors);
        Assert.Equal(new[] { "Ayla" }, UnityEngine.Object.FindObjectsOfType<Player>().Select(p => p._nickname).ToArray());
        // Thirty frames into the countdown no quit is requested yet; after 180 more it is.
        Assert.False(EngineLoop.QuitRequested);
        Input("frames 180");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void TheNthComponent_IsPickedByItsNumber()
    {
        // Ayla is created first and Bryn second, so "#2" picks the entry that makes Bryn the main
        // player.
        Input("call MainMenuManager.Set_MenuCondition 2", "click CharacterSelectManager._characterCreateButton", "call CharacterCreationManager.SelectRace 0", "call CharacterCreationManager.ApplyRaceTemplate",
            "type CharacterCreationManager._characterNameInputField Ayla", "call CharacterCreationManager.Create_Character", "frames 30",
            "click CharacterSelectManager._characterCreateButton", "type CharacterCreationManager._characterNameInputField Bryn", "call CharacterCreationManager.Create_Character", "frames 30",
            "call CharacterSelectListDataEntry#2.Select_CharacterData", "call MainMenuManager.Init_SingleplayerHost", "frames 120");
        Assert.Equal("Bryn", Player._mainPlayer._nickname);
    }
}
