using UnityEngine;

/**
 * Attach this script as a StateMachineBehaviour in the Animator tab
 * of an object with an Animator and a GvrAudioSource. If a clip is 
 * provided, it will play that clip before Playing.
 */
public class EnterAnimationState_AudioTrigger : StateMachineBehaviour
{
	/**
	 * The clip to play.
	 */
	public AudioClip clipToPlay;

	/**
	 * The gain to play the clip at.
	 */
	public float gainDb;

	/**
	 * A delay before the clip starts playing.
	 */
	public float delay;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		GvrAudioSource audioSource = animator.gameObject.GetComponent<GvrAudioSource> ();
		if (audioSource) 
		{
			audioSource.Stop ();
			// With no clip set, the source replays whatever clip it already has, and its gain is
			// left unchanged.
			if (clipToPlay) 
			{
				audioSource.clip = clipToPlay;
				audioSource.gainDb = gainDb;
			}
			// The source is stopped first, so re-entering the state restarts the clip instead of
			// layering it.
			audioSource.PlayDelayed (delay);
		}
	}
}
