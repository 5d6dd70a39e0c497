using UnityEngine;

// One sound to play through GlobalHelper.PlaySFX: the clip and how it sounds, from which object.
public class SoundEffect_Data
{
    public MonoBehaviour _monoBehavior;   // object the sound plays from
    public AudioClip _clip;
    public float _volume = 1f;
    public float _pitch = 1f;
    public float _spread3D;               // spread in degrees when played in 3D
    public float _timeLength;             // seconds the sound is expected to last
    public bool _attach3D;                // play in 3D at the object, else flat (2D)
    public bool _collection;              // several at once allowed (a fresh source for each)
    public string _groupName;             // name of the source object made for the sound
}
