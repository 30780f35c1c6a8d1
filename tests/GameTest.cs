using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one process-wide state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes through the host's typed commands, on a save folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected Host host;
    readonly string saveFolder = Path.Combine(Path.GetTempPath(), "hidden-objects-test-" + Guid.NewGuid());

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
        Headless.Reset();
        Social.reported.Clear();
    }

    public void Dispose()
    {
        Headless.Reset();
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
    }

    /// <summary>Starts the program, or starts it again on the same save.</summary>
    protected void Start(params string[] args)
    {
        Headless.Reset();
        host = new Host(args);
        host.Start();
    }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands) host.Execute(command);
    }

    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static T Get<T>(string name) { return Find(name).GetComponent<T>(); }

    protected static bool Clickable(string name) { return Headless.Clickable(Find(name)); }

    protected static string Text(string name) { return Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    protected static int CameraPanel { get { return GameController.Instance.cameraIndex; } }

    /// <summary>The animal's hidden objects that are drawn and not yet found.</summary>
    protected static List<string> Drawn(string animal)
    {
        return Enumerable.Range(0, 6).Select(i => animal + " object " + i).Where(n => Find(n) != null).ToList();
    }

    protected void Open(string animal) { Do("click " + animal, "wait 1"); }

    protected void TakeQuest(string animal) { Do("click " + animal, "wait 2"); }

    protected void FindAll(string animal)
    {
        foreach (var name in Drawn(animal)) Do("click " + name);
        Do("wait 3");
    }

    /// <summary>From the menu: open, take the quest, find everything, confirm and go back.</summary>
    protected void Finish(string animal)
    {
        Open(animal);
        TakeQuest(animal);
        FindAll(animal);
        Do("click " + animal + " label", "wait 1", "click completedButton", "wait 1");
    }
}
