/*
 * Swaps one material slot on a renderer to a material picked from _textureStructs, and plays
 * indexed sound clips and particle systems. After a swap, further swaps are refused until Update
 * has counted three seconds.
 */
using UnityEngine;
using Mirror;

public class TextureChangeAnimEvent : MonoBehaviour
{
    [Header("Texture Change Event")]
    [SerializeField] public TextureChangeAnimStruct[] _textureStructs;
    [SerializeField] public Renderer _render;
    [SerializeField] public int _matIndex;

    public float _textureBufferTime;
    public bool _isTextureChanged;
    
    [Header("Particle Effects")]
    [SerializeField] public ParticleSystem[] _particleSystems;

    [Header("Audio")]
    [SerializeField] public AudioSource _aSrc;
    [SerializeField] public AudioClip[] _sfxClips;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Trace: with the flag set, time climbs each frame until it reaches 3, the next frame
        // clears the flag, and the frame after that resets the time to 0.
        if (_isTextureChanged == true && _textureBufferTime < 3f)
        {
            _textureBufferTime += Time.deltaTime;
        }
        else if (_isTextureChanged == false)
        {
            _textureBufferTime = 0f;
        }
        else if (_textureBufferTime >= 3f)
        {
            _isTextureChanged = false;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ChangeTexture(int _value)
    {
        if (_isTextureChanged == true)
            return;

        // Renderer.materials returns a copy of the array, so the edited array must be assigned
        // back for the swap to take effect.
        Material[] _materials = _render.materials;
        _materials[_matIndex] = _textureStructs[_value]._textureMaterial;
        _render.materials = _materials;
        _isTextureChanged = true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void PlaySound(int _index)
    {
        // PlayOneShot lets clips overlap instead of replacing the one already playing.
        _aSrc.PlayOneShot(_sfxClips[_index]);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void PlayParticleSystem(int _index)
    {
        _particleSystems[_index].gameObject.SetActive(true);
        _particleSystems[_index].Play();
    }
}
