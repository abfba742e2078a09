/*
 * Plays localised voiceover clips through one AudioSource and AudioFader that Start adds to this
 * GameObject, so each new line cuts off the previous one. VO values index both the clip array and
 * a played-flag array, which the queries and one-shot rules read back. Helpers rotate through
 * praise and error lines and pick courtyard lines from a pending creature set by
 * SetNextCourtyardCreature. They also swap a beast's outro for the shared final outro once every
 * other beast's outro has played.
 */
using UnityEngine;
using UnityEngine.Audio;

public class VOManager : Singleton<VOManager> {
	#region Members

	public AudioManager audioManager;
	public LocalisationManager localisationManager;

	private AudioClip[] voiceoverClips;
	/// <summary>
	/// Holds NUM_VOICEOVERS until the first line is scheduled.
	/// </summary>
	private VO lastVoiceoverPlayed;
	/// <summary>
	/// One flag per VO value, set when a line is scheduled, even if a delay means it has not been
	/// heard yet.
	/// </summary>
	private bool[] voiceoversPlayed;
	private AudioFader voFader;
	private AudioSource voSource;
	private float lastVOLength;
	private int positiveCommentIndex;
	private int negativeCommentIndex;

	/// <summary>
	/// NumPuzzles means nothing is pending. The intro field is cleared once its line plays, but the
	/// reminder field is not.
	/// </summary>
	private EBeastPuzzle nextCourtyardCreature = EBeastPuzzle.NumPuzzles;
	private EBeastPuzzle nextCourtyardReminder = EBeastPuzzle.NumPuzzles;

	#endregion

	#region Constants

	// Voiceover timing constants
	public static readonly float BEDROOM_INTRO_PAUSE		= 8.5f;
	public static readonly float COURTYARD_INTRO_PAUSE		= 1.5f;
	public static readonly float VO_SPACING					= 2.0f;	// used when queueing up VOs back-to-back
	public static readonly float REMINDER_SPACING			= 15.0f;
	public static readonly float LEAVE_SHED_REMINDER_SPACING= 10.0f;
	public static readonly float SHORT_REMINDER_SPACING		= 5.0f;
	public static readonly float SLIGHT_PAUSE				= 0.50f;
	public static readonly float ENCLOSURE_INTRO_PAUSE		= 0.50f;

	// Fade constants
	private static readonly float VOICEOVER_FADE_TIME_SECS	= 0.15f;

	// Voiceover index lists
	private static readonly VO[] POSITIVE_COMMENTS	= { VO.VO_39_ALL_USER_GOOD_OP_1, VO.VO_40_ALL_USER_GOOD_OP_2 };
	private static readonly VO[] NEGATIVE_COMMENTS	= { VO.VO_36_ALL_USER_ERROR_OP_1, VO.VO_37_ALL_USER_ERROR_OP_2, VO.VO_38_ALL_USER_ERROR_OP_3 };

	#endregion

	#region Unity Lifecycle

	public void Start() {
		voiceoverClips = localisationManager.GetVoiceoverClips();
		if (voiceoverClips == null) {
			AudioUtils.DebugWarning("failed to load voiceover clips");
		}

		// Initialize a dedicated voiceover audio source
		voSource = this.gameObject.AddComponent<AudioSource>();
		if (voSource == null) {
			AudioUtils.DebugWarning("could not properly initialize VO AudioSource");
			return;
		}
		voFader = this.gameObject.AddComponent<AudioFader>();
		if (voFader == null) {
			AudioUtils.DebugWarning("could not properly initialize VO AudioFader");
			return;
		}
		voFader.RegisterAudioSource(this.voSource);

		// Initialize
		voiceoversPlayed		= new bool[(int)VO.NUM_VOICEOVERS];
		lastVoiceoverPlayed		= VO.NUM_VOICEOVERS;	// indicates none played
		positiveCommentIndex	= 0;
		negativeCommentIndex	= 0;
	}

	#endregion

