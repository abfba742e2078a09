/*
 * Drives the Graphorn's sound from the sequence index that graphorn raises through
 * OnSequenceChange, which Start subscribes to. Indices 0 to 2 are idle sequences: they switch on
 * an idle mode in which Update keeps up randomised breathing on the chest source and a throat
 * snort every 8 to 15 seconds. Indices 3 to 6 leave idle mode and play a face and a feet clip from
 * a GraphornMovieAudioData, and some also start extra prop sounds. Every handled index also fires
 * a named trigger on graphSoundAnim. Idle mode starts only when the first sequence event arrives,
 * not at Start.
 */
using UnityEngine;

public class GraphornAudioManager : MonoBehaviour
{
    public const string IDLE_1_NAME = "idle1";
    public const string IDLE_2_NAME = "idle2";
    public const string IDLE_3_NAME = "idle3";
    public const string SNEEZE_NAME = "sneeze";
    public const string LEAN_NAME = "lean";
    public const string FEED_NAME = "feed";
    public const string POTION_NAME = "potion";

    public GvrAudioSource faceAudioSource;      // mouth-only audio clips
    public GvrAudioSource feetAudioSource;      // foot stomps

    public GvrAudioSource chestAudioSource;     // idle breathing
    public GvrAudioSource throatAudioSource;    // idle gurgles
    public GvrAudioSource meatAudioSource;      // slimier eating sounds
    public GvrAudioSource potionAudioSource;    // sloshing potion sounds
    public GvrAudioSource objectAppearAudioSource;  // meat & potion appear sound

    /// <summary>
    /// Breath clips chosen by GetNextBreathingAudioClip: the main breath for most breaths, the
    /// variety breath once the variation counter runs out.
    /// </summary>
    public AudioClip idleBreathingMain;
    public AudioClip idleBreathingVariety;
    /// <summary>
    /// Throat vocalizations; MakeIdleVocalization picks one uniformly at random each time a snort
    /// is due.
    /// </summary>
    public AudioClip[] idleSnorts;

    /// <summary>
    /// Face and feet clip pairs for sequences 3, 4, 5 and 6 in that order; a null entry still stops
    /// and resets the sources but plays nothing.
    /// </summary>
    public GraphornMovieAudioData sneezeData;
    public GraphornMovieAudioData approachData;
    public GraphornMovieAudioData feedingData;
    public GraphornMovieAudioData potionData;

    public Animator graphSoundAnim;

    public GraphornPlayer graphorn;
    public int[] StartFrames;

    /// <summary>
    /// Seconds between idle snorts, drawn uniformly from this range by ResetVocalizationTimer.
    /// </summary>
    private static readonly float MIN_SECS_BETWEEN_VOCALIZATIONS = 8.0f;
    private static readonly float MAX_SECS_BETWEEN_VOCALIZATIONS = 15.0f;

    /// <summary>
    /// Each breath gets a pitch and a volume drawn from these ranges and starts after a random 0 to
    /// 2.5 second delay, so consecutive breaths vary.
    /// </summary>
    private static readonly float MIN_BREATHING_PITCH = 0.775f;
    private static readonly float MAX_BREATHING_PITCH = 1.0f;
    private static readonly float MIN_BREATH_DELAY = 0.0f;
    private static readonly float MAX_BREATH_DELAY = 2.5f;

    /// <summary>
    /// Truncated to int in ResetBreathVariationCounter, so the count is normally 4, 5 or 6.
    /// </summary>
    private static readonly float MIN_BREATHS_BEFORE_VARIATION = 4.0f;
    private static readonly float MAX_BREATHS_BEFORE_VARIATION = 7.0f;
    /// <summary>
    /// Extra pause, counted down in Update, that follows each variety breath before the next breath
    /// is scheduled.
    /// </summary>
    private static readonly float MIN_DELAY_SECS_AFTER_BREATHING_VARIATION = 0.5f;
    private static readonly float MAX_DELAY_SECS_AFTER_BREATHING_VARIATION = 3.0f;

    private static readonly float MIN_BREATH_VOLUME = 0.85f;
    private static readonly float MAX_BREATH_VOLUME = 1.0f;

    /// <summary>
    /// Seconds the potion slosh waits after the potion sequence starts.
    /// </summary>
    private static readonly float POTION_AUDIO_DELAY = 3.66f;

