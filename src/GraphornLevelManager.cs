/*
 * Runs the Graphorn enclosure. With its shed puzzle unfinished, the creature and scroll are hidden
 * and an empty-enclosure line plays. Otherwise the creature idles and a state machine cycles one
 * scroll between open and closed. BeastInteraction receives lean, feed and potion choices, asking
 * for a gesture the first time each is picked and replaying the segment directly after that.
 * videoCallback reopens the scroll once the requested segment has played, and the outro VO plays
 * after all three interactions have been done.
 */
using UnityEngine;

public class GraphornLevelManager : LevelManager {
    public enum GraphornInteraction {
        LEAN,
        FEED,
        POTION
    }

    public enum GraphornState {
        Start,
        OpenScroll,
        WaitForScrollClose,
        WaitForInteraction,
        CloseScroll,
        Exit,
        NoCreature
    }

    public GraphornPlayer player;
    public GraphornAudioManager graphornAudio;
    public GestureHandler gestureCure;
    public GestureHandler gestureFeed;
    public GestureHandler gestureLean;
    /// <summary>
    /// Each flag is set when its gesture completes; all three together trigger the outro, and any
    /// one of them stops the reminder.
    /// </summary>
    private bool doneFeed;
    private bool donePotion;
    private bool doneLean;
    private bool seenClip;

    public GraphornState kState;
    public GraphornScroll kScroll;
    public FxPlayer video;
    /// <summary>
    /// Two-second delay polled in the Start state before the intro VO.
    /// </summary>
    private Timer startDelay = new Timer(2f);
    /// <summary>
    /// Limits the get-started reminder to one play per load.
    /// </summary>
    private bool saidGetStarted = false;

    private int waitingOnClip = -1;

    /// <summary>
    /// Reacts to sequence ids from the player: the awaited id sets seenClip, and the first
    /// different id after that detaches the listener and returns to OpenScroll. For example, while
    /// waiting on a feed id of 6, the sequence 2, 6, 1 ignores 2, marks 6 as seen, and reopens the
    /// scroll on 1.
    /// </summary>
    void videoCallback(int x) {
        if (x == waitingOnClip) {
            seenClip = true;
        } else {
            if (seenClip && x != waitingOnClip) {
                player.OnSequenceChange.RemoveListener(videoCallback);
                if (doneFeed && donePotion && doneLean && !voManager.BeastOutroHasPlayed(VOManager.BeastAudio.GRAPHORN)) {
                    voManager.PlayBeastOutro(VOManager.BeastAudio.GRAPHORN);
                }
                kState = GraphornState.OpenScroll;
            }
        }
    }

    void handleCureCallback() {
        gestureCure.OnComplete.RemoveListener(handleCureCallback);
        gestureCure.gameObject.SetActive(false);
        donePotion = true;
        playPotion();
    }

    void playPotion() {
        video.PlaySegmentQueued("potion");
        // Potion sets the idle range to 0 to 3; the lean and feed segments leave the idle range as
        // it was.
        video.SetNumberOfIdles(0, 3);
        waitingOnClip = video.creatureData.Data["potion"].id;
        player.OnSequenceChange.AddListener(videoCallback);
        seenClip = false;
    }

    void handleLeanCallback() {
        gestureLean.OnComplete.RemoveListener(handleLeanCallback);
        gestureLean.gameObject.SetActive(false);
        doneLean = true;
        playLean();
    }

    void playLean() {
        video.PlaySegmentQueued("lean");

        waitingOnClip = video.creatureData.Data["lean"].id;
        player.OnSequenceChange.AddListener(videoCallback);
        seenClip = false;
    }

    void handleFeedCallback() {
        gestureFeed.OnComplete.RemoveListener(handleFeedCallback);
        gestureFeed.gameObject.SetActive(false);
        doneFeed = true;
        playFeed();
    }

    void playFeed() {
        video.PlaySegmentQueued("feed");

        waitingOnClip = video.creatureData.Data["feed"].id;
        player.OnSequenceChange.AddListener(videoCallback);
        seenClip = false;
    }


