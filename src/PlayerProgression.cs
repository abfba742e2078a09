/*
 * Tracks game progress: which levels have been visited, which of the three beast puzzles are done,
 * the last beast visited and the last puzzle finished. Levels use a bool array indexed by
 * LevelLabel, and puzzles use a dictionary seeded with the three beasts. Recording a finished
 * puzzle also tells VOManager which courtyard creature comes next. A new instance starts with
 * nothing visited or completed, GRAPHORN as the last beast and NumPuzzles as the last puzzle.
 */
using System.Collections.Generic;

public class PlayerProgression
{
    public enum LevelLabel
    {
        NONE,
        BEDROOM,
        SHED,
        COURTYARD,
        GRAPHORN_ENCLOSURE,
        // keep this one at the end
        NUM_LEVELS
    }

    public enum Beasts
    {
        ERUMPENT,
        THUNDERBIRD,
        GRAPHORN,
        NONE
    }

    public Beasts lastBeastVisited;
    public EBeastPuzzle lastPuzzleDone;

    public bool ShedPotionPuzzle;

    public bool BedroomSuitcaseOpen;

    public Dictionary<EBeastPuzzle, bool> PuzzlesCompleted = new Dictionary<EBeastPuzzle, bool>()
    {
        {EBeastPuzzle.Graphorn, false},
        {EBeastPuzzle.Erumpent, false},
        {EBeastPuzzle.Thunderbird, false}
    };

    private bool[] visitedLevels;

    public PlayerProgression()
    {
        lastBeastVisited = Beasts.GRAPHORN;
        lastPuzzleDone = EBeastPuzzle.NumPuzzles;
        // The array is as long as NUM_LEVELS's value, 5, so each label from NONE to
        // GRAPHORN_ENCLOSURE has its own slot; indexing with NUM_LEVELS itself would be out of
        // range.
        visitedLevels = new bool[(int)LevelLabel.NUM_LEVELS];
        for (int i = 0; i < visitedLevels.Length; i++)
        {
            visitedLevels[i] = false;
        }
    }

    public void RegisterLevelVisit(LevelLabel visitedLevel)
    {
        if(!LevelHasBeenVisited(visitedLevel))
        {
            visitedLevels[(int)visitedLevel] = true;
        }
    }

    public void UnregisterAllLevelVisits()
    {
        for (int i = 0; i < visitedLevels.Length; i++)
        {
            visitedLevels[i] = false;
        }
    }

    public bool LevelHasBeenVisited(LevelLabel levelName)
    {
        return visitedLevels[(int)levelName];
    }

    public void RegisterPuzzleComplete(EBeastPuzzle puzzle)
    {
        VOManager VO = Singleton<VOManager>.Instance;
        // The VO manager is told first, then the progress fields are updated.
        VO.SetNextCourtyardCreature(puzzle);
        lastPuzzleDone = puzzle;
        // Dictionary assignment adds a missing key, so puzzles outside the three seeded entries
        // can be recorded here too.
        PuzzlesCompleted[puzzle] = true;
    }

    public void ResetPuzzles()
    {
        // The keys are copied first, since assigning while enumerating throws on some runtimes.
        foreach (KeyValuePair<EBeastPuzzle, bool> kPuz in new List<KeyValuePair<EBeastPuzzle, bool>>(PuzzlesCompleted))
        {
            PuzzlesCompleted[kPuz.Key] = false;
        }
    }

    public bool PuzzleHasBeenCompleted(EBeastPuzzle puzzle)
    {
        // Reading through the indexer throws KeyNotFoundException for a puzzle not in the
        // dictionary, unlike assignment.
        return PuzzlesCompleted[puzzle];
    }

    public bool CompletedAllPuzzles
    {
        get
        {
            return PuzzleHasBeenCompleted(EBeastPuzzle.Erumpent)
                && PuzzleHasBeenCompleted(EBeastPuzzle.Graphorn)
                && PuzzleHasBeenCompleted(EBeastPuzzle.Thunderbird);
        }
    }

}
