using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Relays data about music based on tempo.
/// </summary>
[System.Serializable]
public class MusicData {
	/// <summary>
	/// The clip.
	/// </summary>
	public AudioClip music;
	/// <summary>
	/// The delay before playback.
	/// </summary>
	public float playDelay;
}
