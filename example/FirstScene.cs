using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Mirror;

/// <summary>
/// The game's first scene, as the engine would load it: the managers, the interface, the network
/// manager with its player prefab, and the data assets the jobs need, made once.
/// </summary>
public static class FirstScene
{
    public static Assets _assets;

    public static void Build()
    {
        SceneFill.Clear();
        // How the scene's kinds of objects are built.
        // A menu panel eases between two rect values (closed, open) and fades its own canvas group.
        SceneFill.Shape<MenuElement>(m => { m.menuRect = SceneFill.Own<RectTransform>(m); m._canvasGroup = SceneFill.Own<CanvasGroup>(m); m.rectValue = new Vector2[2]; });
        // A button carries its label as a child text.
        SceneFill.Shape<Button>(b => Child(b.gameObject, "Text", typeof(Text)));

        // The scene's objects, in the order their Awake runs.
        var gm = SceneFill.Create("_GameManager", typeof(GameManager));
        SceneFill.Create("EventSystem", typeof(EventSystem));
        SceneFill.Create("Main Camera", typeof(Camera), typeof(CameraFunction)).tag = "MainCamera";
        SceneFill.Create("_AudioManager", typeof(AudioManager));
        SceneFill.Create("_InputControlManager", typeof(InputControlManager));
        SceneFill.Create("_DorvatixDemo", typeof(DorvatixDemo));
        SceneFill.Create("_InGameUI", typeof(InGameUI));
        // The settings menu keeps its key-bind sound on its fourth child.
        var settings = SceneFill.Create("_SettingsManager", typeof(SettingsManager));
        for (int i = 0; i < 4; i++) Child(settings, "Settings " + i);
        settings.transform.GetChild(3).gameObject.AddComponent<AudioSource>();
        SceneFill.Create("_ProfileDataManager", typeof(ProfileDataManager));
        var net = SceneFill.Create("_NetworkManager", typeof(AtlyssNetworkManager), typeof(MapInstancingManager), typeof(SteamLobby),
            typeof(MasterServerTools), typeof(HostConsole), typeof(NetConsoleUI));
        var mainMenu = SceneFill.Create("_MainMenu", typeof(MainMenuManager), typeof(CharacterSelectManager), typeof(CharacterCreationManager));

        _assets = Assets.Make();
        gm.GetComponent<GameManager>()._statLogics = _assets.StatBank();
        net.GetComponent<AtlyssNetworkManager>().playerPrefab = PlayerPrefab();
        // The character select and creation screens show one race model (one per race) with its gear;
        // its face is driven by the equip display, the race model's expressions are the in-game player's.
        var model = Child(mainMenu, "_raceDisplay", typeof(PlayerRaceModel), typeof(RaceModelEquipDisplay)).GetComponent<PlayerRaceModel>();
        model._faceMesh = null;
        var creation = SceneFill.Get<CharacterCreationManager>();
        creation._scriptablePlayerRaces = new[] { _assets._race };
        creation._raceDisplayModels = new[] { model };
        creation._eD = SceneFill.Get<CharacterSelectManager>()._setRaceModelED = model._equipDisplay;
        SceneFill.Get<CharacterSelectManager>()._characterSelectPrefab = SceneFill.Prefab("_characterSelectEntry", typeof(CharacterSelectListDataEntry));
        SceneFill.FillAll();

        // The main menu: its backdrop has the glitch effect, its bar's third button opens the
        // character select, which is the third child of the character menu.
        var menu = SceneFill.Get<MainMenuManager>();
        menu._mainMenuParentObject.AddComponent<Crt_GlitchThree>();
        for (int i = 0; i < 3; i++) Child(menu._mainMenuSelectionBarObject, "Bar " + i, typeof(Button));
        for (int i = 0; i < 3; i++) Child(SceneFill.Get<InGameUI>()._character, "Character " + i);
        SceneFill.ActivateAll();
    }

    static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        foreach (var t in types) go.AddComponent(t);
        SceneFill.FillObject(go);
        return go;
    }

    /// <summary>The player object the network manager spawns for each connection: Player and the parts it looks up.</summary>
    static GameObject PlayerPrefab()
    {
        var go = SceneFill.Prefab("_player", typeof(NetworkIdentity), typeof(CharacterController), typeof(NetworkTransformUnreliable),
            typeof(StatusEntity), typeof(PlayerMove), typeof(PlayerStats), typeof(PlayerPvp), typeof(PlayerCombat), typeof(PlayerCasting),
            typeof(PlayerInventory), typeof(PlayerEquipment), typeof(PlayerVisual), typeof(PlayerTargeting), typeof(PlayerSound),
            typeof(PlayerQuesting), typeof(PlayerInteract), typeof(Player));
        Child(go, "_chatBehaviour", typeof(ChatBehaviour));
        return go;
    }
}
