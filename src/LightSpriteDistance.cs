/*
 * Each LateUpdate, turns a flare sprite to match the camera's rotation and scales it with its
 * distance to the camera, hiding it when it would fall below the minimum scale.
 */
using UnityEngine;

public class LightSpriteDistance : MonoBehaviour
{

        [SerializeField] public Transform _m_Camera;
        [SerializeField] public bool findMainCamera;

        [SerializeField] public Transform _flareSpriteTransform;
        [SerializeField] public SpriteRenderer _flareSpriteRenderer;

        [SerializeField] public float _minScale;
        [SerializeField] public float _maxScale;

        [SerializeField] public float _solidDistance;
        [SerializeField] public float _solidDistModifier;

        public void LateUpdate()
        {
            
            if (!findMainCamera)
            {
                if (_m_Camera != null)
                {
                    _flareSpriteTransform.eulerAngles = _m_Camera.eulerAngles;
                }
            }
            else
            {
                if (Camera.main != null)
                {
                    _m_Camera = Camera.main.transform;
                    _flareSpriteTransform.eulerAngles = Camera.main.transform.eulerAngles;
                }
            }

            float _newScale = 0f;

            if (_m_Camera != null)
            {
                float _distance = Vector3.Distance(transform.position, _m_Camera.position);
                // Example: distance 30, solid distance 10 and modifier 2 give (30 - 10) * 2 / 10 =
                // 4, which is then clamped to the min and max scale.
                float _cameraValue = (_distance - _solidDistance) * _solidDistModifier;

                _newScale = _cameraValue / 10f;
            }

            // Below the minimum the sprite is made fully transparent, within range it is opaque,
            // and above the maximum its alpha is left as it was. With no camera the scale is 0, so
            // a positive minimum hides the sprite.
            if (_newScale < _minScale)
            {
                _newScale = _minScale;
                
                Color _currentColor = _flareSpriteRenderer.color;
                _currentColor.a = 0f;
                _flareSpriteRenderer.color = _currentColor;
            }
            else if (_newScale > _maxScale)
            {
                _newScale = _maxScale;
            }
            else 
            {
                Color _currentColor = _flareSpriteRenderer.color;
                _currentColor.a = 1f;
                _flareSpriteRenderer.color = _currentColor;
            }

            _flareSpriteTransform.localScale = new Vector3(_newScale, _newScale);
        }


}
