using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using Mirror;

public class 
SteamAchievementManager : MonoBehaviour
{
    public static SteamAchievementManager current;
    public bool _disableManager;

    // Triggers reach the manager through current.
    public void Awake() => current = this;

    // Initalize download stats
    public void Init_DownloadStats()
    {
        SteamUserStats.RequestCurrentStats();
    }

    // Basic add stat function (Keep values low, 0.1f should be fine)
    public void AddStatValue(string statTag)
    {
        // Reads the cached stat, so stats must have been received from Steam first for the value
        // to be current.
        SteamUserStats.GetStat(statTag, out float dataValue);

        // Each trigger adds 0.1, so ten entries add 1.0 to the stat.
        dataValue += 0.1f;

        SteamUserStats.SetStat(statTag, dataValue);
        SteamUserStats.StoreStats();
        
        Debug.Log("Stat: " + statTag + " - Value: " + dataValue);
    }

    // Earn an achievement; Steam keeps it once stored
    public void Init_EarnAchievement(string achievementTag)
    {
        SteamUserStats.SetAchievement(achievementTag);
        SteamUserStats.StoreStats();

        Debug.Log("Achievement: " + achievementTag);
    }

    // Reset stats
    public void ResetAllStats()
    {
        // Passing true also resets achievements, not only stats.
        SteamUserStats.ResetAllStats(true);
        SteamUserStats.RequestCurrentStats();
        SteamUserStats.StoreStats();

        Debug.Log("Reset all stats.");
    }
}
