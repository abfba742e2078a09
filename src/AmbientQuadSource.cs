using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Controls the panning of quad ambient audio sources in the camera direction.
/// </summary>
public class AmbientQuadSource : MonoBehaviour
{
	/// <summary>
	/// Directions.
	/// </summary>
	public enum Direction { NORTH, SOUTH, EAST, WEST };

	/// <summary>
	/// The player camera.
	/// </summary>
	public Camera playerCamera;

	/// <summary>
	/// The ambient mixer.
	/// </summary>
	public AudioMixer ambientMixer;
	/// <summary>
	/// Distance of the sources from the camera.
	/// </summary>
	public float sourceDistance = 1.0f;

	/// <summary>
	/// The maximum source volume adjustment (db).
	/// </summary>
	public float maxSourceVolume;
	/// <summary>
	/// The minimum source volume adjustment (db).
	/// </summary>
	public float minSourceVolume = -12.5f;

	/// <summary>
	/// The audio fading effect.
	/// </summary>
	private AudioFader audioFader;
	/// <summary>
	/// The north source.
	/// </summary>
	private AudioSource northSource;
	/// <summary>
	/// The south source.
	/// </summary>
	private AudioSource southSource;
	/// <summary>
	/// The east source.
	/// </summary>
	private AudioSource eastSource;
	/// <summary>
	/// The west source.
	/// </summary>
	private AudioSource westSource;

	/// <summary>
	/// The current ambient data.
	/// </summary>
	private AmbientQuadData currentAmbientData;
	/// <summary>
	/// The number of directions to control.
	/// </summary>
	private static int NUM_DIRECTIONS = 4;
	/// <summary>
	/// The name of the north volume param in the ambient mixer.
	/// </summary>
	private const string NORTH_VOLUME_PARAM_NAME = "North Volume";
	/// <summary>
	/// The name of the south volume param in the ambient mixer.
	/// </summary>
	private const string SOUTH_VOLUME_PARAM_NAME = "South Volume";
	/// <summary>
	/// The name of the east volume param in the ambient mixer.
	/// </summary>
	private const string EAST_VOLUME_PARAM_NAME = "East Volume";
	/// <summary>
	/// The name of the west volume param in the ambient mixer.
	/// </summary>
	private const string WEST_VOLUME_PARAM_NAME = "West Volume";

