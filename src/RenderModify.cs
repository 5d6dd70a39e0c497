using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Used for the color adjust shader, mostly.

// Also changes the scale of our .fbx model's composite rendered object.
public class RenderModify : MonoBehaviour
{
    /// <summary>
    /// The model root whose children are searched for renderers and whose scale is set.
    /// </summary>
    public GameObject _objModel;

    [Header("Render Meshes")]
    public SkinnedMeshRenderer[] _skinnedObjRenders;
    public MeshRenderer[] _objRenders;
    public List<MeshRenderer> _dynamicObjRenders;
    public bool _findRendersOnStart;

    [Header("Scaling")]
    public float _setVisualScale;
    public bool _RefreshScale;

    [Header("Shader")]
    public bool _RefreshShader;

    [Header("Tint Conditions")]
    public float _smoothTintTime, _shineSmoothTime;

    public static readonly int _HUE = Shader.PropertyToID("_Hue");
    public static readonly int _SATURATION = Shader.PropertyToID("_Saturation");
    public static readonly int _BRIGHTNESS = Shader.PropertyToID("_Brightness");
    public static readonly int _CONTRAST = Shader.PropertyToID("_Contrast");
    public static readonly int _TINT = Shader.PropertyToID("_TintColor");
    public static readonly int _SHINE = Shader.PropertyToID("_ShineAmount");
    public Color _defaultColor = new Color(0, 0, 0, 0);

    [Header("Culling / Transitions")]
    /// <summary>Root objects of the rendered model, switched on and off as a whole.</summary>
    public GameObject[] _rendererObject = new GameObject[0];
    public bool _isCulled;
    public bool _isTransitioning;
    /// <summary>Copy of the model that fades out while the real one takes the new tint.</summary>
    public GameObject _transitionClone;
    /// <summary>Colour sliders of the character creation screen, read while the shader refreshes.</summary>
    public CharacterCreationManager _creationManager;

    /// <summary>
    /// Hides the model from the local view (the "creep vision" setting): its renderer objects go off
    /// and the model counts as culled.
    /// </summary>
    public void OnInvokedFunction()
    {
        _isCulled = true;
        foreach (GameObject _obj in _rendererObject)
        {
            if (_obj != null) _obj.SetActive(false);
        }
    }

    /// <summary>
    /// Eases the model's tint to the colour over _smoothTintTime seconds, then back to the default;
    /// _isTransitioning is held while it runs.
    /// </summary>
    public IEnumerator IETransition(Color _colorTint)
    {
        _isTransitioning = true;
        if (_transitionClone == null && _objModel != null)
        {
            _transitionClone = Instantiate(_objModel, _objModel.transform.parent);
            _transitionClone.SetActive(false);
        }

        float _time = Mathf.Max(_smoothTintTime, 0.01f);
        for (float t = 0f; t < _time; t += Time.deltaTime)
        {
            Tint_Shader(Color.Lerp(_defaultColor, _colorTint, t / _time));
            yield return null;
        }
        for (float t = 0f; t < _time; t += Time.deltaTime)
        {
            Tint_Shader(Color.Lerp(_colorTint, _defaultColor, t / _time));
            yield return null;
        }
        Tint_Shader(_defaultColor);
        _isTransitioning = false;
    }

    /// <summary>Removes the transition copy of the model and ends any transition.</summary>
    public void DestroyTransitionClone()
    {
        if (_transitionClone != null) Destroy(_transitionClone);
        _transitionClone = null;
        _isTransitioning = false;
    }

    public void Start()
    {
        // When this is off, the renderer arrays must be filled in the Inspector or are found
        // lazily by the first shader call.
        if (_findRendersOnStart) { FindRenders(); }
    }

    public void Update()
    {
        Handle_RefreshScale();
        Handle_RefreshShader();
    }

    public void FindRenders()
    {
        _skinnedObjRenders = _objModel.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        _objRenders = _objModel.GetComponentsInChildren<MeshRenderer>(true);
    }

    public void Enable_RefreshScale()
    {
        _RefreshScale = true;
    }

    public void Enable_RefreshShader()
    {
        _RefreshShader = true;

        // Enabling shader refresh first resets hue, saturation, brightness, contrast, tint and
        // shine to zero before the per-frame values take over.
        Apply_ColorAdjustShaderParams(0, 0, 0, 0);
        Tint_Shader(_defaultColor);
        Shine_Shader(_defaultColor, 0);
    }

    public void Disable_RefreshScale()
    {
        _RefreshScale = false;
    }

    public void Disable_RefreshShader()
    {
        _RefreshShader = false;
    }

    // General scale of our visual model
    public void Handle_RefreshScale()
    {
        if (_RefreshScale)
        {
            // The scale is applied once and the flag cleared, so Enable_RefreshScale must be
            // called again after changing _setVisualScale.
            _objModel.transform.localScale = Vector3.one * _setVisualScale;
            _RefreshScale = false;
        }
    }

