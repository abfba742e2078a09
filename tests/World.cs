using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helpers: the frames a player waits through, and the game's log lines.</summary>
public static class World
{
    public const float Frame = 1f / 60f;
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

    /// <summary>Builds a level's objects when the game loads it, as its scene would hold them.</summary>
    public static void OnLevel(ContainerScene scene, string name, System.Func<LevelManager> build)
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (s, mode) =>
        {
            if (s.name == name) scene.LevelManager = build();
        };
    }

    /// <summary>A controller describing an animator's states, as the host would.</summary>
    public static RuntimeAnimatorController Animated(GameObject go, params (string state, float length, bool loop)[] states)
    {
        Animator anim = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        anim.runtimeAnimatorController = new RuntimeAnimatorController();
        foreach (var s in states) anim.runtimeAnimatorController.AddState(s.state, s.length, s.loop);
        return anim.runtimeAnimatorController;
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

    /// <summary>Points the controller at a world point, as seen from the main camera.</summary>
    public static void AimAt(Vector3 point)
    {
        GvrController.Orientation = Quaternion.LookRotation(point - Camera.main.transform.position);
        Host.Frame(Frame);
    }

    public static void ClickAt(Vector3 point)
    {
        AimAt(point);
        Click();
    }

    /// <summary>A drawer with the animator states Drawer waits on.</summary>
    public static Drawer Drawer(Vector3 position)
    {
        Drawer drawer = With<Drawer>("Drawer");
        drawer.transform.position = position;
        Animated(drawer.gameObject, ("IdleClosed", 1f, true), ("Opening", 0.5f, false), ("IdleOpen", 1f, true), ("Closing", 0.5f, false))
            .AddTransition("IdleClosed", "Opening", trigger: "Open").AddTransition("Opening", "IdleOpen")
            .AddTransition("IdleOpen", "Closing", trigger: "Close").AddTransition("Closing", "IdleClosed");
        drawer.kAnimator = drawer.GetComponent<Animator>();
        return drawer;
    }

    /// <summary>An instruction scroll with the animator states GenericScroll waits on.</summary>
    public static GenericScroll Scroll(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<MeshRenderer>();
        RuntimeAnimatorController c = Animated(go, ("spellBook_graphorn_idle", 1f, true), ("spellBook_graphorn_hidden", 1f, true),
            ("spellBook_graphorn_appear", 0.3f, false), ("spellBook_graphorn_disappear", 0.3f, false), ("spellBook_graphorn_open", 1f, true),
            ("spellBook_graphorn_full_open", 0.3f, false), ("spellBook_graphorn_half_open", 0.3f, false),
            ("spellBook_graphorn_third_open", 0.3f, false), ("spellBook_graphorn_full_close", 0.3f, false));
        c.AddTransition(null, "spellBook_graphorn_appear", trigger: "Appear").AddTransition("spellBook_graphorn_appear", "spellBook_graphorn_idle")
            .AddTransition(null, "spellBook_graphorn_disappear", trigger: "Disappear").AddTransition("spellBook_graphorn_disappear", "spellBook_graphorn_hidden")
            .AddTransition(null, "spellBook_graphorn_full_open", trigger: "OpenFull").AddTransition("spellBook_graphorn_full_open", "spellBook_graphorn_open")
            .AddTransition(null, "spellBook_graphorn_half_open", trigger: "OpenHalf").AddTransition("spellBook_graphorn_half_open", "spellBook_graphorn_open")
            .AddTransition(null, "spellBook_graphorn_third_open", trigger: "OpenThird").AddTransition("spellBook_graphorn_third_open", "spellBook_graphorn_open")
            .AddTransition(null, "spellBook_graphorn_full_close", trigger: "Close").AddTransition("spellBook_graphorn_full_close", "spellBook_graphorn_idle");
        return go.AddComponent<GenericScroll>();
    }

    /// <summary>A spell gesture traced along a two-segment line from (-0.6, 0.3, 2) to (0.6, 0.3, 2).</summary>
    public static GestureHandler Gesture(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent, true);
        go.transform.position = new Vector3(0, 0.3f, 2.05f);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.1f);
        go.AddComponent<MeshRenderer>();
        GestureHandler g = go.AddComponent<GestureHandler>();
        g.spline = new GameObject(name + "Spline").AddComponent<Spline>();
        g.spline.transform.SetParent(g.transform, true);
        g.spline.Type = Spline.SplineType.Linear;
        g.spline.SplineSpace = Space.World;
        g.spline.Points = new[] { new Vector3(-0.6f, 0.3f, 2), new Vector3(0, 0.3f, 2), new Vector3(0, 0.3f, 2), new Vector3(0.6f, 0.3f, 2) };
        g.Keypoints = new List<float> { 0.5f, 1f };
        for (int i = 0; i < 2; i++)
        {
            EmitParticleOnCurve emitter = new GameObject(name + "Emitter" + i, typeof(ParticleSystem)).AddComponent<EmitParticleOnCurve>();
            emitter.transform.SetParent(g.transform, true);
            emitter.spline = g.spline;
            emitter.startSegment = emitter.endSegment = i;
            g.particleOnCurve.Add(emitter);
        }
        g.hitPointObject = new GameObject("HitPointSphere", typeof(MeshRenderer), typeof(ParticleSystem));
        g.hitPointObject.transform.SetParent(g.transform, true);
        g.SpellTraceAudioSource = g.gameObject.AddComponent<GvrAudioSource>();
        g.SpellCompleteAudioSource = g.gameObject.AddComponent<GvrAudioSource>();
        g.SpellCompleteAudioSource.clip = ContainerScene.Clip("spell_complete");
        return g;
    }

    /// <summary>Traces a gesture from its start to the given fraction of its length, with gaze.</summary>
    public static void Trace(GestureHandler g, float from = 0f, float to = 1f)
    {
        Vector3 a = g.spline.Points[0], b = g.spline.Points[3];
        AimAt(Vector3.Lerp(a, b, from));
        for (int i = 0; i <= 60; i++)
            AimAt(Vector3.Lerp(a, b, from + (to - from) * i / 60f));
    }

    /// <summary>A scene object with a box collider and the given component.</summary>
    public static T Box<T>(string name, Vector3 position, Vector3 size) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
        return go.AddComponent<T>();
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
