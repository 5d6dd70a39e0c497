using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// One named entry of the AudioManager's library; the manager gives it its AudioSource.
/// </summary>
[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public AudioMixerGroup audioMixerGroup;

    [Range(0f, 1f)] public float volume = 1f;
    [Range(0.1f, 3f)] public float pitch = 1f;
    public bool loop;
    public bool playOnAwake;

    [HideInInspector] public AudioSource source;
}
