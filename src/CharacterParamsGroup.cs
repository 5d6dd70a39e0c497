/*
 * Serializable set of character-creation limits: hue slider sprites for body and misc colours,
 * then two-value ranges, each a Vector2, covering body hue, brightness, contrast and saturation,
 * head and body proportions, and audio pitch.
 */
using System;
using UnityEngine;
using Mirror;
using TMPro;

[Serializable]
public class CharacterParamsGroup
{
	[Header("Color")]
	public Sprite _bodyHueSliderSprite;

	public Sprite _miscHueSliderSprite;

	[Space]
	public Vector2 _bodyHueRange;

	public Vector2 _bodyBrightnessRange;

	public Vector2 _bodyContrastRange;

	public Vector2 _bodySaturationRange;

	[Header("Weights")]
	public Vector2 _headWidthRange;

	public Vector2 _headModRange;

	public Vector2 _heightRange;

	public Vector2 _widthRange;

	public Vector2 _torsoRange;

	public Vector2 _boobRange;

	public Vector2 _armRange;

	public Vector2 _bellyRange;

	public Vector2 _bottomRange;

	[Header("Audio")]
	public Vector2 _pitchRange;
}
