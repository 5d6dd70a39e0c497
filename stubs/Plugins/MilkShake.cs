// Stand-in for the MilkShake camera-shake plug-in: shakers register while enabled and take the shakes asked of them; nothing is drawn, so nothing moves.
using System.Collections.Generic;
using UnityEngine;

namespace MilkShake
{
    public class ShakePreset : ScriptableObject { }

    public class Shaker : MonoBehaviour
    {
        static readonly List<Shaker> _enabled = new List<Shaker>();
        internal ShakePreset _lastShake;

        public void OnEnable() { if (!_enabled.Contains(this)) _enabled.Add(this); }
        public void OnDisable() => _enabled.Remove(this);

        public static void ShakeAll(ShakePreset preset)
        {
            _enabled.RemoveAll(s => s == null);
            foreach (var s in _enabled) s._lastShake = preset;
        }
    }
}
