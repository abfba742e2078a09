using UnityEngine;
using System.Collections.Generic;

/**
 * A class that receives audio sources from other code to fade in and out.
 * Once an audio source is registered with this class, it will remain
 * faded and volume-consistent with the other sources. Whenever a source
 * is no longer needed, it must be deregistered manually.
 */
public class AudioFader : MonoBehaviour
{
	/**
	 * A list of audio sources currently registered for fading.
	 */
	private List<GvrAudioSource> gvrAudioSources;
	/// <summary>
	/// The volume lies in [0,1]. The fader is fading exactly when the current and target volumes
	/// differ.
	/// </summary>
	private List<AudioSource> plainAudioSources;
	private float currentVolume;
	private float targetVolume;
	private float timeToTarget;
	private bool stopAudioSourcesOnFadeOut;

	/// <summary>
	/// MonoBehaviours are made by AddComponent, not new, so the lists and the reset state must be
	/// set up here before RegisterAudioSource runs.
	/// </summary>
	private AudioFader() 
	{
		gvrAudioSources = new List<GvrAudioSource>();
		plainAudioSources = new List<AudioSource>();
		Reset();
	}

	/**
	 * Resets all faders. Assumes all connected audio sources are already
	 * stopped.
	 */
	public void Reset() {
		currentVolume = 1.0f;
		targetVolume = currentVolume;
		timeToTarget = 0.0f;
		// Fade-outs stop their sources at zero unless FadeOut says not to.
		stopAudioSourcesOnFadeOut = true;

		UpdateAllVolumes ();
	}

	public void RegisterAudioSource(AudioSource audioSource) {
		if (audioSource) {
			audioSource.volume = currentVolume;
			plainAudioSources.Add (audioSource);
		}
	}

	public void DeregisterAudioSource(AudioSource audioSource) {
		if (audioSource) {
			plainAudioSources.Remove (audioSource);
		}
	}

	public void RegisterGvrAudioSource(GvrAudioSource gvrAudioSource) {
		if (gvrAudioSource) {
			gvrAudioSource.volume = currentVolume;
			gvrAudioSources.Add (gvrAudioSource);
		}
	}

	public void DeregisterGvrAudioSource(GvrAudioSource gvrAudioSource) {
		if (gvrAudioSource) {
			gvrAudioSources.Remove (gvrAudioSource);
		}
	}

	public bool IsFading() {
		// This uses exact float equality, which holds because Update snaps to the target on the
		// last step.
		return currentVolume != targetVolume;
	}

	public bool IsFadingIn() {
		return targetVolume > currentVolume;
	}

	public bool IsFadingOut() {
		return targetVolume < currentVolume;
	}

	/// Moves the faders to the specified volume instantaneously and stops
	/// any fading.
	public void JumpToVolume(float volume) {
		currentVolume = Mathf.Clamp (volume, 0.0f, 1.0f);
		targetVolume = currentVolume;
		timeToTarget = 0.0f;
		UpdateAllVolumes ();
	}

	public void FadeIn(float fadeInTime=0.1f) {
		// A fade-in always restarts from 0, even if the volume is already higher.
		SetFade (0.0f, 1.0f, fadeInTime);
	}

	public void FadeOut(float fadeOutTime=0.1f, bool stopAtEnd=true) {
		stopAudioSourcesOnFadeOut = stopAtEnd;
		SetFade (currentVolume, 0.0f, fadeOutTime);
	}

	public void Update () {
		if (IsFading ()) {
			float dt = Time.deltaTime;
			float distanceToTarget = targetVolume - currentVolume;
			// The step is proportional to the time left. If dt equals timeToTarget, it covers the
			// full distance.
			float changeHypothetical = distanceToTarget * (dt / timeToTarget);

			// Snapping here keeps small steps from overshooting the target and ends the fade
			// exactly.
			if (Mathf.Abs (distanceToTarget) < Mathf.Abs (changeHypothetical)) {
				currentVolume = targetVolume;
				if (currentVolume == 0.0f && stopAudioSourcesOnFadeOut) {
					StopAudioSources ();
				}
			} else {
				currentVolume += changeHypothetical;
			}

			UpdateAllVolumes ();
			timeToTarget = Mathf.Max (0.0f, timeToTarget - dt);
		}
	}

	private void SetFade(float startVolume, float targetVolume, float fullFadeTime=0.1f) {
		currentVolume = Mathf.Clamp (startVolume, 0.0f, 1.0f);
		this.targetVolume = Mathf.Clamp (targetVolume, 0.0f, 1.0f);
		// The duration scales with the distance. A fade-out from 0.5 with a time of 2 takes 1
		// second.
		timeToTarget = Mathf.Abs (currentVolume - this.targetVolume) * fullFadeTime;

		UpdateAllVolumes ();
	}

	private void UpdateAllVolumes() {
		foreach (GvrAudioSource source in gvrAudioSources) {
			source.volume = currentVolume;
		}
		foreach (AudioSource source in plainAudioSources) {
			source.volume = currentVolume;
		}
	}

	private void StopAudioSources() {
		foreach (GvrAudioSource gvrAudioSource in gvrAudioSources) {
			gvrAudioSource.Stop ();
		}
		foreach (AudioSource source in plainAudioSources) {
			source.Stop ();
		}
	}
}
