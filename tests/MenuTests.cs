using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void CreatingACharacter_SavesItAndListsItOnTheSelectScreen()
    {
        InputFile("create-character.txt");

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "characterProfile_0.json")));
        var entry = Object.FindObjectOfType<CharacterSelectListDataEntry>();
        Assert.Contains("Ayla", entry._characterNicknameText.text);
    }

    static string Saved(string file) => Path.Combine(Application.persistentDataPath, file);

    static void Create(params string[] names)
    {
        var lines = File.ReadAllLines("create-character.txt").Where(l => !l.StartsWith("show")).ToArray();
        foreach (var n in names) Input(lines.Select(l => l.Replace("Ayla", n)).ToArray());
    }

    static CharacterSelectListDataEntry Entry(string name) =>
        Object.FindObjectOfType<CharacterSelectManager>()._characterSelectEntries.Single(e => e._characterFileData._nickName == name);

    static string[] Listed() => Object.FindObjectOfType<CharacterSelectManager>()._characterSelectEntries.Select(e => e._characterFileData._nickName).ToArray();

    [Fact]
    public void ChangedSettings_AreSavedAndLoadedBackByTheNextScene()
    {
        // The field of view and the full screen and resolution are on the video tab, open by default; the volume on the audio tab.
        Input("call MainMenuManager.Open_SettingsMenu", "set SettingsManager._cameraFieldOfViewSlider 75", "set SettingsManager._fullScreenToggle false", "set SettingsManager._fullScreenResolutionDropdown 1",
            "call SettingsManager.Set_SettingMenuSelectionIndex 1", "set SettingsManager._masterVolumeSlider -20", "call SettingsManager.Save_SettingsData");

        EngineLoop.Reset(); Screen.SetResolution(1280, 720, true); FirstScene.Build(); EngineLoop.RunFrames(2);
        var s = SettingsManager._current;
        Assert.Equal((-20f, 75f), (s._masterVolumeSlider.value, s._cameraFieldOfViewSlider.value));
        Assert.Equal(-20, s._settingsProfile._masterVolume);
        Assert.Equal((false, 1, false, 1920), (s._fullScreenToggle.isOn, s._fullScreenResolutionDropdown.value, Screen.fullScreen, Screen.width));
    }

    /// No save files yet: the settings file is written with the profile's defaults, none of them lost,
    /// no character is listed and entering the game does nothing.
    [Fact]
    public void WithoutSaveFiles_SettingsDefaultAndThereIsNoCharacterToPlay()
    {
        Assert.Contains("\"_cameraFieldOfViewSize\":60", File.ReadAllText(Saved("UserSettingProfile.txt")));
        Assert.Equal((60f, 1), (SettingsManager._current._cameraFieldOfViewSlider.value, SettingsManager._current._settingsProfile._cameraSensitivity));

        Assert.Contains("_enterGameButton is not interactable: the click does nothing", Said("click CharacterSelectManager._enterGameButton", "frames 30"));
        Assert.Empty(Listed());
        Assert.False(NetworkServer.active);
    }

    /// A binding button (the settings menu's "Jump_KeyBind") given a key or a mouse button sets that
    /// action's key and saves the binding text in the settings file.
    [Fact]
    public void BindingAKey_SetsTheActionsKeyAndSavesIt()
    {
        var button = new GameObject("Jump_KeyBind").AddComponent<KeyBindButton>();
        button._buttonText = button.gameObject.AddComponent<Text>();

        button._referenceButtonKey = "KeyJ";
        SettingsManager._current.Apply_KeyToProfile(button, "KeyJ");
        Assert.Equal(KeyCode.J, InputControlManager.current._jump);
        Assert.Contains("\"_inputJump\":\"KeyJ\"", File.ReadAllText(Saved("UserSettingProfile.txt")));

        button._referenceButtonKey = "Mouse1";
        SettingsManager._current.Apply_KeyToProfile(button, "Mouse1");
        Assert.Equal(KeyCode.Mouse1, InputControlManager.current._jump);
    }

    /// Clicking an entry makes its character the one to play; selecting by slot does the same, and
    /// saving the selected character writes it back to its own slot.
    [Fact]
    public void SelectingACharacter_MakesItTheOneToPlay()
    {
        Create("Ayla", "Bren");
        var pdm = ProfileDataManager._current;

        Entry("Ayla")._characterFileSelectButton.onClick.Invoke();
        Assert.Equal(("Ayla", 0), (pdm._characterFile._nickName, pdm._selectedFileIndex));

        Input("call CharacterSelectManager.Set_Character 1 false", "call ProfileDataManager.Save_ProfileData");
        Assert.Equal(("Bren", 1), (pdm._characterFile._nickName, pdm._selectedFileIndex));
        Assert.False(File.Exists(Saved("characterProfile_2.json")));
    }

    /// Deleting the selected character removes its file and its entry, and a later save does not
    /// write it back.
    [Fact]
    public void DeletingACharacter_RemovesItsFileAndEntryForGood()
    {
        Create("Ayla", "Bren");
        Entry("Bren")._characterFileSelectButton.onClick.Invoke();

        Input("call ProfileDataManager.Delete_ProfileData", "call ProfileDataManager.Save_ProfileData");
        Assert.False(File.Exists(Saved("characterProfile_1.json")));
        Assert.Equal(new[] { "Ayla" }, Listed());
    }

    /// With all eight slots taken a new character is not saved (nor does it replace one).
    [Fact]
    public void CreatingACharacter_WithEverySlotTaken_SavesNothing()
    {
        Create(Enumerable.Range(0, 9).Select(i => "Hero" + i).ToArray());

        Assert.Equal(Enumerable.Range(0, 8).Select(i => "Hero" + i), Listed());
    }

    /// The character select screen of a new user: its create button is on and opens the creation screen.
    [Fact]
    public void WithNoCharacter_TheCreateButtonOpensTheCreationScreen()
    {
        var menu = Object.FindObjectOfType<MainMenuManager>();
        var select = Object.FindObjectOfType<CharacterSelectManager>();
        Input("call MainMenuManager.Set_MenuCondition 2", "frames 1");
        Assert.True(select._characterCreateButton.interactable);

        Input("click CharacterSelectManager._characterCreateButton");
        Assert.True(menu._characterCreationUIObject.activeSelf);
        Assert.False(menu._characterSelectUIObject.activeSelf);
    }

    /// On the next start the menu bar's character button opens the select screen, where the chosen character
    /// is entered by the enter button (on the multiplayer host, as its menu sets it).
    [Fact]
    public void OnTheNextStart_TheMenuBarOpensTheSelectScreen_AndTheEnterButtonEntersAsTheChosenCharacter()
    {
        Create("Ayla");
        EngineLoop.Reset(); FirstScene.Build(); EngineLoop.RunFrames(2);
        Input("click MainMenuManager._mainMenuSelectionBarObject/Bar 2");
        Assert.True(Object.FindObjectOfType<MainMenuManager>()._characterSelectUIObject.activeInHierarchy);

        Input("click CharacterSelectListDataEntry._characterFileSelectButton", "call MainMenuManager.Init_MultiplayerHost", "click CharacterSelectManager._enterGameButton", "frames 120");
        Assert.Equal("Ayla", Player._mainPlayer._nickname);
    }

    static readonly string[] MakeLyra =
    {
        "call MainMenuManager.Set_MenuCondition 2",
        "click CharacterSelectManager._characterCreateButton",
        "call CharacterCreationManager.SelectRace 1",
        "call CharacterCreationManager.SelectBodyPreset_Female",
        "call CharacterCreationManager.ApplyRaceTemplate",
        "call CharacterCreationManager.Randomize_HeadSettings",
        "call CharacterCreationManager.Apply_EyeValue 2",
        "call CharacterCreationManager.Apply_EarValue 3",
        "click CharacterCreationManager._addPointButtons[0]",
        "call CharacterCreationManager.Randomize_ColorSliders",
        "type CharacterCreationManager._characterNameInputField Lyra",
        "click CharacterCreationManager._createCharacterButton",
        "frames 30",
    };

    /// A female of the second race with chosen eyes and ears and a randomised head: the name field is
    /// open once the race template is applied, and her file (read back from disk) keeps every choice.
    [Fact]
    public void CreatingAFemaleOfTheSecondRace_SavesHerChoices()
    {
        Input(MakeLyra.Take(5).ToArray());
        var creation = Object.FindObjectOfType<CharacterCreationManager>();
        Assert.True(creation._characterNameInputField.interactable && creation._createCharacterButton.interactable);
        // The roll button deals the five points out at random; the reset button takes them back.
        int Sum() => SelectedProfile._cp._strength + SelectedProfile._cp._mind + SelectedProfile._cp._dexterity + SelectedProfile._cp._vitality;
        int dealt = Sum();
        Input("click CharacterCreationManager._statRollButton");
        Assert.Equal((0, dealt + 5), (creation._availableAttributePoints, Sum()));
        Input("click CharacterCreationManager._statResetPointButton");
        Assert.Equal((5, dealt), (creation._availableAttributePoints, Sum()));
        Input(MakeLyra.Skip(5).ToArray());

        var saved = Entry("Lyra")._characterFileData._saveData;
        Assert.Equal(("Elf", 1, 1, 2, 3, 2), (saved._raceTag, saved._pap.raceID, (int)saved._pap.sex, (int)saved._pap.eyesID, (int)saved._pap.earID, (int)saved._strength));
    }

    /// The next character starts afresh: not her sex, eyes, colours, points or name.
    [Fact]
    public void TheNextCharacter_StartsAfresh()
    {
        Input(MakeLyra);
        var creation = Object.FindObjectOfType<CharacterCreationManager>();
        Assert.Equal("", creation._characterNameInputField.text);
        Input("call CharacterCreationManager.SelectRace 1", "call CharacterCreationManager.ApplyRaceTemplate", "call CharacterCreationManager.Create_Character", "frames 30");

        var second = Entry("Adventurer")._characterFileData._saveData;
        Assert.Equal((0, 0, 0, 1, 5), ((int)second._pap.sex, (int)second._pap.eyesID, (int)second._hairHue, (int)second._strength, creation._availableAttributePoints));
        Assert.Equal(new[] { "Lyra", "Adventurer" }, Listed());
    }

    /// The outfit tab's armour dyes and the attribute tooltips work on the creation screen.
    [Fact]
    public void DyeingTheOutfitAndAttributeTooltips_Work()
    {
        Input("call CharacterCreationManager.SelectRace 1", "call CharacterCreationManager.ApplyRaceTemplate",
              "call CharacterCreationManager.Apply_ArmorDyeValue 1", "call CharacterCreationManager.Init_AttributeToolTip 2");
        Assert.Equal(1, Object.FindObjectOfType<CharacterCreationManager>()._setArmorDyeIndex);
        Assert.Equal("DEX", ToolTipManager._current._genericToolTip._toolTipName.text);
    }

    /// A character dressed in the second armour dye before its template is applied can be created.
    [Fact]
    public void ACharacterInTheSecondDye_IsCreated()
    {
        Input("call MainMenuManager.Set_MenuCondition 2", "click CharacterSelectManager._characterCreateButton", "call CharacterCreationManager.SelectRace 1", "call CharacterCreationManager.Apply_ArmorDyeValue 1",
              "call CharacterCreationManager.ApplyRaceTemplate", "type CharacterCreationManager._characterNameInputField Rhea");
        Assert.True(Object.FindObjectOfType<CharacterCreationManager>()._createCharacterButton.interactable);
        Input("call CharacterCreationManager.Create_Character", "frames 30");
        Assert.Equal(new[] { "Rhea" }, Listed());
    }

    /// Deleting asks for the character's name: the confirm button comes on only for it, and clicking it
    /// removes the file and the entry.
    [Fact]
    public void DeletingACharacter_AsksForItsNameAndRemovesItsFile()
    {
        Create("Ayla", "Bren");
        var select = Object.FindObjectOfType<CharacterSelectManager>();
        Input("click CharacterSelectListDataEntry#2._characterFileSelectButton", "click CharacterSelectManager._characterDeleteButton",
            "type CharacterSelectManager._characterDeleteConfirmInput Ayla");
        Assert.False(select._characterDeleteConfirmButton.interactable);
        Input("type CharacterSelectManager._characterDeleteConfirmInput Bren");
        Assert.True(select._characterDeleteConfirmButton.interactable);

        Input("click CharacterSelectManager._characterDeleteConfirmButton", "frames 2");
        Assert.False(File.Exists(Saved("characterProfile_1.json")));
        Assert.Equal(new[] { "Ayla" }, Listed());
        Assert.False(NetworkClient.active);
    }

    /// Clicking a binding button and pressing a key sets that key, shows it and saves it.
    [Fact]
    public void ClickingABindingAndPressingAKey_RebindsIt()
    {
        var jump = SettingsManager._current.keyBindButtons.Single(b => b.name == "Jump_KeyBind");
        Input("call MainMenuManager.Open_SettingsMenu", "click SettingsManager.keyBindButtons[" + System.Array.IndexOf(SettingsManager._current.keyBindButtons, jump) + "]", "key J");

        Assert.Equal((KeyCode.J, "KeyJ"), (InputControlManager.current._jump, jump._buttonText.text));
        Assert.Contains("\"_inputJump\":\"KeyJ\"", File.ReadAllText(Saved("UserSettingProfile.txt")));
    }

    /// A key rebound lasts to the next start, and so does a reset to the defaults.
    [Fact]
    public void ARebindingAndAReset_LastToTheNextStart()
    {
        void Restart() { EngineLoop.Reset(); FirstScene.Build(); EngineLoop.RunFrames(2); }
        var jump = System.Array.FindIndex(SettingsManager._current.keyBindButtons, b => b.name == "Jump_KeyBind");
        Input("call SettingsManager.OnClick_KeybindButton " + jump, "key K");

        Restart();
        Assert.Equal((KeyCode.K, "KeyK"), (InputControlManager.current._jump, SettingsManager._current.keyBindButtons[jump]._buttonText.text));
        Input("call SettingsManager.ResetAllInputs");

        Restart();
        Assert.Equal((KeyCode.Space, "KeySpace"), (InputControlManager.current._jump, SettingsManager._current.keyBindButtons[jump]._buttonText.text));
    }

    /// Resetting the inputs puts every binding back to its default: set, shown and saved.
    [Fact]
    public void ResettingTheInputs_RestoresTheDefaultBindings()
    {
        var jump = SettingsManager._current.keyBindButtons.Single(b => b.name == "Jump_KeyBind");
        Input("call SettingsManager.OnClick_KeybindButton " + System.Array.IndexOf(SettingsManager._current.keyBindButtons, jump), "key J");
        InputControlManager.current.actionBar_0 = KeyCode.Z;

        Input("call SettingsManager.ResetAllInputs");
        Assert.Equal((KeyCode.Space, KeyCode.Alpha1, "KeySpace"), (InputControlManager.current._jump, InputControlManager.current.actionBar_0, jump._buttonText.text));
        Assert.Contains("\"_inputJump\":\"KeySpace\"", File.ReadAllText(Saved("UserSettingProfile.txt")));
    }

    /// The typed server name is saved with the host settings and shown again on the next start.
    [Fact]
    public void HostingKeepsTheTypedServerName()
    {
        Input("type MainMenuManager._serverNameInput Ayla's Keep", "call MainMenuManager.Init_SingleplayerHost", "frames 5");
        Assert.Equal((true, "Ayla's Keep"), (NetworkServer.active, AtlyssNetworkManager._current._serverName));
        NetworkManager.singleton.StopHost();

        EngineLoop.Reset(); FirstScene.Build(); EngineLoop.RunFrames(2);
        Assert.Equal("Ayla's Keep", Object.FindObjectOfType<MainMenuManager>()._serverNameInput.text);
    }

    /// The select screen's enter, on a single-player host already started, keeps the host's typed name.
    [Fact]
    public void EnteringOnARunningHost_KeepsItsTypedName()
    {
        Create("Ayla");
        Input("type MainMenuManager._serverNameInput Ayla's Den", "call MainMenuManager.Init_SingleplayerHost", "frames 5",
            "click CharacterSelectManager._enterGameButton", "frames 5");
        Assert.Equal((true, "Ayla's Den"), (NetworkServer.active, AtlyssNetworkManager._current._serverName));
    }

    /// A first start (no settings file yet) and the next one keep the screen's resolution, and its list shows it.
    [Fact]
    public void AFirstAndASecondStart_KeepTheScreensResolution()
    {
        File.Delete(Saved("UserSettingProfile.txt")); Screen.SetResolution(1920, 1080, true);
        for (int start = 0; start < 2; start++)
        {
            EngineLoop.Reset(); FirstScene.Build(); EngineLoop.RunFrames(2);
            Assert.Equal((1920, 1080, 1), (Screen.width, Screen.height, SettingsManager._current._fullScreenResolutionDropdown.value));
        }
    }

    /// The dedicated server role starts a server (no local player) under the typed name.
    [Fact]
    public void TheDedicatedServerRole_StartsAServer()
    {
        Input("type MainMenuManager._serverNameInput Night Watch", "call MainMenuManager.Init_MultiplayerServer", "frames 5");
        Assert.True(NetworkServer.active);
        Assert.False(NetworkClient.active);
        Assert.Equal("Night Watch", AtlyssNetworkManager._current._serverName);
    }

    /// The main menu's settings button opens the settings canvas.
    [Fact]
    public void TheSettingsButton_OpensTheSettings()
    {
        Input("call MainMenuManager.Open_SettingsMenu");
        Assert.True(SettingsManager._current._settingsMenuCanvas.gameObject.activeSelf);
        Assert.True(SettingsManager._current._isOpen);
    }

    /// Entering the game with the second character spawns her as she was made: name, race, sex,
    /// attributes, colours and level.
    [Fact]
    public void EnteringWithTheSecondCharacter_SpawnsHerAsMade()
    {
        Create("Ayla");
        Input(MakeLyra);
        var made = Entry("Lyra")._characterFileData._saveData;
        Entry("Lyra")._characterFileSelectButton.onClick.Invoke();
        Input("call MainMenuManager.Init_SingleplayerHost", "frames 120");

        var p = NetworkClient.localPlayer.GetComponent<Player>();
        Assert.Equal(("Lyra", "Elf", "Female", 2, 1), (p._nickname, p._pVisual._playerAppearanceStruct._raceName, p._pVisual._gender, p._pStats._statStruct.strength, p._pStats._currentLevel));
        Assert.Equal(((float)made._bodyHue, (float)made._hairHue, (float)made._pap.eyesID), (p._pVisual._pProfile._bodyHue, p._pVisual._pProfile._hairHue, (float)p._pVisual._pProfile._eyeVariation));
    }

    /// A roll ends on its click: the creation screen's counters show the points it dealt; it deals the whole pool, so a + after it adds nothing.
    [Fact]
    public void ARollsPoints_ShowOnTheCreationScreen_AndAPlusWithNoPointLeftAddsNothing()
    {
        Input(MakeLyra.Take(5).ToArray());
        var creation = Object.FindObjectOfType<CharacterCreationManager>();
        (string, string, string, string, string) Counters() => (creation._unspentPointsCounter.text, creation._strengthCounter.text, creation._mindCounter.text, creation._dexterityCounter.text, creation._vitalityCounter.text);
        (string, string, string, string, string) Held() => ("" + creation._availableAttributePoints, "" + SelectedProfile._cp._strength, "" + SelectedProfile._cp._mind, "" + SelectedProfile._cp._dexterity, "" + SelectedProfile._cp._vitality);

        Input("click CharacterCreationManager._statRollButton");
        Assert.Equal(Held(), Counters());
        string strength = creation._strengthCounter.text;
        Input("click CharacterCreationManager._addPointButtons[0]");
        Assert.Equal(Held(), Counters());
        Assert.Equal(("0", strength), (creation._unspentPointsCounter.text, creation._strengthCounter.text));
    }

    /// The settings' controls take nothing while the settings are hidden; shown, the resolution list applies its first option,
    /// and one past its end takes its last, as the engine's dropdown does.
    [Fact]
    public void TheHiddenSettingsRefuseASetting_AndShownAResolutionPastTheList_TakesItsLastOne()
    {
        var list = SettingsManager._current._fullScreenResolutionDropdown;
        Assert.Contains("_fullScreenResolutionDropdown is in _settingsMenuCanvas, which is hidden: nothing is set", Said("set SettingsManager._fullScreenResolutionDropdown 0"));
        Assert.Equal(1920, Screen.width);
        Input("call MainMenuManager.Open_SettingsMenu", "set SettingsManager._fullScreenResolutionDropdown 0");
        Assert.Equal((0, 1280), (list.value, Screen.width));
        Input("set SettingsManager._fullScreenResolutionDropdown 99");
        Assert.Equal(list.options.Count - 1, list.value);
        Assert.Equal(Screen.resolutions.Last().width, Screen.width);
    }

    /// At launch the escape menu's invite button and the creation screen's name field are refused, the console button is
    /// hidden by the demo gate, and the death prompt's release, opened by its key with no player, respawns nothing and throws nothing.
    [Fact]
    public void AtLaunch_TheClosedScreensControlsAreRefused_AndTheReleaseRespawnsNothing()
    {
        string said = Said("click InGameUI._inviteToLobbyButton", "click InGameUI._hostConsoleButton", "type CharacterCreationManager._characterNameInputField Ayla",
            "click CharacterSelectManager._enterGameButton");
        Assert.Contains("InGameUI._inviteToLobbyButton is in _escapeMenuElement, which takes no clicks", said);
        Assert.Contains("InGameUI._hostConsoleButton is not shown", said);
        Assert.Contains("_characterNameInputField is in _character, which is hidden: nothing is typed", said);
        Assert.Contains("not interactable", said);
        Input("call MainMenuManager.Set_MenuCondition 2", "click CharacterSelectManager._characterCreateButton", "type CharacterCreationManager._characterNameInputField Ayla");
        Assert.Equal("Ayla", Object.FindObjectOfType<CharacterCreationManager>()._characterNameInputField.text);

        Assert.Equal("", Errors(() => Input("key E_Key", "click DeathPromptManager._releaseSoulButton")));
        Assert.False(Object.FindObjectOfType<DeathPromptManager>()._deathPromptElement.isEnabled);
    }

    /// The tab menu, open when F12 stops the host and its player goes, closes itself.
    [Fact]
    public void StoppingTheHost_ClosesAnOpenTabMenu()
    {
        InputFile("host-game.txt");
        Input("key C", "frames 25");
        var tab = Object.FindObjectOfType<TabMenu>();
        Assert.True(tab._isOpen);
        Input("key F12", "frames 5");
        Assert.Equal((false, false, null), (tab._isOpen, tab._dollyElement.isEnabled, TabMenu._current));
    }

    /// The FPS and ping counter refreshes every second and a half.
    [Fact]
    public void TheFpsCounter_RefreshesEverySecondAndAHalf()
    {
        var counter = Object.FindObjectOfType<InGameUI>().fpsCounter;
        counter.text = "";
        Input("frames 91");
        Assert.StartsWith("60 FPS", counter.text);
    }
}
