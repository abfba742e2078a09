using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helpers: the frames a player waits through, and the game's log lines.</summary>
public static class World
{
    public const float Frame = ContainerScene.FrameTime;
    public static readonly List<string> Log = new List<string>();

    static World()
    {
        Application.logMessageReceived += (text, stack, type) => Log.Add(text);
    }

    /// <summary>Builds the container scene with an empty log and runs its first frame, which
    /// asks for the given first level (a name the host builds nothing for gives an empty level).</summary>
    public static ContainerScene Start(bool releaseVersion = false, string level = "Title")
    {
        Log.Clear();
        ContainerScene scene = ContainerScene.Build(releaseVersion);
        scene.Game.NextLevel = level;
        Host.Frame(Frame);
        return scene;
    }

    /// <summary>Waits until the game has loaded a level of the given kind and the container scene
    /// has built it, then runs one frame.</summary>
    public static T Level<T>(ContainerScene scene) where T : LevelManager
    {
        WaitFor(() => scene.LevelManager is T);
        Host.Frame(Frame);
        return (T)scene.LevelManager;
    }

    /// <summary>Starts the game in the Shed and waits until its level has started.</summary>
    public static Shed StartInShed(out ContainerScene scene)
    {
        scene = Start(level: "Shed");
        Level<ShedLevelManager>(scene);
        Wait(0.1f);
        return scene.Shed;
    }

    /// <summary>Builds objects as a scene holds them: awoken once all are wired.</summary>
    public static void Scene(System.Action build) =>
        UnityEngine.SceneManagement.SceneManager.BuildScene("Props", s => build());

    public static T With<T>(string name, params System.Type[] before) where T : Component
    {
        GameObject go = new GameObject(name, before);
        return go.AddComponent<T>();
    }

    /// <summary>Aims from the head (after the app button) instead of the wand.</summary>
    public static void Gaze()
    {
        GvrController.AppButton = true;
        Host.Frame(Frame);
        GvrController.AppButton = false;
        Host.Frame(Frame);
    }

    public static void ClickAt(Vector3 point)
    {
        ContainerScene.AimAt(point);
        Click();
    }

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected:F3} but was {actual:F3}");

    public static void Wait(float seconds) => Host.Run(seconds, Frame);

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    public static bool WaitFor(System.Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0; t < seconds; t += Frame)
        {
            if (condition()) return true;
            Host.Frame(Frame);
        }
        return condition();
    }

    /// <summary>Presses the controller's button for one frame and lets it go the next.</summary>
    public static void Click()
    {
        GvrController.ClickButton = true;
        Host.Frame(Frame);
        GvrController.ClickButton = false;
        Host.Frame(Frame);
    }
}
