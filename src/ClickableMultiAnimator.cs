/*
 * On click, fires one trigger from a list of AnimationData, either in order or at random, and
 * keeps the object out of raycasts until the Animator on layer 0 returns to a state named Idle. A
 * ShadowCardCurve, if set, is animated for the length of the state the trigger started.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

[System.Serializable]
public class MultiAnimatorEvent : UnityEvent<float> { }

[RequireComponent(typeof(Animator))]
public class ClickableMultiAnimator : IInteractive 
{ 
    public bool randomise;
    public int index;
    public GvrAudioSource accompanyingSoundSource;
    public AnimationData[] animations;
    public ShadowCardCurve shadowCard;
    private Animator anim;
    private bool busy;

    void Start()
    {
        anim = GetComponent<Animator>();
        if (anim == null)
        {
            Debug.LogErrorFormat("Could not get animator for {0}", this.name);
        }
    }

    public override bool OnClick()
    {
        if (busy)
        {
            return false;
        }

        if (animations.Length == 0)
        {
            return false;
        }

        var toPlay = index;
        if (randomise)
        {
            // Random.Range with int bounds excludes the upper bound, so every entry can be chosen,
            // the same one twice in a row included.
            toPlay = Random.Range(0, animations.Length);
        }

        var moveData = animations[toPlay];
        if (accompanyingSoundSource  && moveData.accompanyingSound)
        {
            // Only assigns the clip; nothing here starts playback.
            accompanyingSoundSource.clip = moveData.accompanyingSound;
        }
        anim.SetTrigger(moveData.triggerName);
        if (!randomise)
        {
            // Advances in order with wrap-around: with three entries, index 2 plays entry 2 and
            // then becomes 0.
            index = (index + 1) % (animations.Length);
        }
        StartCoroutine(disableCollisionUntilAnimFinish());

        return true;
    }

    IEnumerator disableCollisionUntilAnimFinish()
    {
        // StartCoroutine runs the body up to the first yield at once, so busy is already set
        // before OnClick returns and a second click in the same frame is refused.
        busy = true;
        var layer = this.gameObject.layer;
        this.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        yield return new WaitUntil(() => { return !anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"); });
        var duration = anim.GetCurrentAnimatorStateInfo(0).length;
        if (shadowCard != null)
        {
            shadowCard.Animate(duration);
        }
        yield return new WaitUntil(() => { return anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"); });
        this.gameObject.layer = layer;
        busy = false;
    }
}
