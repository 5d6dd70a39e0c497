/// <summary>
/// Rolls the world clock counter on this object's Text toward the time of the main player's map
/// instance.
/// </summary>
public class LerpTextNumber : MenuLerpText
{
    public void Handle_WorldTimeInit()
    {
        if (Player._mainPlayer != null && Player._mainPlayer._playerMapInstance != null)
            _targetValue = Player._mainPlayer._playerMapInstance._instanceTime;
    }
}