	#region Play

	// Convenient interface to play voiceover
	public void PlayVO(VO voLabel, float voDelay = 0f) {
		// While audio is inactive the request is dropped silently, and no flag, last-played label
		// or length is recorded.
		if (!this.audioManager.AudioIsActive()) {
			return;
		}

		int voIndex = (int)voLabel;
		// The index must fit both the loaded clip array and the enum, so a shorter localised array
		// rejects later labels with a warning. NUM_VOICEOVERS, the fallback of the picker methods,
		// always fails here.
		if (voIndex >= 0 && voIndex < voiceoverClips.Length && voIndex < (int)VO.NUM_VOICEOVERS) {
			AudioClip voiceoverClip = voiceoverClips[voIndex];
			if (voiceoverClip == null) {
				AudioUtils.DebugWarning("VO clip at index " + voIndex + " is null");
				return;
			}
			// Stopping first means a new request interrupts the current line instead of queueing
			// behind it.
			voSource.Stop();
			voFader.Reset();
			voSource.clip = voiceoverClip;
			voSource.PlayDelayed(voDelay);
			lastVoiceoverPlayed = voLabel;
			voiceoversPlayed[(int)voLabel] = true;
			lastVOLength = voiceoverClip.length;
		}
		else {
			AudioUtils.DebugWarning("attempted to play VO with out of bounds index " + voIndex);
		}
	}

	#endregion

	#region Stop

	// Fades out current VO over time
	public void SoftKillVO() {
		// Skipping when a fade is already running keeps repeated calls from restarting it.
		if (voSource && voSource.isPlaying && !voFader.IsFading()) {
			voFader.FadeOut(VOICEOVER_FADE_TIME_SECS, true);
		}
	}

	public bool VOIsFadingOut() {
		return voFader.IsFading();
	}

	#endregion

	#region Queries

	public bool VOIsPlaying() {
		return voSource.isPlaying;
	}

	public VO GetLastVOPlayed() {
		return lastVoiceoverPlayed;
	}

	public bool VOIsPlaying(VO query) {
		// True only for the most recently scheduled label, so an earlier label reads false once
		// another has replaced it.
		return query == lastVoiceoverPlayed && voSource.isPlaying;
	}

	public bool VOHasPlayed(VO query) {
		int index = (int)query;
		// Values at or past NUM_VOICEOVERS count as never played instead of throwing.
		if (index >= voiceoversPlayed.Length) {
			return false;
		}
		return voiceoversPlayed[index];
	}

	public float GetVOLength(VO voQuery) {
		int index = (int)voQuery;
		if (index >= voiceoversPlayed.Length) {
			return 0.0f;
		}
		// Assumes the clip array is at least as long as the enum; a shorter localised array throws
		// here. An empty slot has no length.
		return voiceoverClips[index] == null ? 0.0f : voiceoverClips[index].length;
	}

	public float GetLastVOLength() {
		return lastVOLength;
	}

	#endregion

	#region Specialty

	public bool GestureHasBeenExplained() {
		return VOHasPlayed(VO.VO_09_GESTURE_INSTRUCTIONS);
	}

	public void PlayPositiveComment(float delay = 0f) {
		// Any playing line blocks the comment, and the index does not advance in that case.
		if (VOIsPlaying()) {
			return;
		}
		PlayVO(POSITIVE_COMMENTS[positiveCommentIndex], delay);
		// Advances round-robin (0, 1, 0 for two lines), even when PlayVO drops the request because
		// audio is inactive.
		positiveCommentIndex = (++positiveCommentIndex % POSITIVE_COMMENTS.Length);
	}

	public void PlayNegativeComment(float delay = 0f) {
		if (VOIsPlaying()) {
			return;
		}
		PlayVO(NEGATIVE_COMMENTS[negativeCommentIndex], delay);
		negativeCommentIndex = (++negativeCommentIndex % NEGATIVE_COMMENTS.Length);
	}

