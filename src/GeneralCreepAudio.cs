using UnityEngine;

/// <summary>Sounds of a creep.</summary>
[System.Serializable]
public class GeneralCreepAudio
{
    public AudioClip _deathSound;
}
