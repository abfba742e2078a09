/*
 * Runs the game from the console. It builds the container scene, optionally sets the first level,
 * logs scene loads and unloads, and runs one frame before reading commands. Each command sets
 * GvrController state and advances the host by whole frames; Status then prints one line of what a
 * player would see and hear. The loop ends on quit, at end of input, or when Host.QuitRequested is
 * set.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// The start: builds the container scene and runs the player loop at 60 frames a second,
/// reading typed controller commands from standard input. An argument names the first level.
/// </summary>
public static class Program
{
    private const float FrameTime = ContainerScene.FrameTime;

    public static void Main(string[] args)
    {
        ContainerScene scene = ContainerScene.Build();
        // Set before the first Host.Frame, so it is already in place when GameManager.Start runs
        // on that frame.
        if (args.Length > 0) scene.Game.NextLevel = args[0];
        SceneManager.sceneLoaded += (s, mode) => Console.WriteLine("[Scene] loaded " + s.name);
        SceneManager.sceneUnloaded += s => Console.WriteLine("[Scene] unloaded " + s.name);
        Console.WriteLine("Commands: look | aim <name> | aim <yaw> <pitch> | trace <name> | twist <degrees> | click | app | touch <x> <y> | wait <seconds> | quit");
        Host.Frame(FrameTime);
        string line;
        // QuitRequested is checked before each read, so a quit raised during the previous command
        // ends the loop without reading further input.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines are skipped without echo or Status.
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "look":
                    // Lists enabled colliders outside the Ignore Raycast layer, the names that aim
                    // and trace accept.
                    Console.WriteLine("[Look] " + string.Join(", ", Object.FindObjectsOfType<Collider>()
                        .Where(c => c.enabled && c.gameObject.layer != LayerMask.NameToLayer("Ignore Raycast")).Select(c => c.name)));
                    break;
                // Taken only when the second word is not a number. A numeric second word, or "aim"
                // alone, falls through to the yaw and pitch case below; "aim" alone aims at yaw 0,
                // pitch 0.
                case "aim" when words.Length > 1 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _):
                    GameObject target = GameObject.Find(words[1]);
                    if (target == null) Console.WriteLine("Nothing called " + words[1]);
                    else ContainerScene.AimAt(target.transform.position);
                    break;
                // "trace" with no name matches no case and is reported as unknown.
                case "trace" when words.Length > 1:
                    GestureHandler gesture = GameObject.Find(words[1])?.GetComponent<GestureHandler>();
                    if (gesture == null) Console.WriteLine("No gesture called " + words[1]);
                    else ContainerScene.Trace(gesture);
                    break;
                case "aim":
                    // Pitch is negated because a positive x rotation turns the view down. For
                    // example, "aim 90 10" faces right and 10 degrees up, then runs one frame.
                    GvrController.Orientation = Quaternion.Euler(-Number(words, 2), Number(words, 1), 0);
                    Host.Frame(FrameTime);
                    break;
                case "twist":
                    // A player's wrist turns about 2 degrees a frame.
                    for (float left = Number(words, 1); Mathf.Abs(left) > 0; left -= Mathf.Clamp(left, -2f, 2f))
                    {
                        GvrController.Orientation *= Quaternion.Euler(0, 0, Mathf.Clamp(left, -2f, 2f));
                        Host.Frame(FrameTime);
                    }
                    break;
                case "click":
                    // Held for one frame and released on the next, so every press takes two
                    // frames.
                    Press(v => GvrController.ClickButton = v);
                    break;
                case "app":
                    Press(v => GvrController.AppButton = v);
                    break;
                case "touch":
                    // Position is set first so the touch starts at that point.
                    GvrController.TouchPos = new Vector2(Number(words, 1), Number(words, 2));
                    Press(v => GvrController.IsTouching = v);
                    break;
                case "wait":
                    Host.Run(Number(words, 1), FrameTime);
                    break;
                case "quit":
                    // Returns without printing Status.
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
        // Picks whichever FxPlayer is found first, from any loaded level.
        FxPlayer video = Object.FindObjectOfType<FxPlayer>();
        // The raycast hit left by the last frame, not a fresh cast.
        Collider pointed = scene.Input.Raycaster.CurrentHitInfo.collider;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "[Status] t={0:F2}s level={1} wand={2} pointer={7} vo={8} video={3} music={4} blackout={5} alpha={6:F2}",
            Time.time, scene.Level.isLoaded ? scene.Level.name : "-", scene.Wand.Enabled ? "on" : "off",
            video == null ? "-" : video.isPlaying() ? "playing" : "stopped",
            scene.Audio.MusicIsPlaying() ? "playing" : "silent",
            scene.Blackout.gameObject.activeSelf ? scene.Blackout.State.ToString() : "hidden",
            scene.Blackout.GetComponent<Renderer>().material.color.a, pointed != null ? pointed.name : "-",
            scene.VO.VOHasPlayed(scene.VO.GetLastVOPlayed()) ? scene.VO.GetLastVOPlayed().ToString() : "-"));
    }

    private static void Press(Action<bool> button)
    {
        button(true);
        // The frame after pressing lets the press be seen, and the frame after releasing lets the
        // release be seen.
        Host.Frame(FrameTime);
        button(false);
        Host.Frame(FrameTime);
    }

    /// <summary>
    /// A missing word reads as 0. A present word that is not a number makes float.Parse throw a
    /// FormatException, which nothing here catches.
    /// </summary>
    private static float Number(string[] words, int i) =>
        i < words.Length ? float.Parse(words[i], CultureInfo.InvariantCulture) : 0f;
}
