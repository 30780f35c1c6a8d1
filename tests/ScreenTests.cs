/*
 * Checks the menu's side screens and the switches given at start: about, reset, the double click
 * hint and a hand-built menu scene button, then the cheat, fps, test mode and web demo options.
 * Each switch is a Start argument naming a field and its value, and a level is then played to see
 * what it changes.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
    [Fact]
    public void AboutShowsTheVersionAndClosesOnItsButtonEscapeOrPause()
    {
        Start();
        // Each of the three ways of closing is tried in turn, reopening from the menu each time.
        foreach (var close in new[] { "click Close", "key Escape", "key Pause" })
        {
            Do("click OpenAbout", "wait 1");
            Assert.Equal("about", Scene);
            Assert.Equal("v1.1.0", Text("versionText"));
            Do(close, "wait 1");
            Assert.Equal("menu", Scene);
        }
    }

    [Fact]
    public void ResetDeletesTheSaveAndStartsOverWhileCloseLeavesIt()
    {
        Start();
        Finish("Fox");
        Do("click OpenReset", "wait 1", "click Close", "wait 1");
        // Close leaves the save alone, so the level reached by finishing Fox stays at 1.
        Assert.Equal(1, SaveManager.data.currentLevel);

        // Reset returns to the menu at level 0, with Owl locked again and Fox growing in anew.
        Do("click OpenReset", "wait 1", "click ResetProgress", "wait 1");
        Assert.Equal("menu", Scene);
        Assert.Equal(0, SaveManager.data.currentLevel);
        Assert.False(Clickable("Owl"));
        Assert.True(Get<AudioSource>("Fox unlock sound").isPlaying);

        Finish("Fox");
        // Here ResetProgress is clicked straight from the menu without opening the reset screen.
        // It still locks Owl and leaves the camera on panel 1, as on a first start.
        Do("click ResetProgress", "wait 1");
        Assert.False(Clickable("Owl"));
        Assert.Equal(1, CameraPanel);
    }

    [Fact]
    public void AMenuSceneButtonLoadsItsSceneAndShowsItsMark()
    {
        Start();
        var go = new GameObject("Forest button");
        // The collider gives the click something to hit. The marks are separate objects, so
        // SetCompleted can show one and hide the other.
        go.AddComponent<Collider2D>();
        var button = go.AddComponent<MenuSceneButton>();
        button._animator = go.AddComponent<Animator>();
        button.checkMark = new GameObject("Check mark");
        button.exclamationMark = new GameObject("Exclamation mark");
        button.gameScene = Resources.Load<GameScene>("Forest");
        button.SetCompleted(true);
        Assert.NotNull(Find("Check mark"));
        Assert.Null(Find("Exclamation mark"));
        button.SetCompleted(false);
        Assert.Null(Find("Check mark"));

        // Pressing plays Pressed and clears menuOpenedForFirstTime at once, while the scene loads
        // only after the wait.
        Do("click Forest button");
        Assert.Equal("Pressed", button._animator.lastState);
        Assert.False(SaveManager.data.menuOpenedForFirstTime);
        Do("wait 1");
        Assert.Equal("forest", Scene);
    }

    [Fact]
    public void TheDoubleClickHintShowsUntilClosedAndNeverAgain()
    {
        Start();
        Open("Fox");
        Assert.NotNull(Find("doubleClickHelp"));
        Do("click CloseDoubleClickHelp", "key Escape", "wait 1");
        Open("Fox");
        Assert.Null(Find("doubleClickHelp"));
    }

    [Fact]
    public void TheCheatButtonFindsEveryDrawnObjectOnceTheQuestIsTaken()
    {
        Start("UIController.enableCheatButton=true");
        Open("Fox");
        Do("click cheatButton", "wait 3");
        // Before the quest the cheat finds nothing; after it, every drawn object is found and
        // counted.
        Assert.Equal(3, Drawn("Fox").Count);
        TakeQuest("Fox");
        Do("click cheatButton", "wait 3");
        Assert.Empty(Drawn("Fox"));
        Assert.Equal("3/3", Text("counterLabel"));
    }

    [Fact]
    public void TheFpsDisplayShowsOnlyWhenSwitchedOn()
    {
        Start();
        Open("Fox");
        Assert.Null(Find("fpsDisplay"));
        Start("GameController.showFpsDisplay=true");
        Open("Fox");
        Assert.Equal("30 FPS", Text("text"));
    }

    [Fact]
    public void TestModeOpensItsLevelWithAllObjectsAndLeavesTheSavedLevel()
    {
        Start("MenuController.testMode=true", "MenuController.testLevelIndex=1", "GameController.testMode=true",
            "GameController.testLevelIndex=1", "GameController.testShowAllHiddenObjects=true");
        // Test mode unlocks Owl on a fresh save and draws all six objects, yet finishing Owl
        // leaves the saved level at 0.
        Assert.True(Clickable("Owl"));
        Open("Owl");
        Assert.Equal(6, Drawn("Owl").Count);
        TakeQuest("Owl");
        FindAll("Owl");
        Do("click Owl label", "wait 1");
        Assert.Equal(0, SaveManager.data.currentLevel);
    }

    [Fact]
    public void TheWebDemoDrawsAllObjectsSavesNoneAndShowsThePromo()
    {
        Start("QuestController.webGlDemo=true");
        Open("Fox");
        Assert.Equal(6, Drawn("Fox").Count);
        Assert.Null(Find("closeButton"));
        TakeQuest("Fox");
        FindAll("Fox");
        // The web demo draws all six objects, writes no object state and shows the promo panel in
        // place of completedButton.
        Assert.Equal(HiddenObjectState.NONE, SaveManager.data.GetHiddenObjectFoundState(SaveManager.data.currentAnimal, 0));
        Do("click Fox label", "wait 1");
        Assert.NotNull(Find("promoPanel"));
        Assert.Null(Find("completedButton"));
    }
}
