/*
 * Runs the shed level end to end: the narration on arrival, opening the spellbook to pick a
 * puzzle, ending that puzzle and leaving by the door. It also covers the shorter path of a return
 * visit. After each player action the tests read the level's state, the book's state, the puzzle
 * icons and the voice-over manager.
 */
using UnityEngine;
using Xunit;

public class ShedTests
{
    [Fact]
    public void J11_ShedNarratesOpensTheSpellbookBeginsAPuzzleAndTheDoorLeads()
    {
        Shed shed = World.StartInShed(out ContainerScene scene);
        // Arriving marks the shed as visited. The intro line starts within 3 s and the notes
        // reminder within 30 s.
        Assert.True(scene.Player.Progression.LevelHasBeenVisited(PlayerProgression.LevelLabel.SHED));
        Assert.False(shed.Thunderbird.gameObject.activeSelf);
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_05_SHED_INTRO), 3f));
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_08_NOTES_REMINDER), 30f));

        // With the Graphorn recorded as done, opening the book hides the Graphorn icon but shows
        // the Thunderbird one. The level then reaches PuzzleSelect and the reminder stops.
        scene.Player.Progression.RegisterPuzzleComplete(EBeastPuzzle.Graphorn);
        World.Gaze();
        World.ClickAt(shed.Book.transform.position);
        Assert.Equal(PuzzleScroll.ScrollState.Opening, shed.Book.kState);
        Assert.False(shed.Icons[EBeastPuzzle.Graphorn].gameObject.activeSelf);
        Assert.True(shed.Icons[EBeastPuzzle.Thunderbird].gameObject.activeSelf);
        Assert.True(World.WaitFor(() => shed.Level.kState == ShedLevelManager.ShedState.PuzzleSelect, 2f));
        Assert.True(World.WaitFor(() => !scene.VO.VOIsPlaying(VOManager.VO.VO_08_NOTES_REMINDER), 1f));

        // Choosing an icon enters InPuzzle at once and shows that puzzle, while the book closes
        // into the drawer over the next seconds.
        World.ClickAt(shed.Icons[EBeastPuzzle.Thunderbird].transform.position);
        Assert.Equal(ShedLevelManager.ShedState.InPuzzle, shed.Level.kState);
        Assert.True(shed.Thunderbird.gameObject.activeSelf);
        Assert.Equal(PuzzleScroll.ScrollState.ClosingToDrawer, shed.Book.kState);
        Assert.True(World.WaitFor(() => shed.Book.kState == PuzzleScroll.ScrollState.ClosedInDrawer, 3f));
        Assert.True(World.WaitFor(() => shed.Thunderbird.kGesture.gameObject.activeSelf, 3f));

        // EndPuzzle hides the puzzle, records it complete, plays the success sound and starts
        // stage one of the reward particles. The door reminder follows.
        shed.Level.EndPuzzle(EBeastPuzzle.Thunderbird);
        Assert.False(shed.Thunderbird.gameObject.activeSelf);
        Assert.True(scene.Player.Progression.PuzzleHasBeenCompleted(EBeastPuzzle.Thunderbird));
        Assert.True(shed.Level.kPuzzleSuccessAudio.isPlaying);
        Assert.Equal(PuzzleParticles.PuzzleParticleState.Stage1, shed.Level.kPuzzleParticles.kState);
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_11_DOOR_REMINDER), 5f));

        // Clicking the door silences all audio at once and loads the Courtyard within 5 s.
        World.ClickAt(shed.Level.Door.transform.position);
        Assert.False(scene.Audio.AudioIsActive());
        Assert.True(World.WaitFor(() => scene.Level.name == "Courtyard", 5f));
    }

    [Fact]
    public void Shed_AReturnVisitGoesStraightToTheDoorReminders()
    {
        // Registers the shed as visited right after the first frame. The level then goes to Exit,
        // the door reminder plays within 12 s and the intro line never plays.
        ContainerScene scene = World.Start(level: "Shed");
        scene.Player.Progression.RegisterLevelVisit(PlayerProgression.LevelLabel.SHED);
        Assert.True(World.WaitFor(() => scene.Shed != null && scene.Shed.Level.kState == ShedLevelManager.ShedState.Exit, 2f));
        Assert.True(World.WaitFor(() => scene.VO.VOIsPlaying(VOManager.VO.VO_11_DOOR_REMINDER), 12f));
        Assert.False(scene.VO.VOHasPlayed(VOManager.VO.VO_05_SHED_INTRO));
    }
}
