using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's part of the first scene: the tooltip box, a race display model per race with the
/// horn and tail displays the randomiser picks from, the armour dyes, the input settings' key
/// binding buttons, and the controls' persistent calls (enter, create, delete and attribute point buttons, full screen,
/// resolution, texture filter).
/// </summary>
public static partial class FirstScene
{
    // The input settings' binding buttons, by the names SettingsManager.Apply_KeyToProfile knows, with their keys.
    static readonly (string name, string key)[] _keyBinds =
    {
        ("MoveForward", "KeyW"), ("MoveBackward", "KeyS"), ("MoveStrafeLeft", "KeyA"), ("MoveStrafeRight", "KeyD"),
        ("CameraRotateLeft", "KeyQ"), ("CameraRotateRight", "KeyE"), ("Jump", "KeySpace"), ("Crouch", "KeyT"),
        ("Run", "KeyLeftShift"), ("RightAction", "Mouse0"), ("LeftAction", "Mouse1"), ("Focus", "Mouse2"),
        ("TogglePvP", "KeyC"), ("Interact", "KeyF"), ("Menu", "KeyTab"), ("Map", "KeyM"), ("Persona", "KeyO"),
        ("Party", "KeyP"), ("Inventory", "KeyI"), ("Skills", "KeyK"), ("Partner", "KeyG"), ("Chat", "KeyReturn"),
    };

    static partial void Scene_Menu()
    {
        SceneFill.Create("_ToolTipManager", typeof(ToolTipManager));

        var creation = SceneFill.Get<CharacterCreationManager>();
        var display = creation._raceDisplayModels[0];
        var second = Part(creation.gameObject, "_raceDisplay 1", typeof(PlayerRaceModel), typeof(RaceModelEquipDisplay));
        SceneFill.FillObject(second);
        second.GetComponent<PlayerRaceModel>()._faceMesh = null;
        creation._scriptablePlayerRaces = new[] { _assets._race, _assets._secondRace };
        creation._raceDisplayModels = new[] { display, second.GetComponent<PlayerRaceModel>() };
        creation._armorDyes = _assets._armorDyes;
        // Each race's horns (t) and tails (a) on the display, three of each.
        GameObject[] Pieces(string kind, int race) => Enumerable.Range(0, 3).Select(i => Part(display.gameObject, kind + " " + race + "." + i)).ToArray();
        creation._eD._d = Enumerable.Range(0, 2).Select(r => new RaceModelEquipDisplay.PartSet { t = Pieces("Horn", r), a = Pieces("Tail", r) }).ToArray();

        var settings = SceneFill.Get<SettingsManager>();
        settings.keyBindButtons = _keyBinds.Select(k =>
        {
            var button = Part(settings.gameObject, k.name + "_KeyBind", typeof(KeyBindButton), typeof(Button)).GetComponent<KeyBindButton>();
            button._referenceButtonKey = k.key;
            button._buttonText = Part(button.gameObject, "Text", typeof(Text)).GetComponent<Text>();
            return button;
        }).ToArray();
    }

    static partial void Filled_Menu()
    {
        // The select screen (the character menu's third child, as the main menu takes it) holds its create and delete
        // buttons and the delete prompt; the creation screen (the second) its name field and create, roll, reset and point buttons.
        // The enter button stays on the menu: the select manager, which runs while its screen is hidden, writes its label every frame.
        Transform creationScreen = SceneFill.Get<InGameUI>()._character.transform.GetChild(1), selectScreen = creationScreen.parent.GetChild(2);
        var select = SceneFill.Get<CharacterSelectManager>();
        var creation = SceneFill.Get<CharacterCreationManager>();
        foreach (var c in new Component[] { select._characterCreateButton, select._characterDeleteButton, select._characterDeleteConfirmInput, select._characterDeleteConfirmButton })
            c.transform.SetParent(selectScreen);
        foreach (var c in new Component[] { creation._characterNameInputField, creation._createCharacterButton, creation._statRollButton, creation._statResetPointButton }) c.transform.SetParent(creationScreen);
        // The character select's create button opens the creation screen; the creation screen starts with five points to spend.
        select._characterCreateButton.onClick.AddListener(() => select._mainMenuManager.Set_MenuCondition((int)MainMenuCondition.CharacterCreation));
        // The enter button enters the game as the chosen character; the delete button opens the delete prompt,
        // whose confirm button (on once the character's name is typed) deletes it.
        select._enterGameButton.onClick.AddListener(select.Select_CharacterFile);
        select._characterDeleteButton.onClick.AddListener(() => select.Init_DeleteCharacterPrompt(true));
        select._characterDeleteConfirmButton.onClick.AddListener(select.Init_DeleteCharacter);
        // The creation screen's create, roll (which ends the roll, showing its points) and reset buttons, and a + and - button per attribute.
        creation._availableAttributePoints = 5;
        creation._createCharacterButton.onClick.AddListener(creation.Create_Character);
        creation._statRollButton.onClick.AddListener(creation.Roll_AttributePoints);
        creation._statRollButton.onClick.AddListener(creation.Stop_StatRoll);
        creation._statResetPointButton.onClick.AddListener(creation.Reset_AttributePoints);
        creation._addPointButtons = Enumerable.Range(0, 4).Select(i => JoinedButton(creationScreen.gameObject, "_addPointButton " + i, () => creation.Add_PointToAttribute(i))).ToArray();
        creation._subtractPointButtons = Enumerable.Range(0, 4).Select(i => JoinedButton(creationScreen.gameObject, "_subtractPointButton " + i, () => creation.Subtract_PointToAttribute(i))).ToArray();

        // The video tab's full screen toggle and resolution list apply what they show.
        var settings = SceneFill.Get<SettingsManager>();
        settings._fullScreenToggle.onValueChanged.AddListener(_ => settings.Set_FullScreenToggle());
        settings._fullScreenResolutionDropdown.onValueChanged.AddListener(settings.Set_Resolution);
        settings._textureFilterDropdown.onValueChanged.AddListener(_ => settings.Set_TextureFilterToggle());
        for (int i = 0; i < settings.keyBindButtons.Length; i++)
        {
            int index = i;
            settings.keyBindButtons[i].GetComponent<Button>().onClick.AddListener(() => settings.OnClick_KeybindButton(index));
        }
    }
}
