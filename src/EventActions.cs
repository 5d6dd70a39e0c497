using System;
using UnityEngine;
using Mirror;

/// <summary>
/// Game-wide events: the start of the game (actions registered before it wait for it, later ones
/// run at once), creeps spawning and dying (by creep name) and a creep's aggro target changing.
/// </summary>
public static class EventActions
{
    public static event Action<string> OnCreepSpawn;
    public static event Action<string> OnCreepDeath;
    public static event Action<Vector3> OnAggroTargetChange;

    private static Action _onGameStart;
    public static bool _gameStarted;

    public static bool IsGameStarted => _gameStarted || NetworkServer.active || NetworkClient.active;

    public static void RegisterOnGameStart(Action _action)
    {
        if (IsGameStarted)
        {
            _action();
            return;
        }
        _onGameStart += _action;
    }

    public static void UnregisterOnGameStart(Action _action)
    {
        _onGameStart -= _action;
    }

    public static void Invoke_CreepSpawn(string _creepName) => OnCreepSpawn?.Invoke(_creepName);

    public static void Invoke_CreepDeath(string _creepName) => OnCreepDeath?.Invoke(_creepName);

    public static void Invoke_OnAggroTargetChange(Vector3 _position) => OnAggroTargetChange?.Invoke(_position);
}
