/// <summary>
/// The local player's strafe input settings (set by SettingsManager): toggle or hold the strafe
/// key, and whether holding a drawn weapon strafes too. PlayerMove reads them.
/// </summary>
public static class Player_AnimationProfileHandler
{
    public static StrafeMode _inputStrafeMode;
    public static bool _inputHoldStrafeMode;

    /// In hold mode: strafing while the key is held, or while a weapon is drawn when that is set.
    public static bool Hold_Strafe(bool _keyHeld, bool _weaponDrawn) => _keyHeld || (_inputHoldStrafeMode && _weaponDrawn);
}

public enum StrafeMode
{
    Toggle,
    Hold
}