    /// <summary>
    /// Each choice sets CloseScroll, so Update closes the scroll on the next frame.
    /// </summary>
    internal void BeastInteraction(GraphornInteraction kInteraction) {
        switch (kInteraction) {
            case GraphornInteraction.LEAN:
                kState = GraphornState.CloseScroll;
                if (doneLean) {
                    playLean();
                } else {
                    gestureLean.gameObject.SetActive(true);
                    gestureLean.OnComplete.AddListener(handleLeanCallback);
                }
                break;
            case GraphornInteraction.FEED:
                kState = GraphornState.CloseScroll;
                if (doneFeed) {
                    playFeed();
                } else {
                    gestureFeed.gameObject.SetActive(true);
                    gestureFeed.OnComplete.AddListener(handleFeedCallback);
                }
                break;
            case GraphornInteraction.POTION:
                kState = GraphornState.CloseScroll;
                if (donePotion) {
                    playPotion();
                } else {
                    gestureCure.gameObject.SetActive(true);
                    gestureCure.OnComplete.AddListener(handleCureCallback);
                }
                break;
        }
    }

    /// <summary>
    /// kState is only set in the empty-enclosure branch; otherwise the serialized value is kept,
    /// and from Start the two-second delay leads to the intro VO and the scroll.
    /// </summary>
    private void Start() {
        SetUpLight();
        ApplyShaderGlobals();
        ApplyLumosVariables();

        voManager.SoftKillVO();

        // Setup Audio
        audioManager.FadeInAmbientAudio(ambientAudioData);
        audioManager.PlayApparateArriveAudio(0.0f);

        // Setup Wand
        playerManager.PlayerWand.Enabled = true;

        gestureCure.gameObject.SetActive(false);
        gestureFeed.gameObject.SetActive(false);
        gestureLean.gameObject.SetActive(false);

        if (!Singleton<PlayerManager>.Instance.Progression.PuzzleHasBeenCompleted(EBeastPuzzle.Graphorn)) {
            kScroll.gameObject.SetActive(false);
            player.gameObject.SetActive(false);

            kState = GraphornState.NoCreature;
            Singleton<VOManager>.Instance.PlayVO(
                VOManager.VO.VO_43_ENCLOSURES_NO_ONE_HOME,
                VOManager.VO_SPACING);
        } else {
            playerManager.PlayerWand.Enabled = true;
            // Marked as the last visited beast as soon as the enclosure loads with the creature
            // present, unlike the Erumpent, which waits for its approach segment.
            playerManager.Progression.lastBeastVisited = PlayerProgression.Beasts.GRAPHORN;
            // Idle range 0 to 4 starting from idle1, with the Graphorn audio put in its idle state
            // to match.
            video.SetNumberOfIdles(0, 4);
            video.PlaySegment("idle1");
            graphornAudio.EnterIdleState();
        }
    }

    private void Update() {
        // NoCreature has no case, so an empty enclosure does nothing per frame.
        switch (kState) {
            case GraphornState.Start:
                if (startDelay.UpdateAndCheckIfElapsed()) {
                    voManager.PlayVO(
                        VOManager.VO.VO_24_GRAPHORN_ENCLOSURE_INTRO,
                        VOManager.ENCLOSURE_INTRO_PAUSE);
                    kState = GraphornState.OpenScroll;
                }
                break;

            case GraphornState.OpenScroll:
                kScroll.UseScrollData();
                kScroll.Open();
                kState = GraphornState.WaitForInteraction;
                break;

            case GraphornState.WaitForInteraction:
                // The reminder needs VO to be quiet, no interaction yet, and no earlier reminder;
                // once any interaction occurs it is skipped for the rest of the load.
                if (!voManager.VOIsPlaying() && !AnyInteractionHasOccurred() && !saidGetStarted) {
                    voManager.PlayVO(
                        VOManager.VO.VO_25_GRAPHORN_ENCLOSURE_REMINDER,
                        VOManager.VO_SPACING);
                    saidGetStarted = true;
                }
                break;

            case GraphornState.CloseScroll:
                // Added on every close and removed in OnScrollClosed, so it fires once per close.
                kScroll.OnFinishClose.AddListener(OnScrollClosed);
                kScroll.Close();
                kState = GraphornState.WaitForScrollClose;
                break;

            // Left through videoCallback once the chosen segment has played.
            case GraphornState.WaitForScrollClose:
                break;

            case GraphornState.Exit:
                break;
        }
    }

    /// <summary>
    /// Only detaches itself; reopening is driven by videoCallback.
    /// </summary>
    void OnScrollClosed(GenericScroll scroll) {
        kScroll.OnFinishClose.RemoveListener(OnScrollClosed);
    }

    private void OnInteractionScrollClosed(GenericScroll scroll) {
        kScroll.OnFinishClose.RemoveListener(OnInteractionScrollClosed);
    }

    private bool AnyInteractionHasOccurred() {
        return (doneFeed || donePotion || doneLean);
    }

}
