/*
 * Asset bundling a skill's charge and cast effect prefabs, the ground glyph's texture, spin speed,
 * spot angle, intensity and colour, and channel and cast sounds with their pitches.
 */
using UnityEngine;

/// <summary>
/// Assets made from the ScriptableObjects/Skill menu entry start with the name castEffect_.
/// </summary>
[CreateAssetMenu(fileName = "castEffect_", menuName = "ScriptableObjects/Skill/Cast Effect Collection", order = 1)]
public class CastEffectCollection : ScriptableObject
{
	[Header("Cast Effect Collection")]
	public GameObject _chargeSkillEffect;

	public GameObject _castSkillEffect;

	[Header("Ground Glyph Display")]
	public Texture _channelGroundGlyphTexture;

	public float _channelGroundGlyphRotationSpeed;

	public float _groundGlyphSpotAngleSize;

	public float _groundGlyphIntensity;

	public Color _groundGlyphColor;

	[Header("Cast Effect Audio")]
	public AudioClip _channelSound;

	public AudioClip _castSound;

	public float _channelSoundPitch;

	public float _castSoundPitch;
}
