using System;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.UI;

[Serializable]
public class ColorAdjustShader_Profile
{
	/// <summary>
	/// Range limits only the inspector slider. Values set from code are not clamped.
	/// </summary>
	[Range(-360f, 360f)]
	public float _hue;

	[Range(0f, 2f)]
	public float _saturation;

	[Range(-1f, 1f)]
	public float _brightness;

	[Range(0f, 2f)]
	public float _contrast;

	public Color _tint = Color.white;

	// Custom graphic (a condition's model look): its name, model, material and the colour-adjust component it was applied to.
	public string _profileName;
	public GameObject _model;
	public Material _material;
	public RenderModify _colorAdjustShader;

	public void SetColor(Color _color) { _tint = _color; }

	/// Takes hue (degrees), saturation and brightness from a colour; contrast is left neutral.
	public void Set_ProfileColor(Color _color)
	{
		float _max = Mathf.Max(_color.r, Mathf.Max(_color.g, _color.b)), _min = Math.Min(_color.r, Math.Min(_color.g, _color.b)), _d = _max - _min;
		float _h = _d == 0f ? 0f : _max == _color.r ? (_color.g - _color.b) / _d : _max == _color.g ? 2f + (_color.b - _color.r) / _d : 4f + (_color.r - _color.g) / _d;
		_hue = (_h * 60f + 360f) % 360f;
		_saturation = _max == 0f ? 0f : _d / _max;
		_brightness = _max - 0.5f;
		_contrast = 1f;
	}

	/// Writes this profile into the shader properties of a renderer (the owner's first one when none is given).
	public void ApplyToRenderer(Component _owner, int _hueID, int _saturationID, int _brightnessID, int _contrastID, int _tintID, GameObject[] _objects)
	{
		foreach (GameObject _obj in _objects)
			if (_obj != null)
				foreach (Renderer _r in _obj.GetComponentsInChildren<Renderer>())
					ApplyToRenderer(_owner, _hueID, _saturationID, _brightnessID, _contrastID, _tintID, _r);
	}

	public void ApplyToRenderer(Component _owner, int _hueID, int _saturationID, int _brightnessID, int _contrastID, int _tintID, Renderer _renderer)
	{
		if (_renderer == null && _owner != null) _renderer = _owner.GetComponentInChildren<Renderer>();
		if (_renderer == null || _renderer.material == null) return;
		_renderer.material.SetFloat(_hueID, _hue);
		_renderer.material.SetFloat(_saturationID, _saturation);
		_renderer.material.SetFloat(_brightnessID, _brightness);
		_renderer.material.SetFloat(_contrastID, _contrast);
		_renderer.material.SetColor(_tintID, _tint);
	}
}
