/*
 * Moves a drawer through Closed, Opening, Open and Closing by firing animator triggers, then uses
 * one coroutine per move to wait until the animator reaches the matching idle state before setting
 * the final state and firing the finish event. Open only acts from Closed and Close only from
 * Open, so calls made while the drawer is moving are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class Drawer : MonoBehaviour
{
    public enum DrawerState { Closed, Opening, Open, Closing }

    [Tooltip("Current state of the drawer")]
    public DrawerState kState;

    [Tooltip("The animator for the drawer")]
    public Animator kAnimator;

    [Tooltip("Anchor for the potions to move with")]
    public GameObject kPotionAnchor;

    public UnityEvent OnDrawFinishOpen = new UnityEvent();
    public UnityEvent OnDrawFinishClose = new UnityEvent();

    void Start()
    {
        // Uses the Animator on this object when none is assigned in the inspector.
        kAnimator = kAnimator != null ? kAnimator : GetComponent<Animator>();
    }

    public void Open()
    {
        if (kState == DrawerState.Closed)
        {
            kState = DrawerState.Opening;
            kAnimator.SetTrigger("Open");
            StartCoroutine(waitForOpen());
        }
    }

    public void Close()
    {
        if (kState == DrawerState.Open)
        {
            kState = DrawerState.Closing;
            kAnimator.SetTrigger("Close");
            StartCoroutine(waitForClose());
        }
    }

    System.Collections.IEnumerator waitForOpen()
    {
        yield return new WaitUntil(() => kAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleOpen"));
        kState = DrawerState.Open;
        OnDrawFinishOpen.Invoke();
    }

    System.Collections.IEnumerator waitForClose()
    {
        yield return new WaitUntil(() => kAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleClosed"));
        kState = DrawerState.Closed;
        OnDrawFinishClose.Invoke();
    }
}
