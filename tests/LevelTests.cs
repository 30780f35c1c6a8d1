/*
 * Plays the menu, level and quest flow against saved progress. It opens an animal, takes its
 * quest, finds its drawn objects and confirms, then checks what the menu unlocks. Every test
 * begins from an empty save in its own folder. A second Start reopens the host on that same save,
 * which is how restoring is checked. Assertions read both the scene objects and SaveManager.data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void OpeningAnAnimalSavesItAsCurrentAndLoadsItsScene()
    {
        Start();
        // Owl is still locked, so its click leaves the menu up.
        Do("click Owl", "wait 1");
        Assert.Equal("menu", Scene);

        Open("Fox");
        Assert.Equal("forest", Scene);
        Assert.Equal(GameData.Instance.map1.levels[0].unlockedAnimal, SaveManager.data.currentAnimal);
        Assert.NotNull(Find("QuestionMark(Clone)"));
        Assert.Equal(0, CameraPanel);
    }

    [Fact]
    public void TakingTheQuestShowsTheLabelAndCounterAndDrawsHalfTheObjects()
    {
        Start();
        Open("Fox");
        // Three of the six objects are drawn before the quest is taken, but clicking one then
        // neither counts it nor removes it.
        Assert.Equal(3, Drawn("Fox").Count);
        Do("click " + Drawn("Fox")[0], "wait 3");
        Assert.Equal(3, Drawn("Fox").Count);

        TakeQuest("Fox");
        Assert.Null(Find("QuestionMark(Clone)"));
        Assert.True(Clickable("Fox label"));
        Assert.Equal("0/3", Text("counterLabel"));
        Assert.Equal(1f, Get<CanvasGroup>("counter").alpha);
        // Once the quest is taken, exactly three of the six indexes are saved as ACTIVATED.
        Assert.Equal(3, Enumerable.Range(0, 6).Count(i => SaveManager.data.GetHiddenObjectFoundState(SaveManager.data.currentAnimal, i) == HiddenObjectState.ACTIVATED));
    }

    [Fact]
    public void FindingEveryObjectAndConfirmingCompletesTheQuestAndUnlocksTheNextLevel()
    {
        Start();
        Open("Fox");
        TakeQuest("Fox");
        var drawn = Drawn("Fox");
        Do("click " + drawn[0]);
        Assert.Equal("1/3", Text("counterLabel"));
        Assert.Contains(GameObject.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name.StartsWith("Found"));
        // Clicking the found object again, or clicking another animal, leaves the count at 1/3.
        Do("click " + drawn[0], "click Owl");
        Assert.Equal("1/3", Text("counterLabel"));

        Do("click " + drawn[1], "click " + drawn[2], "wait 3");
        Assert.NotNull(Find("okButtonRenderer"));
        Do("click Fox label", "wait 1");
        Assert.Equal("questCompleted", Get<Animator>("Fox animation").lastTrigger);
        Assert.Equal("questCompleted", Get<Animator>("Flower 1").lastTrigger);
        Assert.True(Clickable("completedButton"));
        // The label click alone raises the level to 1, before completedButton is pressed.
        Assert.Equal(1, SaveManager.data.currentLevel);
    }

    [Fact]
    public void BackInTheMenuTheNextAnimalIsUnlockedAndGrowsIn()
    {
        Start();
        Finish("Fox");
        Assert.Equal("menu", Scene);
        Assert.True(Clickable("Owl"));
        // The newly unlocked Owl grows in with its sound and question mark, while the finished Fox
        // loses its mark.
        Assert.True(Get<AudioSource>("Owl unlock sound").isPlaying);
        Assert.NotNull(Find("Owl question mark"));
        Assert.Null(Find("Fox question mark"));
        Assert.Equal("audioBackToMenuCompleted", MenuController.persistentAudio.clip.name);
    }

    [Fact]
    public void ALevelLeftAndOpenedAgainAfterARestartRestoresItsObjectsAndCount()
    {
        Start();
        Finish("Fox");
        Open("Owl");
        TakeQuest("Owl");
        var drawn = Drawn("Owl");
        Do("click " + drawn[0], "wait 3", "key Escape", "wait 1");
        Assert.Equal("menu", Scene);

        // Starts again on the same save folder, as after quitting.
        Start();
        Open("Owl");
        // Drawn lists indexes in ascending order, so the earlier list without its first entry is
        // what should remain.
        Assert.Equal(drawn.Skip(1), Drawn("Owl"));
        Assert.Equal("1/3", Text("counterLabel"));
        Assert.True(Clickable("Owl label"));
    }

    [Fact]
    public void FinishingAMapsLastLevelCompletesTheMapAndShowsTheRatePrompt()
    {
        Start();
        Finish("Fox");
        Finish("Owl");
        // The rate prompt is checked as console text. Output is captured around the third level
        // and restored before the asserts, so a failing assert cannot leave it redirected.
        var console = System.Console.Out;
        var output = new System.IO.StringWriter();
        System.Console.SetOut(output);
        Finish("Frog");
        System.Console.SetOut(console);
        Assert.Contains("RateBox: Do you like the game?", output.ToString());
        Assert.True(SaveManager.data.gameCompleted);
        Assert.True(Clickable("Fox") && Clickable("Owl") && Clickable("Frog"));
        Assert.Null(Find("Frog question mark"));
        Assert.Contains(Social.reported, r => r.Key == "achievement.under_leaves");

        // Seal and Bear finish the second map, which sets gameCompletedMap2 and leaves the camera
        // on panel 1.
        Finish("Seal");
        Finish("Bear");
        Assert.True(SaveManager.data.gameCompletedMap2);
        Assert.Equal(1, CameraPanel);
    }

    [Fact]
    public void AQuestAlreadySetUpIsRestoredNotDrawnAgain()
    {
        Start();
        Open("Fox");
        var drawn = Drawn("Fox");
        Do("key Escape", "wait 1");
        Open("Fox");
        // Objects are drawn on first opening, before any quest, and the same draw is restored on
        // the next visit.
        Assert.Equal(drawn, Drawn("Fox"));
    }

    [Fact]
    public void ALockedAnimalsQuestAndObjectsStayHidden()
    {
        Start();
        Open("Fox");
        Assert.Null(Find("Owl"));
        Assert.Empty(Drawn("Owl"));
        Assert.False(Clickable("Owl label"));
    }

    [Fact]
    public void InAnotherAnimalsLevelACompletedQuestIsShownCompletedAndCannotBeTaken()
    {
        Start();
        Finish("Fox");
        Open("Owl");
        // Fox, finished earlier, shows as completed at once through questCompletedForce, and its
        // label click does not reactivate the quest.
        Assert.Equal("questCompletedForce", Get<Animator>("Fox animation").lastTrigger);
        Assert.False(Clickable("Fox"));
        Do("click Fox label");
        Assert.False(QuestController.Instance.GetQuest(SaveManager.data.completedAnimals[0]).activated);
    }

    [Fact]
    public void ASecondQuestControllerLeavesTheScenesOwnInCharge()
    {
        Start();
        Open("Fox");
        TakeQuest("Fox");
        var controller = QuestController.Instance;
        new GameObject("Second QuestController").AddComponent<QuestController>();
        // After a frame the first controller is still Instance and still counts finds.
        Do("wait 1");
        Assert.Same(controller, QuestController.Instance);
        Do("click " + Drawn("Fox")[0]);
        Assert.Equal("1/3", Text("counterLabel"));
    }

    [Fact]
    public void AnimalCompletedUnlocksOnlyFromTheCurrentLevelAndOnlyOnce()
    {
        Start();
        var map1 = GameData.Instance.map1;
        // Completing level 1's animal while the current level is 0 changes nothing; level 0's
        // animal raises it to 1.
        SaveManager.AnimalCompleted(GameData.Instance, map1.levels[1].unlockedAnimal);
        Assert.Equal(0, SaveManager.data.currentLevel);
        SaveManager.AnimalCompleted(GameData.Instance, map1.levels[0].unlockedAnimal);
        Assert.Equal(1, SaveManager.data.currentLevel);
        // Rewinding currentLevel and completing the same animal again leaves it at 0, so a repeat
        // completion does not advance.
        SaveManager.data.currentLevel = 0;
        SaveManager.AnimalCompleted(GameData.Instance, map1.levels[0].unlockedAnimal);
        Assert.Equal(0, SaveManager.data.currentLevel);
    }
}
