/*
 * Assembles the shed level in code and returns its ShedLevelManager. Build makes the level manager
 * first. It then makes the door, the success audio, the magnifying glass, the drawer, the
 * spellbook with its three icons, the reward particles and the instructions scroll, and last runs
 * BuildGraphorn, BuildErumpent and BuildThunderbird. Each puzzle builder creates one root,
 * deactivates it, parents its parts under it and fills its fields. The builders copy Level,
 * Instructions and, for two of them, Drawer, so those must exist first; the finished puzzles are
 * then linked back into the manager. In the animator chains, a null source means any state, and a
 * transition with no trigger fires when a non-looping state ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the Shed level's objects as its scene holds them: the spellbook with its icons, the
/// drawer, the door, the magnifying glass, the reward particles and the three puzzles with their
/// parts. Animator controllers are described here with the states the scripts wait on.
/// </summary>
public class Shed
{
    /// <summary>
    /// Set first in Build, since the door, the book, the icons and all three puzzles store a
    /// reference to it.
    /// </summary>
    public ShedLevelManager Level;
    public PuzzleScroll Book;
    public Drawer Drawer;
    public GenericScroll Instructions;
    public GraphornPuzzle Graphorn;
    public ErumpentPuzzle Erumpent;
    public ThunderbirdPuzzle Thunderbird;
    /// <summary>
    /// Filled by Build with one entry per puzzle kind, keyed the same as each icon's kPuzzleType;
    /// NumPuzzles gets no icon.
    /// </summary>
    public Dictionary<EBeastPuzzle, ScrollPuzzleIcon> Icons = new Dictionary<EBeastPuzzle, ScrollPuzzleIcon>();

    /// <summary>
    /// Each call makes a fresh set of objects and overwrites the fields above, including the Icons
    /// entries.
    /// </summary>
    public LevelManager Build()
    {
        Level = ContainerScene.Make<ShedLevelManager>("ShedLevelManager");
        Level.Door = ContainerScene.Box<ShedDoor>("Door", new Vector3(-3, 0, 2), new Vector3(1, 2, 0.2f));
        Level.kPuzzleSuccessAudio = ContainerScene.Make<GvrAudioSource>("PuzzleSuccess");
        Level.kPuzzleSuccessAudio.clip = ContainerScene.Clip("puzzle_success");

        Level.kMagnifyngGlass = ContainerScene.Box<MagnifyingGlass>("MagnifyingGlass", new Vector3(1.5f, -0.5f, 1.5f), new Vector3(0.2f, 0.2f, 0.2f));
        // The OnClick trigger plays Zoom, which returns to Idle when it ends; Disappear hides the
        // glass from any state, and Appear brings it back only from Hidden.
        ContainerScene.Animated(Level.kMagnifyngGlass.gameObject, ("Idle", 1f, true), ("Zoom", 1f, false), ("Hidden", 1f, true))
            .AddTransition("Idle", "Zoom", trigger: "OnClick").AddTransition("Zoom", "Idle")
            .AddTransition(null, "Hidden", trigger: "Disappear").AddTransition("Hidden", "Idle", trigger: "Appear");

        Drawer = ContainerScene.Drawer(new Vector3(0.8f, -0.7f, 1f));

        Book = ContainerScene.Box<PuzzleScroll>("Spellbook", new Vector3(0, -0.6f, 1.5f), new Vector3(0.6f, 0.1f, 0.4f));
        // Open works only from spellBook_idle, while CloseToDrawer and CloseToDesk work from any
        // state. The drawer path needs a second trigger, CloseDrawer, before the book settles in
        // spellbook_inDrawer, which only the any-state triggers leave. State names are matched
        // exactly, so the mixed spellBook/spellbook casing must be kept.
        ContainerScene.Animated(Book.gameObject, ("spellBook_idle", 1f, true), ("spellBook_open", 0.5f, false), ("spellBook_openIdle", 1f, true),
                ("spellBook_toDrawer", 0.5f, false), ("spellBook_atDrawer", 1f, true), ("spellbook_closeDrawer", 0.3f, false),
                ("spellbook_inDrawer", 1f, true), ("spellBook_close", 0.5f, false))
            .AddTransition("spellBook_idle", "spellBook_open", trigger: "Open").AddTransition("spellBook_open", "spellBook_openIdle")
            .AddTransition(null, "spellBook_toDrawer", trigger: "CloseToDrawer").AddTransition("spellBook_toDrawer", "spellBook_atDrawer")
            .AddTransition("spellBook_atDrawer", "spellbook_closeDrawer", trigger: "CloseDrawer").AddTransition("spellbook_closeDrawer", "spellbook_inDrawer")
            .AddTransition(null, "spellBook_close", trigger: "CloseToDesk").AddTransition("spellBook_close", "spellBook_idle");
        Book.kAnimator = Book.GetComponent<Animator>();
        Book.kLevelManager = Level;
        Book.kDrawer = Drawer;
        Book.kShadowCard = new GameObject("BookShadow");
        // This order fixes each icon's array index and position: Graphorn at index 0 and x -0.2,
        // Erumpent at 1 and x 0, Thunderbird at 2 and x -0.2 + 0.2 * 2 = 0.2.
        EBeastPuzzle[] kinds = { EBeastPuzzle.Graphorn, EBeastPuzzle.Erumpent, EBeastPuzzle.Thunderbird };
        Book.kPuzzleIcons = new ScrollPuzzleIcon[3];
        for (int i = 0; i < 3; i++)
        {
            ScrollPuzzleIcon icon = ContainerScene.Box<ScrollPuzzleIcon>("Icon" + kinds[i], new Vector3(-0.2f + 0.2f * i, -0.5f, 1.2f), new Vector3(0.1f, 0.1f, 0.1f));
            icon.gameObject.AddComponent<MeshRenderer>();
            icon.kPuzzleType = kinds[i];
            icon.kSourceMinMax = new Vector2(-1, 1);
            icon.kTargetMinMax = new Vector2(0, 1);
            icon.kLevelManager = Level;
            icon.kScroll = Book;
            Book.kPuzzleIcons[i] = icon;
            Icons[kinds[i]] = icon;
        }
        Level.kScroll = Book;

        PuzzleParticles particles = ContainerScene.Make<PuzzleParticles>("PuzzleParticles");
        particles.kParticlesA = ContainerScene.Make<ParticleSystem>("ParticlesA", particles.transform);
        particles.kParticlesB = ContainerScene.Make<ParticleSystem>("ParticlesB", particles.transform);
        particles.kWindStage1 = ContainerScene.Make<WindZone>("Wind1", particles.transform);
        particles.kWindStage2 = ContainerScene.Make<WindZone>("Wind2", particles.transform);
        // The wind zones are created inactive, so they have no effect until something turns them
        // on.
        particles.kWindStage1.gameObject.SetActive(false);
        particles.kWindStage2.gameObject.SetActive(false);
        particles.kMeshGraphornEmitter = new Mesh { name = "GraphornEmitter" };
        particles.kMeshErumpentEmitter = new Mesh { name = "ErumpentEmitter" };
        particles.kMeshThunderbirdEmitter = new Mesh { name = "ThunderbirdEmitter" };
        Level.kPuzzleParticles = particles;

        Instructions = ContainerScene.Scroll("Instructions", new Vector3(1, 0.5f, 2));
        Instructions.kStartHidden = true;

        // The puzzle builders read Level, Drawer and Instructions, so they must run after those
        // are set; the manager's puzzle fields are filled only once all three puzzles exist.
        BuildGraphorn();
        BuildErumpent();
        BuildThunderbird();
        Level.kGraphornPuzzle = Graphorn;
        Level.kErumpentPuzzle = Erumpent;
        Level.kThunderbirdPuzzle = Thunderbird;
        return Level;
    }

    /// <summary>
    /// Creates a part with ContainerScene.Box at a uniform scale (size 0.3 gives 0.3, 0.3, 0.3) and
    /// parents it under puzzle. Passing true to SetParent keeps the world position, so the
    /// positions given are world coordinates whatever the parent's transform.
    /// </summary>
    private static T Part<T>(string name, Transform puzzle, Vector3 position, float size) where T : Component
    {
        T part = ContainerScene.Box<T>(name, position, Vector3.one * size);
        part.transform.SetParent(puzzle, true);
        return part;
    }

    private void BuildGraphorn()
    {
        Graphorn = ContainerScene.Make<GraphornPuzzle>("GraphornPuzzle");
        // Deactivated before its parts are added, so every part parented below stays inactive in
        // the hierarchy until this root is turned on.
        Graphorn.gameObject.SetActive(false);
        Transform p = Graphorn.transform;
        Graphorn.kLevelManager = Level;
        Graphorn.kDrawer = Drawer;
        Graphorn.kInstructionsScroll = Instructions;
        Graphorn.kGesture = ContainerScene.Gesture("GraphornGesture", p);
        Graphorn.kCauldron = Part<Cauldron>("Cauldron", p, new Vector3(0.5f, -0.3f, 1f), 0.3f);
        Graphorn.kCauldron.kCollider = Graphorn.kCauldron.GetComponent<Collider>();
        Graphorn.kCauldron.kPotionPullPoint = new GameObject("PullPoint");
        // The pull point is left unparented at world (0.5, -0.1, 1), 0.2 above the cauldron's
        // (0.5, -0.3, 1).
        Graphorn.kCauldron.kPotionPullPoint.transform.position = new Vector3(0.5f, -0.1f, 1f);
        Graphorn.kCauldron.smokeAudio = Graphorn.kCauldron.gameObject.AddComponent<GvrAudioSource>();
        Graphorn.kCauldron.successSmokeAudio = ContainerScene.Clip("success_smoke");
        Graphorn.kCauldron.failureSmokeAudio = ContainerScene.Clip("failure_smoke");
        // Disappear leads on to Exit, which has no outgoing transition, so the cauldron does not
        // return to Idle by itself.
        ContainerScene.Animated(Graphorn.kCauldron.gameObject, ("Idle", 1f, true), ("Disappear", 0.5f, false), ("Exit", 1f, true))
            .AddTransition("Idle", "Disappear", trigger: "Disappear").AddTransition("Disappear", "Exit");
        PuzzlePotion.PotionColor[] colours = { PuzzlePotion.PotionColor.Purple, PuzzlePotion.PotionColor.Red, PuzzlePotion.PotionColor.Green };
        Graphorn.kPotions = new PuzzlePotion[3];
        for (int i = 0; i < 3; i++)
        {
            // The colour order gives x = -0.5 + 0.2 * i: purple at -0.5, red at -0.3 and green at
            // -0.1.
            PuzzlePotion potion = Part<PuzzlePotion>("Potion" + colours[i], p, new Vector3(-0.5f + 0.2f * i, -0.2f, 0.8f), 0.08f);
            potion.kPotionColor = colours[i];
            potion.kTargetCauldron = Graphorn.kCauldron;
            potion.kPouringParticles = ContainerScene.Make<ParticleSystem>("Pouring", potion.transform);
            potion.kPourDelay = 0.2f;
            potion.kPourDuration = 0.3f;
            // A potion leaves the drawer only from IdleDrawer and pours only from IdleDesk. The
            // two drawer triggers work from any state, and IntoDrawer ends back at IdleDrawer, so
            // the cycle can repeat.
            ContainerScene.Animated(potion.gameObject, ("IdleDrawer", 1f, true), ("ToDesk", 0.5f, false), ("IdleDesk", 1f, true), ("Pour", 1f, false),
                    ("ToDrawer", 0.5f, false), ("IdleOpenDrawer", 1f, true), ("IntoDrawer", 0.3f, false))
                .AddTransition("IdleDrawer", "ToDesk", trigger: "TriggerToDesk").AddTransition("ToDesk", "IdleDesk")
                .AddTransition("IdleDesk", "Pour", trigger: "TriggerPour").AddTransition("Pour", "IdleDesk")
                .AddTransition(null, "ToDrawer", trigger: "TriggerToDrawer").AddTransition("ToDrawer", "IdleOpenDrawer")
                .AddTransition(null, "IntoDrawer", trigger: "TriggerCloseDrawer").AddTransition("IntoDrawer", "IdleDrawer");
            Graphorn.kPotions[i] = potion;
        }
        Graphorn.kMedicineBottle = ContainerScene.Make<MedicineBottle>("MedicineBottle", p);
        // Trigger plays MedicineAnim once before it returns to Idle. Its events, at a tenth, a
        // half and seven tenths of the state, call BeginFill, EndFill and BeginVanish in that
        // order on the bottle object's components.
        ContainerScene.Animated(Graphorn.kMedicineBottle.gameObject, ("Idle", 1f, true), ("MedicineAnim", 1f, false))
            .AddTransition("Idle", "MedicineAnim", trigger: "Trigger").AddTransition("MedicineAnim", "Idle")
            ["MedicineAnim"].AddEvent(0.1f, "BeginFill").AddEvent(0.5f, "EndFill").AddEvent(0.7f, "BeginVanish");
        // The fill effect is a child of the bottle and starts inactive; its trail object is
        // created unparented.
        GraphornPuzzleFx fill = ContainerScene.Make<GraphornPuzzleFx>("FillFx", Graphorn.kMedicineBottle.transform);
        fill.gameObject.AddComponent<Spline>();
        fill.kTrailObject = new GameObject("Trail", typeof(TrailRenderer));
        fill.kParticle = ContainerScene.Make<ParticleSystem>("FillParticle", fill.transform);
        fill.kParticleEnd = ContainerScene.Make<ParticleSystem>("FillParticleEnd", fill.transform);
        fill.gameObject.SetActive(false);
        Graphorn.kMedicineBottle.kFillEffect = fill;
        VanishingEffect vanish = ContainerScene.Make<VanishingEffect>("Vanish", Graphorn.kMedicineBottle.transform);
        vanish.kVanishingParticle = ContainerScene.Make<ParticleSystem>("VanishParticle", vanish.transform);
        vanish.kVanishingSmoke = ContainerScene.Make<ParticleSystem>("VanishSmoke", vanish.transform);
        Graphorn.kMedicineBottle.kVanisingEffect = vanish;
        Graphorn.kPurpleSuccessParticles = ContainerScene.Make<ParticleSystem>("PurpleSuccess", p);
        Graphorn.kRedSuccessParticles = ContainerScene.Make<ParticleSystem>("RedSuccess", p);
        Graphorn.kGreenSuccessParticles = ContainerScene.Make<ParticleSystem>("GreenSuccess", p);
        Graphorn.kFailureParticles = ContainerScene.Make<ParticleSystem>("Failure", p);
        Graphorn.kCompleteParticles = ContainerScene.Make<ParticleSystem>("Complete", p);
        Graphorn.kCauldronParticlesToStop = new[] { ContainerScene.Make<ParticleSystem>("Steam", p) };
    }

    private void BuildErumpent()
    {
        Erumpent = ContainerScene.Make<ErumpentPuzzle>("ErumpentPuzzle");
        Erumpent.gameObject.SetActive(false);
        Transform p = Erumpent.transform;
        Erumpent.kLevelManager = Level;
        Erumpent.kDrawer = Drawer;
        Erumpent.kInstructionsScroll = Instructions;
        Erumpent.kGesture = ContainerScene.Gesture("ErumpentGesture", p);
        Erumpent.kSuccessParticles = ContainerScene.Make<ParticleSystem>("Success", p);
        Erumpent.kFailureParticles = ContainerScene.Make<ParticleSystem>("Failure", p);
        Erumpent.kSuccessfulPlacementAudio = ContainerScene.Make<GvrAudioSource>("Placed", p);

        Mortar mortar = Part<Mortar>("Mortar", p, new Vector3(0.5f, -0.3f, 1f), 0.3f);
        // Only Pickup and Disappear have transitions. Tamp, LeftRight, Loop and Release can be
        // reached only by playing them by name, and once Exit is reached there is no way out.
        ContainerScene.Animated(mortar.gameObject, ("Idle", 1f, true), ("PickupAnim", 0.3f, false), ("PickupIdle", 1f, true),
                ("Tamp", 1f, true), ("LeftRight", 1f, true), ("Loop", 1f, true), ("Release", 0.5f, false), ("Disappear", 0.5f, false), ("Exit", 1f, true))
            .AddTransition("Idle", "PickupAnim", trigger: "Pickup").AddTransition("PickupAnim", "PickupIdle")
            .AddTransition(null, "Disappear", trigger: "Disappear").AddTransition("Disappear", "Exit");
        // kAbove sits at world (0.5, -0.1, 1), 0.2 above the mortar; the pivot and grindings
        // objects are new, unparented and at the world origin.
        mortar.kAbove = new GameObject("Above").transform;
        mortar.kAbove.position = new Vector3(0.5f, -0.1f, 1f);
        mortar.kSmashPivot = new GameObject("SmashPivot").transform;
        mortar.kGrindings = new GameObject("GrindingsMesh");
        Erumpent.kMortar = mortar;

        Pestle pestle = ContainerScene.Make<Pestle>("Pestle", p);
        pestle.kMortar = mortar;
        pestle.kGrindPartices = ContainerScene.Make<ParticleSystem>("GrindParticles", pestle.transform);
        pestle.kGrindAudio = pestle.gameObject.AddComponent<GvrAudioSource>();
        pestle.kGrindAudio.clip = ContainerScene.Clip("grind");
        pestle.kGrindings = ContainerScene.Make<Grindings>("Grindings", p);
        // The grindings animator has no transitions, so its Fill states change only when played by
        // name.
        ContainerScene.Animated(pestle.kGrindings.gameObject, ("Idle", 1f, true), ("Fill1", 1f, true), ("Fill2", 1f, true), ("Fill3", 1f, true));
        Erumpent.kPestle = pestle;

        MuskIngredient.MuskIngredientType[] kinds = { MuskIngredient.MuskIngredientType.Ginger, MuskIngredient.MuskIngredientType.Ginseng, MuskIngredient.MuskIngredientType.Mandrake };
        Erumpent.kIngredients = new MuskIngredient[3];
        for (int i = 0; i < 3; i++)
        {
            // Ingredients line up like the potions, at x -0.5, -0.3 and -0.1 for ginger, ginseng
            // and mandrake, but lower at y -0.3.
            MuskIngredient ingredient = Part<MuskIngredient>("Ingredient" + kinds[i], p, new Vector3(-0.5f + 0.2f * i, -0.3f, 0.8f), 0.08f);
            ingredient.kIngredientType = kinds[i];
            ingredient.kMortar = mortar;
            // Grind can be reached only by playing it by name; TriggerToMortar works from any
            // state, while TriggerToDesk works only from IdleDrawer.
            ContainerScene.Animated(ingredient.gameObject, ("IdleDrawer", 1f, true), ("ToDesk", 0.5f, false), ("IdleDesk", 1f, true),
                    ("ToMortar", 0.5f, false), ("IdleMortar", 1f, true), ("Grind", 1f, true))
                .AddTransition("IdleDrawer", "ToDesk", trigger: "TriggerToDesk").AddTransition("ToDesk", "IdleDesk")
                .AddTransition(null, "ToMortar", trigger: "TriggerToMortar").AddTransition("ToMortar", "IdleMortar");
            Erumpent.kIngredients[i] = ingredient;
        }

        MuskPouch pouch = Part<MuskPouch>("Pouch", p, new Vector3(0.2f, -0.2f, 0.8f), 0.08f);
        pouch.kMortar = mortar;
        // Release leads into Exit, which has no outgoing transition.
        ContainerScene.Animated(pouch.gameObject, ("Idle", 1f, true), ("Release", 0.5f, false), ("Exit", 1f, true))
            .AddTransition("Idle", "Release", trigger: "Release").AddTransition("Release", "Exit");
        Erumpent.kPouch = pouch;
    }

    private void BuildThunderbird()
    {
        Thunderbird = ContainerScene.Make<ThunderbirdPuzzle>("ThunderbirdPuzzle");
        Thunderbird.gameObject.SetActive(false);
        Transform p = Thunderbird.transform;
        Thunderbird.kLevelManager = Level;
        Thunderbird.kInstructionsScroll = Instructions;
        Thunderbird.kGesture = ContainerScene.Gesture("ThunderbirdGesture", p);
        // Both effect objects are parented under the puzzle root and start inactive.
        Thunderbird.kAppearFx = new GameObject("AppearFx");
        Thunderbird.kAppearFx.transform.SetParent(p);
        Thunderbird.kAppearFx.SetActive(false);
        Thunderbird.kSuccessFx = new GameObject("SuccessFx");
        Thunderbird.kSuccessFx.transform.SetParent(p);
        Thunderbird.kSuccessFx.SetActive(false);

        MusicBox box = ContainerScene.Make<MusicBox>("MusicBox", p);
        box.transform.position = new Vector3(0, -0.2f, 1f);
        // The spin curve falls linearly from 2 at time 0 to 0 at time 2, so it evaluates to 1 at
        // time 1.
        box.kSpinCurve = AnimationCurve.Linear(0, 2, 2, 0);
        box.kTrailMaterial = new Material((Shader)null);
        box.kTrailA = ContainerScene.Make<TrailRenderer>("TrailA", box.transform);
        box.kTrailB = ContainerScene.Make<TrailRenderer>("TrailB", box.transform);
        box.kTrailC = ContainerScene.Make<TrailRenderer>("TrailC", box.transform);
        box.kTrailD = ContainerScene.Make<TrailRenderer>("TrailD", box.transform);
        // Each pivot is its own trail's transform.
        box.kTrailAPivot = box.kTrailA.transform;
        box.kTrailBPivot = box.kTrailB.transform;
        box.kTrailCPivot = box.kTrailC.transform;
        box.kTrailDPivot = box.kTrailD.transform;
        box.kParticleA = ContainerScene.Make<ParticleSystem>("SpinA", box.transform);
        box.kParticleB = ContainerScene.Make<ParticleSystem>("SpinB", box.transform);
        box.kParticleC = ContainerScene.Make<ParticleSystem>("SpinC", box.transform);
        box.kParticleD = ContainerScene.Make<ParticleSystem>("SpinD", box.transform);
        box.kParts = new MusicBoxPart[3];
        for (int i = 0; i < 3; i++)
        {
            // Rings are parented to the music box, not the puzzle root, at x -0.2, 0 and 0.2; ring
            // 1 shares the box's world position (0, -0.2, 1).
            MusicBoxPart ring = Part<MusicBoxPart>("Ring" + i, box.transform, new Vector3(-0.2f + 0.2f * i, -0.2f, 1f), 0.1f);
            ring.gameObject.AddComponent<MeshRenderer>();
            ring.kMusicBox = box;
            box.kParts[i] = ring;
        }
        Thunderbird.kMusicBox = box;
    }
}
