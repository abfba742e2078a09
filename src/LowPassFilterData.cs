using UnityEngine.Audio;

/**
 * A class that relays data about low pass filters and their status
 * in the audio mixer.
 */
[System.Serializable]
public class LowPassFilterData {
	/**
	 * True if the filter is enabled and will be applied to a mixer.
	 */
	public bool isEnabled;

	/**
	 * The cutoff frequency.
	 */
	public float cutoffFrequency;
}
