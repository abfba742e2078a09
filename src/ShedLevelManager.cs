/*
 * Runs the shed, where the player picks and solves the beast puzzles. Start prepares audio, wand,
 * light and the puzzle scroll, then enters the introduction VO chain on the first visit or Exit on
 * later ones. Opening the creature scroll moves to PuzzleSelect, BeginPuzzle activates one puzzle,
 * and EndPuzzle hides it, records completion and prompts the player toward the door. Update plays
 * VO lines one at a time, each waiting until no VO is playing.
 */
using UnityEngine;

public class ShedLevelManager : LevelManager {
    public enum ShedState {
        Start,
        Introduction,
        WatchMyCreatesVO,
        CheckOutNotesVO,
        NotesReminderVO,
        PuzzleSelect,
        InPuzzle,
        PromptUserToDoor,
        Exit
    }

    public ShedState kState;
    public ShedDoor Door;
    public GraphornPuzzle kGraphornPuzzle;
    public ThunderbirdPuzzle kThunderbirdPuzzle;
    public ErumpentPuzzle kErumpentPuzzle;
    public PuzzleScroll kScroll;
    public PuzzleParticles kPuzzleParticles;
    public GvrAudioSource kPuzzleSuccessAudio;
    public MagnifyingGlass kMagnifyngGlass;

    [Tooltip("Make sure this is on in release, just quicker when developing")]
    public bool kDisablePuzzlesOnStart = true;

    /// <summary>
    /// Seconds since the last UpdateState; only the Introduction state reads it. BeginPuzzle,
    /// EndPuzzle and PromptUserToDoor set kState directly without resetting it.
    /// </summary>
    private float timeInCurrentState = 0;
    /// <summary>
    /// Stays true for the whole first visit even after the visit is registered.
    /// </summary>
    bool firstShedVisit;

    void Start() {
        // Setup Audio
        voManager.SoftKillVO();
        audioManager.FadeInAmbientAudio(ambientAudioData);

        // Only plays if the player has visited shed before 
        if (playerManager.Progression.LevelHasBeenVisited(PlayerProgression.LevelLabel.SHED)) {
            audioManager.PlayApparateArriveAudio(0.0f);
        }

        // Setup Wand
        playerManager.PlayerWand.Enabled = true;

        // Setup light
        SetUpLight();
    

        kScroll.gameObject.SetActive(true);
        // Opening the scroll at any time switches to PuzzleSelect, cutting into whatever VO state
        // is current.
        kScroll.OnScrollFinishOpen.AddListener(CreatureSelectScrollOpen);

        // bool used for setting base VO queue state
        firstShedVisit = !playerManager.Progression.LevelHasBeenVisited(PlayerProgression.LevelLabel.SHED);

        // firstShedVisit is computed before RegisterLevelVisit runs; computed afterwards, every
        // visit would look like a return.
        if (firstShedVisit) {
            playerManager.Progression.RegisterLevelVisit(PlayerProgression.LevelLabel.SHED);
            UpdateState(ShedState.Introduction);
        } else {
            UpdateState(ShedState.Exit);
        }

        ApplyShaderGlobals();
        ApplyLumosVariables();

        if (kDisablePuzzlesOnStart) {
            kGraphornPuzzle.gameObject.SetActive(false);
            kThunderbirdPuzzle.gameObject.SetActive(false);
            kErumpentPuzzle.gameObject.SetActive(false);
        }

        // On the next courtyard load, for an Erumpent or Thunderbird last puzzle, SetUpBeasts will
        // show the unlit sign and hide the creature unless lastBeastVisited has since been set to
        // that beast.
        playerManager.Progression.lastBeastVisited = PlayerProgression.Beasts.NONE;
    }

    /// <summary>
    /// An unmatched value activates nothing, but the glass still disappears, the state still
    /// becomes InPuzzle and the scroll still goes to the drawer.
    /// </summary>
    public void BeginPuzzle(EBeastPuzzle puzzle) {
        switch (puzzle) {
            case EBeastPuzzle.Erumpent:
                kErumpentPuzzle.gameObject.SetActive(true);
                kErumpentPuzzle.Begin();
                break;
            case EBeastPuzzle.Graphorn:
                kGraphornPuzzle.gameObject.SetActive(true);
                kGraphornPuzzle.Begin();
                break;
            case EBeastPuzzle.Thunderbird:
                kThunderbirdPuzzle.gameObject.SetActive(true);
                kThunderbirdPuzzle.Begin();
                break;
        }
        kMagnifyngGlass.Disappear();
        kState = ShedState.InPuzzle;

        kScroll.CloseToDrawer();
    }

