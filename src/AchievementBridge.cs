using UnityEngine;

public class AchievementBridge : MonoBehaviour {

	/// <summary>
	/// Opens the platform's achievement screen through Unity's Social API.
	/// </summary>
	public static void OpenGameCenter () {
		Debug.Log ("Show achievement UI");
		Social.ShowAchievementsUI ();
	}

    /// <summary>
    /// On successful sign-in, every achievement already in the save is reported again, so unlocks
    /// earned while offline reach the service.
    /// </summary>
    public static void Init()
    {
        // Authenticate and register a ProcessAuthentication callback
        // This call needs to be made before we can proceed to other calls in the Social API
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Gamecenter authentication succesfull");
                var achs = SaveManager.GetAchievements();
                if (achs != null)
                {
                    for (int i = 0; i < achs.Length; i++)
                    {
                        // Null and empty IDs in the saved array are skipped before lookup.
                        if (string.IsNullOrEmpty(achs[i]))
                        {
                            continue;
                        }
                        // Looked up in the asset itself: AchievementManager.GetAchievement would
                        // run Init and sign in again from inside this callback. The lookup
                        // returns null for a saved ID no longer in the asset, and
                        // ReportAchievement skips that null.
                        ReportAchievement(AchievementAsset.Instance.GetAchievement(achs[i]));
                    }
                }
            }
            else {
                Debug.Log("Failed to authenticate");
            }
        });
    }

    /// <summary>
    /// Progress defaults to 100, meaning fully unlocked; nothing is sent unless the local user is
    /// signed in, nor for a null achievement.
    /// </summary>
    public static void ReportAchievement(Achievement achievement, double progress = 100d) {
        if (Social.localUser.authenticated && achievement != null)
        {
            Social.ReportProgress(achievement.AppleID, progress, (bool success) =>
            {
                Debug.Log("Achievement " + achievement.ID + (success ? " reported" : " not reported"));
            });
        }
	}
}
