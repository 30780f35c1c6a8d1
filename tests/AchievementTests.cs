using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
    /// <summary>
    /// Counts the entries for one ID. A replayed quest therefore shows as 2, not 1.
    /// </summary>
    static int Reports(string appleID) { return Social.reported.Count(r => r.Key == appleID); }

    [Fact]
    public void AFinishedQuestsAchievementIsReportedOnceKeptInTheSaveAndResentAfterSignIn()
    {
        Start();
        Finish("Fox");
        Assert.Equal(1, Reports("achievement.fox"));
        Assert.Equal(new[] { "FOX" }, SaveManager.GetAchievements());
        Assert.Equal("FOX", AchievementManager.GetUnlockedAchievements().Single().ID);
        Assert.True(AchievementManager.GetUnlockedAchievement("FOX"));
        Assert.False(AchievementManager.GetUnlockedAchievement("SEAL"));
        AchievementBridge.OpenGameCenter();

        Start();
        // The saved FOX survives the second Start; clearing here leaves only the reports made
        // after sign-in.
        Social.reported.Clear();
        Assert.Equal(new[] { "FOX" }, SaveManager.GetAchievements());
        var example = new GameObject("Achievement example").AddComponent<AchievementExample>();
        example.achievementID = "SEAL";
        Do("wait 0.1");
        // Signing in resends the saved FOX ahead of the newly reported SEAL, in that order.
        Assert.Equal(new[] { "achievement.fox", "achievement.seal" }, Social.reported.Select(r => r.Key));
    }

    [Fact]
    public void AnUnknownIDSavesAndReportsNothing()
    {
        Start();
        AchievementManager.ReportAchievement("WHALE");
        // Nothing was ever saved, so the list is null rather than empty.
        Assert.Null(SaveManager.GetAchievements());
        Assert.Empty(Social.reported);
    }

    [Fact]
    public void AReplayedQuestIsNotSavedTwice()
    {
        Start();
        Finish("Fox");
        Finish("Fox");
        Assert.Equal(new[] { "FOX" }, SaveManager.GetAchievements());
        // The ID is saved once, but every finish still reports it.
        Assert.Equal(2, Reports("achievement.fox"));
    }

    [Fact]
    public void ASavedIDMissingFromTheAssetIsSkippedOnSignIn()
    {
        Start();
        // GONE is not in the achievement asset: it stays in the save but is never reported, while
        // FOX is resent.
        SaveManager.data.achievements = new[] { "GONE", "FOX" };
        AchievementManager.ReportAchievement("SEAL");
        Assert.Equal(new[] { "achievement.fox", "achievement.seal" }, Social.reported.Select(r => r.Key));
        Assert.Equal(new[] { "GONE", "FOX", "SEAL" }, SaveManager.GetAchievements());

        // Checking an achievement keeps progress not yet saved.
        SaveManager.data.currentLevel = 2;
        Assert.True(AchievementManager.GetUnlockedAchievement("SEAL"));
        Assert.Equal(2, SaveManager.data.currentLevel);
    }

    [Fact]
    public void FinishingMapOneAfterUsingHelpDoesNotReportTheMapAchievement()
    {
        Start();
        // With help used, finishing all three quests still completes the game; only the
        // under_leaves report is withheld, and frog is still reported.
        SaveManager.data.helpSystem.helpUsed = true;
        Finish("Fox");
        Finish("Owl");
        Finish("Frog");
        Assert.True(SaveManager.data.gameCompleted);
        Assert.Equal(0, Reports("achievement.under_leaves"));
        Assert.Equal(1, Reports("achievement.frog"));
    }
}
