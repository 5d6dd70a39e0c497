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
}
