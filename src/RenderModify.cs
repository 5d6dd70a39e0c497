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
        float _hueCleanValue = PlayerCanvas._singleton._characterColorAdjust._hue.value;
       // The slider value is scaled to 0-360, e.g. 0.25 becomes 90.
       _hueCleanValue *= 360;
        // Hue Base
        if (PlayerManager.singleton._localPlayer && !PlayerCanvas._singleton._characterCreationScreen.isActiveAndEnabled)
        {
            // Outside character creation the saved inventory values replace the slider values; hue
            // is halved then, for a positive output, reduced by the same half again, which gives
            // 0.
            _hueCleanValue = PlayerManager.singleton._localPlayer._playerInventory._baseColorAdjust._outputHue / 2;

            if (PlayerManager.singleton._localPlayer._playerInventory._baseColorAdjust._outputHue > 0)
            {
                _hueCleanValue -= PlayerManager.singleton._localPlayer._playerInventory._baseColorAdjust._outputHue / 2;
            }
        }

        // Brightness
        float _brightnessCleanValue = PlayerCanvas._singleton._characterColorAdjust._brightness.value;

        // Brightness Base
        if (PlayerManager.singleton._localPlayer && !PlayerCanvas._singleton._characterCreationScreen.isActiveAndEnabled)
        {
            _brightnessCleanValue = PlayerManager.singleton._localPlayer._playerInventory._baseColorAdjust._outputBrightness;
        }


        // Contrast
        float _contrastCleanValue = PlayerCanvas._singleton._characterColorAdjust._contrast.value;

        // Contrast Base
        if (PlayerManager.singleton._localPlayer && !PlayerCanvas._singleton._characterCreationScreen.isActiveAndEnabled)
        {
            _contrastCleanValue = PlayerManager.singleton._localPlayer._playerInventory._baseColorAdjust._outputContrast;
        }

        // Saturation
        float _saturationCleanValue = PlayerCanvas._singleton._characterColorAdjust._saturation.value;
        // The saturation slider is scaled by 100, e.g. 0.4 becomes 40; the saved value is used as
        // stored.
        _saturationCleanValue *= 100;

        // Saturation Base
        if (PlayerManager.singleton._localPlayer && !PlayerCanvas._singleton._characterCreationScreen.isActiveAndEnabled)
        {
            _saturationCleanValue = PlayerManager.singleton._localPlayer._playerInventory._baseColorAdjust._outputSaturation;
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
