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
public static partial class FirstScene
{
    public static Assets _assets;

    // Each area's part of the scene and of the player prefab, in its own file (example/FirstScene.<area>.cs).
    static partial void Scene_Menu();
    static partial void Filled_Menu();
    static partial void Player_Menu(GameObject player);
    static partial void Scene_Host();
    static partial void Filled_Host();
    static partial void Player_Host(GameObject player);
    static partial void Scene_Player();
    static partial void Filled_Player();
    static partial void Player_Player(GameObject go);
    static partial void Scene_Items();
    static partial void Filled_Items();
    static partial void Player_Items(GameObject player);
    static partial void Scene_Interface();
    static partial void Filled_Interface();
    static partial void Player_Interface(GameObject player);
    static partial void Scene_Creeps();
    static partial void Filled_Creeps();
    static partial void Player_Creeps(GameObject go);
    static partial void Scene_World();
    static partial void Filled_World();
    static partial void Player_World(GameObject player);

    /// <summary>The first scene; with steam, as launched with the Steam client running (its SteamManager wakes first).</summary>
    public static void Build(bool steam = false)
    {
        SceneFill.Clear();
        if (steam) SceneFill.Create("SteamManager", typeof(SteamManager));
        // The project's layers, by the numbers the scripts compare (a hitbox meeting an entity on the combat trigger layer).
        foreach (var layer in new[] { "Terrain", "Environment", "Ground", "RuntimeCreated", "home_terrain", "GhostMode", "Obstacle", "Networked - Player", "Interactable", "Creep", "Combat Trigger" }) LayerMask.NameToLayer(layer);
        // The lobby's ground: the level geometry the engine's scenes hold, as a blank placeholder; its top at y = -1, the feet
        // of a default body (2 high, centred) standing at y = 0, as the player, creeps and drops are placed.
        var ground = new GameObject("_Ground") { layer = LayerMask.NameToLayer("Terrain") }.AddComponent<BoxCollider>();
        (ground.size, ground.center) = (new Vector3(2000, 1, 2000), new Vector3(0, -1.5f, 0));
        // How the scene's kinds of objects are built.
        // A menu panel eases between two rect values (closed, open) and fades its own canvas group.
        SceneFill.Shape<MenuElement>(m => { m.menuRect = SceneFill.Own<RectTransform>(m); m._canvasGroup = SceneFill.Own<CanvasGroup>(m); m.rectValue = new Vector2[2]; });
        // A button carries its label as a child text.
        SceneFill.Shape<Button>(b => Child(b.gameObject, "Text", typeof(Text)));
        // An input field shows its text in a child text.
        SceneFill.Shape<InputField>(f => f.textComponent = Child(f.gameObject, "Text", typeof(Text)).GetComponent<Text>());
        // A combat collider belongs to a skill or projectile only when one makes it.
        SceneFill.Leave<CombatCollider>(nameof(CombatCollider._skillObject), nameof(CombatCollider._projectileObject));
        // A player's projectile and pending skill effect are those its casting makes.
        SceneFill.Leave<PlayerCasting>(nameof(PlayerCasting._cachedProjectileObj), nameof(PlayerCasting._pendingSkillEffect));
        // The water a player is in is the one it enters at run time.
        SceneFill.Leave<PlayerWater>(nameof(PlayerWater._currentWater));

        // The scene's objects, in the order their Awake runs.
        var gm = SceneFill.Create("_GameManager", typeof(GameManager));
        SceneFill.Create("EventSystem", typeof(EventSystem));
        SceneFill.Create("Main Camera", typeof(Camera), typeof(CameraFunction)).tag = "MainCamera";
        SceneFill.Create("_AudioManager", typeof(AudioManager));
        // The key bindings the scene carries: the defaults (the saved file, read in its Start, replaces them).
        SceneFill.Create("_InputControlManager", typeof(InputControlManager)).GetComponent<InputControlManager>().InputProfile_SetDefaults();
        SceneFill.Create("_DorvatixDemo", typeof(DorvatixDemo));
        // The in-game interface is the scene's canvas, holding the floating numbers' container and the
        // book of interface assets.
        SceneFill.Create("_InGameUI", typeof(Canvas), typeof(InGameUI), typeof(PlayerListManager), typeof(ContainerBook));
        // On it, the world portal's zone selection, listing the book's zones as copies of its entry prefab.
        var zones = SceneFill.Get<InGameUI>().gameObject.AddComponent<ZoneSelectionManager>();
        zones._zoneSelectPrefab = SceneFill.Prefab("_zoneSelectEntry", typeof(ZoneSelectionEntry));
        zones._zoneSelectPrefab.GetComponent<ZoneSelectionEntry>()._scriptMapData = ScriptableObject.CreateInstance<ScriptableMapData>();
        // Whether the local player is in an action map (teleporters and world portals show only there).
        SceneFill.Create("_ActionManager", typeof(ActionManager));
        // The dialog box, whose speaker caption is a menu panel; the shopkeep window, listing its stock
        // as copies of its entry prefab, with its two currency icons.
        var dialogBox = SceneFill.Create("_DialogManager", typeof(DialogManager));
        dialogBox.GetComponent<DialogManager>()._characterNameCaption = Child(dialogBox, "_characterNameCaption", typeof(MenuElement));
        var shop = SceneFill.Create("_ShopkeepManager", typeof(ShopkeepManager)).GetComponent<ShopkeepManager>();
        shop._listDataPrefab = SceneFill.Prefab("_shopListEntry", typeof(ShopListDataEntry));
        shop._currencyIcons = new[] { new Sprite { name = "Coin" }, new Sprite { name = "Gem" } };
        // The dialog's choices are buttons; a quest choice opens the quest board, which lists the NPC's
        // quests as copies of its entry prefab.
        dialogBox.GetComponent<DialogManager>()._selectionButtonPrefab = SceneFill.Prefab("_selectionButton", typeof(Button));
        var questBoard = SceneFill.Create("_QuestSelectionManager", typeof(QuestSelectionManager)).GetComponent<QuestSelectionManager>();
        typeof(QuestSelectionManager).GetField("_questSelectionPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(questBoard, SceneFill.Prefab("_questListEntry", typeof(QuestListDataEntry)));
        // The settings menu keeps its key-bind sound on its fourth child.
        var settings = SceneFill.Create("_SettingsManager", typeof(SettingsManager));
        for (int i = 0; i < 4; i++) Child(settings, "Settings " + i);
        settings.transform.GetChild(3).gameObject.AddComponent<AudioSource>();
        // The settings menu has a canvas of its own.
        settings.GetComponent<SettingsManager>()._settingsMenuCanvas = Child(settings, "_settingsMenuCanvas", typeof(Canvas)).GetComponent<Canvas>();
        SceneFill.Create("_ProfileDataManager", typeof(ProfileDataManager));
        // The server's information, a networked scene object (spawned when the server starts); the
        // server applies a joining player's profile data only while it is there.
        SceneFill.Create("---HOST_INFORMATION---", typeof(NetworkIdentity), typeof(ServerInfoObject));
        // The session's keeper of each player's saved data (loot drops save into it).
        SceneFill.Create("_NetGame", typeof(NetworkIdentity), typeof(NetGameWrapper));
        // The server's player manager, with its creep-update announcement panel (shown on a kill).
        var players = SceneFill.Create("_ServerPlayerManager", typeof(ServerPlayerManager)).GetComponent<ServerPlayerManager>();
        players._eventContextObjects = new[] { Child(players.gameObject, "_announceCreepUpdate", typeof(UI_Announce_CreepUpdate)) };
        players._eventContextObjects[0].SetActive(false);
        // The network manager; its profile data sender sends the chosen character to the server.
        var net = SceneFill.Create("_NetworkManager", typeof(AtlyssNetworkManager), typeof(MapInstancingManager), typeof(SteamLobby),
            typeof(MasterServerTools), typeof(HostConsole), typeof(NetConsoleUI), typeof(ProfileDataSender));
        // The host console takes its typed commands through the command manager beside it.
        net.AddComponent<ConsoleCommandManager>();
        // Its peer list shows each connected player as a row, a copy of the peer entry prefab.
        net.GetComponent<HostConsole>()._peerListDataEntryPrefab = SceneFill.Prefab("_peerListEntry", typeof(HC_PeerListEntry));
        var mainMenu = SceneFill.Create("_MainMenu", typeof(MainMenuManager), typeof(CharacterSelectManager), typeof(CharacterCreationManager));
        // The menu's lobby browser lists Steam lobbies as copies of its row prefab, each showing its
        // focus (PvE, PvP, social) by icon; the Steam achievement manager takes the maps' triggers.
        var lobbies = SceneFill.Create("_LobbyListManager", typeof(LobbyListManager)).GetComponent<LobbyListManager>();
        lobbies._lobbyListContent = Child(lobbies.gameObject, "_lobbyListContent");
        lobbies._lobbyListEntryPrefab = SceneFill.Prefab("_lobbyListEntry", typeof(LobbyDataEntry));
        lobbies._lobbyListEntryPrefab.GetComponent<LobbyDataEntry>()._lobbyTagSprites = new[] { new Sprite { name = "PvE" }, new Sprite { name = "PvP" }, new Sprite { name = "Social" } };
        SceneFill.Create("_SteamAchievementManager", typeof(SteamAchievementManager));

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
        // Each area's part of the scene (example/FirstScene.<area>.cs), made before the scene is filled.
        Scene_Menu();
        Scene_Host();
        Scene_Player();
        Scene_Items();
        Scene_Interface();
        Scene_Creeps();
        Scene_World();
        SceneFill.FillAll();

        // The main menu: its backdrop has the glitch effect; its bar, shown on the menu's canvas, has three
        // buttons, the third of which opens the character select, the third child of the character menu.
        var menu = SceneFill.Get<MainMenuManager>();
        menu._mainMenuParentObject.AddComponent<Crt_GlitchThree>();
        menu._mainMenuSelectionBarObject.transform.SetParent(menu._mainMenuCanvasObject.transform);
        menu._mainMenuSelectionBarObject.SetActive(true);
        for (int i = 0; i < 3; i++) Child(menu._mainMenuSelectionBarObject, "Bar " + i, typeof(Button));
        menu._mainMenuSelectionBarObject.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => menu.Set_MenuCondition((int)MainMenuCondition.CharacterSelect));
        for (int i = 0; i < 3; i++) Child(SceneFill.Get<InGameUI>()._character, "Character " + i);
        // The in-game interface: its (escape) menu starts closed, holding its invite and host console buttons; so does
        // the zone list, holding its page buttons; its counters roll to their values, the world clock to the world time.
        var hud = SceneFill.Get<InGameUI>();
        Window(hud._escapeMenuElement, hud._inviteToLobbyButton, hud._hostConsoleButton);
        // The dialog box's window (its canvas group, closed until a dialog starts) holds its choices' panel, which holds their buttons.
        var dialog = dialogBox.GetComponent<DialogManager>();
        dialog._selectionContainer.SetParent(dialog._dialogSelectionElement.transform);
        dialog._dialogSelectionElement.transform.SetParent(dialog.dialogCanvasGroup.transform);
        (dialog.dialogCanvasGroup.alpha, dialog.dialogCanvasGroup.interactable, dialog.dialogCanvasGroup.blocksRaycasts) = (0, false, false);
        Window(zones._zoneSelectElement, zones._previousPageButton, zones._nextPageButton);
        // The audio manager's sound bank; the scripts pick some by number (the 50th: a dungeon key used).
        SceneFill.Get<AudioManager>().sounds = Enumerable.Range(0, 50).Select(i => new Sound { name = "Sound " + i }).ToArray();
        foreach (var counter in new[] { hud._text_mainPlayerLevel, hud._text_currentHealthCounter, hud._text_currentManaCounter }) counter.gameObject.AddComponent<MenuLerpText>();
        hud._worldTimeCounterText.gameObject.AddComponent<LerpTextNumber>();
        // What each area sets on the filled scene before it is activated.
        Filled_Menu();
        Filled_Host();
        Filled_Player();
        Filled_Items();
        Filled_Interface();
        Filled_Creeps();
        Filled_World();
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
        go.tag = "Player";   // what triggers in the maps look for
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
        // The inventory's tabs hold up to 12 gear pieces, consumables and trade goods each.
        go.GetComponent<PlayerInventory>()._maxInventoryStruct = new MaxInventorySlotStruct { _equipmentInventorySlotMax = 12, _consumableInventorySlotMax = 12, _tradeInventorySlotMax = 12 };
        go.GetComponent<PlayerCombat>()._unarmedScriptableWeaponType = _assets._unarmed;
        // The skill loadout has four slots (keys 1-4); cooldowns: the global one, then one per slot.
        var casting = go.GetComponent<PlayerCasting>();
        casting._skillLoadoutSlots = new[] { new SkillLoadOutSlot(), new SkillLoadOutSlot(), new SkillLoadOutSlot(), new SkillLoadOutSlot() };
        casting._skillCoolDowns = new float[5];
        // Effects (the level-up's) open at a point on the player; each level gives a skill point.
        casting._castOpening._spawnvfxPos = Part(go, "_vfxSpawnPos");
        go.GetComponent<PlayerStats>()._skillPointAmtStat = 1;

        var chat = Part(go, "_chatBehaviour", typeof(ChatBehaviour)).GetComponent<ChatBehaviour>();
        chat._chatChannelDockObject = Part(chat.gameObject, "_chatChannelDock");
        Button Channel(string name) => Part(Part(chat._chatChannelDockObject, name, typeof(CanvasGroup)), "Button", typeof(Button)).GetComponent<Button>();
        chat._channelButton_global = Channel("Global");
        chat._channelButton_map = Channel("Map");
        chat._channelButton_num01 = Channel("Channel 1");
        chat._channelButton_num02 = Channel("Channel 2");
        // Each switches the player's chat channel.
        chat._channelButton_global.onClick.AddListener(chat.OnClick_GlobalChannel);
        chat._channelButton_map.onClick.AddListener(chat.OnClick_ZoneChannel);
        chat._channelButton_num01.onClick.AddListener(chat.OnClick_ChannelOne);
        chat._channelButton_num02.onClick.AddListener(chat.OnClick_ChannelTwo);
        // The chat box and the game logic feed keep their last 10 lines.
        chat._maxChatboxLines = chat._maxGameLogicLines = 10;
        // Each area's parts of the player prefab.
        Player_Menu(go);
        Player_Host(go);
        Player_Player(go);
        Player_Items(go);
        Player_Interface(go);
        Player_Creeps(go);
        Player_World(go);
    }, typeof(NetworkIdentity), typeof(CharacterController), typeof(NetworkTransformUnreliable),
        typeof(StatusEntity), typeof(Statistics), typeof(PlayerMove), typeof(PlayerStats), typeof(PlayerPvp), typeof(PlayerCombat), typeof(PlayerCasting),
        typeof(PlayerInventory), typeof(PlayerEquipment), typeof(PlayerVisual), typeof(PlayerTargeting), typeof(PlayerSound),
        typeof(PlayerQuesting), typeof(PlayerInteract), typeof(Player), typeof(__PlayerNetworkPeerSetup));

    /// <summary>
    /// A window that the code opens and closes: it holds its controls and starts closed as the code closes it
    /// (faded out, its group taking no clicks until it is opened); it fades in when opened and out when closed.
    /// </summary>
    static void Window(MenuElement window, params Component[] controls)
    {
        window._canvasGroup.alpha = 0;
        window.lerpType = MenuElement.LerpType.Fade;
        window._startDisabledOnEnable = true;
        foreach (var control in controls) control.transform.SetParent(window.transform);
    }

    /// <summary>A button made on the scene's object parent, whose click calls the handler (its persistent call).</summary>
    static Button JoinedButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        var button = Child(parent, name, typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>A field of the owner's that its class keeps to itself ([SerializeField], not public), as the scene sets it.</summary>
    static T Private<T>(object owner, string field) => (T)owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);

    /// <summary>A part of a prefab being built: filled with the whole prefab.</summary>
    public static GameObject Part(GameObject parent, string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }
}
