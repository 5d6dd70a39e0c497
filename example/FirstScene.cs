using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Mirror;
using Object = UnityEngine.Object;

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
        // A combat collider belongs to a skill or projectile only when one makes it.
        SceneFill.Leave<CombatCollider>(nameof(CombatCollider._skillObject), nameof(CombatCollider._projectileObject));
        // A player's projectile and pending skill effect are those its casting makes.
        SceneFill.Leave<PlayerCasting>(nameof(PlayerCasting._cachedProjectileObj), nameof(PlayerCasting._pendingSkillEffect));

        // The scene's objects, in the order their Awake runs.
        var gm = SceneFill.Create("_GameManager", typeof(GameManager));
        SceneFill.Create("EventSystem", typeof(EventSystem));
        SceneFill.Create("Main Camera", typeof(Camera), typeof(CameraFunction)).tag = "MainCamera";
        SceneFill.Create("_AudioManager", typeof(AudioManager));
        SceneFill.Create("_InputControlManager", typeof(InputControlManager));
        SceneFill.Create("_DorvatixDemo", typeof(DorvatixDemo));
        // The in-game interface is the scene's canvas, holding the floating numbers' container and the
        // book of interface assets.
        SceneFill.Create("_InGameUI", typeof(Canvas), typeof(InGameUI), typeof(PlayerListManager), typeof(ContainerBook));
        // The settings menu keeps its key-bind sound on its fourth child.
        var settings = SceneFill.Create("_SettingsManager", typeof(SettingsManager));
        for (int i = 0; i < 4; i++) Child(settings, "Settings " + i);
        settings.transform.GetChild(3).gameObject.AddComponent<AudioSource>();
        SceneFill.Create("_ProfileDataManager", typeof(ProfileDataManager));
        // The server's information, a networked scene object (spawned when the server starts); the
        // server applies a joining player's profile data only while it is there.
        SceneFill.Create("---HOST_INFORMATION---", typeof(NetworkIdentity), typeof(ServerInfoObject));
        // The network manager; its profile data sender sends the chosen character to the server.
        var net = SceneFill.Create("_NetworkManager", typeof(AtlyssNetworkManager), typeof(MapInstancingManager), typeof(SteamLobby),
            typeof(MasterServerTools), typeof(HostConsole), typeof(NetConsoleUI), typeof(ProfileDataSender));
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
        // The in-game interface: its (escape) menu starts closed, its panel faded out; its counters
        // roll to their values, the world clock to the world time.
        var hud = SceneFill.Get<InGameUI>();
        hud._escapeMenuElement._canvasGroup.alpha = 0;
        foreach (var counter in new[] { hud._text_mainPlayerLevel, hud._text_currentHealthCounter, hud._text_currentManaCounter }) counter.gameObject.AddComponent<MenuLerpText>();
        hud._worldTimeCounterText.gameObject.AddComponent<LerpTextNumber>();
        SceneFill.ActivateAll();
    }

    static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        var go = Part(parent, name, types);
        SceneFill.FillObject(go);
        return go;
    }

    /// <summary>
    /// The player object the network manager spawns for each connection: Player and the parts it
    /// looks up, with
    ///  - its visual as the first child: the animator whose animation events the model anim manager
    ///    takes, the render modifier that shows and hides the model, and the race model container
    ///    (turned by its rotater) holding a copy of the default race's model, which the player's
    ///    own race model replaces once it starts;
    ///  - its chat, whose channel buttons each sit in a fading group of the channel dock.
    /// </summary>
    static GameObject PlayerPrefab() => SceneFill.Prefab("_player", go =>
    {
        var visual = go.GetComponent<PlayerVisual>();
        var model = Part(go, "_visual", typeof(Animator), typeof(PlayerModelAnimManager), typeof(RenderModify));
        var container = Part(model, "_raceModelContainer", typeof(RotateObject));
        Object.Instantiate(_assets._race._raceModel, container.transform);
        var render = model.GetComponent<RenderModify>();
        render._objModel = container;
        render._rendererObject = new[] { container };
        visual._visualAnimator = model.GetComponent<Animator>();
        visual._raceModelRenderMod = render;
        visual._raceModelContainer = container.transform;
        visual._raceModelRotater = container.GetComponent<RotateObject>();
        visual._playerAppearanceStruct._raceName = _assets._race._raceName;

        var chat = Part(go, "_chatBehaviour", typeof(ChatBehaviour)).GetComponent<ChatBehaviour>();
        chat._chatChannelDockObject = Part(chat.gameObject, "_chatChannelDock");
        Button Channel(string name) => Part(Part(chat._chatChannelDockObject, name, typeof(CanvasGroup)), "Button", typeof(Button)).GetComponent<Button>();
        chat._channelButton_global = Channel("Global");
        chat._channelButton_map = Channel("Map");
        chat._channelButton_num01 = Channel("Channel 1");
        chat._channelButton_num02 = Channel("Channel 2");
    }, typeof(NetworkIdentity), typeof(CharacterController), typeof(NetworkTransformUnreliable),
        typeof(StatusEntity), typeof(PlayerMove), typeof(PlayerStats), typeof(PlayerPvp), typeof(PlayerCombat), typeof(PlayerCasting),
        typeof(PlayerInventory), typeof(PlayerEquipment), typeof(PlayerVisual), typeof(PlayerTargeting), typeof(PlayerSound),
        typeof(PlayerQuesting), typeof(PlayerInteract), typeof(Player));

    /// <summary>A part of a prefab being built: filled with the whole prefab.</summary>
    public static GameObject Part(GameObject parent, string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }
}
