/*
 * Runs the thunderbird enclosure. Start sets up audio, wand and lighting, hides the three gesture
 * handlers and picks the entry state. If the thunderbird puzzle is not complete, the scroll and
 * creature are hidden and a no-one-home line plays. If the thunderbird was the last beast visited,
 * the level goes straight to the interaction scroll. Update steps a state machine that opens and
 * closes scrolls, and BeastInteraction, called from elsewhere, chooses what follows a scroll
 * choice. Gesture completions and video sequence changes return through listener callbacks that
 * queue clips and set the state back to OpenInteractionScroll.
 */
using UnityEngine;

public class ThunderbirdLevelManager : LevelManager
{
    public enum ThunderbirdState
    {
        Start,

        OpenMusicBoxScroll,
        WaitForMusicBoxInteraction,
        CloseMusicBoxScroll,
        WaitForMusicScrollClose,

        OpenInteractionScroll,
        WaitForInteraction,
        CloseInteractionScroll,
        WaitForInteractionScrollClose,

        Exit,

        NoCreature
    }

    public enum ThunderbirdInteraction
    {
        MUSIC_BOX,
        FEED,
        FANCY_PANTS
    }

    public ThunderbirdPlayer player;
    public ThunderbirdAudioManager thunderbirdAudio;

    public GestureHandler gestureCure;
    public GestureHandler gestureFeed;
    public GestureHandler gestureDisplay;

    /// <summary>
    /// Delay in seconds before the intro line plays in the Start state.
    /// </summary>
    private Timer startDelay = new Timer(2f);
    private bool doneFeed;
    private bool doneDisplay;
    private bool seenClip;
    /// <summary>
    /// Id of the queued clip that videoCallback waits for; -1 until a feed or display clip is
    /// queued.
    /// </summary>
    private int waitingOnClip = -1;

    public ThunderbirdState kState;
    public ThunderbirdScroll kScroll;

    public FxPlayer video;
    private bool scrollReminderPlayed;

    /// <summary>
    /// Called on every sequence change. The first change to the awaited clip sets seenClip; the
    /// next change to any other clip means that clip has ended, so the listener unsubscribes and
    /// the interaction scroll reopens. Changes before the awaited clip appears are ignored because
    /// seenClip is still false.
    /// </summary>
    private void videoCallback(int x)
    {
        if (x == waitingOnClip)
        {
            seenClip = true;
            return;
        }
        if (seenClip && x != waitingOnClip)
        {
            player.OnSequenceChange.RemoveListener(videoCallback);
            kState = ThunderbirdState.OpenInteractionScroll;

            // Play voiceover when watching everything gets done.
            if (doneFeed && doneDisplay)
            {
                if (!voManager.BeastOutroHasPlayed(VOManager.BeastAudio.THUNDERBIRD))
                {
                    voManager.PlayBeastOutro(VOManager.BeastAudio.THUNDERBIRD);
                }
            }
        }
    }

    /// <summary>
    /// The first sequence change after the beckon segment starts fires this once, then it
    /// unsubscribes and records the thunderbird as the last beast visited.
    /// </summary>
    private void videoCallbackBeckon(int x)
    {
        player.OnSequenceChange.RemoveListener(videoCallbackBeckon);
        kState = ThunderbirdState.OpenInteractionScroll;
        
        PlayerProgression P = Singleton<PlayerManager>.Instance.Progression;
        P.lastBeastVisited = PlayerProgression.Beasts.THUNDERBIRD;
    }

    private void handleCureCallback()
    {
        // Removing the listener and hiding the handler before playing the approach keeps this from
        // firing again.
        gestureCure.OnComplete.RemoveListener(handleCureCallback);
        gestureCure.gameObject.SetActive(false);
        playApproach();
    }

    private void playApproach()
    {
        video.SetNumberOfIdles(1, 4);
        video.PlaySegment("beckon");
        thunderbirdAudio.PlayFlyInAudio();
        player.OnSequenceChange.AddListener(videoCallbackBeckon);
    }

    private void handleDisplayCallback()
    {
        gestureDisplay.OnComplete.RemoveListener(handleDisplayCallback);
        gestureDisplay.gameObject.SetActive(false);
        doneDisplay = true;
        playDisplay();
    }

    private void playDisplay()
    {
        video.PlaySegmentQueued("plummage");
        // The clip id comes from creatureData under the same key as the segment name, and seenClip
        // is reset so the wait for it starts over.
        waitingOnClip = video.creatureData.Data["plummage"].id;
        player.OnSequenceChange.AddListener(videoCallback);
        seenClip = false;
    }

    private void handleFeedCallback()
    {
        gestureFeed.OnComplete.RemoveListener(handleFeedCallback);
        gestureFeed.gameObject.SetActive(false);
        doneFeed = true;
        playFeed();
    }

    private void playFeed()
    {
        video.PlaySegmentQueued("feed");
        waitingOnClip = video.creatureData.Data["feed"].id;
        player.OnSequenceChange.AddListener(videoCallback);
        seenClip = false;
    }

