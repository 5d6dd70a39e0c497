using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-object queue of GameEvents: each runs once its delay has passed, then is handed to the
/// listeners of _onEventRaised.
/// </summary>
public class Game_EventHandler : MonoBehaviour
{
    public event Action<GameEvents.GameEvent> _onEventRaised;
    private readonly List<GameEvents.GameEvent> _queue = new List<GameEvents.GameEvent>();

    /// <summary>The handler on the component's object, added on first use.</summary>
    public static Game_EventHandler Get(Component _owner)
    {
        Game_EventHandler _handler = _owner.GetComponent<Game_EventHandler>();
        return _handler != null ? _handler : _owner.gameObject.AddComponent<Game_EventHandler>();
    }

    public void Queue_Event(GameEvents.GameEvent _event)
    {
        if (_event != null)
            _queue.Add(_event);
    }

    public void Update()
    {
        for (int i = 0; i < _queue.Count; i++)
        {
            GameEvents.GameEvent _event = _queue[i];
            _event._delay -= Time.deltaTime;
            if (_event._delay > 0f)
                continue;
            _queue.RemoveAt(i--);
            _event.Execute();
            _onEventRaised?.Invoke(_event);
        }
    }
}
