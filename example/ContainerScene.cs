using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part for the container scene: builds the objects the scene holds, wired as
/// the scene wires them (inspector references, event listeners, tags), and answers sceneLoaded
/// for the Menu and Title scenes. The start and the tests both build the game through this.
/// </summary>
public class ContainerScene
{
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
    public LevelManager LevelManager;

    /// <summary>Empties the world and builds the container scene as the active scene, with the
    /// controller connected; the first frame runs GameManager.Start.</summary>
    public static ContainerScene Build(bool releaseVersion = false)
    {
        Host.Reset();
        ContainerScene s = new ContainerScene();
        GvrController.State = GvrConnectionState.Connected;
        SceneManager.sceneLoaded += s.OnSceneLoaded;
        Scene container = SceneManager.BuildScene("ContainerScene", _ => s.BuildObjects(releaseVersion));
        SceneManager.SetActiveScene(container);
        return s;
    }

    /// <summary>A blank clip, as a scene would reference one.</summary>
    public static AudioClip Clip(string name, float seconds = 1f) =>
        AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);

    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    private void BuildObjects(bool releaseVersion)
    {
        Framework = Make<BaseFramework>("BaseFramework");
        Framework.tag = "BASE_FRAMEWORK";
        Framework.IsReleaseVersion = releaseVersion;
        Transform root = Framework.transform;

        Camera = Make<Camera>("Main Camera", root);
        Camera.tag = "MainCamera";
        Blackout = Make<BlackoutShaderController>("Blackout Sphere", Camera.transform);
        Blackout.gameObject.AddComponent<MeshRenderer>();
        Blackout.gameObject.SetActive(false);

        Game = Make<GameManager>("GameManager", root);
        Game.BlackoutController = Blackout;

        Controller = Make<GvrController>("GvrControllerMain", root);
        Arm = Controller.gameObject.AddComponent<ArmModel>();

        Pivots = Make<PivotManager>("Pivots", root);
        Pivots.LeftHandPivot = new GameObject("LeftHandPivot");
        Pivots.RightHandPivot = new GameObject("RightHandPivot");
        Pivots.WandLevitatePivot = new GameObject("WandLevitatePivot");
        Pivots.ScrollPivot = new GameObject("ScrollPivot");
        Pivots.ScrollPivot.transform.position = new Vector3(0.2f, -0.3f, 0.5f);

        Wand = Make<Wand>("Wand", root);
        Wand.gameObject.AddComponent<WandFloater>();
        Wand.Renderers = new Renderer[] { Wand.gameObject.AddComponent<MeshRenderer>() };
        Wand.Spinner = Make<DaydreamSpinner>("DaydreamSpinner", root);
        Wand.Spinner.Icon = new GameObject("Icon");
        Wand.Spinner.Icon.transform.SetParent(Wand.Spinner.transform, false);
        Wand.Spinner.gameObject.SetActive(false);
        Wand.kWindParticles = new GameObject("WindParticles");
        Wand.kWindParticles.transform.SetParent(Wand.transform, false);
        Wand.kWindParticles.AddComponent<ParticleSystem>();
        GameObject tip = new GameObject("WandTip");
        tip.transform.SetParent(Wand.transform, false);
        tip.transform.localPosition = new Vector3(0, 0, 0.3f);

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

        GameObject deferred = new GameObject("DeferredLight");
        deferred.tag = "DEFERRED_LIGHT";
        deferred.AddComponent<MeshRenderer>();

        Input = Make<InputManager>("Player", root);
        Input.Controller = Controller;
        Input.HandPivot = Pivots.RightHandPivot;
        Player = Input.gameObject.AddComponent<PlayerManager>();
        Player.PlayerWand = Wand;
        Player.PlayerCursor = Pointer;
        Player.flow = Flow;
        Player.wandTip = tip;
        Input.OnGvrControllerConnected.AddListener(Player.OnControllerConnected);
        Input.OnGvrControllerDisconnected.AddListener(Player.OnControllerDisconnected);
        Input.OnGvrControllerError.AddListener(Input.OnControllerError);

        Localisation = Make<LocalisationManager>("LocalisationManager", root);
        Localisation.tag = "LOCALISATION_MANAGER";

        Mixer = new AudioMixer("Master", "Master/Voiceover", "Master/Music", "Master/Apparate",
            "Master/Ambient", "Master/Ambient/Quad Volume/North", "Master/Ambient/Quad Volume/South",
            "Master/Ambient/Quad Volume/East", "Master/Ambient/Quad Volume/West");
        Audio = Make<AudioManager>("AudioManager", root);
        Audio.masterMixer = Mixer;
        Audio.localisationManager = Localisation;
        Audio.apparateDepart = Clip("apparate_depart");
        Audio.apparateArrive = Clip("apparate_arrive");
        Audio.puzzleSuccess = Clip("puzzle_success");
        Music = Make<MusicManager>("MusicManager", Audio.transform);
        Music.introMusic.music = Clip("music_intro", 3f);
        Music.outroMusic.music = Clip("music_outro", 3f);
        Audio.musicManager = Music;
        Ambient = Make<AmbientQuadSource>("AmbientQuadSource", Audio.transform);
        Ambient.playerCamera = Camera;
        Ambient.ambientMixer = Mixer;
        Audio.ambientQuadSource = Ambient;
        WandAudio = Make<WandAudio>("WandAudio", Wand.transform);
        WandAudio.hoverSource = WandAudio.gameObject.AddComponent<GvrAudioSource>();
        WandAudio.spellSource = Make<GvrAudioSource>("SpellSource", WandAudio.transform);
        WandAudio.hoverClip = Clip("wand_hover");
        WandAudio.spellClips = new[] { Clip("spell_1"), Clip("spell_2") };
        Audio.wandAudio = WandAudio;
        VO = Make<VOManager>("VOManager", Audio.transform);
        VO.audioManager = Audio;
        VO.localisationManager = Localisation;
    }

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
        }
    }
}
