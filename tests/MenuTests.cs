using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void CreatingACharacter_SavesItAndListsItOnTheSelectScreen()
    {
        Input(File.ReadAllLines("create-character.txt").Where(l => !l.StartsWith("show")).ToArray());

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "characterProfile_0.json")));
        var entry = Object.FindObjectOfType<CharacterSelectListDataEntry>();
        Assert.Contains("Ayla", entry._characterNicknameText.text);
    }
}
