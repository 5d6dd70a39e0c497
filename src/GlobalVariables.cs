using UnityEngine;

/// <summary>
/// Client-wide settings and cached references read across the game (set up by the game manager).
/// </summary>
public static class GlobalVariables
{

    public static bool _stance = true;

    public static bool _enableChatNotification;
    public static bool _enableDamage;
    public static bool _enableHitIndicator;
    public static bool _enableActionBarNotif;
    public static bool _enableCombatNotif;
    public static bool _enableExpNotif;
    public static bool _enableItemNotif;
    public static bool _enableLootNotif;
    public static bool _enableMissedAttackNotif;

    public static Transform _mainCamTransform;

    // Gameplay multipliers applied to attribute-derived stats.
    public static float _enduranceRegenMultiplier = 1f;
    public static float _damageIncreasePercentageMultiplier = 1f;
    public static float _magicDamageIncreasePercentageMultiplier = 1f;
    public static ShadowQuality _shadowSetting = ShadowQuality.All;
    public static ShadowResolution _shadowResSetting = ShadowResolution.Medium;
}
