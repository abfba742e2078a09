/*
 * Sets up the courtyard scene on load, then runs a small voice-over state machine each frame.
 * Start lights the signs of finished beast puzzles and decides whether the most recently finished
 * beast stands in the courtyard. It then prepares audio, wand and lighting, records the visit, and
 * enters INTRODUCTION or EXIT depending on whether the courtyard still needs its voice-over.
 * Update advances the states only when no VO is playing, so each line waits for the previous one
 * to end.
 */
using UnityEngine;

public class CourtyardLevelManager : LevelManager {
    public enum InternalState {
        START,
        INTRODUCTION,
        PROMPT,
        PROMPT_REMINDER,
        EXIT
    }

    public GameObject ErumpentSign;
    public GameObject ErumpentSignLit;
    public GameObject ThunderbirdSign;
    public GameObject ThunderbirdSignLit;
    public GameObject GraphornSignLit;
    public GameObject Erumpent;
    public GameObject Thunderbird;
    public GameObject Graphorn; 
    public RandomSpatializedAudio[] randomSpatializedAudio;
    public InternalState currentState = InternalState.START;
    /// <summary>
    /// Graphorn sign renderer; its material's "_Alpha" texture is switched to GrapSignOn when the
    /// Graphorn was the last puzzle finished.
    /// </summary>
    public Renderer GrapSign;
    public Texture2D GrapSignOn;
    public Texture2D GrapSignOff;

    /// <summary>
    /// Seconds since the last UpdateState call, accumulated in Update and reset to zero on every
    /// transition.
    /// </summary>
    private float timeInCurrentState = 0.0f;

    /// <summary>
    /// First shows each lit sign whose puzzle is complete, then the switch overrides the entry for
    /// lastPuzzleDone, so the order matters. For Erumpent and Thunderbird the lit sign is hidden
    /// and either the creature or its unlit sign appears. For example, lastPuzzleDone Thunderbird
    /// with lastBeastVisited THUNDERBIRD hides both signs and shows the bird, while any other
    /// visited beast shows the unlit sign and hides the bird. The Graphorn case shows the creature
    /// whatever lastBeastVisited holds.
    /// </summary>
    private void SetUpBeasts() {
        ThunderbirdSignLit.SetActive(
            playerManager.Progression.PuzzleHasBeenCompleted(EBeastPuzzle.Thunderbird)); 

        ErumpentSignLit.SetActive(
            playerManager.Progression.PuzzleHasBeenCompleted(
                EBeastPuzzle.Erumpent));

        GraphornSignLit.SetActive(
        playerManager.Progression.PuzzleHasBeenCompleted(
            EBeastPuzzle.Graphorn));


        switch (playerManager.Progression.lastPuzzleDone) {
            case EBeastPuzzle.Erumpent:
                ErumpentSignLit.SetActive(false);
                if (playerManager.Progression.lastBeastVisited == PlayerProgression.Beasts.ERUMPENT) {
                    ErumpentSign.SetActive(false);
                    Erumpent.SetActive(true);
                }else {
                    ErumpentSign.SetActive(true);
                    Erumpent.SetActive(false);
                }
                break;
            case EBeastPuzzle.Thunderbird:
                ThunderbirdSignLit.SetActive(false);
                if (playerManager.Progression.lastBeastVisited == PlayerProgression.Beasts.THUNDERBIRD) {
                    ThunderbirdSign.SetActive(false);
                    Thunderbird.SetActive(true);
                }
                else {
                    ThunderbirdSign.SetActive(true);
                    Thunderbird.SetActive(false);
                }
                break;
            case EBeastPuzzle.Graphorn:
                GraphornSignLit.SetActive(false);
                Graphorn.SetActive(true);
                GrapSign.material.SetTexture("_Alpha", GrapSignOn);
                break;
            // Any other value leaves just the lit signs chosen above.
            default:
                break;
        }
    }

    private void Start() {
        // Check to see if a creature has been usolved from Shed
        SetUpBeasts();

        // Setup audio
        voManager.SoftKillVO();
        audioManager.FadeInAmbientAudio(ambientAudioData);
        audioManager.PlayApparateArriveAudio(0.0f);

        // Setup Wand
        playerManager.PlayerWand.Enabled = true;

        // Setup Light
        SetUpLight();

        // Register this level as visited
        playerManager.Progression.RegisterLevelVisit(PlayerProgression.LevelLabel.COURTYARD);     


        // Decide VO enter state
        if (voManager.CourtyardRequiresVO()) {
            // While the VO is still needed, the introduction chain starts; otherwise EXIT, which
            // soft-kills VO every frame.
            UpdateState(InternalState.INTRODUCTION);
        }
        else {
            UpdateState(InternalState.EXIT);
        }


        ApplyShaderGlobals();
        ApplyLumosVariables();

    }

    private void Update() {
        timeInCurrentState += Time.deltaTime;
        // START has no case, so the level idles there. INTRODUCTION and PROMPT each move on once
        // VO goes quiet, and PROMPT_REMINDER stays put.
        switch (currentState) {
            // VO IDEA:    Wait for VO to finish
            case InternalState.INTRODUCTION:
                if (!voManager.VOIsPlaying()) {
                    // The state changes in the same frame the clip is queued, so the next state
                    // waits for this clip to finish before acting.
                    voManager.PlayCreatureCourtyardIntro(VOManager.COURTYARD_INTRO_PAUSE);
                    UpdateState(InternalState.PROMPT);
                }
                break;

            // VO IDEA:    Wait for VO to finish
            case InternalState.PROMPT:
                if (!voManager.VOIsPlaying()) {
                    voManager.PlayCreatureCourtyardReminder(VOManager.VO_SPACING);
                    UpdateState(InternalState.PROMPT_REMINDER);
                }
                break;

            // VO IDEA:    Wait for VO to finish
            case InternalState.PROMPT_REMINDER:
                if (!voManager.VOIsPlaying()) {
                    // No state change here, so the reminder repeats, spaced by REMINDER_SPACING,
                    // for as long as the level stays in this state.
                    voManager.PlayCreatureCourtyardReminder(VOManager.REMINDER_SPACING);
                }
                break;

            case InternalState.EXIT:
                // Runs every frame, stopping any VO that starts while in EXIT.
                voManager.SoftKillVO();
                break;
        }
    }

    /// <summary>
    /// Updates the state.
    /// This allows us to call any logic that does stuff like play audio when entering a new state 
    /// </summary>
    private void UpdateState(InternalState newState) {
        // Resetting the timer keeps timeInCurrentState relative to the state just entered.
        currentState = newState;
        timeInCurrentState = 0;

    }



}
