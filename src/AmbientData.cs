using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Ambient data bundle class.
/// </summary>
[System.Serializable]
public class AmbientData {
	/// <summary>
	/// The quad-spatialized ambient audio.
	/// </summary>
	public AmbientQuadData ambientQuadData;
	/// <summary>
	/// The randomized spatialized ambient audio.
	/// </summary>
	public RandomSpatializedAudio[] randomizedSpatializedAudio;
}