    private int currentStateIndex;
    /// <summary>
    /// Gates all work in Update; set only by EnterIdleState and cleared only by ExitIdleState.
    /// </summary>
    private bool isIdling = false;
    private float secondsUntilNextVocalization;
    private int numBreathsUntilVariation;
    /// <summary>
    /// Non-zero only after a variety breath; Update counts it down to zero before scheduling
    /// another breath.
    /// </summary>
    private float breathDelaySecs;

    public void Start()
    {
        currentStateIndex = 0;
        breathDelaySecs = 0.0f;
        // OnSequenceChanged is the only path here that changes idle mode or plays sequence audio.
        graphorn.OnSequenceChange.AddListener(OnSequenceChanged);
    }

    public void Update()
    {
        if (isIdling)
        {
            // The snort timer runs independently of breathing, so a snort on the throat source can
            // overlap a breath on the chest source.
            secondsUntilNextVocalization -= Time.deltaTime;
            if (secondsUntilNextVocalization <= 0.0f)
            {
                MakeIdleVocalization();
                ResetVocalizationTimer();
            }

            GvrAudioSource breathingSource = GetBreathingAudioSource();
            // A new breath is set up only once the previous one has finished, so breaths are
            // chained one after another with random gaps.
            if (breathingSource && !breathingSource.isPlaying)
            {
                if (breathDelaySecs > 0)
                {
                    breathDelaySecs = Mathf.Max(0, breathDelaySecs - Time.deltaTime);
                } else {
                    // The clip is picked first because GetNextBreathingAudioClip may set
                    // breathDelaySecs, which then delays the breath after this one, not this one.
                    breathingSource.clip = GetNextBreathingAudioClip();
                    breathingSource.pitch = Random.Range(MIN_BREATHING_PITCH, MAX_BREATHING_PITCH);
                    breathingSource.volume = Random.Range(MIN_BREATH_VOLUME, MAX_BREATH_VOLUME);
                    breathingSource.loop = false;
                    breathingSource.PlayDelayed(Random.Range(MIN_BREATH_DELAY, MAX_BREATH_DELAY));
                }
            }
        }
    }

    public void OnSequenceChanged(int x) {

        currentStateIndex = x;
        // Moving between idle indices leaves the running timers alone because EnterIdleState
        // returns early when already idling.
        if (currentStateIndex == 0 || currentStateIndex == 1 || currentStateIndex == 2)
        {
            EnterIdleState();
        }
        else if (isIdling)
        {
            ExitIdleState();
        }

        switch (currentStateIndex) {
        case 0:
            graphSoundAnim.SetTrigger (IDLE_1_NAME);
            break;
        case 1:
            graphSoundAnim.SetTrigger (IDLE_2_NAME);
            break;
        case 2:
            graphSoundAnim.SetTrigger (IDLE_3_NAME);
            break;
        case 3:
            // PlayMovieAudio stops and resets the sources first, so any idle sound still playing
            // is cut before the sequence audio starts.
            PlayMovieAudio (sneezeData);
            graphSoundAnim.SetTrigger (SNEEZE_NAME);
            break;
        case 4:
            PlayMovieAudio (approachData);
            graphSoundAnim.SetTrigger (LEAN_NAME);
            break;
        case 5:
            PlayMovieAudio (feedingData);
            // The meat source is played after PlayMovieAudio because its reset stops the meat and
            // potion sources; the other order would silence them at once.
            if (meatAudioSource) {
                meatAudioSource.Play ();
            }
            if (objectAppearAudioSource) {
                objectAppearAudioSource.Play ();
            }
            graphSoundAnim.SetTrigger (FEED_NAME);
            break;
        case 6:
            PlayMovieAudio (potionData);
            // With POTION_AUDIO_DELAY the slosh starts 3.66 seconds after this sequence change.
            if (potionAudioSource) {
                potionAudioSource.PlayDelayed (POTION_AUDIO_DELAY);
            }
            if (objectAppearAudioSource) {
                objectAppearAudioSource.Play ();
            }
            graphSoundAnim.SetTrigger (POTION_NAME);
            break;
        default:
            break;
        }
	}

    private void PlayMovieAudio(GraphornMovieAudioData graphornAudioData)
    {
        StopAllAudio();
        ResetAllAudioSources();

        // The stop and reset happen before this check, so a missing data asset still silences the
        // face and feet sources.
        if (graphornAudioData == null) {
            return;
        }

        if (faceAudioSource) {
            faceAudioSource.clip = graphornAudioData.face;
            faceAudioSource.Play();
        }
        if (feetAudioSource) {
            feetAudioSource.clip = graphornAudioData.feet;
            feetAudioSource.Play();
        }
    }

