using System;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine loop, no network session and an empty data folder.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        Stop();
        Directory.Delete(Application.persistentDataPath, true);   // and the game's data folder under it
    }

    public void Dispose() => Stop();

    static void Stop()
    {
        if (NetworkManager.singleton != null && (NetworkServer.active || NetworkClient.active)) NetworkManager.singleton.StopHost();
        EngineLoop.Reset();
    }
}

/// <summary>Each test starts in the game's first scene as the start builds it, at the main menu.</summary>
public abstract class SceneTest : EngineTest
{
    protected SceneTest()
    {
        FirstScene.Build();
        EngineLoop.RunFrames(2);
    }

    /// <summary>Runs an input file of example/ as the start reads it, less its `show` lines.</summary>
    protected static void InputFile(string file) => Input(File.ReadAllLines(file).Where(l => !l.StartsWith("show")).ToArray());

    /// <summary>Runs input lines as the start reads them.</summary>
    protected static void Input(params string[] lines) { foreach (var l in lines) if (l.Trim().Length > 0 && !l.StartsWith("#")) Program.Run(l.Trim()); }

    /// <summary>
    /// A map instance named so, with a spawner of count slimes at its one spawn location (as
    /// CombatTests builds a map); the player enters the map. The spawner.
    /// </summary>
    protected static CreepSpawner SlimeMap(Player player, int count, string name = "")
    {
        var map = new GameObject("_map").AddComponent<MapInstance>();
        map._mapName = name;
        var go = new GameObject("_creepSpawner"); go.AddComponent<NetworkIdentity>();
        go.transform.SetParent(map.transform);
        var spawner = go.AddComponent<CreepSpawner>();
        (spawner._mapInstance, spawner._creepToSpawn, spawner._creepCount) = (map, FirstScene._assets._creep, count);
        spawner._spawnPositions = new[] { FirstScene.Part(go, "_spawnLocation", typeof(CreepSpawn_Location)).transform };
        SceneFill.FillObject(go);
        spawner._deathCounterTrigger = FirstScene.Part(map.gameObject, "_deathCounter", typeof(NetworkIdentity), typeof(NetTrigger)).GetComponent<NetTrigger>();
        NetworkServer.Spawn(go);
        player._playerMapInstance = map;
        map.Init_IteratePlayerList(true);
        return spawner;
    }

    /// <summary>Runs input lines as the start reads them, returning what the start and the game said meanwhile.</summary>
    protected static string Said(params string[] lines)
    {
        var said = new StringWriter();
        TextWriter stdout = System.Console.Out;
        System.Console.SetOut(said);
        try { Input(lines); } finally { System.Console.SetOut(stdout); }
        return said.ToString();
    }

    /// <summary>Runs a job, returning what the game logged as errors meanwhile.</summary>
    protected static string Errors(Action job)
    {
        var errors = new StringWriter();
        TextWriter stderr = System.Console.Error;
        System.Console.SetError(errors);
        try { job(); } finally { System.Console.SetError(stderr); }
        return errors.ToString();
    }

    /// <summary>Another player joins (the start's peer line), from the machine of this Steam ID (without Steam running all share one).</summary>
    protected static Player Join(string name, string steamID)
    {
        Input("peer " + name);
        Player peer = NetworkServer.connections.Values.OrderBy(c => c.connectionId).Last().identity.GetComponent<Player>();
        peer._steamID = steamID;
        return peer;
    }

    /// <summary>The tab menu (key C) paged on to its who page (key E, four times), whose list is refreshed.</summary>
    protected static void OpenWhoList() => Input("key C", "frames 2", "key E", "frames 25", "key E", "frames 25", "key E", "frames 25", "key E", "frames 25",
        "click WhoMenuCell._refreshListButton", "frames 70");

    /// <summary>The click on the item page's tab of the item's kind (the gear tab for gear), which lists it.</summary>
    protected static string ItemTab(ItemData item) => "click ItemMenuCell._inventoryTabButtons[" + (item._isGear ? 0 : (int)item._itemType) + "]";

    /// <summary>The host clicks into the console's field, types the line and presses Enter.</summary>
    protected static void Console(string line)
    {
        HostConsole._current._consoleInputField.text = line;
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(HostConsole._current._consoleInputField.gameObject, null);
        Input("key Return");
    }
}