    public void Handle_RefreshShader()
    {
        // Runs every frame while enabled and rewrites all material values each time.
        if (!_RefreshShader)
        {
            return;
        }

        // Hue
        float _hueCleanValue = _creationManager._hueSlider.value;
       // The slider value is scaled to 0-360, e.g. 0.25 becomes 90.
       _hueCleanValue *= 360;
        // Hue Base
        if (Player._mainPlayer && !_creationManager.isActiveAndEnabled)
        {
            // Outside character creation the saved inventory values replace the slider values; the
            // two halves of a positive hue add up to the hue as stored (in degrees), as the player's
            // display applies it.
            _hueCleanValue = Player._mainPlayer._pVisual._playerAppearanceStruct._raceColor._hue / 2;

            if (Player._mainPlayer._pVisual._playerAppearanceStruct._raceColor._hue > 0)
            {
                _hueCleanValue += Player._mainPlayer._pVisual._playerAppearanceStruct._raceColor._hue / 2;
            }
        }

        // Brightness
        float _brightnessCleanValue = _creationManager._brightnessSlider.value;

        // Brightness Base
        if (Player._mainPlayer && !_creationManager.isActiveAndEnabled)
        {
            _brightnessCleanValue = Player._mainPlayer._pVisual._playerAppearanceStruct._raceColor._brightness;
        }


        // Contrast
        float _contrastCleanValue = _creationManager._contrastSlider.value;

        // Contrast Base
        if (Player._mainPlayer && !_creationManager.isActiveAndEnabled)
        {
            _contrastCleanValue = Player._mainPlayer._pVisual._playerAppearanceStruct._raceColor._contrast;
        }

        // Saturation
        float _saturationCleanValue = _creationManager._saturationSlider.value;
        // The saturation slider is scaled by 100, e.g. 0.4 becomes 40; the saved value is used as
        // stored.
        _saturationCleanValue *= 100;

        // Saturation Base
        if (Player._mainPlayer && !_creationManager.isActiveAndEnabled)
        {
            _saturationCleanValue = Player._mainPlayer._pVisual._playerAppearanceStruct._raceColor._saturation;
        }

        Apply_ColorAdjustShaderParams(_hueCleanValue, _saturationCleanValue, _brightnessCleanValue, _contrastCleanValue);
    }

    public void Apply_ColorAdjustShaderParams(float _h, float _s, float _b, float _c)
    {
        // Either array being empty triggers a full search, so a model with only one renderer type
        // searches again on every call.
        if (_skinnedObjRenders.Length == 0 || _objRenders.Length == 0)
        {
            FindRenders();
        }

        // Skinned Meshes
        foreach (SkinnedMeshRenderer _render in _skinnedObjRenders)
        {
            // Reading .materials gives per-renderer material instances, so changes do not alter
            // the shared assets.
            foreach (Material _mat in _render.materials)
            {
                _mat.SetFloat(_HUE, _h);

                _mat.SetFloat(_SATURATION, _s);

                _mat.SetFloat(_BRIGHTNESS, _b);

                _mat.SetFloat(_CONTRAST, _c);
            }
        }

        // Normal Meshes
        foreach (MeshRenderer _render in _objRenders)
        {
            foreach (Material _mat in _render.materials)
            {
                _mat.SetFloat(_HUE, _h);

                _mat.SetFloat(_SATURATION, _s);

                _mat.SetFloat(_BRIGHTNESS, _b);

                _mat.SetFloat(_CONTRAST, _c);
            }
        }
    }

    public void Tint_Shader(Color _color)
    {
        if (_skinnedObjRenders.Length == 0 || _objRenders.Length == 0)
        {
            FindRenders();
        }

        // Skinned Meshes
        foreach (SkinnedMeshRenderer _render in _skinnedObjRenders)
        {
            foreach (Material _mat in _render.materials)
            {
                _mat.SetColor(_TINT, _color);
            }
        }

        // Normal Meshes
        foreach (MeshRenderer _render in _objRenders)
        {
            foreach (Material _mat in _render.materials)
            {
                _mat.SetColor(_TINT, _color);
            }
        }
    }

    public void Shine_Shader(Color _color, float _value)
    {
        if (_skinnedObjRenders.Length == 0 || _objRenders.Length == 0)
        {
            FindRenders();
        }

        // Skinned Meshes
        foreach (SkinnedMeshRenderer _render in _skinnedObjRenders)
        {
            foreach (Material _mat in _render.materials)
            {
                // Shine also overwrites the tint colour, so calling Tint_Shader first has no
                // lasting effect.
                _mat.SetColor(_TINT, _color);
                _mat.SetFloat(_SHINE, _value);
            }
        }

        // Normal Meshes
        foreach (MeshRenderer _render in _objRenders)
        {
            foreach (Material _mat in _render.materials)
            {
                _mat.SetColor(_TINT, _color);
                _mat.SetFloat(_SHINE, _value);
            }
        }
    }
}
