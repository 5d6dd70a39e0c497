// Stand-in for the engine (UnityEngine, UnityEngine.Audio): audio sources, clips, reverb zones, mixers. Holds values; plays no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear }
    public struct AudioConfiguration { public int sampleRate; }

    public static class AudioSettings
    {
        // The audio clock follows the loop's clock.
        public static double dspTime => Time.time;
        public static AudioConfiguration GetConfiguration() => new AudioConfiguration { sampleRate = 48000 };
    }

    public class AudioClip : Object { }
    public class AudioReverbZone : Behaviour { }

    // The clips are blank, so a clip played ends at once: the source is never playing.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying => false;
        public void Play() { }
        public void PlayScheduled(double time) { }
        public void Stop() { }
        public void Pause() { }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _params = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { _params[name] = value; return true; }
    }
}