    /// <summary>
    /// MUSIC_BOX always waits for the cure gesture. FEED and FANCY_PANTS show their gesture only
    /// the first time and later replay the clip directly. Each case sets a close state that Update
    /// acts on in the next frame.
    /// </summary>
    internal void BeastInteraction(ThunderbirdInteraction kInteraction)
    {
        switch (kInteraction)
        {
            case ThunderbirdInteraction.MUSIC_BOX:
                kState = ThunderbirdState.CloseMusicBoxScroll;
                gestureCure.gameObject.SetActive(true);
                gestureCure.OnComplete.AddListener(handleCureCallback);
                break;
            case ThunderbirdInteraction.FEED:
                kState = ThunderbirdState.CloseInteractionScroll;
                if (!doneFeed)
                {
                    gestureFeed.gameObject.SetActive(true);
                    gestureFeed.OnComplete.AddListener(handleFeedCallback);
                }
                else
                {
                    playFeed();
                }
                break;
            case ThunderbirdInteraction.FANCY_PANTS:
                kState = ThunderbirdState.CloseInteractionScroll;
                if (!doneDisplay)
                {
                    gestureDisplay.gameObject.SetActive(true);
                    gestureDisplay.OnComplete.AddListener(handleDisplayCallback);
                }
                else
                {
                    playDisplay();
                }
                break;
            default:
                break;
        }
    }

    void Start()
    {
        voManager.SoftKillVO();
        audioManager.FadeInAmbientAudio(ambientAudioData);
        audioManager.PlayApparateArriveAudio();

        playerManager.PlayerWand.Enabled = true;
        SetUpLight();
        ApplyShaderGlobals();
        ApplyLumosVariables();

        gestureCure.gameObject.SetActive(false);
        gestureFeed.gameObject.SetActive(false);
        gestureDisplay.gameObject.SetActive(false);

        PlayerProgression P = Singleton<PlayerManager>.Instance.Progression;
        // An unfinished puzzle means the creature is absent, and Update does nothing in
        // NoCreature.
        if (!P.PuzzleHasBeenCompleted(EBeastPuzzle.Thunderbird))
        {
            kScroll.gameObject.SetActive(false);
            player.gameObject.SetActive(false);
            kState = ThunderbirdState.NoCreature;
            Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_43_ENCLOSURES_NO_ONE_HOME, VOManager.VO_SPACING);
        }
        else if (P.lastBeastVisited == PlayerProgression.Beasts.THUNDERBIRD)
        {
            kState = ThunderbirdState.OpenInteractionScroll;
            video.PlaySegment("idle1");
            video.SetNumberOfIdles(1, 4);
        }
    }

    void Update()
    {
        switch (kState)
        {
            case ThunderbirdState.Start:
                if (startDelay.UpdateAndCheckIfElapsed())
                {
                    voManager.PlayVO(VOManager.VO.VO_30_THUNDERBIRD_ENCLOSURE_INTRO, VOManager.ENCLOSURE_INTRO_PAUSE);
                    kState = ThunderbirdState.OpenMusicBoxScroll;
                }
                break;
            case ThunderbirdState.OpenMusicBoxScroll:
                kScroll.UseMusicBoxData();
                kScroll.Open();
                kState = ThunderbirdState.WaitForMusicBoxInteraction;
                break;
            case ThunderbirdState.WaitForMusicBoxInteraction:
                // The reminder waits until no voiceover is playing and plays once, guarded by
                // scrollReminderPlayed.
                if (!voManager.VOIsPlaying() && !scrollReminderPlayed)
                {
                    voManager.PlayVO(VOManager.VO.VO_31_THUNDERBIRD_ENCLOSURE_REMINDER, VOManager.VO_SPACING);
                    scrollReminderPlayed = true;
                }
                break;
            case ThunderbirdState.CloseMusicBoxScroll:
                // The listener is added each time this state runs and removes itself when called,
                // so it fires once per close.
                kScroll.OnFinishClose.AddListener(OnMusicScrollClosed);
                kScroll.Close();
                kState = ThunderbirdState.WaitForMusicScrollClose;
                break;
            // Progress out of this state comes from the cure gesture and beckon callbacks, not
            // from the scroll's close callback.
            case ThunderbirdState.WaitForMusicScrollClose:
                break;
            case ThunderbirdState.OpenInteractionScroll:
                kScroll.UseInteractionData();
                kScroll.Open();
                kState = ThunderbirdState.WaitForInteraction;
                break;
            case ThunderbirdState.WaitForInteraction:
                break;
            case ThunderbirdState.CloseInteractionScroll:
                kScroll.OnFinishClose.AddListener(OnInteractionScrollClosed);
                kScroll.Close();
                kState = ThunderbirdState.WaitForInteractionScrollClose;
                break;
            // The state leaves this step when a video callback sets OpenInteractionScroll.
            case ThunderbirdState.WaitForInteractionScrollClose:
                break;
            case ThunderbirdState.Exit:
                break;
            default:
                break;
        }
    }

    private void OnMusicScrollClosed(GenericScroll scroll)
    {
        kScroll.OnFinishClose.RemoveListener(OnMusicScrollClosed);
    }

    private void OnInteractionScrollClosed(GenericScroll scroll)
    {
        kScroll.OnFinishClose.RemoveListener(OnInteractionScrollClosed);
    }
}
