/*
 * Static front for achievements. It loads the achievement asset lazily, looks entries up by ID,
 * records unlocks in the save data and passes new ones to AchievementBridge. Every public call
 * begins with Init, which also calls AchievementBridge.Init and so starts a sign-in each time. A
 * report only reaches the platform when a sign-in has already succeeded.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager {
    static AchievementAsset achievementAsset;
    const string ACHIEVEMENT_PATH = "Achievements";

    public static void Init () {
        if (achievementAsset == null)
        {
            achievementAsset = Resources.Load<AchievementAsset>(ACHIEVEMENT_PATH);
        }
        AchievementBridge.Init();
    }

    /// <summary>
    /// An ID that is not in the asset only logs a warning. The platform report is sent only when
    /// SaveAchievement added the ID, so an achievement that is already unlocked is not sent again.
    /// The save data changes in memory here and is not written to the file.
    /// </summary>
    public static void ReportAchievement(string ID) {
        Init();

        var achievement = achievementAsset.GetAchievement(ID);
        if (achievement == null)
        {
            Debug.LogWarning("Missing Achievement! " + ID);
            return;
        }
        if (SaveManager.SaveAchievement(achievement))
        {
            AchievementBridge.ReportAchievement(achievement);
        }
    }

    public static List<Achievement> GetAchievements()
    {
        Init();
        return achievementAsset.achievements;
    }

    /// <summary>
    /// Returns null, not an empty list, when nothing is saved. Saved IDs that are empty or no
    /// longer in the asset are left out.
    /// </summary>
    public static List<Achievement> GetUnlockedAchievements()
    {
        Init();

        var achs = SaveManager.GetAchievements();
        if (achs != null && achs.Length > 0)
        {
            var unlockedAchs = new List<Achievement>();

            for (int i = 0; i < achs.Length; i++)
            {
                if (achs[i] == null || achs[i].Length == 0)
                {
                    continue;
                }
                var ach = GetAchievement(achs[i]);
                if (ach == null)
                {
                    continue;
                }
                unlockedAchs.Add(ach);
            }
            return unlockedAchs;
        }
        return null;
    }

    public static Achievement GetAchievement(string ID)
    {
        Init();
        return achievementAsset.GetAchievement(ID);
    }

    /// <summary>
    /// Returns false both for an unknown ID, which is logged, and for a known achievement that has
    /// not been saved yet.
    /// </summary>
    public static bool GetUnlockedAchievement(string ID)
    {
        Achievement achievement = GetAchievement(ID);
        if (achievement == null)
        {
            Debug.Log("Achievement Manager / Achievement: " + ID + " not found!");
            return false;
        }
        return SaveManager.HasAchievement(achievement);
    }

}