	/// <summary>
	/// The name of the quad volume mixer group.
	/// </summary>
	private const string MIXER_GROUP_NAME_QUAD = "Quad Volume";
	/// <summary>
	/// The name of the north mixer group.
	/// </summary>
	private const string MIXER_GROUP_NAME_NORTH = "North";
	/// <summary>
	/// The name of the south mixer group.
	/// </summary>
	private const string MIXER_GROUP_NAME_SOUTH = "South";
	/// <summary>
	/// The name of the east mixer group.
	/// </summary>
	private const string MIXER_GROUP_NAME_EAST = "East";
	/// <summary>
	/// The name of the west mixer group.
	/// </summary>
	private const string MIXER_GROUP_NAME_WEST = "West";

	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start()
	{
		// AudioFader and audio sources initialization
		audioFader = gameObject.AddComponent<AudioFader>();
		// Each source sits on a child of its own, so each can be offset in its direction below.
		northSource = new GameObject(MIXER_GROUP_NAME_NORTH).AddComponent<AudioSource>();
		southSource = new GameObject(MIXER_GROUP_NAME_SOUTH).AddComponent<AudioSource>();
		eastSource = new GameObject(MIXER_GROUP_NAME_EAST).AddComponent<AudioSource>();
		westSource = new GameObject(MIXER_GROUP_NAME_WEST).AddComponent<AudioSource>();

		// Error checking
		if (!audioFader) {
			// Returning here leaves the sources unrouted and unregistered; Play and Stop still
			// check the sources, but FadeOut does not check the fader.
			AudioUtils.DebugWarning("could not properly initialize ambient audio fader");
			return;
		}

		if (!northSource || !southSource || !eastSource || !westSource) {
			AudioUtils.DebugWarning("could not properly initialize ambient audio sources");
			return;
		}

		// Link audio sources to the ambient mixer
		AudioUtils.SetMixerGroup(northSource, ambientMixer, MIXER_GROUP_NAME_NORTH);
		AudioUtils.SetMixerGroup(southSource, ambientMixer, MIXER_GROUP_NAME_SOUTH);
		AudioUtils.SetMixerGroup(eastSource, ambientMixer, MIXER_GROUP_NAME_EAST);
		AudioUtils.SetMixerGroup(westSource, ambientMixer, MIXER_GROUP_NAME_WEST);

		// Set the sources for audio fading
		audioFader.RegisterAudioSource(northSource);
		audioFader.RegisterAudioSource(southSource);
		audioFader.RegisterAudioSource(eastSource);
		audioFader.RegisterAudioSource(westSource);

		// 3d spatialized sounds
		northSource.transform.SetParent(transform, false);
		southSource.transform.SetParent(transform, false);
		eastSource.transform.SetParent(transform, false);
		westSource.transform.SetParent(transform, false);
		northSource.transform.position += sourceDistance * Vector3.forward;
		southSource.transform.position += sourceDistance * Vector3.back;
		eastSource.transform.position += sourceDistance * Vector3.right;
		westSource.transform.position += sourceDistance * Vector3.left;
		SetAudioSourceSpatialization(northSource);
		SetAudioSourceSpatialization(southSource);
		SetAudioSourceSpatialization(eastSource);
		SetAudioSourceSpatialization(westSource);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{
		// Euler yaw from Unity lies in [0, 360), so the modulo below does not change it.
		float playerCameraYaw = GetPlayerYawDegrees();
		UpdateDirectionalMix(playerCameraYaw);
	}

	/// <summary>
	/// Gets the player yaw degrees.
	/// </summary>
	/// <returns>The player yaw degrees.</returns>
	private float GetPlayerYawDegrees()
	{
		return playerCamera.transform.rotation.eulerAngles.y;
	}

	/// <summary>
	/// Updates one directional mix.
	/// </summary>
	/// <param name="paramName">Parameter name.</param>
	/// <param name="targetYaw">Target yaw.</param>
	/// <param name="cameraYaw">Camera yaw.</param>
	private void UpdateMixSingleDirection(string paramName, float targetYaw, float cameraYaw)
	{
		// Mathematically calculate additive decibel volume gain of perfectly panned amibent audio source
		float rawTargetYaw = targetYaw % 360.0f;	// Guarantee range [0, 360)
		// A negative input would stay negative under C# %, so the [0, 360) range holds only for
		// non-negative yaw.
		float rawCameraYaw = cameraYaw % 360.0f;	// Guarantee range [0, 360)
		// This is the shortest arc between the two headings, in [0, 180]. For example, target 0
		// and camera 350 gives min(350, 10, 710) = 10.
		float angleFromCamera = Mathf.Min(Mathf.Abs(rawTargetYaw - rawCameraYaw), Mathf.Abs((rawTargetYaw + 360.0f) - rawCameraYaw), Mathf.Abs((rawCameraYaw + 360.0f) - rawTargetYaw));
		// The value is 1 when facing the source and 0 when facing directly away. An angle of 90
		// gives 0.5.
		float proportionFromCamera = 1.0f - (angleFromCamera / 180.0f);
		// With max 0 and min -12.5, facing the source gives 0 dB, a 90-degree turn gives -6.25 dB,
		// and facing away gives -12.5 dB.
		float mixLevel = minSourceVolume + proportionFromCamera * Mathf.Abs(maxSourceVolume - minSourceVolume);
		// The mixer must expose a parameter with exactly this name, or SetFloat does nothing and
		// returns false.
		ambientMixer.SetFloat(paramName, mixLevel);
	}

	/// <summary>
	/// Updates all four directional mixes.
	/// </summary>
	/// <param name="cameraYaw">Camera yaw.</param>
	private void UpdateDirectionalMix(float cameraYaw)
	{
		// These yaws must stay in line with the world offsets set in Start: north 0 is +z, east 90
		// is +x, south 180, west 270.
		UpdateMixSingleDirection(NORTH_VOLUME_PARAM_NAME, 0f, cameraYaw);
		UpdateMixSingleDirection(EAST_VOLUME_PARAM_NAME, 90f, cameraYaw);
		UpdateMixSingleDirection(SOUTH_VOLUME_PARAM_NAME, 180f, cameraYaw);
		UpdateMixSingleDirection(WEST_VOLUME_PARAM_NAME, 270f, cameraYaw);
	}

	/// <summary>
	/// Sets the ambient quad levels.
	/// </summary>
	/// <param name="ambientLevel">Ambient level.</param>
	private void SetAmbientQuadLevels(float ambientLevel)
	{
		// The mixer param named "Quad Volume" receives the data's level unchanged, which defaults
		// to 1.0.
		ambientMixer.SetFloat(MIXER_GROUP_NAME_QUAD, ambientLevel);
	}

	/// <summary>
	/// Sets the ambient clips of each of the quad sources.
	/// </summary>
	/// <param name="ambientAudio">Ambient audio.</param>
	private void SetAmbientClips(AmbientQuadData ambientAudio)
	{
		SetAmbientQuadLevels(ambientAudio.GetAmbientMixLevel());
		SetAmbientClip(Direction.NORTH, ambientAudio.GetAmbientAudioClip(Direction.NORTH));
		SetAmbientClip(Direction.EAST, ambientAudio.GetAmbientAudioClip(Direction.EAST));
		SetAmbientClip(Direction.SOUTH, ambientAudio.GetAmbientAudioClip(Direction.SOUTH));
		SetAmbientClip(Direction.WEST, ambientAudio.GetAmbientAudioClip(Direction.WEST));
	}

	/// <summary>
	/// Sets an ambient clip.
	/// </summary>
	/// <param name="direction">Direction source.</param>
	/// <param name="clip">Clip.</param>
	private void SetAmbientClip(Direction direction, AudioClip clip)
	{
		// On a null clip the source keeps its previous clip, so that direction replays the old
		// ambience.
		if (clip == null)
		{
			AudioUtils.DebugWarning("attempted to set null ambient clip");
			return;
		}
		AudioSource directionalSource = GetDirectionalSource(direction);
		if (directionalSource == null) {
			return;
		}
		directionalSource.clip = clip;
		// Ambient beds loop until Stop or the end of a fade-out stops them.
		directionalSource.loop = true;
	}

	/// <summary>
	/// Play ambient quad audio.
	/// </summary>
	public void Play() {
		// This restores full volume at once, with no fade, before playback starts.
		audioFader.JumpToVolume(1.0f);
		if (northSource && southSource && eastSource && westSource) {
			northSource.Play();
			southSource.Play();
			eastSource.Play();
			westSource.Play();
		}
	}

	/// <summary>
	/// Stop ambient quad audio.
	/// </summary>
	public void Stop() {
		if (northSource && southSource && eastSource && westSource) {
			northSource.Stop();
			southSource.Stop();
			eastSource.Stop();
			westSource.Stop();
		}
		// The fader's Reset sets volume back to 1, so a later Play without a fade is heard at full
		// level.
		if (audioFader) {
			audioFader.Reset();
		}
	}

	/// <summary>
	/// Fade in ambient quad audio.
	/// </summary>
	/// <param name="ambientData">Ambient data for playback.</param>
	public void FadeIn(AmbientQuadData ambientData) {
		// Stopping first resets the fader, so each FadeIn starts from silence whatever state it
		// was in.
		Stop();
		if (ambientData == null) {
			return;
		}

		currentAmbientData = ambientData;
		SetAmbientClips(currentAmbientData);
		if (audioFader) {
			// The fader starts at 0 before Play below, so playback begins silent and ramps up.
			audioFader.FadeIn(currentAmbientData.fadeInTime);
		}

		if (northSource && southSource && eastSource && westSource) {
			northSource.Play();
			southSource.Play();
			eastSource.Play();
			westSource.Play();
		}
	}

	/// <summary>
	/// Fade out ambient quad audio.
	/// </summary>
	public void FadeOut() {
		if (currentAmbientData != null) {
			// After a fade to 0 the fader stops the sources by default; with no data yet set, this
			// does nothing.
			audioFader.FadeOut(currentAmbientData.fadeOutTime);
		}
	}

	private void SetAudioSourceSpatialization(AudioSource audioSource) {
		audioSource.spatialBlend = 1.0f;
		// The listener sits at sourceDistance, between 0.75 and 1.25 times it, so rolloff stays
		// small.
		audioSource.minDistance = 0.75f * sourceDistance;
		audioSource.maxDistance = 1.25f * sourceDistance;
	}

	/// <summary>
	/// Gets the directional source based on a direction.
	/// </summary>
	/// <returns>The directional source.</returns>
	/// <param name="direction">Direction enum.</param>
	private AudioSource GetDirectionalSource(Direction direction)
	{
		AudioSource directionalSource = null;
		switch (direction)
		{
			case Direction.NORTH:
				directionalSource = northSource;
			break;
			case Direction.EAST:
				directionalSource = eastSource;
			break;
			case Direction.SOUTH:
				directionalSource = southSource;
			break;
			case Direction.WEST:
				directionalSource = westSource;
			break;
		}
		if (directionalSource == null)
		{
			AudioUtils.DebugWarning("could not find ambient directional audio source " + direction);
		}
		return directionalSource;
	}
}
