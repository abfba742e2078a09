using UnityEngine;

/// <summary>
/// Ambient data bundle class for 4 spatialized ambient sources.
/// </summary>
[System.Serializable]
public class AmbientQuadData
{
	/// <summary>
	/// The north source.
	/// </summary>
	public AudioClip north;
	/// <summary>
	/// The east source.
	/// </summary>
	public AudioClip east;
	/// <summary>
	/// The south source.
	/// </summary>
	public AudioClip south;
	/// <summary>
	/// The west source.
	/// </summary>
	public AudioClip west;

	/// <summary>
	/// The fade in time.
	/// </summary>
	public float fadeInTime = 0.5f;
	/// <summary>
	/// The fade out time.
	/// </summary>
	public float fadeOutTime = 0.5f;

	/// <summary>
	/// The ambient mix level.
	/// </summary>
	public float ambientMixLevel = 1.0f;

	/// <summary>
	/// Gets the ambient mix level.
	/// </summary>
	/// <returns>The ambient mix level.</returns>
	public float GetAmbientMixLevel () { return ambientMixLevel; }

	/// <summary>
	/// Gets the ambient audio reference for a directional source.
	/// </summary>
	public AudioClip GetAmbientAudioRef(AmbientQuadSource.Direction direction)
	{
		// An unmatched direction gives null, which the caller then logs.
		AudioClip ambientAudioClipRef = null;
		switch (direction)
		{
		case AmbientQuadSource.Direction.NORTH:
			ambientAudioClipRef = north;
			break;
		case AmbientQuadSource.Direction.SOUTH:
			ambientAudioClipRef = south;
			break;
		case AmbientQuadSource.Direction.EAST:
			ambientAudioClipRef = east;
			break;
		case AmbientQuadSource.Direction.WEST:
			ambientAudioClipRef = west;
			break;
		}
		return ambientAudioClipRef;
	}

	/// <summary>
	/// Gets the ambient audio clip for a directional source.
	/// </summary>
	public AudioClip GetAmbientAudioClip(AmbientQuadSource.Direction direction)
	{
		// A null result is logged, not thrown; SetAmbientClip then skips that direction.
		AudioClip ambientAudioClipRef = GetAmbientAudioRef(direction);
		if (ambientAudioClipRef == null)
		{
			AudioUtils.DebugWarning("tried to access null ambient audio reference");
		}
		return ambientAudioClipRef;
	}
}
