/*
 * Fires the Animator's OnClick trigger on click and refuses further clicks until layer 0 is back
 * in a state named Idle, handing the length of the triggered state to an optional ShadowCardCurve.
 * AnimationData pairs a trigger name with a sound for ClickableMultiAnimator.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class ClickableAnimator : IInteractive
{
    public GvrAudioSource accompanyingSoundSource;
    public ShadowCardCurve ShadowCard;
    
    private Animator anim;
    private bool busy;

    void Start()
    {
        anim = this.gameObject.GetComponent<Animator>();
    }

    public override bool OnClick()
    {
        if (busy)
        {
            return false;
        }

        anim.SetTrigger("OnClick");
        StartCoroutine(disableCollisionUntilAnimFinish());
        return true;

    }

    IEnumerator disableCollisionUntilAnimFinish()
    {
        if (busy)
        {
            yield break;
        }
        busy = true;
        var layer = this.gameObject.layer;
        // The Ignore Raycast layer keeps ray hits off the object until the saved layer is put back
        // at the end.
        this.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        yield return new WaitUntil(() => { return !anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"); });
        // Read only after leaving Idle, so this is the length of the state the trigger started.
        var duration = anim.GetCurrentAnimatorStateInfo(0).length;
        if (ShadowCard != null)
        {
            ShadowCard.Animate(duration);
        }
        yield return new WaitUntil(() => { return anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"); });
        this.gameObject.layer = layer;
        busy = false;
    }
}
[System.Serializable]
public class AnimationData
{
    public string triggerName;
    public AudioClip accompanyingSound;
}
