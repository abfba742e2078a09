/*
 * A click on a closed suitcase sets Opening and fires the OpenCase trigger. Update then watches
 * the animator, and once it shows SuitcaseOpened it stops the glow bounce, sets Opened and calls
 * the manager. Clicks while Opened raise OnClickWhenOpen, and clicks while Opening are refused.
 * SkipToOpen, also bound to the O key, jumps straight to Opened without calling the manager.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This component manages the states of a suitcase that will open when clicked. 
/// </summary>
[RequireComponent(typeof(Animator))]
public class Suitcase : IInteractive
{
    public BedroomLevelManager manager;

    public enum SuitcaseState
    {
        Closed,
        Opening,
        Opened
    };
    
    public SuitcaseState State = SuitcaseState.Closed;

    //-------------------------
    // Callbacks
    //-------------------------
    public UnityEvent OnClickWhenOpen;
    public UnityEvent OnAnimateToFaceEnd;
    //------------------------

    Animator anim;

	public SuitcaseGlow GlowEffect;
    public GlowLight suitCaseGlowLight;

    // Use this for initialization
    void Start()
    {
        // This makes sure both events exist before OnClick or AnimateToFace invokes them.
        if (OnClickWhenOpen == null) OnClickWhenOpen = new UnityEvent();
        if (OnAnimateToFaceEnd == null) OnAnimateToFaceEnd = new UnityEvent();

        anim = gameObject.GetComponent<Animator>();
    }

    //--------------------------------------
    // On click, open the suitcase if it is closed,
    // or notify listeners if it is already open.
    //--------------------------------------
    public override bool OnClick()
    {
        if (State == SuitcaseState.Closed)
        {
            Open();
            return true;
        }
        else if (State == SuitcaseState.Opened)
        {
            OnClickWhenOpen.Invoke();
            return true;
        }
        // Only the Opening state reaches here, so clicks during the animation are refused.
        return false;
    }


    public void Open()
    {
        State = SuitcaseState.Opening;

        anim.SetTrigger("OpenCase");
        // Clearing Idle stops the animator from staying in its idle state while the open trigger
        // plays.
        anim.SetBool("Idle", false);
    }

    void SuitcaseOpenStart()
    {
		GlowEffect.FadeIn();
        suitCaseGlowLight.startGlowLight();
    }

    public void SkipToOpen()
    {
        // State is set before the trigger, so Update never sees Opening and manager.SuitCaseOpened
        // is not called on this path.
        State = SuitcaseState.Opened;
         
        anim.SetTrigger("SkipToOpen");
    }

    public void AnimateToFace()
    {
        OnAnimateToFaceEnd.Invoke();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.O))
            SkipToOpen();

        switch (State)
        {
            case SuitcaseState.Opening: {
                if (anim.GetCurrentAnimatorStateInfo(0).IsName("SuitcaseOpened"))
                {
					// A Unity object's implicit bool is false when unassigned, so a missing glow
					// effect skips this step.
					if(GlowEffect) {
						GlowEffect.kDoBounce = false;
					}
                    State = SuitcaseState.Opened;
                    // manager must be assigned; it is called once, when Opening turns into Opened.
                    manager.SuitCaseOpened();
                }
                break;
            }
            default:
                break;
        }
    }
}
