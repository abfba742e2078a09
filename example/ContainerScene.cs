/*
 * Builds the container scene's objects and each level's objects by hand, setting the references,
 * listeners and tags that a scene would otherwise hold. Build resets the host and subscribes
 * OnSceneLoaded before it builds the container. From then on, each level load passes through
 * OnSceneLoaded, which records the scene, builds that level's manager by scene name and gives it a
 * default ambience. The static helpers (Make, Box, Animated, Clip) create components, colliders,
 * animator state tables and blank clips for this class and for Enclosures. Trace and AimAt turn
 * the controller's orientation and advance the host one frame at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part for the container scene: builds the objects the scene holds, wired as
/// the scene wires them (inspector references, event listeners, tags), and answers sceneLoaded
/// for every level the game loads by building its objects (the Shed and the Courtyard and
/// enclosures in Shed.cs and Enclosures.cs). The start and the tests both build the game through this.
/// </summary>
public class ContainerScene
{
    /// <summary>
    /// One frame at 60 frames a second, about 0.0167 s. Program reuses it, so typed commands and
    /// AimAt step the host at the same rate.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// These references are assigned by BuildObjects, which Build passes to SceneManager.BuildScene
    /// as the container's builder. Program.Status reads several of them after every command.
    /// </summary>
    public GameManager Game;
    public BaseFramework Framework;
    public InputManager Input;
    public PlayerManager Player;
    public GvrController Controller;
    public ArmModel Arm;
    public Camera Camera;
    public BlackoutShaderController Blackout;
    public Wand Wand;
    public PointerController Pointer;
    public WandFlow Flow;
    public PivotManager Pivots;
    public AudioManager Audio;
    public MusicManager Music;
    public AmbientQuadSource Ambient;
    public WandAudio WandAudio;
    public VOManager VO;
    public LocalisationManager Localisation;
    public AudioMixer Mixer;

    /// <summary>The level scene last built, and its level manager.</summary>
    public Scene Level;
    /// <summary>
    /// Reset to null on every load. It stays null when the scene name matches no case in
    /// OnSceneLoaded.
    /// </summary>
    public LevelManager LevelManager;
    /// <summary>The Shed's parts, once the Shed is built.</summary>
    public Shed Shed;

    /// <summary>Empties the world and builds the container scene as the active scene, with the
    /// controller connected; the first frame runs GameManager.Start.</summary>
    public static ContainerScene Build(bool releaseVersion = false)
    {
        // Reset runs first so that objects from an earlier Build do not remain next to the new
        // ones.
        Host.Reset();
        ContainerScene s = new ContainerScene();
        GvrController.State = GvrConnectionState.Connected;
        // Subscribed before the container scene is built. If building the container raises
        // sceneLoaded, the name "ContainerScene" matches no case, so no level manager or ambience
        // is made for it.
        SceneManager.sceneLoaded += s.OnSceneLoaded;
        // The lambda ignores the scene it is handed and only forwards releaseVersion to
        // BuildObjects.
        Scene container = SceneManager.BuildScene("ContainerScene", _ => s.BuildObjects(releaseVersion));
        SceneManager.SetActiveScene(container);
        return s;
    }

    /// <summary>A blank clip, as a scene would reference one.</summary>
    public static AudioClip Clip(string name, float seconds = 1f) =>
        AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);

    /// <summary>A level's ambience in its plainest form: four blank quad clips and the given random sounds.</summary>
    public static AmbientData Ambience(params RandomSpatializedAudio[] random) => new AmbientData
    {
        ambientQuadData = new AmbientQuadData
        {
            north = Clip("north"), east = Clip("east"), south = Clip("south"), west = Clip("west"),
            fadeInTime = 1f, fadeOutTime = 1f, ambientMixLevel = -3f
        },
        randomizedSpatializedAudio = random
    };

    /// <summary>A random spatialised sound with one blank clip, played each second on a sphere
    /// of radius 5 around the centre, at azimuth 90 and the given elevation.</summary>
    public static RandomSpatializedAudio Random3D(Vector3 center, float elevation)
    {
        RandomSpatializedAudio random = Make<RandomSpatializedAudio>("RandomAudio");
        random.transform.position = center;
        // Equal minimum and maximum delays remove any randomness from the interval. The equal
        // azimuth and elevation bounds below likewise pin the sound to one point on the sphere.
        random.minDelay = random.maxDelay = 1f;
        random.shapeRadius = 5f;
        // A single entry with weight 1 is the only choice the random pick can make.
        random.randomizedSphereAudio = new[]
        {
            new RandomizedAudioSphereData { audioClip = Clip("bird"), randomWeight = 1f, minAzimuth = 90, maxAzimuth = 90, minElevation = elevation, maxElevation = elevation },
        };
        return random;
    }

    /// <summary>
    /// With no parent the object stays at the scene root. SetParent with worldPositionStays false
    /// keeps the identity local transform, so a new child sits exactly at its parent's origin.
    /// </summary>
    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The order of steps matters wherever a later line uses an earlier object. Camera comes before
    /// Blackout, Wand before its pivot, spinner and tip, the tip before Pointer and Flow,
    /// Localisation before Audio, and Audio before the Music, Ambient and VO children.
    /// </summary>
    private void BuildObjects(bool releaseVersion)
    {
        Framework = Make<BaseFramework>("BaseFramework");
        Framework.tag = "BASE_FRAMEWORK";
        Framework.IsReleaseVersion = releaseVersion;
        // Most objects hang under this root. The three hand pivots and DeferredLight are created
        // without a parent and stay at the scene root.
        Transform root = Framework.transform;

        // AimAt reads Camera.main for its head origin, and Camera.main finds the camera by the
        // MainCamera tag set on the next line.
        Camera = Make<Camera>("Main Camera", root);
        Camera.tag = "MainCamera";
        Blackout = Make<BlackoutShaderController>("Blackout Sphere", Camera.transform);
        // Program.Status reads this object's Renderer material alpha, so the renderer must exist.
        // The object starts inactive, which Status reports as "hidden".
        Blackout.gameObject.AddComponent<MeshRenderer>();
        Blackout.gameObject.SetActive(false);

        Game = Make<GameManager>("GameManager", root);
        Game.BlackoutController = Blackout;

        Controller = Make<GvrController>("GvrControllerMain", root);
        Arm = Controller.gameObject.AddComponent<ArmModel>();

        Pivots = Make<PivotManager>("Pivots", root);
        // These pivots are plain objects at the world root. ScrollPivot is placed at world
        // position (0.2, -0.3, 0.5), not relative to the framework.
        Pivots.LeftHandPivot = new GameObject("LeftHandPivot");
        Pivots.RightHandPivot = new GameObject("RightHandPivot");
        Pivots.ScrollPivot = new GameObject("ScrollPivot");
        Pivots.ScrollPivot.transform.position = new Vector3(0.2f, -0.3f, 0.5f);

        Wand = Make<Wand>("Wand", root);
        // The levitate pivot is a child of the wand, 0.8 along its local z, so it moves with the
        // wand.
        Pivots.WandLevitatePivot = new GameObject("WandLevitatePivot");
        Pivots.WandLevitatePivot.transform.SetParent(Wand.transform, false);
        Pivots.WandLevitatePivot.transform.localPosition = new Vector3(0, 0, 0.8f);
        Wand.gameObject.AddComponent<WandFloater>();
        Wand.Renderers = new Renderer[] { Wand.gameObject.AddComponent<MeshRenderer>() };
        // The spinner is under the root rather than the wand and starts inactive, together with
        // its Icon child.
        Wand.Spinner = Make<DaydreamSpinner>("DaydreamSpinner", root);
        Wand.Spinner.Icon = new GameObject("Icon");
        Wand.Spinner.Icon.transform.SetParent(Wand.Spinner.transform, false);
        Wand.Spinner.gameObject.SetActive(false);
        Wand.kWindParticles = new GameObject("WindParticles");
        Wand.kWindParticles.transform.SetParent(Wand.transform, false);
        Wand.kWindParticles.AddComponent<ParticleSystem>();
        // The tip sits 0.3 ahead of the wand on local z. The same object is handed to Pointer (as
        // parent), Flow and Player.
        GameObject tip = new GameObject("WandTip");
        tip.transform.SetParent(Wand.transform, false);
        tip.transform.localPosition = new Vector3(0, 0, 0.3f);

        // The pointer and its tip effect are children of the wand tip and follow it. The hit
        // effect and the light are placed under the root instead.
        Pointer = Make<PointerController>("Pointer", tip.transform);
        Pointer.kRayEffect = Make<PointerRay>("PointerRay", Pointer.transform);
        Pointer.kRayEffect.kBeamGeo = Pointer.kRayEffect.gameObject.AddComponent<MeshRenderer>();
        Pointer.kHitEffect = Make<PointerTarget>("PointerTarget", root);
        Pointer.kHitEffect.kTrail = Pointer.kHitEffect.gameObject.AddComponent<TrailRenderer>();
        Pointer.kHitEffect.kInteractionParticles = Make<ParticleSystem>("InteractionParticles", Pointer.kHitEffect.transform);
        Pointer.kHitEffect.kInteractionParticles.gameObject.AddComponent<ParticleSystemRenderer>();
        Pointer.kTipEffect = Make<PointerTip>("PointerTip", tip.transform);
        Pointer.kLight = Make<AdditiveLight>("PointerLight", root);
        Pointer.kLight.tag = "POINTER_LIGHT";

        Flow = Make<WandFlow>("WandFlow", root);
        Flow.gameObject.AddComponent<TrailRenderer>();
        Flow.gameObject.AddComponent<ParticleSystem>();
        Flow.WandTip = tip;
        Flow.wand = Wand;

        // No field keeps this object; its tag is the only way to reach it.
        GameObject deferred = new GameObject("DeferredLight");
        deferred.tag = "DEFERRED_LIGHT";
        deferred.AddComponent<MeshRenderer>();

        // Input and Player share the object named "Player".
        Input = Make<InputManager>("Player", root);
        Input.Controller = Controller;
        Input.HandPivot = Pivots.RightHandPivot;
        Player = Input.gameObject.AddComponent<PlayerManager>();
        Player.PlayerWand = Wand;
        Player.PlayerCursor = Pointer;
        Player.flow = Flow;
        Player.wandTip = tip;
        // The connect and disconnect events go to PlayerManager. The error event is routed back to
        // InputManager's own handler.
        Input.OnGvrControllerConnected.AddListener(Player.OnControllerConnected);
        Input.OnGvrControllerDisconnected.AddListener(Player.OnControllerDisconnected);
        Input.OnGvrControllerError.AddListener(Input.OnControllerError);

        Localisation = Make<LocalisationManager>("LocalisationManager", root);
        Localisation.tag = "LOCALISATION_MANAGER";

        // One mixer with four quad-volume groups, one per compass direction, matching the north,
        // east, south and west clips that Ambience builds. AudioManager and AmbientQuadSource
        // share this mixer.
        Mixer = new AudioMixer("Master", "Master/Voiceover", "Master/Music", "Master/Apparate",
            "Master/Ambient", "Master/Ambient/Quad Volume/North", "Master/Ambient/Quad Volume/South",
            "Master/Ambient/Quad Volume/East", "Master/Ambient/Quad Volume/West");
        Audio = Make<AudioManager>("AudioManager", root);
        Audio.masterMixer = Mixer;
        Audio.localisationManager = Localisation;
        Audio.apparateDepart = Clip("apparate_depart");
        Audio.apparateArrive = Clip("apparate_arrive");
        Audio.puzzleSuccess = Clip("puzzle_success");
        // Music, Ambient and VO are children of the audio manager's object. WandAudio is parented
        // to the wand instead.
        Music = Make<MusicManager>("MusicManager", Audio.transform);
        // Each 3 s clip holds 24000 samples.
        Music.introMusic.music = Clip("music_intro", 3f);
        Music.outroMusic.music = Clip("music_outro", 3f);
        Audio.musicManager = Music;
        Ambient = Make<AmbientQuadSource>("AmbientQuadSource", Audio.transform);
        Ambient.playerCamera = Camera;
        Ambient.ambientMixer = Mixer;
        Audio.ambientQuadSource = Ambient;
        WandAudio = Make<WandAudio>("WandAudio", Wand.transform);
        // Hover sound plays on a source on WandAudio's own object, and spell sounds on a separate
        // child source, so the two can play at once.
        WandAudio.hoverSource = WandAudio.gameObject.AddComponent<GvrAudioSource>();
        WandAudio.spellSource = Make<GvrAudioSource>("SpellSource", WandAudio.transform);
        WandAudio.hoverClip = Clip("wand_hover");
        WandAudio.spellClips = new[] { Clip("spell_1"), Clip("spell_2") };
        Audio.wandAudio = WandAudio;
        VO = Make<VOManager>("VOManager", Audio.transform);
        VO.audioManager = Audio;
        VO.localisationManager = Localisation;
    }

    /// <summary>
    /// The load mode is ignored. Level records every loaded scene, including names that match no
    /// case below.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Level = scene;
        LevelManager = null;
        switch (scene.name)
        {
            case "Title":
                TitleLevelManager title = Make<TitleLevelManager>("TitleLevelManager");
                title.fxPlayer = Make<FxPlayer>("TitleVideo");
                title.fxPlayer.path = "Title.y4m";
                title.fxPlayer.target = title.fxPlayer.gameObject.AddComponent<MeshRenderer>();
                LevelManager = title;
                break;
            case "Menu":
                LevelManager = Make<MenuLevelManager>("MenuLevelManager");
                break;
            case "Bedroom":
                LevelManager = Bedroom();
                break;
            case "Shed":
                // A new Shed replaces the field on each Shed load, so the field always describes
                // the latest Shed.
                Shed = new Shed();
                LevelManager = Shed.Build();
                break;
            case "Courtyard":
                LevelManager = Enclosures.Courtyard();
                break;
            case "GraphornEnclosure":
                LevelManager = Enclosures.Graphorn();
                break;
            case "ErumpentEnclosure":
                LevelManager = Enclosures.Erumpent();
                break;
            case "ThunderbirdEnclosure":
                LevelManager = Enclosures.Thunderbird();
                break;
            case "EndTag":
                EndTagLevelManager endTag = Make<EndTagLevelManager>("EndTagLevelManager");
                endTag.player = Make<FxPlayer>("EndTagVideo");
                endTag.player.path = "EndTag.y4m";
                endTag.player.target = endTag.player.gameObject.AddComponent<MeshRenderer>();
                LevelManager = endTag;
                break;
        }
        // Every level built by the switch, Title and Menu included, gets the same ambience: four
        // blank quad clips and one bird at the origin with elevation 30.
        if (LevelManager != null) LevelManager.ambientAudioData = Ambience(Random3D(Vector3.zero, 30f));
    }

    private static BedroomLevelManager Bedroom()
    {
        // The suitcase is at (0, 0, 2) with a 1 by 1 by 1 collider the pointer can hit.
        Suitcase suitcase = Box<Suitcase>("Suitcase", new Vector3(0, 0, 2), new Vector3(1, 1, 1));
        // Idle loops until the OpenCase trigger. Opening runs 1 s and then passes to
        // SuitcaseOpened without a trigger. SkipToOpen jumps straight to SuitcaseOpened from any
        // state. The Opening state also carries a SuitcaseOpenStart event at time 0.
        Animated(suitcase.gameObject, ("Idle", 1f, true), ("Opening", 1f, false), ("SuitcaseOpened", 1f, true))
            .AddTransition("Idle", "Opening", trigger: "OpenCase")
            .AddTransition("Opening", "SuitcaseOpened")
            .AddTransition(null, "SuitcaseOpened", trigger: "SkipToOpen")
            ["Opening"].AddEvent(0f, "SuitcaseOpenStart");
        SuitcaseGlow glow = ContainerScene.Make<SuitcaseGlow>("Glow");
        glow.kSuitcaseLidBone = new GameObject("Lid");
        // The lid bone is rotated 60 degrees about x, at the world root.
        glow.kSuitcaseLidBone.transform.rotation = Quaternion.Euler(60, 0, 0);
        GlowLight glowLight = ContainerScene.Make<GlowLight>("GlowLight");
        glowLight.gameObject.AddComponent<Light>();
        // The spot light is a separate object with its own Light, apart from the Light on the
        // GlowLight object.
        glowLight.spotLight = new GameObject("Spot", typeof(Light));
        suitcase.GlowEffect = glow;
        suitcase.suitCaseGlowLight = glowLight;

        BedroomLevelManager bedroom = ContainerScene.Make<BedroomLevelManager>("BedroomLevelManager");
        // The suitcase and the bedroom manager refer to each other. Both also reference the same
        // glow.
        suitcase.manager = bedroom;
        bedroom.BedroomSuitcase = suitcase;
        bedroom.GlowEffect = glow;
        bedroom.godRayFade = ContainerScene.Make<GodRayFade>("GodRays");
        bedroom.godRayFade.particles = bedroom.godRayFade.gameObject.AddComponent<ParticleSystem>();
        // The bedroom has its own blackout object, separate from the container's Blackout that
        // Status reports.
        bedroom.BlackoutController = ContainerScene.Make<BlackoutShaderController>("BedroomBlackout");
        bedroom.BlackoutController.gameObject.AddComponent<MeshRenderer>();
        bedroom.helpIcon = ContainerScene.Make<FxPlayer>("HelpIcon");
        // The help icon reuses the title video's path.
        bedroom.helpIcon.path = "Title.y4m";
        bedroom.helpIcon.target = bedroom.helpIcon.gameObject.AddComponent<MeshRenderer>();
        bedroom.tintColour = Color.white;
        return bedroom;
    }

    /// <summary>A controller describing an animator's states, as the host would.</summary>
    public static RuntimeAnimatorController Animated(GameObject go, params (string state, float length, bool loop)[] states)
    {
        // Reuses an Animator if the object has one, but always installs a fresh controller. A
        // second call on the same object therefore drops the states added by the first.
        Animator anim = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        anim.runtimeAnimatorController = new RuntimeAnimatorController();
        // Each tuple becomes one state with its length in seconds and a loop flag. The controller
        // is returned so callers can chain transitions onto it.
        foreach (var s in states) anim.runtimeAnimatorController.AddState(s.state, s.length, s.loop);
        return anim.runtimeAnimatorController;
    }

    /// <summary>A drawer with the animator states Drawer waits on.</summary>
    public static Drawer Drawer(Vector3 position)
    {
        Drawer drawer = Make<Drawer>("Drawer");
        drawer.transform.position = position;
        // IdleClosed goes to Opening (0.5 s) on the Open trigger, then to IdleOpen by itself.
        // IdleOpen goes to Closing (0.5 s) on Close, then back to IdleClosed. An Open trigger
        // while IdleOpen has no transition to follow.
        Animated(drawer.gameObject, ("IdleClosed", 1f, true), ("Opening", 0.5f, false), ("IdleOpen", 1f, true), ("Closing", 0.5f, false))
            .AddTransition("IdleClosed", "Opening", trigger: "Open").AddTransition("Opening", "IdleOpen")
            .AddTransition("IdleOpen", "Closing", trigger: "Close").AddTransition("Closing", "IdleClosed");
        // Read after Animated, which is what adds the Animator.
        drawer.kAnimator = drawer.GetComponent<Animator>();
        return drawer;
    }

    /// <summary>An instruction scroll with the animator states GenericScroll waits on.</summary>
    public static GenericScroll Scroll(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<MeshRenderer>();
        // Two resting loops (idle, hidden), one open loop, and six 0.3 s one-shot transitions.
        RuntimeAnimatorController c = Animated(go, ("spellBook_graphorn_idle", 1f, true), ("spellBook_graphorn_hidden", 1f, true),
            ("spellBook_graphorn_appear", 0.3f, false), ("spellBook_graphorn_disappear", 0.3f, false), ("spellBook_graphorn_open", 1f, true),
            ("spellBook_graphorn_full_open", 0.3f, false), ("spellBook_graphorn_half_open", 0.3f, false),
            ("spellBook_graphorn_third_open", 0.3f, false), ("spellBook_graphorn_full_close", 0.3f, false));
        // Each trigger enters its 0.3 s one-shot from any state, which then falls through to a
        // loop by itself. Appear and Close end in idle, Disappear ends in hidden, and the three
        // Open triggers end in open.
        c.AddTransition(null, "spellBook_graphorn_appear", trigger: "Appear").AddTransition("spellBook_graphorn_appear", "spellBook_graphorn_idle")
            .AddTransition(null, "spellBook_graphorn_disappear", trigger: "Disappear").AddTransition("spellBook_graphorn_disappear", "spellBook_graphorn_hidden")
            .AddTransition(null, "spellBook_graphorn_full_open", trigger: "OpenFull").AddTransition("spellBook_graphorn_full_open", "spellBook_graphorn_open")
            .AddTransition(null, "spellBook_graphorn_half_open", trigger: "OpenHalf").AddTransition("spellBook_graphorn_half_open", "spellBook_graphorn_open")
            .AddTransition(null, "spellBook_graphorn_third_open", trigger: "OpenThird").AddTransition("spellBook_graphorn_third_open", "spellBook_graphorn_open")
            .AddTransition(null, "spellBook_graphorn_full_close", trigger: "Close").AddTransition("spellBook_graphorn_full_close", "spellBook_graphorn_idle");
        // GenericScroll is added last, after the renderer and the animator already exist on the
        // object.
        return go.AddComponent<GenericScroll>();
    }

    /// <summary>A spell gesture traced along a two-segment line from (-0.6, 0.3, 2) to (0.6, 0.3, 2).</summary>
    public static GestureHandler Gesture(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // The object is made inactive before anything is added, so its components do not run until
        // something activates it.
        go.SetActive(false);
        go.transform.SetParent(parent, true);
        // The collider is centred at (0, 0.3, 2.05) with size 2 by 1 by 0.1, spanning x from -1 to
        // 1 and z from 2.0 to 2.1. The spline at z 2 lies on its near face, well inside its x
        // range.
        go.transform.position = new Vector3(0, 0.3f, 2.05f);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.1f);
        go.AddComponent<MeshRenderer>();
        GestureHandler g = go.AddComponent<GestureHandler>();
        g.spline = new GameObject(name + "Spline").AddComponent<Spline>();
        g.spline.transform.SetParent(g.transform, true);
        g.spline.Type = Spline.SplineType.Linear;
        g.spline.SplineSpace = Space.World;
        // The middle point appears twice, splitting the line at x 0 into halves of 0.6 each. That
        // is why the keypoints fall at 0.5 and 1 of the length.
        g.spline.Points = new[] { new Vector3(-0.6f, 0.3f, 2), new Vector3(0, 0.3f, 2), new Vector3(0, 0.3f, 2), new Vector3(0.6f, 0.3f, 2) };
        g.Keypoints = new List<float> { 0.5f, 1f };
        // One emitter per half. Emitter i starts and ends on segment i, so each draws particles
        // only over its own half.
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
        // Only the completion source gets a clip; the trace source is left without one.
        g.SpellCompleteAudioSource.clip = Clip("spell_complete");
        return g;
    }

    /// <summary>Traces a gesture from its start to the given fraction of its length, as a player sweeps the controller along it.</summary>
    public static void Trace(GestureHandler g, float from = 0f, float to = 1f)
    {
        // Only the first and last points are used, which works because all four lie on one
        // straight line at y 0.3, z 2.
        Vector3 a = g.spline.Points[0], b = g.spline.Points[3];
        // The first aim and the loop's i = 0 both point at the start, so the pointer rests there
        // for two frames. A full trace takes 62 frames, about 1.03 s. With to = 0.5 the sweep
        // stops at x 0.
        AimAt(Vector3.Lerp(a, b, from));
        for (int i = 0; i <= 60; i++)
            AimAt(Vector3.Lerp(a, b, from + (to - from) * i / 60f));
    }

    /// <summary>Points the controller so that the pointer ray, from the wand or from the head,
    /// passes through a world point.</summary>
    public static void AimAt(Vector3 point)
    {
        // Three passes with no frame between them, each re-reading the origin. They only change
        // the result if the origin read moves with the new orientation. AimAt always advances
        // exactly one frame.
        for (int i = 0; i < 3; i++)
        {
            // From the wand, the ray starts at the arm model's constrained wrist; otherwise it
            // starts at the camera tagged MainCamera.
            Vector3 origin = Singleton<InputManager>.Instance.RaycastFromWand ? ArmModel.Instance.ConstrainedWristPosition : Camera.main.transform.position;
            GvrController.Orientation = Quaternion.LookRotation(point - origin);
        }
        Host.Frame(FrameTime);
    }

    /// <summary>A scene object with a box collider and the given component.</summary>
    public static T Box<T>(string name, Vector3 position, Vector3 size) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        // The box collider is what makes the object a raycast target and lists it in Program's
        // look command.
        go.AddComponent<BoxCollider>().size = size;
        return go.AddComponent<T>();
    }

    /// <summary>A portal to another level: a plain box that the player clicks.</summary>
    public static Transitioner Portal(string level, Vector3 position)
    {
        // The name becomes "PortalTo" plus the level, for example "PortalToShed", which is the
        // name Program's aim command finds it by. Its collider is 1 by 2 by 1.
        Transitioner portal = Box<Transitioner>("PortalTo" + level, position, new Vector3(1, 2, 1));
        portal.TargetLevel = level;
        return portal;
    }
}
