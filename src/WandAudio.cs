/*
 * Plays two wand sounds. A looping hover clip keeps running while its volume eases toward 1 or 0
 * according to SetIsWandHovering, and spell clips play one at a time in turn.
 */
using UnityEngine;
using UnityEngine.Audio;

public class WandAudio : MonoBehaviour {
	public GvrAudioSource hoverSource;
	public GvrAudioSource spellSource;
	public AudioClip hoverClip;
	public AudioClip[] spellClips; 

	private static float HOVER_VOLUME_FADE_IN_RATE = 2.5f;
	private static float HOVER_VOLUME_FADE_OUT_RATE = 3f;

	private bool isHovering;
	private int nextSpellClipIndex;

	public void Start() {
		this.isHovering = false;
		this.nextSpellClipIndex = 0;
		if (this.hoverSource && this.hoverClip) {
			this.hoverSource.clip = this.hoverClip;
			this.hoverSource.loop = true;
			// Starts silent so the loop is already running when hovering begins.
			this.hoverSource.volume = 0f;
			this.hoverSource.Play();
		}
	}

	public void Update() {
		if (!this.hoverSource) {
			return;
		}
		float volumeChange = 0f;
		if (this.isHovering) {
			float diff = Time.deltaTime * HOVER_VOLUME_FADE_IN_RATE;
			// Capping the step at the remaining headroom stops at 1 without overshoot. At 60 fps a
			// step is about 0.042, so a full fade-in takes 0.4 seconds and a fade-out about 0.33.
			volumeChange = Mathf.Min(diff, 1f - this.hoverSource.volume);
		}
		else {
			float diff = Time.deltaTime * HOVER_VOLUME_FADE_OUT_RATE;
			volumeChange = Mathf.Min(diff, this.hoverSource.volume);
			volumeChange *= -1f;
		}
		if (this.hoverSource) {
			this.hoverSource.volume += volumeChange;
			if (!this.hoverSource.isPlaying) {
				this.hoverSource.loop = true;
				this.hoverSource.Play();
			}
		}
	}

	public void SetIsWandHovering(bool newIsHovering) {
		this.isHovering = newIsHovering;
	}

	public void PlaySpellSoundEffect() {
		if (!this.spellSource || this.spellClips.Length == 0) {
			return;
		}
		this.spellSource.Stop();
		this.spellSource.clip = this.spellClips[this.nextSpellClipIndex];
		// Round-robin: with three clips the order is 0, 1, 2, 0.
		this.nextSpellClipIndex = (++this.nextSpellClipIndex % this.spellClips.Length);
		this.spellSource.Play();
	}
}
