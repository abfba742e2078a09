using UnityEngine;

/*
 * Wrapper containing fields related to random audio playback.
 * Extended by RandomizedAudioSphereData and RandomizedAudioCubeData,
 * which contain info about how the audio should be randomized on a sphere or on a cube respectively.
 */
[System.Serializable]
public abstract class RandomizedAudioData
{
    public AudioClip audioClip;
    /// <summary>
    /// Relative chance of this clip being picked once every clip has played once. The weights are
    /// summed across both shape arrays.
    /// </summary>
    public float randomWeight;
    // Additional gain added to overall gain, allowing baseline gain to be regulated for specific audio clips.
    public float gainOffset;

    public abstract Vector3 GetRandomCoordinate(Vector3 centerPosition, float shapeRadius);

    /*
     * Returns whether the audio clip is valid (defined) or not.
     */
    public bool IsValid()
    {
        // UnityEngine.Object converts to bool, so this is false for an unassigned or destroyed
        // clip.
        return audioClip;
    }
}

[System.Serializable]
public class RandomizedAudioSphereData : RandomizedAudioData
{
    public float minAzimuth;
    public float maxAzimuth;
    public float minElevation;
    public float maxElevation;

    public override Vector3 GetRandomCoordinate(Vector3 centerPosition, float sphereRadius)
    {
        // Generate a random point lying on the sphere's boundaries and return it.
        float randomAzimuth = Random.Range(minAzimuth, maxAzimuth);
        float randomElevation = Random.Range(minElevation, maxElevation);

        // Yaw is taken from the azimuth and pitch from the elevation, positive upward. At azimuth
        // 90 and elevation 0 with a radius of 5, the point is center + (5, 0, 0).
        return centerPosition + sphereRadius * (Quaternion.Euler(-randomElevation, randomAzimuth, 0.0f) * Vector3.forward);
    }
}

[System.Serializable]
public class RandomizedAudioCubeData : RandomizedAudioData
{
    public CubeFace cubeFace;
    public float minU;
    public float maxU;
    public float minV;
    public float maxV;

    public override Vector3 GetRandomCoordinate(Vector3 centerPosition, float cubeRadius)
    {
        // The face and the U and V ranges are not used here. Every cube sound lands at center +
        // radius along forward.
        return centerPosition + cubeRadius * Vector3.forward;
    }
}

/*
 * Takes an array of audio clips and plays a random clip at a random interval in the interval [minDelay, maxDelay].
 * Supports random spatialization scheme allowing sound playback at random location on the surface of a sphere
 * or cube bounds surrounding the listener.
 */
public class RandomSpatializedAudio : MonoBehaviour {
    public float minDelay = 1.0f;
    public float maxDelay = 4.0f;

    public float minPitch = 0.95f;
    public float maxPitch = 1.05f;

    public float minSourceGain = 0.75f;
    public float maxSourceGain = 3.0f;

    public float shapeRadius = 5.0f;    // default value, used if this class is invoked directly
    public LowPassFilterData lowPassFilterData;
    public RandomizedAudioSphereData[] randomizedSphereAudio;
    public RandomizedAudioCubeData[] randomizedCubeAudio;

    private GvrAudioSource gvrAudioSource;
    private AudioSource plainAudioSource;
    private AudioLowPassFilter lowPassFilter;
    private AudioFader audioFader;

    private static readonly float FADE_OUT_TIME = 0.5f;

    private RandomizedAudioData[] collectedAudioData;
    private float totalRandomWeight;

    private Vector3 centerPosition;

    private int nextIndexToPlay;

    public void Start() {
        audioFader = gameObject.AddComponent<AudioFader> ();
        if (!audioFader) {
            AudioUtils.DebugWarning ("could not properly initialize RandomSpatializedAudio audio fader");
            return;
        }

        // Exactly one source type is created. With the low-pass filter enabled, a plain
        // spatialized AudioSource is used instead of the Gvr source.
        if (!UseLowPassFilter ()) {
            gvrAudioSource = gameObject.AddComponent<GvrAudioSource> ();
            if (!gvrAudioSource) {
                AudioUtils.DebugWarning ("could not properly initialize random GvrAudioSource");
                return;
            }
            audioFader.RegisterGvrAudioSource (gvrAudioSource);
        } else {
            plainAudioSource = gameObject.AddComponent<AudioSource> ();
            if (!plainAudioSource) {
                AudioUtils.DebugWarning ("could not properly initialize random plain AudioSource");
                return;
            }
            plainAudioSource.spatialize = true;
            audioFader.RegisterAudioSource (plainAudioSource);

            lowPassFilter = gameObject.AddComponent<AudioLowPassFilter> ();
            if (!lowPassFilter) {
                AudioUtils.DebugWarning ("could not properly initialize low pass filter");
                return;
            }
            lowPassFilter.cutoffFrequency = lowPassFilterData.cutoffFrequency;
        }

        // Combine all the properly initialized random audio wrappers and compute the total sum of random weights.
        collectedAudioData = new RandomizedAudioData[randomizedSphereAudio.Length + randomizedCubeAudio.Length];
        for (int i = 0; i < randomizedSphereAudio.Length; ++i) {
            collectedAudioData[i] = randomizedSphereAudio[i];
        }
        for (int i = 0; i < randomizedCubeAudio.Length; ++i) {
            collectedAudioData[randomizedSphereAudio.Length + i] = randomizedCubeAudio[i];
        }
        totalRandomWeight = 0.0f;
        for (int i = 0; i < collectedAudioData.Length; ++i) {
            totalRandomWeight += collectedAudioData[i].randomWeight;
        }

        // The center is captured once at Start. Moving this object afterwards does not move the
        // ring of sounds, although placing the source does move its transform.
        centerPosition = transform.position;
    }

