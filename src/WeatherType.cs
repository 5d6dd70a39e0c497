/// <summary>
/// Weather a map instance can run; anything but None plays the rain ambience unless it is Windy.
/// </summary>
public enum WeatherType
{
    None,
    Windy,
    Rain
}