    /// <summary>
    /// Unmatched values return before any state change, so completion is only recorded for the
    /// three listed puzzles.
    /// </summary>
    public void EndPuzzle(EBeastPuzzle puzzle) {
        switch (puzzle) {
            case EBeastPuzzle.Erumpent:
                kErumpentPuzzle.gameObject.SetActive(false);
                break;
            case EBeastPuzzle.Graphorn:
                kGraphornPuzzle.gameObject.SetActive(false);
                break;
            case EBeastPuzzle.Thunderbird:
                kThunderbirdPuzzle.gameObject.SetActive(false);
                break;
            default:
                return;
        }

        kState = ShedState.PromptUserToDoor;

        // The Unity object test skips the sound when no source is assigned.
        if (kPuzzleSuccessAudio) {
            kPuzzleSuccessAudio.Play();
        }

        kPuzzleParticles.Begin(puzzle);
        Singleton<PlayerManager>.Instance.Progression.RegisterPuzzleComplete(puzzle);
        kMagnifyngGlass.Appear();
    }

    public void CreatureSelectScrollOpen() {
        UpdateState(ShedState.PuzzleSelect);
    }

    private void Update() {
        timeInCurrentState += Time.deltaTime;
        // Most VO states wait for silence, queue one line and move on; NotesReminderVO and Exit
        // stay put and repeat their line whenever VO is idle.
        switch (kState) {
            // VO IDEA:    Wait for VO to finish
            case ShedState.Introduction:
                if (!voManager.VOIsPlaying()) {
                    // wait until VO is done
                    if (!voManager.VOHasPlayed(VOManager.VO.VO_05_SHED_INTRO)) {
                        voManager.PlayVO(VOManager.VO.VO_05_SHED_INTRO, AudioManager.INTRO_PAUSE);
                    } else if (timeInCurrentState > voManager.GetLastVOLength() + AudioManager.SHED_LOOKAROUND_TIME) {
                        UpdateState(ShedState.WatchMyCreatesVO);
                    }
                }
                break;

            // VO IDEA:    Wait for VO to finish
            case ShedState.WatchMyCreatesVO:
                if (!voManager.VOIsPlaying()) {
                    voManager.PlayVO(VOManager.VO.VO_06_WATCH_MY_CREATURES, VOManager.SLIGHT_PAUSE);
                    UpdateState(ShedState.CheckOutNotesVO);
                }
                break;

            // VO IDEA:    Wait for VO to finish
            case ShedState.CheckOutNotesVO:
                if (!voManager.VOIsPlaying()) {
                    voManager.PlayVO(VOManager.VO.VO_07_NOTES_ON_DESK, VOManager.VO_SPACING);
                    UpdateState(ShedState.NotesReminderVO);
                }
                break;

            // VO IDEA:    Wait for VO to finish
            case ShedState.NotesReminderVO:
                if (!voManager.VOIsPlaying()) {
                    voManager.PlayVO(VOManager.VO.VO_08_NOTES_REMINDER, VOManager.REMINDER_SPACING);
                }
                break;
            case ShedState.PuzzleSelect:
                // While a puzzle is being chosen, the notes lines are cut off but other VO is left
                // to finish. On a first visit where the scroll opened before the
                // watch-my-creatures line, that line is still played once.
                if (voManager.VOIsPlaying()) {
                    var playing = voManager.GetLastVOPlayed();
                    if (playing == VOManager.VO.VO_07_NOTES_ON_DESK ||
                        playing == VOManager.VO.VO_08_NOTES_REMINDER) {
                        voManager.SoftKillVO();
                    }
                }else if (firstShedVisit && 
                            !voManager.VOHasPlayed(VOManager.VO.VO_06_WATCH_MY_CREATURES)) {
                    voManager.PlayVO(VOManager.VO.VO_06_WATCH_MY_CREATURES, VOManager.SLIGHT_PAUSE);
                }
                break;
            case ShedState.InPuzzle:
                break;
            case ShedState.PromptUserToDoor:
                // Plays the door reminder once and moves to Exit, which keeps repeating it with
                // LEAVE_SHED_REMINDER_SPACING; both stop once the courtyard has been visited.
                if (!voManager.VOIsPlaying() && !playerManager.Progression.LevelHasBeenVisited(PlayerProgression.LevelLabel.COURTYARD)) {
                    voManager.PlayVO(VOManager.VO.VO_11_DOOR_REMINDER, VOManager.VO_SPACING);
                    kState = ShedState.Exit;
                }
                break;
            // VO IDEA:    Infinite loop Play door reminder VO if player hasn't finished course
            case ShedState.Exit:
                if (!voManager.VOIsPlaying() && !playerManager.Progression.LevelHasBeenVisited(PlayerProgression.LevelLabel.COURTYARD)) {
                    voManager.PlayVO(VOManager.VO.VO_11_DOOR_REMINDER, VOManager.LEAVE_SHED_REMINDER_SPACING);

                }
                break;
        }
    }


    /// <summary>
    /// Updates the state.
    /// This allows us to call any logic that does stuff like play audio when entering a new state 
    /// </summary>
    private void UpdateState(ShedState newState) {
        // Resetting here is what makes the Introduction timing start from zero on entry.
        kState = newState;
        timeInCurrentState = 0;

    }
}
