/*
 * Runs the bedroom level as a state machine that moves forward one step per frame, with
 * timeInCurrentState counting the seconds since the last UpdateState. Start picks the path: a
 * first visit gets the narrated introduction, and a repeat visit goes straight to an open
 * suitcase. Voice-over prompts keep repeating until SuitCaseOpened reports that the suitcase is
 * open. After that, a click or a three-second wait starts a chain of event callbacks: the blackout
 * fade, then the suitcase animating to the face, then a one-second delay before the Shed level
 * loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class BedroomLevelManager : LevelManager
{
    /// <summary>
    /// START, FADING and EXIT have no case in Update, so nothing happens while the level is in
    /// them. FADING is left only through the callback chain, which ends in EXIT.
    /// </summary>
    public enum InternalState
    {
        START,
        INTRODUCTION,
        POINT_WAND,
        WAITING_FOR_USER,
        TRICKY_WAND,
        SUITCASE_OPENED,
        MOMENT_OF_REFLECTION,
        SUITCASE_AT_FACE,
        FADING,
        EXIT
    }

    public SuitcaseGlow GlowEffect;
    public GodRayFade godRayFade;
    public Suitcase BedroomSuitcase;
    public BlackoutShaderController BlackoutController;
    public InternalState currentState;
    public FxPlayer helpIcon;
    public Color tintColour;

    public float timeInCurrentState;

    /// <summary>
    /// Counts the reminders left before the help icon appears. It starts at 1, so the first
    /// TRICKY_WAND reminder brings it to 0 and shows the icon. Later reminders push it below 0, so
    /// the icon is shown only once.
    /// </summary>
    private int helpNeeded = 1;

    void Start()
    {
        // The help icon starts with a black tint and gets tintColour only when help is shown.
        helpIcon.gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", Color.black);

        playerManager.PlayerWand.Enabled = true;

        
        voManager.SoftKillVO();

        audioManager.FadeInAmbientAudio(ambientAudioData);
        SetUpLight();

        // A repeat visit skips the introduction and opens the suitcase at once. Only a first visit
        // registers the visit, so the introduction plays once per progression.
        if (playerManager.Progression.LevelHasBeenVisited(PlayerProgression.LevelLabel.BEDROOM))
        {

            Debug.Log("Skipping to open!");
            BedroomSuitcase.SkipToOpen();
            UpdateState(InternalState.SUITCASE_OPENED);
        }
        else
        {
            Debug.Log("Going to introduction");
            playerManager.Progression.RegisterLevelVisit(PlayerProgression.LevelLabel.BEDROOM);
            UpdateState(InternalState.INTRODUCTION);
        }

        ApplyShaderGlobals();
        ApplyLumosVariables();
    }

    void Update()
    {
        timeInCurrentState += Time.deltaTime;
        switch (currentState)
        {
            // INTRODUCTION lasts a single frame: it queues the intro VO and moves on, and
            // POINT_WAND then waits for that VO to finish.
            case InternalState.INTRODUCTION:

                audioManager.SoftKillMusic();

                voManager.PlayVO(VOManager.VO.VO_01_BEDROOM_INTRO, VOManager.BEDROOM_INTRO_PAUSE);
                UpdateState(InternalState.POINT_WAND);
                break;

            case InternalState.POINT_WAND:

                if (voManager.VOIsPlaying() == false)
                {
                    voManager.PlayVO(VOManager.VO.VO_02_POINT_WAND, VOManager.VO_SPACING);
                    UpdateState(InternalState.WAITING_FOR_USER);
                }
                break;

            case InternalState.WAITING_FOR_USER:
                // The wait counts from when the prompt was queued, so it covers the prompt's own
                // length plus the reminder gap. The loop WAITING_FOR_USER, TRICKY_WAND,
                // WAITING_FOR_USER repeats until SuitCaseOpened breaks it.
                if (timeInCurrentState > VOManager.REMINDER_SPACING + voManager.GetLastVOLength())
                {
                    UpdateState(InternalState.TRICKY_WAND);
                }

                break;

            case InternalState.TRICKY_WAND:
                if (voManager.VOIsPlaying() == false)
                {
                    voManager.PlayVO(VOManager.VO.VO_03_TRICKY_WAND, 0.0f);
                    UpdateState(InternalState.WAITING_FOR_USER);
                    helpNeeded--;
                    if(helpNeeded == 0)
                    {
                        Debug.Log("Showing Help Icon");
                        helpIcon.gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", tintColour);
                        helpIcon.Play();
                    }
                }
                
                break;

            case InternalState.SUITCASE_OPENED:

                // The progression flag limits the VO_04 line to the first opening. On later visits
                // Start arrives here with the flag already set.
                if (playerManager.Progression.BedroomSuitcaseOpen == false)
                {
                    voManager.PlayVO(VOManager.VO.VO_04_THERE_EASY, 0.0f);

                    playerManager.Progression.BedroomSuitcaseOpen = true;
                }
                helpIcon.gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", Color.black);
                // BeginTransition acts only in MOMENT_OF_REFLECTION. A click on the open suitcase
                // in any other state is ignored.
                BedroomSuitcase.OnClickWhenOpen.AddListener(BeginTransition);
                helpIcon.gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", Color.black);
                StartCoroutine(WaitAndGoIntoSuitcase());
                UpdateState(InternalState.MOMENT_OF_REFLECTION);
                break;

            // This state is idle. It is left only by WaitAndGoIntoSuitcase after three seconds or
            // by BeginTransition on a click.
            case InternalState.MOMENT_OF_REFLECTION:
               
                break;

            // Both the coroutine and a click can reach this state, but only the first one, from
            // MOMENT_OF_REFLECTION, runs this block.
            case InternalState.SUITCASE_AT_FACE:
                playerManager.PlayerWand.Enabled = false;
                // The fade-out completion callback carries the sequence on from here.
                // AnimateSuitcaseToFace unsubscribes itself, so a later fade-out does not restart
                // the sequence.
                BlackoutController.OnFadeOutFinish.AddListener(AnimateSuitcaseToFace);
                BlackoutController.FadeOut();
                GlowEffect.FadeOut();
                godRayFade.FadeOut();
                audioManager.FadeOutAmbientAudio();
                // FADING has no case, so Update does nothing more until delayThenLoadShed sets
                // EXIT.
                UpdateState(InternalState.FADING);
                break;
        }
    }

    void UpdateState(InternalState newState)
    {
        currentState = newState;
        // Every transition resets the timer that WAITING_FOR_USER compares against.
        timeInCurrentState = 0;
    }

    private System.Collections.IEnumerator WaitAndGoIntoSuitcase()
    {
        // The state check below stops the timer from acting when a click has already started the
        // transition.
        yield return new WaitForSeconds(3);
        if (currentState == InternalState.MOMENT_OF_REFLECTION)
            UpdateState(InternalState.SUITCASE_AT_FACE);
    }

    /// <summary>
    /// Marks the suitcase as opened. It jumps to SUITCASE_OPENED from any state, including the
    /// middle of the prompt loop.
    /// </summary>
    public void SuitCaseOpened()
    {
        UpdateState(InternalState.SUITCASE_OPENED);
    }

    public void BeginTransition()
    {
        if (currentState == InternalState.MOMENT_OF_REFLECTION)
            UpdateState(InternalState.SUITCASE_AT_FACE);
    }

    public void AnimateSuitcaseToFace()
    {
        BlackoutController.OnFadeOutFinish.RemoveListener(AnimateSuitcaseToFace);
        BedroomSuitcase.OnAnimateToFaceEnd.AddListener(TransitionToShed);
        BedroomSuitcase.AnimateToFace();
    }

    public void TransitionToShed()
    {
        BedroomSuitcase.OnAnimateToFaceEnd.RemoveListener(TransitionToShed);
        StartCoroutine(delayThenLoadShed(1.0f));
    }

    private System.Collections.IEnumerator delayThenLoadShed(float time)
    {
        yield return new WaitForSeconds(time);
        UpdateState(InternalState.EXIT);
        // The state is set to EXIT before the level load is requested.
        gameManager.LoadLevel("Shed");
    }
}
