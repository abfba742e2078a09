/*
 * Plays the shed puzzles through controller input. Each test drives a gesture, a puzzle or the
 * reward particles by aiming, clicking, tracing or rolling the controller. It then runs frames
 * with World.Wait and World.WaitFor and checks states, effects, voice lines and progression. Pour,
 * Grind and TurnTo are shared steps that repeat one player action until the puzzle object reports
 * a change, and they expect the puzzle to already accept that action.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
    /// <summary>
    /// Uses a bare gesture in the empty level. It must begin on the first trace, ignore backward
    /// and off-path aiming, and finish at its last keypoint with a delayed sound and a single
    /// completion event.
    /// </summary>
    [Fact]
    public void J12_TracingAGestureMovesForwardOnlyAndCompletesAtTheLastKeypoint()
    {
        World.Start(level: "Empty");
        // The gesture is activated by hand below, so it runs outside any puzzle and its events can
        // be counted directly.
        GestureHandler gesture = ContainerScene.Gesture("Gesture", null);
        int begun = 0, completed = 0;
        gesture.OnBegin.AddListener(() => begun++);
        gesture.OnComplete.AddListener(() => completed++);
        gesture.gameObject.SetActive(true);
        // Gaze switches aiming to the head by pressing and releasing the app button over two
        // frames, before any tracing.
        World.Gaze();

        // The first trace fires OnBegin once, and the hit point is then checked at x = -0.3 to
        // three places.
        ContainerScene.Trace(gesture, 0f, 0.25f);
        Assert.Equal(1, begun);
        Vector3 reached = gesture.hitPointObject.transform.position;
        Assert.Equal(-0.3f, reached.x, 3);
        // Tracing back from 0.25 to 0.05 must not move the hit point, because the gesture keeps
        // only forward progress.
        ContainerScene.Trace(gesture, 0.25f, 0.05f);
        Assert.Equal(reached, gesture.hitPointObject.transform.position);
        // Aiming at a point off the traced path also leaves the hit point where it was, and the
        // keypoint index is still 0 after this much tracing.
        ContainerScene.AimAt(new Vector3(-0.06f, 0.3f, 2));
        Assert.Equal(reached, gesture.hitPointObject.transform.position);
        Assert.Equal(0, gesture.currentIndex);

        // Tracing on from 0.25 to 1 reaches index 2, the last keypoint of this gesture.
        ContainerScene.Trace(gesture, 0.25f, 1f);
        Assert.Equal(2, gesture.currentIndex);
        // The completion sound exists but starts only within 1.5 s after the last keypoint, and
        // OnComplete comes later still. The extra 0.5 s confirms that the event fires just once.
        Assert.True(gesture.SpellCompleteAudioSource != null && !gesture.SpellCompleteAudioSource.isPlaying);
        Assert.True(World.WaitFor(() => gesture.SpellCompleteAudioSource.isPlaying, 1.5f));
        Assert.Equal(0, completed);
        Assert.True(World.WaitFor(() => completed > 0, 3f));
        World.Wait(0.5f);
        Assert.Equal(1, completed);
        // By then the material's _Fade is below 0.01, so the gesture has faded out.
        Assert.True(gesture.GetComponent<Renderer>().material.GetFloat("_Fade") < 0.01f);
    }

    /// <summary>
    /// Pours one potion. Clicking it puts it in the player's hand, and aiming at the cauldron
    /// starts the pour (Pour within 5 s). The helper then waits for the pour to end and gives the
    /// potion up to 3 s to return to Idle, unasserted, before the next pour.
    /// </summary>
    private static void Pour(ContainerScene scene, Shed shed, PuzzlePotion potion)
    {
        World.ClickAt(potion.transform.position);
        Assert.Same(potion, scene.Player.HeldItem);
        ContainerScene.AimAt(shed.Graphorn.kCauldron.transform.position);
        Assert.True(World.WaitFor(() => potion.kState == PuzzlePotion.PuzzlePotionState.Pour, 5f));
        Assert.True(World.WaitFor(() => potion.kState != PuzzlePotion.PuzzlePotionState.Pour, 3f));
        World.WaitFor(() => potion.kState == PuzzlePotion.PuzzlePotionState.Idle, 3f);
    }

    /// <summary>
    /// Runs the Graphorn puzzle, where the gesture must be traced before the cauldron and potions
    /// are used.
    /// </summary>
    [Fact]
    public void J13_PotionsPouredGreenPurpleRedCompleteTheGraphornPuzzle()
    {
        Shed shed = World.StartInShed(out ContainerScene scene);
        shed.Level.BeginPuzzle(EBeastPuzzle.Graphorn);
        // The gesture appears within 3 s, while the cauldron stays hidden until the gesture has
        // been traced.
        Assert.True(World.WaitFor(() => shed.Graphorn.kGesture.gameObject.activeSelf, 3f));
        Assert.False(shed.Graphorn.kCauldron.gameObject.activeSelf);
        ContainerScene.Trace(shed.Graphorn.kGesture);
        // Tracing moves the puzzle to InPuzzle within 8 s, hides the gesture and shows the
        // instructions. The drawer must then close before any pouring.
        Assert.True(World.WaitFor(() => shed.Graphorn.kState == GraphornPuzzle.GraphornPuzzleState.InPuzzle, 8f));
        Assert.False(shed.Graphorn.kGesture.gameObject.activeSelf);
        Assert.True(shed.Instructions.gameObject.activeSelf);
        Assert.True(World.WaitFor(() => shed.Drawer.kState == Drawer.DrawerState.Closed, 2f));
        // Looks up a potion by colour; First throws if the puzzle holds no potion of that colour.
        PuzzlePotion Potion(PuzzlePotion.PotionColor c) => shed.Graphorn.kPotions.First(p => p.kPotionColor == c);

        // The pours go purple, green, purple, red. The first purple shows failure smoke, green
        // shows the green success particles, the second purple leaves the puzzle in InPuzzle, and
        // red plays the completion particles.
        Pour(scene, shed, Potion(PuzzlePotion.PotionColor.Purple));
        Assert.True(shed.Graphorn.kFailureParticles.isPlaying);
        Assert.Equal("failure_smoke", shed.Graphorn.kCauldron.smokeAudio.clip.name);
        Pour(scene, shed, Potion(PuzzlePotion.PotionColor.Green));
        Assert.True(shed.Graphorn.kGreenSuccessParticles.isPlaying);
        Pour(scene, shed, Potion(PuzzlePotion.PotionColor.Purple));
        Assert.Equal(GraphornPuzzle.GraphornPuzzleState.InPuzzle, shed.Graphorn.kState);
        Pour(scene, shed, Potion(PuzzlePotion.PotionColor.Red));
        Assert.True(shed.Graphorn.kCompleteParticles.isPlaying);
        // A further finish-pour event from the green potion, raised after completion, must not
        // stop the outro that follows.
        Potion(PuzzlePotion.PotionColor.Green).OnFinishPour.Invoke(Potion(PuzzlePotion.PotionColor.Green));

        // Within 6 s the puzzle is recorded as completed and the bottle's fill effect shows while
        // the bottle itself is hidden. The outro has played, the puzzle is hidden and the shed
        // moves on to prompting for the door.
        Assert.True(World.WaitFor(() => scene.Player.Progression.PuzzleHasBeenCompleted(EBeastPuzzle.Graphorn), 6f));
        Assert.True(shed.Graphorn.kMedicineBottle.kFillEffect.gameObject.activeSelf);
        Assert.False(shed.Graphorn.kMedicineBottle.gameObject.activeSelf);
        Assert.True(scene.VO.VOHasPlayed(VOManager.VO.VO_13_GRAPHORN_PUZZLE_OUTRO));
        Assert.False(shed.Graphorn.gameObject.activeSelf);
        Assert.Equal(ShedLevelManager.ShedState.PromptUserToDoor, shed.Level.kState);
    }

    /// <summary>
    /// Faces the controller toward the mortar from the origin and rolls it about z by 2 more
    /// degrees each frame. This stops once the pestle leaves Grinding or after 200 frames, which is
    /// at most 398 degrees.
    /// </summary>
    private static void Grind(ErumpentPuzzle puzzle)
    {
        Quaternion aim = Quaternion.LookRotation(puzzle.kMortar.transform.position);
        for (int i = 0; i < 200 && puzzle.kPestle.kState == Pestle.PestleState.Grinding; i++)
        {
            GvrController.Orientation = aim * Quaternion.Euler(0, 0, 2f * i);
            Host.Frame(World.Frame);
        }
    }

    /// <summary>
    /// Runs the Erumpent puzzle. Each ingredient is picked up, dropped into the mortar and ground,
    /// and the pouch is carried over afterwards.
    /// </summary>
    [Fact]
    public void J14_GroundIngredientsAndThePouchCompleteTheErumpentPuzzle()
    {
        Shed shed = World.StartInShed(out ContainerScene scene);
        ErumpentPuzzle puzzle = shed.Erumpent;
        shed.Level.BeginPuzzle(EBeastPuzzle.Erumpent);
        Assert.True(World.WaitFor(() => puzzle.kGesture.gameObject.activeSelf, 3f));
        ContainerScene.Trace(puzzle.kGesture);
        Assert.True(World.WaitFor(() => puzzle.kState == ErumpentPuzzle.ErumpentPuzzleState.InPuzzle, 8f));
        Assert.True(scene.VO.VOHasPlayed(VOManager.VO.VO_14_ERUMPENT_PUZZLE_INTRO));
        Assert.True(puzzle.kMortar.gameObject.activeSelf && puzzle.kPouch.gameObject.activeSelf);

        foreach (MuskIngredient ingredient in puzzle.kIngredients)
        {
            // Clicking picks the ingredient up so it follows the aim. Aiming at the mortar then
            // drops it in, and the puzzle enters Grinding with success particles playing.
            World.ClickAt(ingredient.transform.position);
            Assert.Equal(MuskIngredient.MuskIngredientState.Following, ingredient.kState);
            ContainerScene.AimAt(puzzle.kMortar.transform.position);
            Assert.True(World.WaitFor(() => puzzle.kState == ErumpentPuzzle.ErumpentPuzzleState.Grinding, 5f));
            Assert.Same(ingredient, puzzle.kMortar.kIngredientInMortar);
            Assert.True(puzzle.kSuccessParticles.isPlaying);
            // Once grinding ends, the ingredient is hidden.
            Grind(puzzle);
            Assert.False(ingredient.gameObject.activeSelf);
            World.Wait(0.1f);
        }
        // With three ingredients ground, the mortar reports all ingredients, the nearly-done line
        // has played and the puzzle waits for the pouch.
        Assert.Equal(3, puzzle.kMortar.kNumberOfIngredientsGround);
        Assert.True(puzzle.kMortar.HasAllIngredients);
        Assert.True(scene.VO.VOHasPlayed(VOManager.VO.VO_41_ALL_NEARLY_DONE));
        Assert.Equal(ErumpentPuzzle.ErumpentPuzzleState.WaitForPouch, puzzle.kState);

        // The pouch is handled like an ingredient. Aimed at the mortar, it plays its animation and
        // is hidden, and the puzzle is recorded complete within 2 s while the outro plays.
        World.ClickAt(puzzle.kPouch.transform.position);
        ContainerScene.AimAt(puzzle.kMortar.transform.position);
        Assert.True(World.WaitFor(() => puzzle.kState == ErumpentPuzzle.ErumpentPuzzleState.WaitForPouchAnim, 5f));
        Assert.True(World.WaitFor(() => !puzzle.kPouch.gameObject.activeSelf, 2f));
        Assert.True(World.WaitFor(() => scene.Player.Progression.PuzzleHasBeenCompleted(EBeastPuzzle.Erumpent), 2f));
        Assert.True(scene.VO.VOIsPlaying(VOManager.VO.VO_15_ERUMPENT_PUZZLE_OUTRO));
    }

    /// <summary>
    /// Drives the pestle directly, with an ingredient placed in the mortar by hand, to check that
    /// only controller roll adds grind angle.
    /// </summary>
    [Fact]
    public void Grinding_OnlyCountsTurnsOfTheController()
    {
        Shed shed = World.StartInShed(out ContainerScene scene);
        Pestle pestle = shed.Erumpent.kPestle;
        shed.Erumpent.gameObject.SetActive(true);
        MuskIngredient ingredient = shed.Erumpent.kIngredients[0];
        ingredient.gameObject.SetActive(true);
        shed.Erumpent.kMortar.kIngredientInMortar = ingredient;
        int finished = 0;
        pestle.OnFinishGrindEvent.AddListener(i => finished++);
        pestle.ActivateGrinding();
        // A second of frames with the controller at rest adds nothing, and neither does a
        // half-degree roll.
        World.Wait(1f);
        Assert.Equal(0f, pestle.sumGrindAngle);
        GvrController.Orientation = Quaternion.Euler(0, 0, 0.5f);
        Host.Frame(World.Frame);
        Assert.Equal(0f, pestle.sumGrindAngle);
        // Makes sixty more steps of 10 degrees (600 in all). OnFinishGrindEvent must not fire
        // before the 60th frame, so as counted here the grind ends above 590 and by 600 degrees.
        for (int i = 1; i <= 60; i++)
        {
            Assert.Equal(0, finished);
            GvrController.Orientation = Quaternion.Euler(0, 0, 0.5f + 10f * i);
            Host.Frame(World.Frame);
        }
        Assert.Equal(1, finished);
        // Finishing returns the pestle to IdleInactive.
        Assert.Equal(Pestle.PestleState.IdleInactive, pestle.kState);
    }

    /// <summary>
    /// Clicks a ring until its rotation index equals the target, waiting up to 2 s after each click
    /// for the turn to end.
    /// </summary>
    private static void TurnTo(MusicBoxPart ring, int index)
    {
        while (ring.kRotationIndex != index)
        {
            World.ClickAt(ring.transform.position);
            World.WaitFor(() => !ring.kIsRotating, 2f);
        }
    }

    /// <summary>
    /// Runs the Thunderbird puzzle, where the music box appears after the gesture and three rings
    /// are turned to index 3.
    /// </summary>
    [Fact]
    public void J15_RingsTurnedToTheLastIndexCompleteTheMusicBox()
    {
        Shed shed = World.StartInShed(out ContainerScene scene);
        World.Gaze();
        ThunderbirdPuzzle puzzle = shed.Thunderbird;
        shed.Level.BeginPuzzle(EBeastPuzzle.Thunderbird);
        Assert.True(World.WaitFor(() => puzzle.kGesture.gameObject.activeSelf, 3f));
        Assert.False(puzzle.kMusicBox.gameObject.activeSelf);
        ContainerScene.Trace(puzzle.kGesture);
        Assert.True(World.WaitFor(() => puzzle.kMusicBox.gameObject.activeSelf, 5f));
        Assert.True(scene.VO.VOHasPlayed(VOManager.VO.VO_16_THUNDERBIRD_PUZZLE_INTRO));
        World.Wait(1.1f);
        // After 1.1 s the first ring has faded fully in.
        Assert.Equal(1f, puzzle.kMusicBox.kParts[0].Fade);

        MusicBoxPart first = puzzle.kMusicBox.kParts[0];
        // One click takes the first ring from index 0 to 1, which is 90 degrees of yaw.
        World.ClickAt(first.transform.position);
        World.Wait(1.1f);
        Assert.Equal(1, first.kRotationIndex);
        Assert.Equal(90f, first.transform.eulerAngles.y, 2);
        TurnTo(puzzle.kMusicBox.kParts[0], 3);
        TurnTo(puzzle.kMusicBox.kParts[1], 3);
        // The success effect stays off until the last ring reaches its index.
        Assert.False(puzzle.kSuccessFx.activeSelf);
        TurnTo(puzzle.kMusicBox.kParts[2], 3);
        Assert.True(puzzle.kSuccessFx.activeSelf);

        // Afterwards the box itself turns by more than a degree in half a second. Particle A
        // plays, stops within 2 s, stays stopped and has run past 1.5 s.
        Quaternion before = puzzle.kMusicBox.transform.rotation;
        World.Wait(0.5f);
        Assert.True(Quaternion.Angle(before, puzzle.kMusicBox.transform.rotation) > 1f);
        Assert.True(puzzle.kMusicBox.kParticleA.isPlaying);
        World.Wait(2f);
        Assert.False(puzzle.kMusicBox.kParticleA.isPlaying);
        World.Wait(0.5f);
        Assert.False(puzzle.kMusicBox.kParticleA.isPlaying);
        Assert.True(puzzle.kMusicBox.kParticleA.time > 1.5f);
        // The outro line and the completion record follow.
        Assert.True(World.WaitFor(() => scene.VO.VOHasPlayed(VOManager.VO.VO_17_THUNDERBIRD_PUZZLE_OUTRO), 2f));
        Assert.True(World.WaitFor(() => scene.Player.Progression.PuzzleHasBeenCompleted(EBeastPuzzle.Thunderbird), 5f));
    }

    [Fact]
    public void J16_RewardParticlesRunBothStagesAndSendEmittersAlongTheSplines()
    {
        Shed shed = World.StartInShed(out ContainerScene scene);
        PuzzleParticles particles = shed.Level.kPuzzleParticles;
        Spline spline = new GameObject("RewardSpline").AddComponent<Spline>();
        spline.Type = Spline.SplineType.Linear;
        spline.SplineSpace = Space.World;
        spline.Points = new[] { new Vector3(0, 0, 1), new Vector3(0, 1, 1) };
        EmitParticleOnCurve emitter = new GameObject("Emitter", typeof(ParticleSystem)).AddComponent<EmitParticleOnCurve>();
        emitter.emitDuration = 1f;
        particles.kEmitParticleOnCurve.Add(emitter);
        particles.kSplineErumpent.Add(spline);
        particles.kErumpentSplineSegment.Add(0);
        int finished = 0;
        particles.OnFinish.AddListener(() => finished++);
        Host.Frame(World.Frame);

        // Begin puts the Erumpent mesh on particles A, turns on stage-one wind and starts both
        // systems.
        particles.Begin(EBeastPuzzle.Erumpent);
        Assert.Same(particles.kMeshErumpentEmitter, particles.kParticlesA.shape.mesh);
        Assert.True(particles.kWindStage1.gameObject.activeSelf);
        Assert.True(particles.kParticlesA.isPlaying && particles.kParticlesB.isPlaying);
        // Half of the 1 s emit duration puts the emitter halfway up the spline, at y ≈ 0.5.
        World.Wait(0.5f);
        Assert.Equal(0.5f, emitter.transform.position.y, 1);
        Assert.True(emitter.GetComponent<ParticleSystem>().isPlaying);
        // At 3.1 s the particles are in Stage2 with its wind on and the emitter stopped. By 6.1 s
        // OnFinish has fired once and stage-one wind is off.
        World.Wait(2.6f);
        Assert.Equal(PuzzleParticles.PuzzleParticleState.Stage2, particles.kState);
        Assert.True(particles.kWindStage2.gameObject.activeSelf);
        Assert.False(emitter.emitParticle);
        World.Wait(3f);
        Assert.Equal(1, finished);
        Assert.False(particles.kWindStage1.gameObject.activeSelf);
    }
}
