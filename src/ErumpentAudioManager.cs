using UnityEngine;

/**
 * A class that responds to erumpent state transition events and triggers audio callbacks
 * based on which state the erumpent changes to.
 */
public class ErumpentAudioManager : MonoBehaviour {
	/**
	 * The GvrAudioSource placed on the face object.
	 */
	public GvrAudioSource faceAudioSource;

	/**
	 * The GvrAudioSource placed on the feet object.
	 */
	public GvrAudioSource feetAudioSource;

	/**
	 * The GvrAudioSource placed on the musk bag (at icosphere static position).
	 */
	public GvrAudioSource muskBagAudioSource;

	/**
	 * Erumpent audio clip data.
	 */
	public ErumpentMovieAudioData idle1CloseData_opA;
	public ErumpentMovieAudioData idle2CloseData_opA;
	public ErumpentMovieAudioData idle3CloseData_opA;
	public ErumpentMovieAudioData idle1CloseData_opB;
	public ErumpentMovieAudioData idle2CloseData_opB;
	public ErumpentMovieAudioData idle3CloseData_opB;
	public ErumpentMovieAudioData idle1FarData_opA;
	public ErumpentMovieAudioData idle2FarData_opA;
	public ErumpentMovieAudioData idle3FarData_opA;
	public ErumpentMovieAudioData idle1FarData_opB;
	public ErumpentMovieAudioData idle2FarData_opB;
	public ErumpentMovieAudioData idle3FarData_opB;
	public ErumpentMovieAudioData approachData;
	public ErumpentMovieAudioData wiggleData;
	public ErumpentMovieAudioData beckonData;
	public ErumpentMovieAudioData rollOverData;

	/// <summary>
	/// This list of animation rig states must be kept in same 
	/// order as state machine in Care_of_Magical_Creatures.unity
	/// </summary>
	private readonly string[] ANIM_RIG_STATE_NAMES = { "idle_far_1", "idle_far_2", "idle_far_3",
		"approach", "idle_close_1", "idle_close_2", "idle_close_3", "wiggle", 
		"beckon", "roll_over"};

	/// <summary>
	/// The anim rig (empty animation of object) used to sync audio playback
	/// </summary>
	public Animator erumpentAudioRig;

	/**
	 * The erumpent script that triggers events when it transitions between
	 * animation states.
	 */
	public ErumpentPlayer erumpent;

	/**
	 * An index that always corresponds to what sequence the erumpent is playing now.
	 */
	private int currentStateIndex;
	
	/**
	 * Setup single callback.
	 */
	public void Start () {
		currentStateIndex = 0;
		// The listener is never removed here.
		erumpent.OnSequenceChange.AddListener (OnSequenceChanged);
	}

	/**
	 * Called when the erumpent script signals a sequence change. Sequence ordering
	 * corresponds to list of animation rig states.
	 */
	public void OnSequenceChanged (int sequenceIndex)
	{
		currentStateIndex = sequenceIndex;
		// Trigger a matching animation state in rig to sync audio playback
		if (erumpentAudioRig)
		{
			// The trigger name must match a parameter in the rig's Animator, and an index of 10 or
			// more throws before the switch runs.
			erumpentAudioRig.SetTrigger (ANIM_RIG_STATE_NAMES [currentStateIndex]);
		}
		
		switch (currentStateIndex) {
		case 0:
			// Each idle variant picks take A or B at random on every entry.
			PlayMovieAudio(RandomlySelectAudioData (idle1FarData_opA, idle1FarData_opB));
			break;
		case 1:
			PlayMovieAudio(RandomlySelectAudioData (idle2FarData_opA, idle2FarData_opB));
			break;
		case 2:
			PlayMovieAudio(RandomlySelectAudioData (idle3FarData_opA, idle3FarData_opB));
			break;
		case 3:
			PlayMovieAudio (approachData);
			// The musk bag plays from its current settings, but PlayMovieAudio has just reset it,
			// so it does not loop and plays at pitch and volume 1.
			if (muskBagAudioSource) {
				muskBagAudioSource.Play ();
			}
			break;
		case 4:	
			PlayMovieAudio(RandomlySelectAudioData (idle1CloseData_opA, idle1CloseData_opB));
			break;
		case 5:
			PlayMovieAudio(RandomlySelectAudioData (idle2CloseData_opA, idle2CloseData_opB));
			break;
		case 6:	
			PlayMovieAudio (RandomlySelectAudioData (idle3CloseData_opA, idle3CloseData_opB));
			break;
		case 7:	
			PlayMovieAudio (wiggleData);
			break;
		case 8:
			PlayMovieAudio (beckonData);
			break;
		case 9:
			PlayMovieAudio (rollOverData);
			break;
		default:
			break;
		}
	}

	/**
	 * Plays the given movie audio data.
	 */
	private void PlayMovieAudio (ErumpentMovieAudioData erumpentAudioData) {
		StopAllAudio ();
		// The reset stops the musk bag too, so any state change silences it.
		ResetAllAudioSources ();

		// Null data leaves every source stopped, so the creature falls silent.
		if (erumpentAudioData == null) {
			return;
		}

		if (faceAudioSource) {
			// A null face or feet clip is still assigned and played, which gives silence on that
			// source.
			faceAudioSource.clip = erumpentAudioData.face;
			faceAudioSource.Play ();
		}

		if (feetAudioSource) {
			feetAudioSource.clip = erumpentAudioData.feet;
			feetAudioSource.Play ();
		}
	}

	/**
	 * Stop all audio.
	 */
	private void StopAllAudio () {
		if (faceAudioSource) {
			faceAudioSource.Stop ();
		}

		if (feetAudioSource) {
			feetAudioSource.Stop ();
		}
	}

	/**
	 * Reset all audio sources to their initial state.
	 */
	private void ResetAllAudioSources () {
		ResetAudioSource (faceAudioSource);
		ResetAudioSource (feetAudioSource);
		ResetAudioSource (muskBagAudioSource);
	}

	/**
	 * Reset a single audio source.
	 */
	private void ResetAudioSource (GvrAudioSource audioSource) {
		if (audioSource) {
			audioSource.Stop ();
			audioSource.pitch = 1.0f;
			audioSource.volume = 1.0f;
			audioSource.loop = false;
		}
	}

	private ErumpentMovieAudioData RandomlySelectAudioData(ErumpentMovieAudioData option1, ErumpentMovieAudioData option2) {
		// Random.value includes 1, so the comparison with <= gives option1 very slightly more than
		// half the time.
		return Random.value <= 0.5f ? option1 : option2;
	}
}
