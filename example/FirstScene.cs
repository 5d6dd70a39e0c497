using System;
using UnityEngine;
using UnityEngine.EventSystems;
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
        _assets = Assets.Make();

        var gm = SceneFill.Create("_GameManager", typeof(GameManager));
        gm.GetComponent<GameManager>()._statLogics = _assets.StatBank();

        SceneFill.Create("EventSystem", typeof(EventSystem));
        var cam = SceneFill.Create("Main Camera", typeof(Camera), typeof(CameraFunction));
        cam.tag = "MainCamera";
        SceneFill.Create("_AudioManager", typeof(AudioManager));
        SceneFill.Create("_InputControlManager", typeof(InputControlManager));
        SceneFill.Create("_SettingsManager", typeof(SettingsManager));
        SceneFill.Create("_ProfileDataManager", typeof(ProfileDataManager));
        SceneFill.Create("_DorvatixDemo", typeof(DorvatixDemo));

        // The interface; the main menu takes the character select panel as the third child.
        var ui = SceneFill.Create("_InGameUI", typeof(InGameUI));
        var character = ui.GetComponent<InGameUI>()._character;
        for (int i = 0; i < 3; i++) new GameObject("Panel " + i).transform.SetParent(character.transform);

        var net = SceneFill.Create("_NetworkManager", typeof(AtlyssNetworkManager), typeof(MapInstancingManager), typeof(SteamLobby));
        net.GetComponent<AtlyssNetworkManager>().playerPrefab = PlayerPrefab();

        SceneFill.Create("_MainMenu", typeof(MainMenuManager), typeof(CharacterSelectManager), typeof(CharacterCreationManager));
    }

    /// <summary>The player object the network manager spawns for each connection, kept inactive as a template.</summary>
    static GameObject PlayerPrefab()
    {
        var go = new GameObject("_player");
        go.SetActive(false);
        Type[] parts = { typeof(NetworkIdentity), typeof(CharacterController), typeof(NetworkTransformUnreliable), typeof(StatusEntity),
            typeof(PlayerMove), typeof(PlayerStats), typeof(PlayerPvp), typeof(PlayerCombat), typeof(PlayerCasting), typeof(PlayerInventory),
            typeof(PlayerEquipment), typeof(PlayerVisual), typeof(PlayerTargeting), typeof(PlayerSound), typeof(PlayerQuesting),
            typeof(PlayerInteract), typeof(Player) };
        foreach (var t in parts) go.AddComponent(t);
        var chat = new GameObject("_chatBehaviour");
        chat.transform.SetParent(go.transform);
        chat.AddComponent<ChatBehaviour>();
        foreach (var c in go.GetComponentsInChildren<Component>(true)) SceneFill.Fill(c);
        return go;
    }
}