	public void PlayCreatureCourtyardIntro(float delay = 0f) {
		if (nextCourtyardCreature != EBeastPuzzle.NumPuzzles) {
			VO vo = VO.NUM_VOICEOVERS;
			switch (nextCourtyardCreature) {
				case EBeastPuzzle.Graphorn: {
					vo = VO.VO_18_GRAPHORN_COURTYARD_INTRO;
					break;
				}
				case EBeastPuzzle.Erumpent: {
					vo = VO.VO_20_ERUMPENT_COURTYARD_INTRO;
					break;
				}
				case EBeastPuzzle.Thunderbird: {
					vo = VO.VO_22_THUNDERBIRD_COURTYARD_INTRO;
					break;
				}
			}
			// Cleared before playing, so the intro plays once per SetNextCourtyardCreature call. A
			// puzzle outside the three cases still clears it and passes NUM_VOICEOVERS, which
			// PlayVO rejects with a warning.
			nextCourtyardCreature = EBeastPuzzle.NumPuzzles;
			PlayVO(vo, delay);
		}
	}

	public void PlayCreatureCourtyardReminder(float delay = 0f) {
		// The reminder is never cleared here, so it can repeat until the next
		// SetNextCourtyardCreature.
		if (nextCourtyardReminder != EBeastPuzzle.NumPuzzles) {
			VO vo = VO.NUM_VOICEOVERS;
			switch (nextCourtyardReminder) {
				case EBeastPuzzle.Graphorn: {
					vo = VO.VO_19_GRAPHORN_COURTYARD_REMINDER;
					break;
				}
				case EBeastPuzzle.Erumpent: {
					vo = VO.VO_21_ERUMPENT_COURTYARD_REMINDER;
					break;
				}
				case EBeastPuzzle.Thunderbird: {
					vo = VO.VO_23_THUNDERBIRD_COURTYARD_REMINDER;
					break;
				}
			}
			PlayVO(vo, delay);
		}
	}

	public void SetNextCourtyardCreature(EBeastPuzzle correspondingPuzzle) {
		this.nextCourtyardCreature = correspondingPuzzle;
		this.nextCourtyardReminder = correspondingPuzzle;
	}

	public bool CourtyardRequiresVO() {
		return nextCourtyardCreature != EBeastPuzzle.NumPuzzles;
	}
	
	public enum BeastAudio {
		GRAPHORN = 0,
		ERUMPENT,
		THUNDERBIRD,

		NUM_BEAST_AUDIOS
	}

	public void PlayBeastOutro(BeastAudio beast) {
		VO beastAudio = GetBeastOutroVO(beast);
		// Example: the Graphorn and Erumpent outros have played and Thunderbird completes, so
		// VO_33 replaces VO_32.
		if (ShouldPlayFinalVO(beast)) {
			beastAudio = VO.VO_33_ALL_CREATURES_EXPERIENCE_OUTRO;
		}
		// The played check turns a repeat call into a no-op, so the final outro plays at most
		// once.
		if (!VOHasPlayed(beastAudio)) {
			PlayVO(beastAudio, SLIGHT_PAUSE);
		}
	}

	public bool BeastOutroHasPlayed(BeastAudio beast) {
		// Once the final outro has played, every beast counts as done.
		return VOHasPlayed(GetBeastOutroVO(beast)) || VOHasPlayed(VO.VO_33_ALL_CREATURES_EXPERIENCE_OUTRO);
	}

	private VO GetBeastOutroVO(BeastAudio beast) {
		VO beastAudio = VO.NUM_VOICEOVERS;
		switch (beast) {
			case BeastAudio.GRAPHORN: {
				beastAudio = VO.VO_26_GRAPHORN_ENCLOSURE_OUTRO;
				break;
			}
			case BeastAudio.ERUMPENT: {
				beastAudio = VO.VO_29_ERUMPENT_ENCLOSURE_OUTRO;
				break;
			}
			case BeastAudio.THUNDERBIRD: {
				beastAudio = VO.VO_32_THUNDERBIRD_ENCLOSURE_OUTRO;
				break;
			}
		}
		return beastAudio;
	}

