using UnityEngine;

/**
 * A class that holds all of the audio for a specific erumpent 'movie'
 * in a data bundle.
 */
[System.Serializable]
public class ErumpentMovieAudioData
{
	/**
	 * Voiceover audio played by the top face audio source.
	 */
	public AudioClip face;

	/**
	 * Foot-stomping audio played by the bottom feet audio source.
	 */
	public AudioClip feet;
}
