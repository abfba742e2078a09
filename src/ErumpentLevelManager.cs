/*
 * Drives the Erumpent enclosure. If its shed puzzle is unfinished, the creature and scroll are
 * hidden and an empty-enclosure line plays; otherwise a per-frame state machine opens a scroll,
 * waits for a choice, closes it, and plays video segments in response. Choices arrive through
 * BeastInteraction, which on first use activates a gesture whose completion handler queues the
 * segment; later uses queue it directly. videoCallback watches the player's sequence changes and
 * returns the machine to the interaction scroll once the requested segment has started and then
 * given way to another.
 */
using UnityEngine;

public class ErumpentLevelManager : LevelManager {
    public enum ErumpentInteraction {
        Pouch,
        RollOver,
        DrawCloser
    }

    public enum ErumpentState {
        Start,
        OpenPouchScroll,
        WaitForPouchInteraction,
        ClosePouchScroll,
        WaitForPouchScrollClose,
        OpenInteractionScroll,
        WaitForInteraction,
        CloseInteractionScroll,
        WaitForInteractionScrollClose,
        Exit,
        NoCreature
    }

    public ErumpentPlayer player;
    public GestureHandler gestureCure;
    public GestureHandler gestureBeckon;
    public GestureHandler gestureRoll;
    /// <summary>
    /// Set once the matching gesture is completed; afterwards the interaction replays its segment
    /// without asking for the gesture again, and both flags together allow the outro.
    /// </summary>
    private bool doneBeckon;
    private bool doneRoll;
    /// <summary>
    /// True after the player reports the awaited segment id; videoCallback only acts on the next
    /// different id once this is set.
    /// </summary>
    private bool seenClip;

    public ErumpentState kState;
    public ErumpentScroll kScroll;
    public FxPlayer video;

    /// <summary>
    /// Delay before the intro VO in the Start state, polled each frame there.
    /// </summary>
    private Timer startDelay = new Timer(2f);

    /// <summary>
    /// Limits the pouch reminder to one play per load.
    /// </summary>
    private bool scrollReminderPlayed = false;

    /// <summary>
    /// Id of the segment videoCallback is waiting for; -1 until a segment is requested.
    /// </summary>
    private int waitingOnClip = -1;

    /// <summary>
    /// Two-step check on sequence ids. With an approach id of 3, a call with 3 sets seenClip, and
    /// the next call with any other id, such as the idle that follows, removes the listener and
    /// reopens the interaction scroll. Ids that differ before 3 arrives are ignored because
    /// seenClip is still false. The outro plays only after both the beckon and roll gestures, and
    /// only once.
    /// </summary>
    void videoCallback(int x) {
        if (x == waitingOnClip) {
            seenClip = true;
        } else {
            if (seenClip && x != waitingOnClip) {
                player.OnSequenceChange.RemoveListener(videoCallback);
                kState = ErumpentState.OpenInteractionScroll;

                if (doneBeckon && doneRoll && !voManager.BeastOutroHasPlayed(VOManager.BeastAudio.ERUMPENT)) {
                    voManager.PlayBeastOutro(VOManager.BeastAudio.ERUMPENT);
                }
            }
        }
    }

    /// <summary>
    /// Removing the listener and hiding the gesture make the cure a one-shot step before the
    /// approach segment.
    /// </summary>
    void handleCureCallback() {
        gestureCure.OnComplete.RemoveListener(handleCureCallback);
        gestureCure.gameObject.SetActive(false);
        playApproach();
    }

    void playApproach() {
        video.PlaySegmentQueued("approach");
        // Four close idles after the approach, matching the idle setup Start uses when this beast
        // was the last visited.
        video.SetNumberOfIdles(4, 4);
        waitingOnClip = video.creatureData.Data["approach"].id;
        player.OnSequenceChange.AddListener(videoCallback);
        seenClip = false;

        var progress = Singleton<PlayerManager>.Instance.Progression;

        // Recording the visit makes the next Start open straight at the interaction scroll with
        // the creature close, skipping the pouch step.
        progress.lastBeastVisited = PlayerProgression.Beasts.ERUMPENT;
    }

    void handleRollCallback() {
        gestureRoll.OnComplete.RemoveListener(handleRollCallback);
        gestureRoll.gameObject.SetActive(false);
        doneRoll = true;
        playRoll();
    }

    void playRoll() {
        video.PlaySegmentQueued("roll");

        waitingOnClip = video.creatureData.Data["roll"].id;
        player.OnSequenceChange.AddListener(videoCallback);
        seenClip = false;
    }

    void handleBeckonCallback() {
        gestureBeckon.OnComplete.RemoveListener(handleBeckonCallback);
        gestureBeckon.gameObject.SetActive(false);
        seenClip = false;
        doneBeckon = true;
        playBeckon();
    }

    void playBeckon() {
        video.PlaySegmentQueued("beckon");

        waitingOnClip = video.creatureData.Data["beckon"].id;
        player.OnSequenceChange.AddListener(videoCallback);
        seenClip = false;
    }


