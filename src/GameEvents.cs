using System;
using UnityEngine;

/// <summary>
/// Events queued on an object's Game_EventHandler and run in order on its frames.
/// </summary>
public static class GameEvents
{
    public abstract class GameEvent
    {
        /// <summary>Seconds to wait after being queued before running.</summary>
        public float _delay;
        public virtual void Execute() { }
    }

    /// <summary>An attribute slot was set up (index, tag, icon, points spread); nId is the owner.</summary>
    public class AttributeValues : GameEvent
    {
        public int index;
        public string tag;
        public Sprite icon;
        public int value;
        public uint nId;

        public AttributeValues(int _index, string _tag, Sprite _icon, int _value)
        {
            index = _index; tag = _tag; icon = _icon; value = _value;
        }
    }

    /// <summary>Shows a floating number of the given kind at a follow target.</summary>
    public class FloatingValueCreate : GameEvent
    {
        public FloatingValue.Type type;
        public Vector3 position;
        public Quaternion rotation;
        public Transform follow;
        public int value;
        public Vector3 offset;

        public FloatingValueCreate(FloatingValue.Type _type, Vector3 _position, Quaternion _rotation, Transform _follow, int _value, Vector3 _offset)
        {
            type = _type; position = _position; rotation = _rotation; follow = _follow; value = _value; offset = _offset;
        }
    }

    /// <summary>Calls a function with two values after a delay.</summary>
    public class FunctionCall : GameEvent
    {
        public Action<int, int> function;
        public int a;
        public int b;

        public FunctionCall(float _delay, Action<int, int> _function, int _a, int _b)
        {
            this._delay = _delay; function = _function; a = _a; b = _b;
        }

        public override void Execute() { function?.Invoke(a, b); }
    }
}
