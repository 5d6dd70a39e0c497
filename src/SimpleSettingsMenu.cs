using UnityEngine;
using UnityEngine.UI;

/// <summary>Shadow map quality the visual settings offer; Low turns sun shadows off.</summary>
public enum ShadowMapQuality
{
    Low,
    Medium,
    High
}

/// <summary>
/// The in-game quick settings that map instances read each frame: ambience volume, shadow quality
/// and weather particle amount. Each control writes its value when changed.
/// </summary>
public class SimpleSettingsMenu : MonoBehaviour
{
    public static SimpleSettingsMenu _current;

    [Header("Simple Settings")]
    [SerializeField] public Slider _ambienceSlider;
    [SerializeField] public Dropdown _shadowQualityDropdown;
    [SerializeField] public Slider _weatherParticleSlider;

    [Range(0f, 1f)] public float _ambienceValue = 1f;
    public ShadowMapQuality _shadowMapQuality = ShadowMapQuality.Medium;
    public int _currentWeatherPart = 5;

    public void Awake()
    {
        _current = this;
        if (_ambienceSlider != null)
            _ambienceSlider.onValueChanged.AddListener(_value => _ambienceValue = _value);
        if (_shadowQualityDropdown != null)
            _shadowQualityDropdown.onValueChanged.AddListener(_value => _shadowMapQuality = (ShadowMapQuality)_value);
        if (_weatherParticleSlider != null)
            _weatherParticleSlider.onValueChanged.AddListener(_value => _currentWeatherPart = Mathf.RoundToInt(_value));
    }
}
