/*
 * Keeps one audio manager alive across scene loads and plays named sounds through it. Awake makes
 * the first instance the static singleton and destroys any later copy. It gives each Sound its own
 * AudioSource, set up from that Sound's clip, volume, pitch, loop, play-on-awake and mixer group.
 * Play, Stop and StopAllLoops then work on those sources.
 */
using UnityEngine.Audio;
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance; // singleton
    public bool isGlobalAudioManager;
    
    public Sound[] sounds;

    public void Awake() 
    {
        if(instance == null)
        {
            instance = this;
        }else{
            Destroy(gameObject);
            // Returning here keeps the duplicate that is being destroyed from adding sources of
            // its own.
            return;
        }

        DontDestroyOnLoad(gameObject);

        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;

            s.source.volume = s.volume; // connecting custom inspector values to the unity engine's audio system
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
            s.source.playOnAwake = s.playOnAwake;
            if(s.audioMixerGroup != null) { s.source.outputAudioMixerGroup = s.audioMixerGroup; }
        }
    }

    public void Play(string name)
    {
        // Array.Find gives null for a name no Sound has, so an unknown name throws on the next
        // line; when names repeat, the first match wins.
        Sound s = Array.Find(sounds, sound => sound.name == name);
        s.source.Play();
    }

    public void Stop(string name) 
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        s.source.Stop();
    }

    public void StopAllLoops() 
    {
        // Looping sources are paused, not stopped, and non-looping sounds keep playing.
        Sound[] loops = Array.FindAll(sounds, sound => sound.source.loop == true);
        foreach (Sound s in loops)
        {
            s.source.Pause();
        }
    }
}
