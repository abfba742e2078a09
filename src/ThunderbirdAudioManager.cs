/*
 * Plays the Thunderbird's sound for each sequence index that thunderbird raises through
 * OnSequenceChange, plus a fly-in cue that other code calls directly. Every change fires the
 * matching trigger on thunderbirdAudioRig, then stops and resets the body sources and plays a face
 * and feet clip pair from a ThunderbirdMovieAudioData. The three idle sequences each pick one of
 * three clip pairs at random, and the feeding sequence also starts the grub source.
 */
using UnityEngine;

public class ThunderbirdAudioManager : MonoBehaviour
{
    public GvrAudioSource faceAudioSource;          // mouth-only audio clips
    public GvrAudioSource feetAudioSource;          // foot stomps
    public GvrAudioSource leftWingAudioSource;      // wing flaps
    public GvrAudioSource rightWingAudioSource;     // wing flaps
    public GvrAudioSource musicBoxAudioSource;      // arrival song
    public GvrAudioSource grubAudioSource;          // grubs being eaten during feast

    /// <summary>
    /// Three alternatives per idle sequence; RandomlySelectAudioData picks among the A, B and C
    /// entries on each change into that idle.
    /// </summary>
    public ThunderbirdMovieAudioData idle1Data_opA;
    public ThunderbirdMovieAudioData idle1Data_opB;
    public ThunderbirdMovieAudioData idle1Data_opC;
    public ThunderbirdMovieAudioData idle2Data_opA;
    public ThunderbirdMovieAudioData idle2Data_opB;
    public ThunderbirdMovieAudioData idle2Data_opC;
    public ThunderbirdMovieAudioData idle3Data_opA;
    public ThunderbirdMovieAudioData idle3Data_opB;
    public ThunderbirdMovieAudioData idle3Data_opC;

    public ThunderbirdMovieAudioData beckonData;
    public ThunderbirdMovieAudioData idleHeroData;
    public ThunderbirdMovieAudioData feedData;
    public ThunderbirdMovieAudioData plumageData;

    public Animator thunderbirdAudioRig;
    /// <summary>
    /// Indexed by sequence index, so the order must match the sequence numbering; index 0 is the
    /// fly-in beckon.
    /// </summary>
    private readonly string[] ANIM_RIG_STATE_NAMES = { "beckon", "idle_1", "idle_2", "idle_3", "idle_hero", "feed", "plumage" };

    public ThunderbirdPlayer thunderbird;

    private int currentStateIndex;

    public void Start()
    {
        currentStateIndex = 0;
        thunderbird.OnSequenceChange.AddListener(OnSequenceChanged);
    }

    public void PlayFlyInAudio()
    {
        if (thunderbirdAudioRig)
        {
            thunderbirdAudioRig.SetTrigger(ANIM_RIG_STATE_NAMES[0]);
        }
        PlayMovieAudio(beckonData);
        // The music box is started after PlayMovieAudio and is not among the sources it stops, and
        // nothing in this class stops it, so the song carries on into later sequences.
        if (musicBoxAudioSource != null)
        {
            musicBoxAudioSource.Play();
        }
    }

    public void OnSequenceChanged(int sequenceIndex)
    {
        currentStateIndex = sequenceIndex;
        if (thunderbirdAudioRig)
        {
            // The index must be 0 to 6, the range of ANIM_RIG_STATE_NAMES; index 0 only fires the
            // beckon trigger, as the switch has no case for it.
            thunderbirdAudioRig.SetTrigger(ANIM_RIG_STATE_NAMES[currentStateIndex]);
        }

        switch (currentStateIndex)
        {
            case 1:
                PlayMovieAudio(RandomlySelectAudioData(idle1Data_opA, idle1Data_opB, idle1Data_opC));
                break;
            case 2:
                PlayMovieAudio(RandomlySelectAudioData(idle2Data_opA, idle2Data_opB, idle2Data_opC));
                break;
            case 3:
                PlayMovieAudio(RandomlySelectAudioData(idle3Data_opA, idle3Data_opB, idle3Data_opC));
                break;
            case 4:
                PlayMovieAudio(idleHeroData);
                break;
            case 5:
                PlayMovieAudio(feedData);
                // Like the music box, the grub source is outside the stop and reset lists, so it
                // keeps playing after the next sequence change.
                if (grubAudioSource)
                {
                    grubAudioSource.Play();
                }
                break;
            case 6:
                PlayMovieAudio(plumageData);
                break;
            default:
                break;
        }
    }

    private void PlayMovieAudio(ThunderbirdMovieAudioData thunderbirdAudioData)
    {
        StopAllAudio();
        ResetAllAudioSources();

        // A null entry still leaves every body source stopped and reset, so the sequence is
        // silent.
        if (thunderbirdAudioData == null)
        {
            return;
        }

        if (faceAudioSource)
        {
            faceAudioSource.clip = thunderbirdAudioData.face;
            faceAudioSource.Play();
        }
        if (feetAudioSource)
        {
            feetAudioSource.clip = thunderbirdAudioData.feet;
            feetAudioSource.Play();
        }
    }

    /**
     * Stops all audio sources.
     */
    private void StopAllAudio()
    {
        if (faceAudioSource)
        {
            faceAudioSource.Stop();
        }
        if (feetAudioSource)
        {
            feetAudioSource.Stop();
        }
        if (leftWingAudioSource)
        {
            leftWingAudioSource.Stop();
        }
        if (rightWingAudioSource)
        {
            rightWingAudioSource.Stop();
        }
    }

    private void ResetAllAudioSources()
    {
        // Undoes any pitch, volume or looping changes on the body sources before new clips are
        // assigned.
        ResetAudioSource(faceAudioSource);
        ResetAudioSource(feetAudioSource);
        ResetAudioSource(leftWingAudioSource);
        ResetAudioSource(rightWingAudioSource);
    }

    private void ResetAudioSource(GvrAudioSource audioSource)
    {
        if (audioSource)
        {
            audioSource.Stop();
            audioSource.pitch = 1.0f;
            audioSource.volume = 1.0f;
            audioSource.loop = false;
        }
    }

    private ThunderbirdMovieAudioData RandomlySelectAudioData(ThunderbirdMovieAudioData option1,
        ThunderbirdMovieAudioData option2, ThunderbirdMovieAudioData option3)
    {
        // Random.value lies in [0, 1]: 0.2 gives option1, 0.5 option2 and 0.9 option3, with
        // option3 covering the slightly larger slice above 0.66.
        float threshold = Random.value;
        if (threshold <= 0.33f) return option1;
        else if (threshold <= 0.66f) return option2;
        else return option3;
    }
}
