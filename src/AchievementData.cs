/*
 * Holds the catalogue of achievements in a resource asset and finds one by its ID. Each
 * Achievement keeps platform-specific IDs beside its own ID, and the asset is loaded on first
 * access and then cached.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class Achievement {

    public string name;
    public string ID;
    public string AppleID;
    public string MacID;
    public string SteamID;
    public string GooglePlayID;
    public bool hidden;
}

public class AchievementAsset : ScriptableObject {

    static AchievementAsset _instance;
    public List<Achievement> achievements;

    public static AchievementAsset Instance {
		get {
			// Resources.Load returns null when no asset named Achievements exists, so the cache
			// stays empty and the next access tries to load again.
			if (_instance == null) {
                _instance = Resources.Load<AchievementAsset>("Achievements");
			}
			return _instance;
		}
	}


    /// <summary>
    /// Linear search by exact ID that returns the first match. Entries that are null or have an
    /// empty ID are skipped, so a null or empty argument never matches and the result is null.
    /// </summary>
    public Achievement GetAchievement(string ID) {
        if (this.achievements == null) {
            return null;
        }
        
        for (int i = 0, l = this.achievements.Count; i < l; i++) {
            var achievement = this.achievements[i];

            if (achievement == null 
                || achievement.ID == null
                || achievement.ID.Length == 0) {
                continue;
            }

            if (achievement.ID == ID) {
                return achievement;
            }
        }

        return null;
    }
}
