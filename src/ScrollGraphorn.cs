using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Scroll that opens on click, then closes itself after the intro voice line plus a short pause.
/// </summary>
public class ScrollGraphorn : IInteractive
{
    public enum ScrollState
    {
        Idle = 0,
        Opening = 1,
        Open = 2,
        Closing = 3,
        Closed = 4
    }

    private static float PAUSE_LEN_BEFORE_AUTO_SCROLL_REPLACE = 1.66f;

    public ScrollState State = ScrollState.Idle;

    /// <summary>
    /// The tooltip belongs to no field here; anim is only the Animator.
    /// </summary>
    [Tooltip("Time in seconds before we close the scroll automatically.")]
    public Animator anim;

    public ShadowCardCurve ShadowCard;

    // -----------------------------
    // Events for parent to listen
    // -----------------------------
    public UnityEvent OnScrollFinishOpen = new UnityEvent();
    public UnityEvent OnScrollFinishClose = new UnityEvent();

    // -----------------------------
    void Start()
    {
    }

    public void EnableHover()
    {

    }
    public void DisableHover()
    {

    }

    // -----------------------------
    public override bool OnClick()
    {
        // Clicks are ignored during any transition and after closing, so the scroll opens only
        // once.
        switch (State)
        {
            case ScrollState.Opening: return false;
            case ScrollState.Closing: return false;
            case ScrollState.Closed: return false;
            case ScrollState.Open:
                anim.SetTrigger("Click2");
                State = ScrollState.Closing;
                StartCoroutine(waitForCloseState());
                return true;
            case ScrollState.Idle:
                //Play the opening animation
                anim.SetTrigger("Click1");
                State = ScrollState.Opening;
                StartCoroutine(waitForOpenState());
                return true;
        }
        return false;
    }

    IEnumerator waitForOpenState()
    {
        // Open is set only when the animator actually reaches the open idle state, not when the
        // trigger fires.
        yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("spellBook_openIdle"));

        State = ScrollState.Open;
        OnScrollFinishOpen.Invoke();

        // Kind of a hack for the time being but we'll use the VO length here so we can automatically close the scroll
        // when the VO is done playing.
        yield return new WaitForSeconds(Singleton<VOManager>.Instance.GetVOLength(VOManager.VO.VO_24_GRAPHORN_ENCLOSURE_INTRO) + PAUSE_LEN_BEFORE_AUTO_SCROLL_REPLACE);

        // Another caller may have changed State during the wait, and then the automatic click is
        // skipped.
        if (State == ScrollState.Open) //only close if this state hasn't been changed yet. VOManager callback might have closed this scroll already, for example
        {
            OnClick();
        }
    }

    IEnumerator waitForCloseState()
    {
        yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("spellBook_idle"));

        State = ScrollState.Closed;
        OnScrollFinishClose.Invoke();
    }
}
