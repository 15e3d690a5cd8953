/*
 * Unlocks Steam achievements through the Steamworks user-stats API. It first reads whether the
 * achievement is already set, and only sets and stores it when it is not.
 */
using UnityEngine;
using Steamworks;

public class ManagerOfSteam : MonoBehaviour
{
    private bool IsUnlocked = false;
    public static ManagerOfSteam instance = null;

    public void AwakeMe()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            return;
        }
    }

    public void CheckSteamAchs(string AchID)
    {
        CheckIfAchIsObtained(AchID);

        // IsUnlocked holds whatever CheckIfAchIsObtained just wrote, so that call must come first.
        if (!IsUnlocked)
        {
            SteamUserStats.SetAchievement(AchID);
            SteamUserStats.StoreStats();
        }
    }

    public void CheckIfAchIsObtained(string AchID)
    {
        SteamUserStats.GetAchievement(AchID, out IsUnlocked);
    }
}