    /// <summary>
    /// Every choice moves the state to a closing step, so Update closes the scroll on the next
    /// frame. The Pouch choice always asks for the cure gesture; the other two ask for their
    /// gesture only until it has been done once.
    /// </summary>
    internal void BeastInteraction(ErumpentInteraction kInteraction) {
        switch (kInteraction) {
            case ErumpentInteraction.Pouch:
                kState = ErumpentState.ClosePouchScroll;
                gestureCure.gameObject.SetActive(true);
                gestureCure.OnComplete.AddListener(handleCureCallback);
                break;
            case ErumpentInteraction.DrawCloser:
                kState = ErumpentState.CloseInteractionScroll;

                if (doneBeckon) {
                    playBeckon();
                } else {
                    gestureBeckon.gameObject.SetActive(true);
                    gestureBeckon.OnComplete.AddListener(handleBeckonCallback);
                }
                break;
            case ErumpentInteraction.RollOver:
                kState = ErumpentState.CloseInteractionScroll;
                if (doneRoll) {
                    playRoll();
                } else {
                    gestureRoll.gameObject.SetActive(true);
                    gestureRoll.OnComplete.AddListener(handleRollCallback);
                }
                break;
        }
    }

    /// <summary>
    /// When the creature is present but another beast was last visited, kState is not set here and
    /// keeps its serialized value; from Start it leads through the delay to the pouch scroll.
    /// </summary>
    void Start() {
        voManager.SoftKillVO();

        // Setup Audio
        audioManager.FadeInAmbientAudio(ambientAudioData);
        audioManager.PlayApparateArriveAudio(0.0f);

        // Setup Wand
        playerManager.PlayerWand.Enabled = true;

        // Setup Light
        SetUpLight();

        ApplyShaderGlobals();
        ApplyLumosVariables();

        gestureCure.gameObject.SetActive(false);
        gestureBeckon.gameObject.SetActive(false);
        gestureRoll.gameObject.SetActive(false);

        // NoCreature has no case in Update, so an empty enclosure does nothing further per frame.
        if (!Singleton<PlayerManager>.Instance.Progression.PuzzleHasBeenCompleted(EBeastPuzzle.Erumpent)) {
            kScroll.gameObject.SetActive(false);
            player.gameObject.SetActive(false);

            kState = ErumpentState.NoCreature;
            Singleton<VOManager>.Instance.PlayVO(
                VOManager.VO.VO_43_ENCLOSURES_NO_ONE_HOME,
                VOManager.VO_SPACING);
        } else {
            var progress = Singleton<PlayerManager>.Instance.Progression;

            if (progress.lastBeastVisited == PlayerProgression.Beasts.ERUMPENT) {
                kState = ErumpentState.OpenInteractionScroll;

                video.PlaySegment("idle_close1");
                video.SetNumberOfIdles(4, 4);
            } else {
                video.SetNumberOfIdles(0, 3);
                video.PlaySegment("idle_far1");
            }
        }
    }

    void Update() {
        // The Open and Close states act for a single frame and then hand off to a waiting state.
        // The Wait states do nothing and are left through BeastInteraction, the scroll close
        // callback or videoCallback.
        switch (kState) {
            case ErumpentState.Start:
                if (startDelay.UpdateAndCheckIfElapsed()) {
                    voManager.PlayVO(
                        VOManager.VO.VO_27_ERUMPENT_ENCLOSURE_INTRO,
                        VOManager.ENCLOSURE_INTRO_PAUSE);
                    kState = ErumpentState.OpenPouchScroll;
                }
                break;

            // Open the pouch scroll
            case ErumpentState.OpenPouchScroll:
                kScroll.UsePouchIcons();
                kScroll.Open();
                kState = ErumpentState.WaitForPouchInteraction;
                break;

            // Wait until they interact with the pouch before going to the next state
            case ErumpentState.WaitForPouchInteraction:
                // Waits for the intro VO to end, then plays the reminder once.
                if (!voManager.VOIsPlaying() && !scrollReminderPlayed) {
                    voManager.PlayVO(
                        VOManager.VO.VO_28_ERUMPENT_ENCLOSURE_REMINDER,
                        VOManager.VO_SPACING);
                    scrollReminderPlayed = true;
                }
                break;

            case ErumpentState.ClosePouchScroll:
                // The listener is added on each close and removed in its handler, so it fires once
                // per close.
                kScroll.OnFinishClose.AddListener(OnMusicScrollClosed);
                kScroll.Close();
                kState = ErumpentState.WaitForPouchScrollClose;
                break;

            // Wait until the pouch scroll is closed before doing anything else
            case ErumpentState.WaitForPouchScrollClose:
                // Left through videoCallback after the approach segment, not by the scroll
                // closing.
                break;

            // Open the interaction scroll
            case ErumpentState.OpenInteractionScroll:
                kScroll.UseInteractionIcons();
                kScroll.Open();
                kState = ErumpentState.WaitForInteraction;
                break;

            // Wait until they pick an interaction
            case ErumpentState.WaitForInteraction:
                break;

            case ErumpentState.CloseInteractionScroll:
                kScroll.OnFinishClose.AddListener(OnInteractionScrollClosed);
                kScroll.Close();
                kState = ErumpentState.WaitForInteractionScrollClose;
                break;

            case ErumpentState.WaitForInteractionScrollClose:
                break;


            // Nothing happens here; videoCallback moves the state to OpenInteractionScroll once
            // the chosen segment has played.
            case ErumpentState.Exit:

                break;
        }
    }

    /// <summary>
    /// Only detaches itself; the state moves on from videoCallback.
    /// </summary>
    void OnMusicScrollClosed(GenericScroll scroll) {
        kScroll.OnFinishClose.RemoveListener(OnMusicScrollClosed);
    }

    void OnInteractionScrollClosed(GenericScroll scroll)
    {
        kScroll.OnFinishClose.RemoveListener(OnInteractionScrollClosed);
        kState = ErumpentState.Exit;
    }

}
