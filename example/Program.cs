using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// The start: builds the container scene and runs the player loop at 60 frames a second,
/// reading typed controller commands from standard input.
/// </summary>
public static class Program
{
    private const float FrameTime = 1f / 60f;

    public static void Main()
    {
        ContainerScene scene = ContainerScene.Build();
        SceneManager.sceneLoaded += (s, mode) => Console.WriteLine("[Scene] loaded " + s.name);
        SceneManager.sceneUnloaded += s => Console.WriteLine("[Scene] unloaded " + s.name);
        Console.WriteLine("Commands: aim <yaw> <pitch> | click | app | touch <x> <y> | wait <seconds> | quit");
        Host.Frame(FrameTime);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "aim":
                    GvrController.Orientation = Quaternion.Euler(-Number(words, 2), Number(words, 1), 0);
                    Host.Frame(FrameTime);
                    break;
                case "click":
                    Press(v => GvrController.ClickButton = v);
                    break;
                case "app":
                    Press(v => GvrController.AppButton = v);
                    break;
                case "touch":
                    GvrController.TouchPos = new Vector2(Number(words, 1), Number(words, 2));
                    Press(v => GvrController.IsTouching = v);
                    break;
                case "wait":
                    Host.Run(Number(words, 1), FrameTime);
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
            Status(scene);
        }
    }

    // What a player would see and hear after each command.
    private static void Status(ContainerScene scene)
    {
        FxPlayer video = Object.FindObjectOfType<FxPlayer>();
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "[Status] t={0:F2}s level={1} wand={2} video={3} music={4} blackout={5} alpha={6:F2}",
            Time.time, scene.Level.isLoaded ? scene.Level.name : "-", scene.Wand.Enabled ? "on" : "off",
            video == null ? "-" : video.isPlaying() ? "playing" : "stopped",
            scene.Audio.MusicIsPlaying() ? "playing" : "silent",
            scene.Blackout.gameObject.activeSelf ? scene.Blackout.State.ToString() : "hidden",
            scene.Blackout.GetComponent<Renderer>().material.color.a));
    }

    private static void Press(Action<bool> button)
    {
        button(true);
        Host.Frame(FrameTime);
        button(false);
        Host.Frame(FrameTime);
    }

    private static float Number(string[] words, int i) =>
        i < words.Length ? float.Parse(words[i], CultureInfo.InvariantCulture) : 0f;
}
