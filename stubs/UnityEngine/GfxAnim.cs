// Stand-in for the engine (UnityEngine): animation — Animator parameters and states kept in dictionaries, AnimationCurve. Nothing is animated.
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

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly Dictionary<int, string> _states = new Dictionary<int, string>();
        public float speed { get; set; } = 1f;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => _ints[name] = value;
        public void SetBool(string name, bool value) => _bools[name] = value;
        public void SetTrigger(string name) => _bools[name] = true;
        public void ResetTrigger(string name) => _bools[name] = false;
        readonly Dictionary<int, float> _started = new Dictionary<int, float>();
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { _states[layer < 0 ? 0 : layer] = stateName; _started[layer < 0 ? 0 : layer] = Time.time - normalizedTime; }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1) => Play(stateName, layer);
        public void StopPlayback() { }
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
