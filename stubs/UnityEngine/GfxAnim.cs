// Stand-in for the engine (UnityEngine): animation — Animator parameters and states kept in dictionaries, AnimationCurve. Nothing is animated.
// The animator's controller (the asset) holds its states: each plays a clip, whose events call their methods by name on the
// components of the animator's object at their times on the loop's clock (once, as the state plays); a state is entered
// by Play/CrossFade or, from any state, when the code sets an int parameter its conditions name and all of them hold
// (unless it is playing still, within its clip's length), or sets its trigger (which the transition consumes).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string _name;
        internal AnimatorStateInfo(string name, float time = 0f) { _name = name; normalizedTime = time; }
        public bool IsName(string name) => _name == name;
        // Each state counts as a one-second clip: the seconds since it started, times the animator's speed.
        public float normalizedTime { get; }
    }

    /// <summary>A clip's event: the method called at its time (seconds into the clip), with its int or float argument if it takes one.</summary>
    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public int intParameter;
        public float floatParameter;
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events = new AnimationEvent[0];
        public float length = 1f;   // seconds
    }

    /// <summary>A state of the controller: its clip, and the int parameters (name, value) or the trigger that lead to it.</summary>
    public class AnimatorState
    {
        public string name;
        public AnimationClip motion;
        public Dictionary<string, int> conditions = new Dictionary<string, int>();
        public string trigger;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimatorState[] states = new AnimatorState[0];
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        float _played;   // the seconds of the base layer's clip whose events have run
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly Dictionary<int, string> _states = new Dictionary<int, string>();
        public float speed { get; set; } = 1f;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value)
        {
            _ints[name] = value;
            foreach (var st in runtimeAnimatorController?.states ?? System.Array.Empty<AnimatorState>())
                if (st.conditions.ContainsKey(name) && System.Linq.Enumerable.All(st.conditions, c => _ints.TryGetValue(c.Key, out var v) && v == c.Value) && !Playing(st)) Play(st.name);
        }
        public void SetBool(string name, bool value) => _bools[name] = value;
        public void SetTrigger(string name)
        {
            _bools[name] = true;
            var st = System.Array.Find(runtimeAnimatorController?.states ?? System.Array.Empty<AnimatorState>(), s => s.trigger == name);
            if (st != null) { _bools[name] = false; Play(st.name); }
        }
        public void ResetTrigger(string name) => _bools[name] = false;
        readonly Dictionary<int, float> _started = new Dictionary<int, float>();
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { _states[layer < 0 ? 0 : layer] = stateName; _started[layer < 0 ? 0 : layer] = Time.time - normalizedTime; if (layer <= 0) _played = -1f; }
        // A state still within its clip keeps playing: the parameters that led to it, set again, don't start it over.
        bool Playing(AnimatorState st) => _states.TryGetValue(0, out var s) && s == st.name && (Time.time - _started[0]) * speed < st.motion.length;
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1) => Play(stateName, layer);
        public void StopPlayback() { }
        // The base layer's clip: the events whose time has come since the last frame run, on this object's components.
        internal void UpdateAnimation()
        {
            var clip = System.Array.Find(runtimeAnimatorController?.states ?? System.Array.Empty<AnimatorState>(), st => _states.TryGetValue(0, out var s) && st.name == s)?.motion;
            if (clip == null) return;
            float now = (Time.time - _started[0]) * speed;
            foreach (var e in clip.events)
                if (e.time > _played && e.time <= now)
                    foreach (var c in GetComponents<Component>())
                        if (EngineLoop.FindMethod(c.GetType(), e.functionName, typeof(int)) != null) EngineLoop.Message(c, e.functionName, e.intParameter);
                        else EngineLoop.Message(c, e.functionName, e.floatParameter);
            _played = now;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_states.TryGetValue(layerIndex, out var s) ? s : null, _started.TryGetValue(layerIndex, out var t) ? (Time.time - t) * speed : 0f);
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        // Linear between keys, clamped at the ends.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
                }
            return keys[keys.Length - 1].value;
        }
    }
}
