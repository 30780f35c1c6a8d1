/*
 * Checks a first start from an empty save and a later start on the same save. It also covers a
 * save file that is empty or cut short.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void MenuShowsTheUnlockedAnimalsGrowsTheNewOnesInAndPansToTheSecondMapOnce()
    {
        // A fresh start unlocks the first animal of each map and grows them in from below half
        // scale. It shows panel 1, then pans to panel 0 after 3 seconds. The second start neither
        // replays the sound nor pans again.
        Start();
        Assert.Equal("menu", Scene);
        Assert.True(Clickable("Fox") && Clickable("Seal"));
        Assert.False(Clickable("Owl") || Clickable("Frog") || Clickable("Bear"));
        Assert.True(Get<AudioSource>("Fox unlock sound").isPlaying && Get<AudioSource>("Seal unlock sound").isPlaying);
        Assert.True(Find("Fox").transform.localScale.x < 0.5f);
        Assert.Equal(1, CameraPanel);

        Do("wait 3");
        Assert.Equal(0, CameraPanel);
        Assert.Equal(1f, Find("Fox").transform.localScale.x, 3);

        Start();
        Assert.False(Get<AudioSource>("Fox unlock sound").isPlaying);
        Assert.Equal(0, CameraPanel);
        Do("key Escape");
        Assert.True(Headless.quit);
    }

    [Fact]
    public void AnEmptyOrUnreadableSaveStartsOverFromTheDefaults()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // An empty file and a truncated JSON object each give the default progress.
        foreach (var content in new[] { "", "{\"currentLevel\":" })
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "saveData.json"), content);
            Start();
            Assert.True(Clickable("Fox") && Clickable("Seal"));
            Assert.False(Clickable("Owl"));
            Open("Fox");
            Assert.Equal("forest", Scene);
        }
    }
}