    /**
     * Stops all audio sources.
     */
    private void StopAllAudio()
    {
        // Covers only the four body sources; the meat, potion and object-appear sounds are not
        // stopped here.
        if (faceAudioSource)
        {
            faceAudioSource.Stop();
        }
        if (feetAudioSource)
        {
            feetAudioSource.Stop();
        }
        if (chestAudioSource)
        {
            chestAudioSource.Stop();
        }
        if (throatAudioSource)
        {
            throatAudioSource.Stop();
        }
    }

    private void ResetAllAudioSources()
    {
        // Restores pitch 1, volume 1 and no looping, undoing the random pitch and volume given to
        // breaths and snorts; the object-appear source is not included.
        ResetAudioSource(faceAudioSource);
        ResetAudioSource(feetAudioSource);
        ResetAudioSource(chestAudioSource);
        ResetAudioSource(throatAudioSource);
        ResetAudioSource(meatAudioSource);
        ResetAudioSource(potionAudioSource);
    }

    private void ResetAudioSource(GvrAudioSource audioSource)
    {
        if (audioSource) {
            audioSource.Stop();
            audioSource.pitch = 1.0f;
            audioSource.volume = 1.0f;
            audioSource.loop = false;
        }
    }

    /**
     * Idle state is entered when Graphorn is in some sequence that enables idle noises (eg, lip smacks, breathing).
     */
    public void EnterIdleState()
    {
        // The early return keeps the snort timer and the breath counter running when the sequence
        // moves between idle indices.
        if (isIdling) return;
        Debug.Log("Entering idle state");
        StopAllAudio();
        ResetAllAudioSources();
        // Timers are reset before isIdling is set, so the first Update in idle mode already has a
        // fresh countdown.
        ResetVocalizationTimer();
        ResetBreathVariationCounter();
        isIdling = true;
    }

    /**
     * Idle state is exited when Graphorn is in some sequence that disables idle noises (eg, the thunderbird pickup script).
     */
    private void ExitIdleState()
    {
        // Clearing isIdling stops Update from scheduling breaths or snorts, and the calls above
        // stop whatever is already playing.
        Debug.Log("Exiting idle state");
        StopAllAudio();
        ResetAllAudioSources();
        isIdling = false;
    }

    /**
     * Perform a grunting or lip-smacking vocalization.
     */
    private void MakeIdleVocalization()
    {
        if (throatAudioSource == null)
        {
            return;
        }
        throatAudioSource.Stop();
        // Integer Random.Range excludes its upper bound, so for a non-empty array every index can
        // be drawn and none past the end.
        throatAudioSource.clip = idleSnorts[Random.Range(0, idleSnorts.Length)];
        throatAudioSource.pitch = Random.Range(0.95f, 1.05f);
        throatAudioSource.volume = Random.Range(0.9f, 1.0f);
        throatAudioSource.Play();
    }

    private void ResetVocalizationTimer()
    {
        secondsUntilNextVocalization = Random.Range(MIN_SECS_BETWEEN_VOCALIZATIONS, MAX_SECS_BETWEEN_VOCALIZATIONS);
    }

    /*
     * Resets the counter used to determine when a variety-style breath should be performed.
     * Counter is set to a random number in the range [MIN_BREATHS_BEFORE_VARIATION, MAX_BREATHS_BEFORE_VARIATION].
     * Variety breaths occur when the counter is less equal to 0.
     */
    private void ResetBreathVariationCounter()
    {
        // Float Random.Range returns 4.0 to 7.0 and the cast truncates, e.g. a draw of 5.8 becomes
        // 5.
        numBreathsUntilVariation = (int)Random.Range(MIN_BREATHS_BEFORE_VARIATION, MAX_BREATHS_BEFORE_VARIATION);
    }

    private GvrAudioSource GetBreathingAudioSource()
    {
        return chestAudioSource;
    }

    /**
     * Decrements the breath variation counter and returns the AudioClip associated with the next breath
     * (either the main idle breath or an idle variation depending on counter's current value).
     */
    private AudioClip GetNextBreathingAudioClip()
    {
        // With a counter of 5, the next five calls return the main breath while counting down to
        // 0, and the sixth returns the variety breath and draws a new counter.
        if (numBreathsUntilVariation <= 0)
        {
            ResetBreathVariationCounter();
            breathDelaySecs = Random.Range(MIN_DELAY_SECS_AFTER_BREATHING_VARIATION, MAX_DELAY_SECS_AFTER_BREATHING_VARIATION);
            return idleBreathingVariety;
        }

        numBreathsUntilVariation -= 1;
        return idleBreathingMain;
    }
}
