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
        // The field of view is on the video tab, open by default; the volume on the audio tab.
        Input("set SettingsManager._cameraFieldOfViewSlider 75", "call SettingsManager.Set_SettingMenuSelectionIndex 1",
            "set SettingsManager._masterVolumeSlider -20", "call SettingsManager.Save_SettingsData");

        EngineLoop.Reset(); FirstScene.Build(); EngineLoop.RunFrames(2);
        var s = SettingsManager._current;
        Assert.Equal((-20f, 75f), (s._masterVolumeSlider.value, s._cameraFieldOfViewSlider.value));
        Assert.Equal(-20, s._settingsProfile._masterVolume);
    }

    /// No save files yet: the settings file is written with the profile's defaults, none of them lost,
    /// no character is listed and entering the game does nothing.
    [Fact]
    public void WithoutSaveFiles_SettingsDefaultAndThereIsNoCharacterToPlay()
    {
        Assert.Contains("\"_cameraFieldOfViewSize\":60", File.ReadAllText(Saved("UserSettingProfile.txt")));
        Assert.Equal((60f, 1), (SettingsManager._current._cameraFieldOfViewSlider.value, SettingsManager._current._settingsProfile._cameraSensitivity));

        Input("call CharacterSelectManager.Select_CharacterFile", "frames 30");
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
}
