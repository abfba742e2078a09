using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Delegates requests to audio subsystems.
/// </summary>
public class AudioManager : Singleton<AudioManager> {
	/// <summary>
	/// Pause durations.
	/// </summary>
	public static readonly float BEDROOM_INTRO_PAUSE = 8.5f;
	public static readonly float SHED_LOOKAROUND_TIME = 7f;
	public static readonly float INTRO_PAUSE = 1.5f;
	public static readonly float VO_SPACING = 2.0f;
	public static readonly float REASSURANCE_SPACING = 15.0f;
	public static readonly float REASSURANCE_SPACING_GRAPHORN = 20.0f;
	public static readonly float CUTOFF_SPACING = 0.5f;
	public static readonly float SLIGHT_PAUSE = 0.5f;
	public static readonly float DRAMATIC_PAUSE_SECS = 2f;
	public static readonly float APPARATE_DEPART_PAUSE = 0.25f;
	/// <summary>
	/// Voiceover volume fade time.
	/// </summary>
	private static readonly float VOICEOVER_FADE_TIME_SECS = 0.15f;
	/// <summary>
	/// The group name for volume control of voiceover mix.
	/// </summary>
	public static readonly string VO_MIX_GROUP_NAME = "Voiceover";
	/// <summary>
	/// The group name for volume control of ambient mix.
	/// </summary>
	public static readonly string AMBIENT_MIX_GROUP_NAME = "Ambient";
	/// <summary>
	/// The group name for volume control of apparate mix.
	/// </summary>
	public static readonly string APPARATE_MIX_GROUP_NAME = "Apparate";
	/// <summary>
	/// The master mixer, assigned in the editor.
	/// </summary>
	public AudioMixer masterMixer;
	/// <summary>
	/// The music manager, assigned in the editor.
	/// </summary>
	public MusicManager musicManager;
	/// <summary>
	/// The localisation manager, assigned in the editor.
	/// </summary>
	public LocalisationManager localisationManager;
	/// <summary>
	/// The ambient quad source.
	/// </summary>
	public AmbientQuadSource ambientQuadSource;
	/// <summary>
	/// The wand audio effect.
	/// </summary>
	public WandAudio wandAudio;
	/// <summary>
	/// The apparating depart sound.
	/// </summary>
	public AudioClip apparateDepart;
	/// <summary>
	/// The apparating arrive sound.
	/// </summary>
	public AudioClip apparateArrive;
	/// <summary>
	/// The puzzle success sound.
	/// </summary>
	public AudioClip puzzleSuccess;
	/// <summary>
	/// Source that plays apparate sounds.
	/// </summary>
	private AudioSource apparateSource;
	/// <summary>
	/// The current ambient data.
	/// </summary>
	private AmbientData currentAmbientData;
	/// <summary>
	/// Whether or not the audio subsystem is active.
	/// </summary>
	private bool audioIsActive;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake() {
		// The missing reference is only logged, and the fade calls below will then throw.
		if (ambientQuadSource == null) {
			AudioUtils.DebugWarning("no ambient quad source set in the audio manager");
		}
    }

	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start() {
		// Apparate sounds get their own source so they are not cut off by the scene kill that
		// follows.
		apparateSource = gameObject.AddComponent <AudioSource>();
		if (!apparateSource) {
			AudioUtils.DebugWarning("could not properly initialize apparate AudioSource");
			return;
		}
		AudioUtils.SetMixerGroup (apparateSource, masterMixer, APPARATE_MIX_GROUP_NAME);
    }

	/// <summary>
	/// Starts intro stage music for appropriate scene.
	/// </summary>
	public void PlayIntroMusic(){
		musicManager.PlayIntroMusic ();
	}

	/// <summary>
	/// Starts outro stage music for appropriate scene.
	/// </summary>
	public void PlayOutroMusic(){
		musicManager.PlayOutroMusic ();
	}

	/// <summary>
	/// Returns whether intro or outro music is playing.
	/// Mainly used for wand stage to check if voice Over for outro stage can begin.
	/// </summary>
	/// <returns><c>true</c>, if music is playing, <c>false</c> otherwise.</returns>
	public bool MusicIsPlaying(){
		return musicManager.MusicIsPlaying ();
	}

	/// <summary>
	/// Immediately stops all music.
	/// </summary>
	public void SoftKillMusic(){
		musicManager.SoftKillMusic ();
	}

	/// <summary>
	/// Fades in ambient audio.
	/// </summary>
	/// <param name="ambientData">Ambient data.</param>
	public void FadeInAmbientAudio (AmbientData ambientData) {
		audioIsActive = true;
		currentAmbientData = ambientData;
		// A null ambientData or array throws here.
		ambientQuadSource.FadeIn (currentAmbientData.ambientQuadData);
		foreach (RandomSpatializedAudio randomSpatializedAudio in currentAmbientData.randomizedSpatializedAudio) {
            if (randomSpatializedAudio != null)
            {
                randomSpatializedAudio.Activate();
            }
            else
            {
                Debug.LogWarning("Null audio clip encountered. (FadeIn)");
            }
		}
	}

	/// <summary>
	/// Fades out ambient audio.
	/// </summary>
	public void FadeOutAmbientAudio () {
		ambientQuadSource.FadeOut();
		foreach (RandomSpatializedAudio randomSpatializedAudio in currentAmbientData.randomizedSpatializedAudio) {
            if (randomSpatializedAudio != null)
            {
                randomSpatializedAudio.FadeOut();
            }
            else
            {
                Debug.LogWarning("Null audio clip encountered. (FadeOut)");
            }
        }
	}

	/// <summary>
	/// Stops all scene audio.
	/// </summary>
	public void SoftKillSceneAudio () {
		audioIsActive = false;
		VOManager.Instance.SoftKillVO ();
		FadeOutAmbientAudio ();
	}

	/// <summary>
	/// Plays the apparate audio.
	/// </summary>
	public void PlayApparateDepartAudio(float delay=0.0f) {
		if (apparateDepart) {
			apparateSource.clip = apparateDepart;
			// The scene audio is killed right after the depart sound is scheduled, and the depart
			// sound is not routed through the faders that it kills.
			apparateSource.PlayDelayed (delay);
            SoftKillSceneAudio ();
		}
	}

	/// <summary>
	/// Plays the apparate arrival audio.
	/// </summary>
	public void PlayApparateArriveAudio(float delay=0.0f) {
		// Unlike depart, this path does not kill scene audio.
		if (apparateArrive && apparateSource) {
			apparateSource.clip = apparateArrive;
			apparateSource.PlayDelayed (delay);
		}
	}

	/// <summary>
	/// Listens to an event in which the wand trigger hovers on an object.
	/// </summary>
	/// <param name="isHovering">True if the wand is hovering over an object.</param> 
	public void UpdateWandHoverAudio (bool isHovering) {
		wandAudio.SetIsWandHovering (isHovering);	
	}

	public void PlaySpellSoundEffect()
	{
		wandAudio.PlaySpellSoundEffect ();
	}

	/// <summary>
	/// Returns whether or not the audio subsystem is active.
	/// </summary>
	/// <returns><c>true</c>, if audio subsystem is active, <c>false</c> if not.</returns>
	public bool AudioIsActive () {
		return audioIsActive;
	}
}
