using UnityEngine;

/// <summary>The first scene's hosting part: the host console's lists, the runtime scene controls, the error prompt, the load screen and the chat's emotes.</summary>
public static partial class FirstScene
{
    static partial void Scene_Host()
    {
        // The host console lists each loaded map instance as a row, a copy of the instance entry prefab.
        SceneFill.Get<HostConsole>()._instanceListDataEntryPrefab = SceneFill.Prefab("_instanceListEntry", typeof(HC_InstanceListEntry));
        // The session's group and party controllers, which the server's shutdown takes down.
        SceneFill.Create("---RuntimeSceneControls---", typeof(GroupInfoNetManager), typeof(PartyControllerManager));
        // The error prompt, the load screen and the scene reload key (Q) of the bootstrap scene.
        SceneFill.Create("_ErrorPromptTextManager", typeof(ErrorPromptTextManager));
        SceneFill.Create("_LoadSceneManager", typeof(LoadSceneManager));
        SceneFill.Create("_AutoLoad", typeof(AutoLoad)).GetComponent<AutoLoad>().isBootStrapScene = true;
    }

    static partial void Filled_Host()
    {
        // The error prompt stays up 3 seconds and fades in and out in half a second.
        var prompt = SceneFill.Get<ErrorPromptTextManager>();
        prompt._errorPromptStayTime = 3f;
        prompt.errorPromptFadeTime = 0.5f;
        // The lobby host window: focus PvE, PvP, social; type public, friends, private; up to 16 players.
        // The lobby browser's stream mode starts on.
        var lobbies = SceneFill.Get<LobbyListManager>();
        lobbies._lobbyFocusDropdown.AddOptions(new System.Collections.Generic.List<string> { "PvE", "PvP", "Social" });
        lobbies._lobbyTypeDropdown.AddOptions(new System.Collections.Generic.List<string> { "Public", "Friends", "Private" });
        lobbies._lobbyMaxConnectionSlider.value = 16;
        lobbies._streamModeToggle.isOn = true;
        // The lobby list, password and lobby host windows, closed, each hold their controls.
        Window(lobbies.lobbyListWindow_element, lobbies.dropDown_lobbyListFilter, lobbies._refreshButton, lobbies._cancelButton, lobbies._input_lobbyNameSearch);
        Window(lobbies.passwordWindow_element, lobbies._joinLobbyPasswordInput, lobbies._joinPasswordLobbyButton, lobbies._cancelPasswordLobbyButton);
        Window(lobbies._lobbyHostWindow_element, lobbies._cancelHostButton, lobbies._hostLobbyButton, lobbies._lobbyNameInput, lobbies._lobbyPasswordInput, lobbies._lobbyMotdInput,
            lobbies._lobbyFocusDropdown, lobbies._lobbyTypeDropdown, lobbies._lobbyMaxConnectionSlider, lobbies._streamModeToggle);
    }

    static partial void Player_Host(GameObject player)
    {
        // The chat's emotes: the help and greeting texts and the voice clips.
        player.GetComponentInChildren<ChatBehaviour>(true)._scriptableEmoteList = _assets._emoteList;
    }
}
