using UnityEngine;

/// <summary>
/// Time and weather settings of a map instance (or a spawner that only spawns in them).
/// </summary>
[System.Serializable]
public class WorldTime
{
    public bool _dayNightCycleSmoothing;
    [Space]
    public WeatherType _weatherType;
    public WeatherType[] _weatherConditions = new WeatherType[0];
    [Range(0f, 1f)] public float _weatherIntensity = 1f;
    public float _weatherChangeInterval = 120f;
}
