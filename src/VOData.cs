using UnityEngine;

/// <summary>
/// VO data bundle class.
/// </summary>
[System.Serializable]
public class VOData {
	/// <summary>
	/// This field is assigned in the inspector and may be null.
	/// </summary>
	public AudioClip clip;

	public AudioClip GetAudioClip () { return clip; }
}
