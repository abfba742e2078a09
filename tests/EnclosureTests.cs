/*
 * Drives the courtyard and the three creature enclosure levels through the World harness, checking
 * which signs are lit, which creatures are shown, the voice-over order and the interaction state
 * machines. Each test starts a level by name and registers completed puzzles and lastBeastVisited
 * before fetching the manager with World.Level; every assertion that follows depends on that
 * progression. Interactions all take one path: Pick waits for an icon and clicks it,
 * ContainerScene.Trace draws the gesture, and the test polls until the player's sequence number
 * matches the clip id that creatureData gives for a clip name.
 */
using UnityEngine;
using Xunit;

public class EnclosureTests
{
    [Fact]
    public void J17_CourtyardLightsSignsShowsTheLastCreatureAndNarratesIt()
    {
        ContainerScene scene = World.Start(level: "Courtyard");
        // Thunderbird and then Graphorn are completed, so Graphorn is the last one. The assertions
        // expect the Graphorn creature shown and the Thunderbird hidden, while of the lit-sign
        // objects only ThunderbirdSignLit is active.
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Thunderbird);
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Graphorn);
        CourtyardLevelManager courtyard = World.Level<CourtyardLevelManager>(scene);
        Assert.True(courtyard.ThunderbirdSignLit.activeSelf);
        Assert.False(courtyard.ErumpentSignLit.activeSelf);
        Assert.False(courtyard.GraphornSignLit.activeSelf);
        Assert.True(courtyard.Graphorn.activeSelf);
        Assert.False(courtyard.Thunderbird.activeSelf);
        // The Graphorn sign's lit state is read from the name of the texture bound to the
        // material's _Alpha property, not from an active flag.
        Assert.Equal("SignOn", courtyard.GrapSign.material.GetTexture("_Alpha").name);
        Assert.True(scene.Player.Progression.LevelHasBeenVisited(PlayerProgression.LevelLabel.COURTYARD));

        // The intro must start within 2 s and the reminder within 5 s after it, which fixes their
        // order.
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_18_GRAPHORN_COURTYARD_INTRO), 2f));
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_19_GRAPHORN_COURTYARD_REMINDER), 5f));
        AudioSource voice = scene.VO.GetComponent<AudioSource>();
        // Time rising above zero and then returning to zero marks the end of one play of the
        // reminder clip.
        Assert.True(World.WaitFor(() => voice.time > 0, 3f));
        Assert.True(World.WaitFor(() => voice.time == 0, 2f));
        // After that reset the reminder still counts as playing, so it repeats rather than ending.
        Assert.True(scene.VO.VOIsPlaying(VOManager.VO.VO_19_GRAPHORN_COURTYARD_REMINDER));
        // The source stays at time zero for 14.8 s and has restarted by 15.2 s, so the 0.4 s
        // window brackets a gap of about 15 s between repeats.
        World.Wait(14.8f);
        Assert.Equal(0f, voice.time);
        World.Wait(0.4f);
        Assert.True(voice.time > 0);
    }

    [Fact]
    public void Courtyard_ShowsTheErumpentOnlyAfterItsEnclosureWasVisited()
    {
        ContainerScene scene = World.Start(level: "Courtyard");
        // A finished puzzle with lastBeastVisited reset to NONE stands for a player who has not
        // yet entered the enclosure; the courtyard must show the unlit sign and keep the creature
        // hidden.
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Erumpent);
        scene.Player.Progression.lastBeastVisited = PlayerProgression.Beasts.NONE;
        CourtyardLevelManager courtyard = World.Level<CourtyardLevelManager>(scene);
        Assert.True(courtyard.ErumpentSign.activeSelf);
        Assert.False(courtyard.Erumpent.activeSelf);
        Assert.False(courtyard.ErumpentSignLit.activeSelf);
    }

    private static void Pick(EnclosureScrollIcon icon)
    {
        // Clicking happens only once the icon is active in the hierarchy and kCanClick is set; the
        // assertion fails the test if that takes longer than 5 s.
        Assert.True(World.WaitFor(() => icon.gameObject.activeInHierarchy && icon.kCanClick, 5f));
        World.ClickAt(icon.transform.position);
    }

    /// <summary>Picks an icon, traces its gesture and waits for the creature's clip to start.</summary>
    private static void Interact(EnclosureScrollIcon icon, GestureHandler gesture, FxPlayer video, System.Func<int> section, string clip)
    {
        Pick(icon);
        ContainerScene.Trace(gesture);
        // The delegate is re-read on every poll, and the clip id is looked up by name in
        // creatureData.Data inside the poll.
        Assert.True(World.WaitFor(() => section() == video.creatureData.Data[clip].id, 6f));
    }

    [Fact]
    public void J19_GraphornEnclosureRunsEachInteractionThenTheOutro()
    {
        ContainerScene scene = World.Start(level: "GraphornEnclosure");
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Graphorn);
        GraphornLevelManager level = World.Level<GraphornLevelManager>(scene);
        // Gazing starts the enclosure; the video must then be playing and still within its opening
        // frames.
        World.Gaze();
        Assert.True(level.video.isPlaying());
        Assert.InRange(level.video.GetFrameNumber(), 0, 88);
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_24_GRAPHORN_ENCLOSURE_INTRO), 3f));
        // One extra frame lets the manager leave the intro and reach WaitForInteraction.
        Host.Frame(World.Frame);
        Assert.Equal(GraphornLevelManager.GraphornState.WaitForInteraction, level.kState);

        GraphornScroll scroll = level.kScroll;
        (GraphornScrollIcon icon, GestureHandler gesture, string clip)[] steps =
        {
            (scroll.kLeanIcon, level.gestureLean, "lean"),
            (scroll.kMeatIcon, level.gestureFeed, "feed"),
            (scroll.kPotionIcon, level.gestureCure, "potion"),
        };
        // For each step, clicking the icon moves the manager to WaitForScrollClose and shows the
        // gesture. Tracing the gesture hides it, then the player jumps to the clip's sequence, and
        // the state must return to WaitForInteraction before the next icon is picked.
        foreach (var step in steps)
        {
            Pick(step.icon);
            Assert.Equal(GraphornLevelManager.GraphornState.WaitForScrollClose, level.kState);
            Assert.True(step.gesture.gameObject.activeSelf);
            ContainerScene.Trace(step.gesture);
            Assert.True(World.WaitFor(() => !step.gesture.gameObject.activeSelf, 4f));
            CreatureClipData clip = level.video.creatureData.Data[step.clip];
            Assert.True(World.WaitFor(() => level.player.currentSequenceNumber == clip.id, 5f));
            // Accepting start or start + 1 allows the video one frame of advance between the jump
            // and the check.
            Assert.InRange(level.video.GetFrameNumber(), clip.start, clip.start + 1);
            Assert.True(World.WaitFor(() => level.kState == GraphornLevelManager.GraphornState.WaitForInteraction, 12f));
        }
        // The outro must have played by the time all three interactions are done.
        Assert.True(scene.VO.VOHasPlayed(VOManager.VO.VO_26_GRAPHORN_ENCLOSURE_OUTRO));

        // After the outro, picking an icon plays its clip directly: the gesture object stays
        // hidden and no tracing is needed.
        Pick(scroll.kLeanIcon);
        Assert.False(level.gestureLean.gameObject.activeSelf);
        Assert.True(World.WaitFor(() => level.player.currentSequenceNumber == level.video.creatureData.Data["lean"].id, 5f));
    }

    [Fact]
    public void Enclosure_WithoutItsPuzzleDoneNoOneIsHome()
    {
        ContainerScene scene = World.Start(level: "GraphornEnclosure");
        GraphornLevelManager level = World.Level<GraphornLevelManager>(scene);
        // With no puzzle registered, the manager starts in NoCreature with the player and the
        // scroll hidden.
        Assert.Equal(GraphornLevelManager.GraphornState.NoCreature, level.kState);
        Assert.False(level.player.gameObject.activeSelf);
        Assert.False(level.kScroll.gameObject.activeSelf);
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_43_ENCLOSURES_NO_ONE_HOME), 3f));
        // Five more seconds without the enclosure intro show that the no-one-home line takes its
        // place rather than coming before it.
        World.Wait(5f);
        Assert.False(scene.VO.VOHasPlayed(VOManager.VO.VO_24_GRAPHORN_ENCLOSURE_INTRO));
    }

    [Fact]
    public void J20_ErumpentApproachesOnThePouchThenBecksAndRolls()
    {
        ContainerScene scene = World.Start(level: "ErumpentEnclosure");
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Erumpent);
        scene.Player.Progression.lastBeastVisited = PlayerProgression.Beasts.NONE;
        ErumpentLevelManager level = World.Level<ErumpentLevelManager>(scene);
        // Marking the Graphorn and Thunderbird outros as played makes the Erumpent the last
        // creature; the later checks expect VO_33 to have played and VO_29 not to have played.
        scene.VO.PlayVO(VOManager.VO.VO_26_GRAPHORN_ENCLOSURE_OUTRO);
        scene.VO.PlayVO(VOManager.VO.VO_32_THUNDERBIRD_ENCLOSURE_OUTRO);
        World.Gaze();
        Assert.InRange(level.video.GetFrameNumber(), 0, 89);
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_27_ERUMPENT_ENCLOSURE_INTRO), 3f));
        // The draw-closer icon stays hidden until the approach has run.
        Assert.False(level.kScroll.kDrawCloserIcon.gameObject.activeSelf);

        // The pouch icon is paired with gestureCure; once the approach clip plays,
        // lastBeastVisited must read ERUMPENT.
        Interact(level.kScroll.kPouchIcon, level.gestureCure, level.video, () => level.player.currentSequenceNumber, "approach");
        Assert.Equal(PlayerProgression.Beasts.ERUMPENT, scene.Player.Progression.lastBeastVisited);
        Assert.True(World.WaitFor(() => level.kState == ErumpentLevelManager.ErumpentState.WaitForInteraction, 10f));
        // Once idle, the sequence number must lie between 4 and 7 inclusive.
        Assert.InRange(level.player.currentSequenceNumber, 4, 7);

        Interact(level.kScroll.kDrawCloserIcon, level.gestureBeckon, level.video, () => level.player.currentSequenceNumber, "beckon");
        Assert.True(World.WaitFor(() => level.kState == ErumpentLevelManager.ErumpentState.WaitForInteraction, 10f));
        Interact(level.kScroll.kRolloverIcon, level.gestureRoll, level.video, () => level.player.currentSequenceNumber, "roll");
        Assert.True(World.WaitFor(() => level.kState == ErumpentLevelManager.ErumpentState.WaitForInteraction, 12f));
        Assert.True(scene.VO.VOHasPlayed(VOManager.VO.VO_33_ALL_CREATURES_EXPERIENCE_OUTRO));
        Assert.False(scene.VO.VOHasPlayed(VOManager.VO.VO_29_ERUMPENT_ENCLOSURE_OUTRO));
        // Closing the scroll, waiting 1.5 s, switching to the interaction icons and reopening it
        // must still leave the draw-closer icon unclickable.
        level.kScroll.Open();
        level.kScroll.Close();
        World.Wait(1.5f);
        level.kScroll.UseInteractionIcons();
        level.kScroll.Open();
        World.Wait(1f);
        Assert.False(level.kScroll.kDrawCloserIcon.kCanClick);
    }

    [Fact]
    public void Erumpent_AReturnVisitStartsCloseAtTheInteractionScroll()
    {
        ContainerScene scene = World.Start(level: "ErumpentEnclosure");
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Erumpent);
        // Because lastBeastVisited is already ERUMPENT, the manager skips the approach: it starts
        // in WaitForInteraction with the video between frames 630 and 720, shows the draw-closer
        // icon, hides the pouch and plays no intro within 3 s.
        scene.Player.Progression.lastBeastVisited = PlayerProgression.Beasts.ERUMPENT;
        ErumpentLevelManager level = World.Level<ErumpentLevelManager>(scene);
        Assert.Equal(ErumpentLevelManager.ErumpentState.WaitForInteraction, level.kState);
        Assert.InRange(level.video.GetFrameNumber(), 630, 720);
        Assert.True(level.kScroll.kDrawCloserIcon.gameObject.activeSelf);
        Assert.False(level.kScroll.kPouchIcon.gameObject.activeSelf);
        World.Wait(3f);
        Assert.False(scene.VO.VOHasPlayed(VOManager.VO.VO_27_ERUMPENT_ENCLOSURE_INTRO));
    }

    [Fact]
    public void J21_ThunderbirdFliesInOnTheMusicBoxThenFeedsAndDisplays()
    {
        ContainerScene scene = World.Start(level: "ThunderbirdEnclosure");
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Thunderbird);
        ThunderbirdLevelManager level = World.Level<ThunderbirdLevelManager>(scene);
        World.Gaze();
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_30_THUNDERBIRD_ENCLOSURE_INTRO), 3f));

        Pick(level.kScroll.kMusicBoxIcon);
        // The music box icon is paired with gestureCure; its audio must start within 4 s, while
        // the video is still in its first 392 frames.
        ContainerScene.Trace(level.gestureCure);
        Assert.True(World.WaitFor(() => level.thunderbirdAudio.musicBoxAudioSource.isPlaying, 4f));
        Assert.InRange(level.video.GetFrameNumber(), 0, 392);
        Assert.True(World.WaitFor(() => level.kState == ThunderbirdLevelManager.ThunderbirdState.WaitForInteraction, 10f));
        Assert.Equal(PlayerProgression.Beasts.THUNDERBIRD, scene.Player.Progression.lastBeastVisited);

        Interact(level.kScroll.kMeatIcon, level.gestureFeed, level.video, () => level.player.currentSequenceNumber, "feed");
        // The grub sound must already be playing when the feed clip starts.
        Assert.True(level.thunderbirdAudio.grubAudioSource.isPlaying);
        Assert.True(World.WaitFor(() => level.kState == ThunderbirdLevelManager.ThunderbirdState.WaitForInteraction, 12f));
        // "plummage" is the key exactly as creatureData spells it.
        Interact(level.kScroll.kDisplayIcon, level.gestureDisplay, level.video, () => level.player.currentSequenceNumber, "plummage");
        Assert.True(World.WaitFor(() => level.kState == ThunderbirdLevelManager.ThunderbirdState.WaitForInteraction, 12f));
        Assert.True(scene.VO.VOHasPlayed(VOManager.VO.VO_32_THUNDERBIRD_ENCLOSURE_OUTRO));
    }
}
