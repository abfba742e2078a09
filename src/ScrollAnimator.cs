/*
 * Records whether the scroll is open and fires the OpenTrigger or CloseTrigger animator trigger.
 * Start falls back to this object's Animator if none is assigned.
 */
using UnityEngine;

public class ScrollAnimator : MonoBehaviour {

    public Animator Anim;
    public bool IsOpen;

	// Use this for initialization
	void Start () {
        if (Anim == null)
        {
            Anim = GetComponent<Animator>();
        }
    }
	
    void Update()
    {
    }

    public void Open()
    {
        IsOpen = true;
        Anim.SetTrigger("OpenTrigger");
    }

    public void Close()
    {
        IsOpen = false;
        Anim.SetTrigger("CloseTrigger");
    }
}
