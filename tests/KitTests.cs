/*
 * Builds small scenes and checks standalone pieces: animator state behaviours that swap and play
 * clips, the older puzzle flow of drawer, scroll, potion and music box, video clip sequencing, and
 * progression bookkeeping. Objects are created inside the World.Scene callback and captured in
 * locals so the assertions can reach them afterwards. Host.Frame then advances one frame so their
 * start-up code runs before anything is checked.
 */
using UnityEngine;
using Xunit;

public class KitTests
{
    [Fact]
    public void J32_AnimatorStatesPlayTheirSounds()
    {
        World.Start(level: "Empty");
        GvrAudioSource source = null;
        Animator anim = null;
        World.Scene(() =>
        {
            source = World.With<GvrAudioSource>("Creature");
            source.clip = ContainerScene.Clip("old");
            EnterAnimationState_AudioTrigger enter = ScriptableObject.CreateInstance<EnterAnimationState_AudioTrigger>();
            enter.clipToPlay = ContainerScene.Clip("roar", 2f);
            enter.gainDb = -6f;
            // With a 0.5 s delay, the assertions still expect the source to report playing at time
            // 0 on the first frame after the trigger.
            enter.delay = 0.5f;
            ExitAnimationState_AudioTrigger exit = ScriptableObject.CreateInstance<ExitAnimationState_AudioTrigger>();
            exit.clipToPlay = ContainerScene.Clip("sigh");
            // Idle and Rest loop while Roar does not; Roar passes to Rest without a trigger, so
            // leaving Roar after its 1 s fires the exit behaviour.
            RuntimeAnimatorController c = ContainerScene.Animated(source.gameObject, ("Idle", 1f, true), ("Roar", 1f, false), ("Rest", 1f, true));
            c.AddTransition("Idle", "Roar", trigger: "Roar").AddTransition("Roar", "Rest");
            c["Roar"].AddBehaviour(enter).AddBehaviour(exit);
            anim = source.GetComponent<Animator>();
        });
        // The first frame settles the animator in Idle before the trigger is set.
        Host.Frame(World.Frame);
        anim.SetTrigger("Roar");
        Host.Frame(World.Frame);
        Assert.Equal("roar", source.clip.name);
        Assert.Equal(-6f, source.gainDb);
        Assert.True(source.isPlaying);
        Assert.Equal(0f, source.time);
        // 1.1 s covers the 1 s Roar state plus the move into Rest, by which time the exit
        // behaviour has swapped in the sigh clip and started it.
        World.Wait(1.1f);
        Assert.Equal("sigh", source.clip.name);
        Assert.True(source.isPlaying && source.time > 0f);
    }