	private bool ShouldPlayFinalVO(BeastAudio justCompletedBeast) {
		bool playFinalVO = true;
		// Walks BeastAudio in declaration order up to the count member, so a new beast must be
		// declared before NUM_BEAST_AUDIOS.
		for (BeastAudio beast = BeastAudio.GRAPHORN; beast < BeastAudio.NUM_BEAST_AUDIOS; beast++) {
			// The just-completed beast is exempt because its own outro has not played when this
			// runs.
			if (!BeastOutroHasPlayed(beast) && beast != justCompletedBeast) {
				playFinalVO = false;
				break;
			}
		}
		return playFinalVO;
	}
	#endregion

	#region Enums

	/// <summary>
	/// Each value is both the position of its clip in the localised array and its played-flag
	/// index, so reordering or inserting values changes which clip a label plays. NUM_VOICEOVERS
	/// serves as the count and as the no-line marker.
	/// </summary>
	public enum VO {
		VO_01_BEDROOM_INTRO = 0,
		VO_02_POINT_WAND,
		VO_03_TRICKY_WAND,
		VO_04_THERE_EASY,
		VO_05_SHED_INTRO,
		VO_06_WATCH_MY_CREATURES,
		VO_07_NOTES_ON_DESK,
		VO_08_NOTES_REMINDER,
		VO_09_GESTURE_INSTRUCTIONS,
		VO_10_GESTURE_REMINDER,
		VO_11_DOOR_REMINDER,
		VO_12_GRAPHORN_PUZZLE_INTRO,
		VO_13_GRAPHORN_PUZZLE_OUTRO,
		VO_14_ERUMPENT_PUZZLE_INTRO,
		VO_15_ERUMPENT_PUZZLE_OUTRO,
		VO_16_THUNDERBIRD_PUZZLE_INTRO,
		VO_17_THUNDERBIRD_PUZZLE_OUTRO,
		VO_18_GRAPHORN_COURTYARD_INTRO,
		VO_19_GRAPHORN_COURTYARD_REMINDER,
		VO_20_ERUMPENT_COURTYARD_INTRO,
		VO_21_ERUMPENT_COURTYARD_REMINDER,
		VO_22_THUNDERBIRD_COURTYARD_INTRO,
		VO_23_THUNDERBIRD_COURTYARD_REMINDER,
		VO_24_GRAPHORN_ENCLOSURE_INTRO,
		VO_25_GRAPHORN_ENCLOSURE_REMINDER,
		VO_26_GRAPHORN_ENCLOSURE_OUTRO,
		VO_27_ERUMPENT_ENCLOSURE_INTRO,
		VO_28_ERUMPENT_ENCLOSURE_REMINDER,
		VO_29_ERUMPENT_ENCLOSURE_OUTRO,
		VO_30_THUNDERBIRD_ENCLOSURE_INTRO,
		VO_31_THUNDERBIRD_ENCLOSURE_REMINDER,
		VO_32_THUNDERBIRD_ENCLOSURE_OUTRO,
		VO_33_ALL_CREATURES_EXPERIENCE_OUTRO,
		VO_34_ALL_POINT_AND_CLICK,
		VO_35_ALL_GO_TO_NEXT_LOCATION,
		VO_36_ALL_USER_ERROR_OP_1,
		VO_37_ALL_USER_ERROR_OP_2,
		VO_38_ALL_USER_ERROR_OP_3,
		VO_39_ALL_USER_GOOD_OP_1,
		VO_40_ALL_USER_GOOD_OP_2,
		VO_41_ALL_NEARLY_DONE,
		VO_42_ALL_GESTURE_REMINDER,
		VO_43_ENCLOSURES_NO_ONE_HOME,

		NUM_VOICEOVERS
	}
	#endregion
}
