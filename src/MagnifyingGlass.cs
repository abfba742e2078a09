/*
 * Plays a click animation and, while it runs, moves the object to the Ignore Raycast layer so it
 * can't be clicked again. The busy flag also refuses clicks until the animator is back in Idle.
 * Appear and Disappear fire their triggers. Appear restores the layer from Awake, and Disappear
 * stops the routine and hides the glass from raycasts.
 */
using System.Collections;
using UnityEngine;

public class MagnifyingGlass : IInteractive {

    private Animator anim;
    private int initialLayer;
    private bool busy;
    public GvrAudioSource kSoundSource;
	public ShadowCardCurve kShadowCard;

	void Awake () {
        anim = GetComponent<Animator>();
        initialLayer = gameObject.layer;
    }

    public override bool OnClick()
    {
        if (!busy)
        {
            StartCoroutine(animRoutine());
            return true;
        }
        return false;
    }

    IEnumerator animRoutine()
    {
        if (busy)
            yield break;
        busy = true;
        anim.SetTrigger("OnClick");

        // The current layer is kept so the same layer is restored after the animation.
        int layer = gameObject.layer;
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

        // Waiting to leave Idle first makes the length read below belong to the click animation,
        // not to Idle.
        yield return new WaitUntil(() => !anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));

        var sound = GetComponent<GvrAudioSource>();
        if (sound != null)
        {
            sound.PlayOneShot(sound.clip);
        }
        // The shadow card animates for the same length as the click state.
        float duration = anim.GetCurrentAnimatorStateInfo(0).length;
		if(kShadowCard != null) {
        	kShadowCard.Animate(duration);
		}
        // Disappear stops this routine, so the layer restore below never unhides a hidden glass.
        yield return new WaitUntil(() => (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle")));
        
        gameObject.layer = layer;

        busy = false;
    }

    public void Appear()
    {
        anim.SetTrigger("Appear");
        gameObject.layer = initialLayer;
    }

    public void Disappear()
    {
        anim.SetTrigger("Disappear");
        StopAllCoroutines();
        busy = false;
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
    }
}
