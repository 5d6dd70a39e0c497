using UnityEngine;

/// <summary>
/// Menu sounds played from code rather than by a button's own ButtonSound.
/// </summary>
public static class SelectSounds
{
    /// Plays the click clip of a button sound in the scene on its source (nothing if there is none).
    public static void PlayClickSound()
    {
        ButtonSound _bs = Object.FindObjectOfType<ButtonSound>();
        if (_bs != null && _bs._aSrc != null && _bs._clickSoundClip != null)
            _bs._aSrc.PlayOneShot(_bs._clickSoundClip);
    }
}
