/*
 * Reports the achievement chosen in the inspector once, when the component starts.
 */
using UnityEngine;

public class AchievementExample : MonoBehaviour {

    [AchievementProperty]
    public string achievementID;

	// Use this for initialization
	public void Start () {
        AchievementManager.ReportAchievement(achievementID);
    }

}
