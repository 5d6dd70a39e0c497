using System.Collections.Generic;
using UnityEngine;

/// <summary>A piano note by its MIDI note number (60 = middle C).</summary>
public struct TSPianoNote
{
    public int _noteNumber;
}

/// <summary>Picks piano notes by octave.</summary>
[System.Serializable]
public class TSPianoController
{
    public enum TARGET_OCTAVE { HIGH = 5 }   // MIDI octave (octave 4 starts at middle C)

    // One of the twelve notes of the octave, at random.
    public TSPianoNote Get_RandomNote(int _octave) => new TSPianoNote { _noteNumber = (_octave + 1) * 12 + Random.Range(0, 12) };
}

/// <summary>
/// Streams a solo track of MIDI notes, one per frame, through an AudioSource by pitching a piano
/// sample recorded at _sampleNoteNumber. Made on first use when the scene holds none.
/// </summary>
public class TSMidiController : MonoBehaviour
{
    static TSMidiController _instance;
    public static TSMidiController _current => _instance != null ? _instance : (_instance = new GameObject("_TSMidiController").AddComponent<TSMidiController>());

    public TSPianoController _pianoController = new TSPianoController();
    public AudioSource _aSrc;
    public AudioClip _pianoSample;
    public int _sampleNoteNumber = 60;

    public List<int> _soloTrackDataInput = new List<int>();
    public bool _streamSolo;

    public void Awake()
    {
        _instance = this;
        if (_aSrc == null) _aSrc = gameObject.AddComponent<AudioSource>();
    }

    public void Update()
    {
        if (!_streamSolo) return;
        if (_soloTrackDataInput == null || _soloTrackDataInput.Count == 0) { _streamSolo = false; return; }

        int _note = _soloTrackDataInput[0];
        _soloTrackDataInput.RemoveAt(0);
        _aSrc.pitch = Mathf.Pow(2f, (_note - _sampleNoteNumber) / 12f);
        if (_pianoSample != null) _aSrc.PlayOneShot(_pianoSample, _aSrc.volume);
    }
}
