using UnityEngine;

/// <summary>Part of the day a map instance is in; picks the day or night ambience.</summary>
public enum InstanceTimeCategory
{
    Day,
    Night
}

/// <summary>
/// Render and audio settings of a map: ambient light, sun, fog, skybox, the day/night cycle's
/// minute marks (golden hour, dusk, night-sky cutoff), weather wind and the weather clips.
/// </summary>
[System.Serializable]
public class MapInstanceVisuals
{
    [Header("Ambient Light")]
    public Color _ambientSkyColour = Color.white;
    public Color _ambientEquatorColour = Color.white;
    public Color _ambientGroundColour = Color.white;
    public float _ambientIntensity = 1f;

    [Header("Sun")]
    public Light _setSun;
    public Color _sunColour = Color.white;
    public Color _nightColour = Color.blue;
    public float _lightIntensity = 1f;
    public float _shadowIntensity = 1f;
    public bool _useNaturalLighting = true;
    public bool _useEnvironmentCycling = true;

    [Header("Day / Night (minutes of the day)")]
    public int _goldenHour = 900;
    public int _getsDark = 1140;
    public int _nightSkyCutoff = 1200;
    public InstanceTimeCategory _currentInstanceTimeCategory;

    [Header("Fog / Skybox")]
    public Material _envSkybox;
    public bool _activeFog;
    public Color _fogColour = new Color(0.5f, 0.5f, 0.5f, 1f);
    public float _fogDensity;
    public float _fogStartDist;
    public float _fogEndDist;
    public float _mapFogMultiplier;

    [Header("Weather")]
    public Vector3 _weatherWind;
    public AudioClip _forestWindyClip;
    public AudioClip _forestRainClip;
}
