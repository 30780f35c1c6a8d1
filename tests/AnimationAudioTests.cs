/*
 * Drives a level with Do commands and simulated waits, then checks animation and audio state. It
 * reads dot and leaf transforms, each Animator's lastTrigger, and the AudioSources under
 * AudioAtmosphere and elsewhere. Times and volumes are checked against ranges rather than exact
 * values, because they depend on how much simulated time has elapsed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnimationAudioTests : GameTest
{
    /// <summary>
    /// Collects the sources under AudioAtmosphere. The tests expect two during a cross-fade and one
    /// once it ends.
    /// </summary>
    static AudioSource[] Ambience()
    {
        return Find("AudioAtmosphere").GetComponentsInChildren<AudioSource>();
    }

    [Fact]
    public void CompletingAQuestGrowsTheDotsThenPulsesThemAndFiresTheFlowersInTurn()
    {
        Start();
        Open("Fox");
        var dot = Find("Dot 1").transform;
        var leaf = Find("Leaf 1").transform;
        // Records the starting angle, so that the next assert shows the leaf sways without any
        // input.
        var sway = leaf.localRotation.eulerAngles.z;
        Do("wait 0.5");
        Assert.NotEqual(sway, leaf.localRotation.eulerAngles.z);
        TakeQuest("Fox");
        FindAll("Fox");
        // Until the quest is complete, the dot is scaled to zero.
        Assert.Equal(Vector3.zero, dot.localScale);
        Do("click Fox label", "wait 0.2");
        // At 0.2 s only the first flower has fired, and the dot is partway through growing; the
        // third flower has fired by 1.3 s.
        Assert.Equal("questCompleted", Get<Animator>("Flower 1").lastTrigger);
        Assert.Null(Get<Animator>("Flower 2").lastTrigger);
        Assert.InRange(dot.localScale.x, 0.01f, 0.9f);
        Do("wait 1.1");
        Assert.Equal("questCompleted", Get<Animator>("Flower 3").lastTrigger);
        var sizes = new List<float>();
        // Six samples, 0.5 s apart, over 3 s; a spread above 0.02 shows the grown dot keeps
        // pulsing.
        for (int i = 0; i < 6; i++)
        {
            Do("wait 0.5");
            sizes.Add(dot.localScale.x);
        }
        Assert.True(sizes.Max() - sizes.Min() > 0.02f);

        Do("click completedButton", "wait 1", "click Owl", "wait 1");
        // After leaving through completedButton and opening Owl, the Fox animation receives
        // questCompletedForce rather than questCompleted.
        Assert.Equal("questCompletedForce", Get<Animator>("Fox animation").lastTrigger);
        Do("wait 2");
        Assert.True(Find("Dot 1").transform.localScale.x > 0.5f);
    }

    [Fact]
    public void EnteringALevelCrossFadesTheAmbienceAndTheMenusResumesWhereItLeftOff()
    {
        Start();
        Do("wait 0.5");
        Open("Fox");
        var sources = Ambience();
        Assert.Equal(2, sources.Length);
        Assert.Equal("MenuAtmosphere", sources[0].clip.name);
        // Half a second in, the menu track is fading down and the forest track up. menuAtmoTime
        // holds how far the menu track had played, about 0.5 s.
        Assert.InRange(sources[0].volume, 0.5f, 0.8f);
        Assert.InRange(sources[1].volume, 0.2f, 0.5f);
        var left = SaveManager.data.menuAtmoTime;
        Assert.InRange(left, 0.4f, 0.7f);
        Do("wait 3");
        Assert.Equal("Forest atmosphere", Ambience().Single().clip.name);
        Assert.Equal(1f, Ambience().Single().volume);

        Do("key Escape", "wait 0.3");
        Assert.Equal("MenuAtmosphere", Ambience()[1].clip.name);
        // Back in the menu, the menu track resumes from the saved time, no more than 0.4 s past
        // it.
        Assert.InRange(Ambience()[1].time, left, left + 0.4f);
    }

    [Fact]
    public void AnInterruptedCrossFadeLeavesOneSource()
    {
        Start();
        Open("Fox");
        // Escape one second into the fade starts a fade back while two sources still exist; once
        // it settles, only the playing menu source is left.
        Do("key Escape", "wait 1");
        Assert.Equal(2, Ambience().Length);
        Do("wait 3");
        Assert.Equal("MenuAtmosphere", Ambience().Single(s => s.isPlaying).clip.name);
        Assert.Single(Ambience());
    }

    [Fact]
    public void FoundSoundsPlayEachClipOnceBeforeAnyRepeatsAndTheAmbiencePlaysOnATimer()
    {
        Start();
        Open("Fox");
        var player = QuestController.Instance.foundAudio;
        var played = new List<string>();
        for (int i = 0; i < 30; i++)
        {
            player.PlayRandom();
            // A freshly started source has time 0, which picks out the clip just played from
            // earlier ones still sounding.
            played.Add(Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.clip.name.StartsWith("Found") && s.time == 0f).clip.name);
            Do("wait 0.03");
        }
        // Every block of three holds all three clips, and no clip follows itself, even across
        // block edges.
        for (int round = 0; round < 10; round++) Assert.Equal(3, played.Skip(round * 3).Take(3).Distinct().Count());
        for (int i = 1; i < played.Count; i++) Assert.NotEqual(played[i - 1], played[i]);

        var birds = Object.FindObjectsOfType<AudioSource>().Where(s => s.clip != null && s.clip.name.StartsWith("Bird")).ToList();
        var starts = new List<int>();
        // A start is any bird source in its first 0.05 s. Over 300 frames of 0.03 s, gaps of 59 to
        // 121 frames mean about 1.77 to 3.63 s between starts.
        for (int frame = 0; frame < 300; frame++)
        {
            Do("wait 0.03");
            starts.AddRange(birds.Where(s => s.isPlaying && s.time < 0.05f).Select(s => frame));
        }
        Assert.Equal(3, birds.Count);
        Assert.True(starts.Count >= 3);
        Assert.All(starts.Zip(starts.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 59, 121));
    }

    [Fact]
    public void AOneShotLivesThroughOneSceneLoadOnlyUntilItStops()
    {
        Start();
        Open("Fox");
        TakeQuest("Fox");
        Do("click " + Drawn("Fox")[0]);
        var sound = Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.clip.name.StartsWith("Found"));
        // The one-shot source has no parent.
        Assert.Null(sound.transform.parent);
        Do("key Escape", "wait 0.4");
        Assert.Equal("menu", Scene);
        // The source outlives the change to the menu scene, then is gone once its clip has
        // stopped.
        Assert.True(sound != null);
        Do("wait 1");
        Assert.True(sound == null);
    }
}
