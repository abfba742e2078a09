using UnityEngine;

/**
 * Use this script as a callback from animation clips to play and/or stop clips
 * on a GvrAudioSource.
 */
public class ExitAnimationState_AudioTrigger : StateMachineBehaviour
{
	/**
	 * The clip to play.
	 */
	public AudioClip clipToPlay;

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		GvrAudioSource audioSource = animator.gameObject.GetComponent<GvrAudioSource> ();
		if (audioSource) {
			audioSource.Stop ();
			// With no clip set, the current clip restarts on state exit.
			if (clipToPlay) {
				audioSource.clip = clipToPlay;
			}
			audioSource.Play ();
		}
	}
}
