/*
 * Checks panel navigation, zoom and swipes on the main camera, using mouse, key, scroll and pinch
 * commands sent through Do. Results are read from CameraPanel, the camera position and its
 * orthographicSize. InForest opens the Fox level and dismisses the double-click hint first, since
 * the last test shows the hint blocks double-click zoom. Expected values follow the panel layout:
 * the next panel lies 19.2 to the right or 10.8 up, and the orthographic size is 5.4 normally and
 * 2.7 when zoomed.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    void InForest()
    {
        Start();
        Open("Fox");
        Do("click CloseDoubleClickHelp", "wait 1");
    }

    /// <summary>
    /// Drops z, so x and y compare directly with panel offsets.
    /// </summary>
    static Vector2 CameraAt { get { return Find("Main Camera").transform.position; } }

    [Fact]
    public void ButtonsAndKeysMoveBetweenPanelsAndTheFirstMoveStopsTheHighlight()
    {
        Start();
        Do("wait 3");
        // Set after the opening wait, so that the first move can be seen clearing it.
        SaveManager.data.cameraWasNotChanged = true;
        Open("Fox");
        var highlight = UIController.instance.activeButtonAnimator;
        // The left button starts with the highlight animator; the first move swaps it for the
        // normal one.
        Assert.Same(highlight, UIController.instance.leftButton.animator.runtimeAnimatorController);

        Do("click rightButton", "wait 1");
        Assert.Equal(1, CameraPanel);
        Assert.Equal(19.2f, CameraAt.x, 2);
        // Once the camera is on panel 1, the right button is no longer found.
        Assert.Null(Find("rightButton"));
        Assert.Same(UIController.instance.normalButtonAnimator, Get<Animator>("leftButton").runtimeAnimatorController);
        Assert.False(SaveManager.data.cameraWasNotChanged);

        Do("key LeftArrow", "wait 1");
        Assert.Equal(0, CameraPanel);
        // W goes up to panel 2 at y 10.8, and S comes back to panel 0.
        Do("key W", "wait 1");
        Assert.Equal(2, CameraPanel);
        Assert.Equal(10.8f, CameraAt.y, 2);
        Do("key S", "wait 1");
        Assert.Equal(0, CameraPanel);
    }

    [Fact]
    public void DoubleClickZoomsInPansInsideThePanelAndZoomsOut()
    {
        InForest();
        // Two clicks at screen centre zoom to 2.7, half of the normal 5.4.
        Do("mouse down 960 540", "mouse up 960 540", "mouse down 960 540", "mouse up 960 540", "wait 1");
        Assert.Equal(2.7f, Get<Camera>("Main Camera").orthographicSize, 2);
        Assert.Null(Find("rightButton"));

        // While zoomed, six D presses pan to x 4.8 inside the panel. Dragging 200 pixels right and
        // up then moves the camera 1 unit left and 1 down, from 4.8 to 3.8 and from 0 to -1.
        Do("key D 6");
        Assert.Equal(4.8f, CameraAt.x, 2);
        Do("mouse down 960 540", "mouse move 1160 740", "mouse up 1160 740");
        Assert.Equal(3.8f, CameraAt.x, 2);
        Assert.Equal(-1f, CameraAt.y, 2);

        Do("mouse down 960 540", "mouse up 960 540", "mouse down 960 540", "mouse up 960 540", "wait 1");
        // A second double-click restores 5.4, recentres at x 0 and brings the right button back.
        Assert.Equal(5.4f, Get<Camera>("Main Camera").orthographicSize, 2);
        Assert.Equal(0f, CameraAt.x, 2);
        Assert.NotNull(Find("rightButton"));
    }

    [Fact]
    public void ASwipePastTheThresholdMovesOnePanelAndAShortOneSpringsBack()
    {
        InForest();
        // A 600-pixel swipe left moves one panel. The 200-pixel swipe right is too short, so the
        // camera springs back to 19.2.
        Do("mouse down 1400 540", "mouse move 1200 540", "mouse move 1000 540", "mouse move 800 540", "mouse up 800 540", "wait 1");
        Assert.Equal(1, CameraPanel);
        Do("mouse down 500 540", "mouse move 600 540", "mouse move 700 540", "mouse up 700 540", "wait 1");
        Assert.Equal(1, CameraPanel);
        Assert.Equal(19.2f, CameraAt.x, 2);
        // Four scroll steps of -10 move back to panel 0.
        Do("scroll -10 0", "scroll -10 0", "scroll -10 0", "scroll -10 0", "wait 1");
        Assert.Equal(0, CameraPanel);
    }

    [Fact]
    public void NothingMovesTowardASideWithNoPanel()
    {
        InForest();
        // From panel 0, A, DownArrow and a rightward drag all aim at sides with no panel.
        Do("key A", "key DownArrow", "mouse down 500 540", "mouse move 800 540", "mouse move 1100 540", "mouse up 1100 540", "wait 1");
        Assert.Equal(0, CameraPanel);
        Assert.Equal(0f, CameraAt.x, 2);
    }

    [Fact]
    public void APinchFlipsTheZoomOnlyOncePerGesture()
    {
        InForest();
        // Within one gesture the fingers spread from 100 to 900 pixels apart and close again; the
        // zoom flips on only once and stays on.
        Do("pinch 900 540 1000 540", "pinch 700 540 1200 540", "pinch 500 540 1400 540", "pinch 900 540 1000 540", "wait 1");
        Assert.True(UIController.instance.zoomed);
        Do("pinch 500 540 1400 540", "pinch 700 540 1200 540", "pinch 900 540 1000 540", "wait 1");
        Assert.False(UIController.instance.zoomed);
    }

    [Fact]
    public void NoDoubleClickZoomWhileTheHintShowsOrInTheMenu()
    {
        Start();
        Open("Fox");
        // The double-click lands while the hint is up, and again after Escape back to the menu;
        // neither one zooms.
        Do("mouse down 960 540", "mouse up 960 540", "mouse down 960 540", "mouse up 960 540");
        Assert.False(UIController.instance.zoomed);
        Do("click CloseDoubleClickHelp", "key Escape", "wait 1");
        Do("mouse down 960 540", "mouse up 960 540", "mouse down 960 540", "mouse up 960 540");
        Assert.False(UIController.instance.zoomed);
    }
}
