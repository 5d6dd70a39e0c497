/*
 * Cycles a light's cookie through a list of textures on a coroutine that Start launches. It shows
 * the first texture at once, then moves to the next one every _framerate seconds and wraps from
 * the last back to the first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedLightCookieTexture : MonoBehaviour
{
    [SerializeField] public Light _lightSource;
    [SerializeField] public Texture[] _lightCookieTextures;
    [SerializeField] public float _framerate;
    public int _currentTexIndex;

    public void Start() 
    {
        _currentTexIndex = 0;
        // An empty _lightCookieTextures array throws here, so at least one texture is needed.
        _lightSource.cookie = _lightCookieTextures[0];
        StartCoroutine(AnimateTextures());
    }

    public IEnumerator AnimateTextures()
    {
        while(true)
        {
            if(_currentTexIndex + 1 <= _lightCookieTextures.Length)
            {
                _currentTexIndex += 1;
                if(_currentTexIndex == _lightCookieTextures.Length) 
                { 
                    _currentTexIndex = 0; 
                } 
                _lightSource.cookie = _lightCookieTextures[_currentTexIndex];
                // _framerate is a wait in seconds, not frames per second: 0.1 gives ten texture
                // changes a second.
                yield return new WaitForSeconds(_framerate);
            }
            else
            {
                break;
            }
        }
    }
}