    [Fact]
    public void J33_OlderPuzzleKitDrawerScrollPotionsAndMusicBox()
    {
        ContainerScene scene = World.Start(level: "Empty");
        BasePuzzle puzzle = null; Drawer drawer = null; PotionOutOfDrawer potion = null; GameObject inDrawer = null;
        MusicBoxWinCondition box = null; MusicBoxRotate[] sides = new MusicBoxRotate[2];
        int won = 0;
        World.Scene(() =>
        {
            drawer = ContainerScene.Drawer(new Vector3(0, -1, 1));
            puzzle = World.With<BasePuzzle>("Puzzle");
            puzzle.drawer = drawer;
            puzzle.scroll = new GameObject("Scroll");
            puzzle.scroll.transform.position = new Vector3(0, 0, 2);
            ScrollGraphorn scroll = World.With<ScrollGraphorn>("ScrollGraphorn");
            scroll.transform.SetParent(puzzle.scroll.transform, false);
            scroll.anim = scroll.gameObject.AddComponent<Animator>();
            inDrawer = new GameObject("Notes");
            inDrawer.SetActive(false);
            puzzle.activateTheseOnStartInDrawer = new[] { inDrawer };
            potion = World.With<PotionOutOfDrawer>("Potion");
            potion.moveTarget = new GameObject("Desk");
            potion.moveTarget.transform.position = new Vector3(1, 0, 1);
            potion.transitionTime = 1f;
            puzzle.ObjectsToGoToDesk = new[] { potion };

            box = World.With<MusicBoxWinCondition>("MusicBox");
            box.OnCompletePuzzle.AddListener(() => won++);
            for (int i = 0; i < 2; i++)
            {
                sides[i] = ContainerScene.Box<MusicBoxRotate>("Side" + i, new Vector3(-0.5f + i, 0.5f, 3), Vector3.one * 0.4f);
                sides[i].transform.SetParent(box.transform, true);
                sides[i].kFace = i * 3;
                sides[i].kMoveTime = 0.5f;
            }
        });
        Host.Frame(World.Frame);

        // On the first frame the puzzle activates the in-drawer objects, parents them to the
        // drawer and starts opening it.
        Assert.True(inDrawer.activeSelf);
        Assert.Same(drawer.transform, inDrawer.transform.parent);
        Assert.Equal(Drawer.DrawerState.Opening, drawer.kState);
        Assert.True(World.WaitFor(() => puzzle.state == BasePuzzle.BasePuzzleState.WAITING_FOR_SCROLL, 1f));
        World.Wait(2.5f);
        // At 2.5 s the scroll sits halfway between its start (0,0,2) and the drawer at (0,-1,1),
        // within 0.05, while its animation is closing.
        World.Near(Vector3.Lerp(new Vector3(0, 0, 2), new Vector3(0, -1, 1), 0.5f), puzzle.scroll.transform.position, 0.05f);
        Assert.Equal(ScrollGraphorn.ScrollState.Closing, puzzle.scroll.GetComponentInChildren<ScrollGraphorn>().State);
        // After the intro the scroll is hidden, the potion finishes its 1 s move to the desk at
        // (1,0,1), the puzzle enters ACTIONS and the drawer closes within a second.
        Assert.True(World.WaitFor(() => puzzle.state == BasePuzzle.BasePuzzleState.INTRO, 3f));
        Assert.False(puzzle.scroll.activeSelf);
        Assert.True(World.WaitFor(() => potion.state == PotionOutOfDrawer.PotionState.COMPLETE, 2f));
        World.Near(new Vector3(1, 0, 1), potion.transform.position);
        Assert.True(World.WaitFor(() => puzzle.state == BasePuzzle.BasePuzzleState.ACTIONS, 1f));
        Assert.Equal(Drawer.DrawerState.Closing, drawer.kState);
        Assert.True(World.WaitFor(() => drawer.kState == Drawer.DrawerState.Closed, 1f));

        World.Gaze();
        Assert.Equal(0, won);
        // Each click turns side 0 by 90° about y over kMoveTime 0.5 s, so each 0.6 s wait covers
        // one turn. Side 0 starts at face 0 and side 1 at face 3, and the win listener fires only
        // after the third click on side 0.
        World.ClickAt(sides[0].transform.position);
        Assert.False(sides[0].OnClick());
        World.Wait(0.6f);
        Assert.Equal(90f, sides[0].transform.eulerAngles.y, 1);
        Assert.Equal(0, won);
        World.ClickAt(sides[0].transform.position);
        World.Wait(0.6f);
        Assert.Equal(0, won);
        World.ClickAt(sides[0].transform.position);
        World.Wait(0.6f);
        Assert.Equal(1, won);
        // After the win the box itself keeps rotating from frame to frame.
        Quaternion before = box.transform.rotation;
        Host.Frame(World.Frame);
        Assert.NotEqual(before, box.transform.rotation);

        VideoAnimationState state = ScriptableObject.CreateInstance<VideoAnimationState>();
        state.Clips = new VideoAnimationClip[3];
        for (int i = 0; i < 3; i++)
        {
            state.Clips[i] = ScriptableObject.CreateInstance<VideoAnimationClip>();
            state.Clips[i].name = "clip" + i;
        }
        // With 3 clips and ClipIndex 2, NextClipIndex wraps to 0. Index 3 is out of range, and
        // CurrentClip then returns null rather than throwing.
        state.ClipIndex = 2;
        Assert.Equal(0, state.NextClipIndex);
        Assert.Equal("clip2", state.CurrentClip.name);
        state.ClipIndex = 3;
        Assert.Null(state.CurrentClip);
        Assert.Equal("[0: clip0,  1: clip1,  2: clip2]", state.ToString());
        // RandomSequence draws are only checked to stay within 0..2 over 20 tries.
        state.StateType = VideoAnimationStateType.RandomSequence;
        for (int i = 0; i < 20; i++) Assert.InRange(state.NextClipIndex, 0, 2);

        ScrollGraphorn auto = World.With<ScrollGraphorn>("AutoScroll");
        ContainerScene.Animated(auto.gameObject, ("spellBook_idle", 1f, true), ("spellBook_openIdle", 1f, true))
            .AddTransition("spellBook_idle", "spellBook_openIdle", trigger: "Click1").AddTransition("spellBook_openIdle", "spellBook_idle", trigger: "Click2");
        auto.anim = auto.GetComponent<Animator>();
        // With triggers Click1 and Click2 looping idle and open idle, OnClick accepts the click
        // and the scroll reaches Closed within 5 s with no further input.
        Assert.True(auto.OnClick());
        Assert.True(World.WaitFor(() => auto.State == ScrollGraphorn.ScrollState.Closed, 5f));
    }

    [Fact]
    public void J34_PlayerProgressionRecordsVisitsAndPuzzles()
    {
        ContainerScene scene = World.Start(level: "Empty");
        PlayerProgression progress = scene.Player.Progression;
        Assert.False(progress.LevelHasBeenVisited(PlayerProgression.LevelLabel.SHED));
        // Registering the same level twice is accepted, and a single UnregisterAllLevelVisits
        // clears it.
        progress.RegisterLevelVisit(PlayerProgression.LevelLabel.SHED);
        progress.RegisterLevelVisit(PlayerProgression.LevelLabel.SHED);
        Assert.True(progress.LevelHasBeenVisited(PlayerProgression.LevelLabel.SHED));
        progress.UnregisterAllLevelVisits();
        Assert.False(progress.LevelHasBeenVisited(PlayerProgression.LevelLabel.SHED));

        // Before any registration lastPuzzleDone equals NumPuzzles; after that it follows the most
        // recent puzzle registered.
        Assert.Equal(EBeastPuzzle.NumPuzzles, progress.lastPuzzleDone);
        progress.RegisterPuzzleComplete(EBeastPuzzle.Graphorn);
        progress.RegisterPuzzleComplete(EBeastPuzzle.Erumpent);
        Assert.Equal(EBeastPuzzle.Erumpent, progress.lastPuzzleDone);
        Assert.True(scene.VO.CourtyardRequiresVO());
        Assert.False(progress.CompletedAllPuzzles);
        // CompletedAllPuzzles turns true only once the third puzzle, Thunderbird, is added;
        // ResetPuzzles clears every entry.
        progress.RegisterPuzzleComplete(EBeastPuzzle.Thunderbird);
        Assert.True(progress.CompletedAllPuzzles);
        progress.ResetPuzzles();
        Assert.False(progress.PuzzleHasBeenCompleted(EBeastPuzzle.Graphorn));
        Assert.False(progress.PuzzleHasBeenCompleted(EBeastPuzzle.Thunderbird));
    }
}
