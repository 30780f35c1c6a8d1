// Stand-in for Unity's Analytics and Social services (not the services themselves): nothing is
// sent anywhere. Analytics.CustomEvent prints the event and its parameters. Social's sign-in
// succeeds; ReportProgress records and prints the ID and progress and answers true;
// ShowAchievementsUI prints what was reported.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            var parameters = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("Analytics: " + customEventName + parameters);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>Each report, ID and progress, in order.</summary>
        public static readonly List<KeyValuePair<string, double>> reported = new List<KeyValuePair<string, double>>();

        public static SocialPlatforms.LocalUser localUser { get; } = new SocialPlatforms.LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reported.Add(new KeyValuePair<string, double>(achievementID, progress));
            Console.WriteLine("Social: ReportProgress " + achievementID + " " + progress);
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("Social: achievements: " + string.Join(", ", reported.Select(r => r.Key + " " + r.Value).Distinct()));
        }
    }
}