    public void Activate() {
        ScheduleNextRandomizedSound ();
    }

    public void FadeOut() {
        if (audioFader) {
            audioFader.FadeOut (FADE_OUT_TIME, true);
        }
    }

    private void PlayRandomizedSound() {
        RandomizedAudioData randomizedAudio = GetRandomizedSound ();
        float playDurationSecs = 0.0f;
        // An invalid or missing entry leaves playDurationSecs at 0, so scheduling still continues
        // after a plain random delay.
        if (randomizedAudio != null && randomizedAudio.IsValid()) {
            Vector3 randomCoordinate = randomizedAudio.GetRandomCoordinate (centerPosition, shapeRadius);
            float randomPitch = Random.Range (minPitch, maxPitch);
            float randomSourceGain = Random.Range (minSourceGain, maxSourceGain) + randomizedAudio.gainOffset;

            playDurationSecs = randomizedAudio.audioClip.length;
            if (UseGvrAudioSource () && gvrAudioSource) {
                gvrAudioSource.Stop ();
                gvrAudioSource.transform.position = randomCoordinate;
                gvrAudioSource.clip = randomizedAudio.audioClip;
                gvrAudioSource.pitch = randomPitch;
                // The gain is in decibels. The defaults, 0.75 to 3 plus the gain offset, are added
                // on top of the source's level.
                gvrAudioSource.gainDb = randomSourceGain;
                gvrAudioSource.Play ();
            } else if (plainAudioSource) {
                plainAudioSource.Stop ();
                plainAudioSource.transform.position = randomCoordinate;
                // The plain source gets no gain, so the gain offset is ignored when the low-pass
                // filter is in use.
                plainAudioSource.clip = randomizedAudio.audioClip;
                plainAudioSource.pitch = randomPitch;
                plainAudioSource.Play ();
            }
        }

        // Each sound reschedules the next, so one Activate call starts an endless chain. A second
        // Activate starts a parallel chain. The clip length is added to the delay so that sounds
        // do not overlap.
        ScheduleNextRandomizedSound (playDurationSecs);
    }

    private void ScheduleNextRandomizedSound(float additionalDelay = 0.0f){
        // Example: a 2 second clip with the 1 to 4 second defaults gives a 3 to 6 second gap
        // between starts. Pitch changes are not taken into account.
        float randomDelay = Random.Range (minDelay, maxDelay) + additionalDelay;
        Invoke ("PlayRandomizedSound", randomDelay);
    }

    private RandomizedAudioData GetRandomizedSound()
    {
        if (collectedAudioData.Length == 0) {
            return null;
        }

        RandomizedAudioData randomizedAudioData = null;
        // The first pass plays every entry once, in array order. Only after that does the
        // selection switch to weighted random picks.
        if (nextIndexToPlay < collectedAudioData.Length) {
            randomizedAudioData = collectedAudioData [nextIndexToPlay++];
        } else {
            // Example: weights 1 and 3 give a total of 4. A threshold of 0 to 1 picks the first
            // entry, 1 to 4 the second. An exact boundary value goes to the earlier entry.
            float threshold = Random.Range (0.0f, totalRandomWeight);
            float cumulativeWeight = 0.0f;
            for (int i = 0; i < collectedAudioData.Length; ++i) {
                RandomizedAudioData tempRandomizedAudioData = collectedAudioData [i];
                if (threshold >= cumulativeWeight && threshold <= cumulativeWeight + tempRandomizedAudioData.randomWeight) {
                    randomizedAudioData = tempRandomizedAudioData;
                    break;
                }
                cumulativeWeight += tempRandomizedAudioData.randomWeight;
            }
        }

        return randomizedAudioData;
    }

    private bool UseGvrAudioSource() {
        return !UseLowPassFilter ();
    }

    private bool UseLowPassFilter() {
        return lowPassFilterData.isEnabled;
    }
}
