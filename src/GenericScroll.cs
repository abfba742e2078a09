/*
 * An animator-driven scroll that plays a first-in, first-out queue of animation requests. Open,
 * Close, Appear and Disappear only enqueue, and a coroutine started in Start plays one request at
 * a time. It waits for the animator to enter and then leave the matching state before firing the
 * finish event and taking the next request. The overlay texture is written to the child renderer's
 * material, and data stored with QueueData is applied only when the next open is dequeued.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GenericScroll : MonoBehaviour
{
    public class ScrollEvent : UnityEvent<GenericScroll> { }

    public enum ScrollAnimation { FullOpen, HalfOpen, ThirdOpen, Close, Appear, Disappear }
    public enum ScrollState { Hidden, Idle, Appearing, Disappearing, Opening, Open, Closing, Closed }

    [System.Serializable]
    public struct ScrollData
    {
        public Texture kOverlay;
        public ScrollAnimation kAnimation;
    }

    [Tooltip("This will force the scroll to use a particular overlay and anim on start")]
    public ScrollData kScrollData;

    [Tooltip("Should this scroll start hidden or is it always in the scene?")]
    public bool kStartHidden;

    [Tooltip("Animator for this scroll (will try to find on this component if not set)")]
    public Animator kAnimator;
    /// <summary>
    /// Instance material of the first child Renderer; SetData writes the overlay texture here.
    /// </summary>
    private Material material;

    public ScrollState kState = ScrollState.Idle;

    public ScrollEvent OnFinishOpen = new ScrollEvent();
    public ScrollEvent OnFinishClose = new ScrollEvent();
    public ScrollEvent OnFinishAppear = new ScrollEvent();
    public ScrollEvent OnFinishDisappear = new ScrollEvent();

    /// <summary>
    /// Pending requests, played in order by animRoutine.
    /// </summary>
    Queue<ScrollAnimation> queuedAnimations = new Queue<ScrollAnimation>();
    /// <summary>
    /// These flags hold the kind of the last open or close taken from the queue, not whether that
    /// animation is still playing.
    /// </summary>
    bool isOpening;
    bool isClosing;
    bool isHidden;

    void Awake()
    {
        // Resolved in Awake because OnEnable, which runs next, already calls SetData on this
        // material.
        this.material = this.GetComponentInChildren<Renderer>().material;
        this.kAnimator = this.kAnimator != null ? this.kAnimator : GetComponent<Animator>();
        this.isHidden = kStartHidden;
    }

    void Start()
    {
        // Jumps straight to the hidden idle state without playing an appear animation.
        if (kStartHidden)
        {
            kAnimator.Play(sIdleHiddenAnimationName);
            kState = ScrollState.Hidden;
        }

        StartCoroutine(animRoutine());
    }

    /// <summary>
    /// Reapplies the stored data each time the object is enabled, so the overlay matches the last
    /// SetData.
    /// </summary>
    void OnEnable()
    {
        SetData(this.kScrollData);
    }

    const string sIdleHiddenAnimationName = "spellBook_graphorn_hidden";

    public float Speed
    {
        get { return this.kAnimator.GetFloat("Speed"); }
        set { this.kAnimator.SetFloat("Speed", value); }
    }

    public void SetData(ScrollData scroll_data)
    {
        this.kScrollData = scroll_data;
        this.material.SetTexture(sOverlayProperty, scroll_data.kOverlay);
    }

    public void Open()
    {
        queueAnim(kScrollData.kAnimation);
    }

    public void Close()
    {
        queueAnim(ScrollAnimation.Close);
    }

    public void Appear()
    {
        queueAnim(ScrollAnimation.Appear);
    }

    public void Disappear()
    {
        queueAnim(ScrollAnimation.Disappear);
    }

    static readonly string sOverlayProperty = "_OverlayTex";
    

    /// <summary>
    /// Example: if the last dequeued request was an open and nothing is queued, this queues Close
    /// then Open. When that Open is dequeued, the new data replaces both the overlay and the open
    /// kind. After a close only an Open is added. If nothing has opened or closed yet, the data is
    /// only stored.
    /// </summary>
    public void CloseAndOpenWithNewData(ScrollData new_data)
    {
        QueueData(new_data);

        // First case: we were closing -- make sure an open follows
        if (isClosing && !IsOpenQueued)
        {
            Open();
        }
        
        if (isOpening)
        {
            // If no close is queued yet, queue one
            if(!IsCloseQueued)
            {
                Close();
            }

            // If it's not queued to open, do it now
            if (!IsOpenQueued)
            {
                Open();
            }
        }
    }

    public bool IsOpenQueued { get { return queuedAnimations.Contains(ScrollAnimation.FullOpen) || queuedAnimations.Contains(ScrollAnimation.HalfOpen) || queuedAnimations.Contains(ScrollAnimation.ThirdOpen); } }

    public bool IsCloseQueued { get { return queuedAnimations.Contains(ScrollAnimation.Close); } }

    bool queuedData;
    ScrollData nextData;

    /// <summary>
    /// Only the latest data is kept; it is used at the next open taken from the queue.
    /// </summary>
    public void QueueData(ScrollData data)
    {
        queuedData = true;
        nextData = data;
    }

    static readonly Dictionary<ScrollAnimation, string> sAnimationToTrigger = new Dictionary<ScrollAnimation, string>
    {
        {ScrollAnimation.FullOpen,"OpenFull"},
        {ScrollAnimation.HalfOpen,"OpenHalf"},
        {ScrollAnimation.ThirdOpen,"OpenThird"},
        {ScrollAnimation.Close,"Close"},
        {ScrollAnimation.Appear,"Appear"},
        {ScrollAnimation.Disappear,"Disappear" }
    };

    /// <summary>
    /// Close accepts any of three states, so the waits below finish whichever closing state the
    /// animator enters.
    /// </summary>
    static readonly Dictionary<ScrollAnimation, string[]> sAnimationToState = new Dictionary<ScrollAnimation, string[]>
    {
        {ScrollAnimation.FullOpen,new[] { "spellBook_graphorn_full_open" } },
        {ScrollAnimation.HalfOpen,new[] { "spellBook_graphorn_half_open" } },
        {ScrollAnimation.ThirdOpen,new[] { "spellBook_graphorn_third_open" } },
        {ScrollAnimation.Close,new[] { "spellBook_graphorn_full_close", "spellBook_graphorn_half_close", "spellBook_graphorn_third_close" } },
        {ScrollAnimation.Appear,new[] { "spellBook_graphorn_appear" } },
        {ScrollAnimation.Disappear,new[] { "spellBook_graphorn_disappear" } }
    };

    System.Collections.IEnumerator animRoutine()
    {
        while(true)
        {
            yield return new WaitUntil(() => queuedAnimations.Count > 0);

            var queuedAnimation = queuedAnimations.Dequeue();
            switch (queuedAnimation)
            {
                case ScrollAnimation.FullOpen:
                case ScrollAnimation.HalfOpen:
                case ScrollAnimation.ThirdOpen:
                    // Upkeep
                    if (queuedData)
                    {
                        SetData(this.nextData);
                        queuedAnimation = this.nextData.kAnimation;
                        queuedData = false;
                    }
                    this.isOpening = true;
                    this.isClosing = false;
                    break;

                case ScrollAnimation.Close:
                    this.isOpening = false;
                    this.isClosing = true;
                    break;
            }
            string trigger = sAnimationToTrigger[queuedAnimation];
            kAnimator.SetTrigger(trigger);

            // Wait for the state to activate
            yield return new WaitUntil(() =>
            {
                bool ret = false;
                foreach(string state in sAnimationToState[queuedAnimation])
                {
                    ret |= kAnimator.GetCurrentAnimatorStateInfo(0).IsName(state);
                }
                return ret;
            });
            // Wait for the states to switch
            yield return new WaitUntil(() =>
            {
                bool ret = true;
                foreach (string state in sAnimationToState[queuedAnimation])
                {
                    ret &= !kAnimator.GetCurrentAnimatorStateInfo(0).IsName(state);
                }
                return ret;
            });

            switch(queuedAnimation)
            {
                case ScrollAnimation.Appear:
                    this.OnFinishAppear.Invoke(this);
                    break;
                case ScrollAnimation.Disappear:
                    this.OnFinishDisappear.Invoke(this);
                    break;
                case ScrollAnimation.Close:
                    this.OnFinishClose.Invoke(this);
                    break;
                case ScrollAnimation.FullOpen:
                case ScrollAnimation.HalfOpen:
                case ScrollAnimation.ThirdOpen:
                    this.OnFinishOpen.Invoke(this);
                    break;
            }
        }
    }

    void queueAnim(ScrollAnimation anim)
    {
        this.queuedAnimations.Enqueue(anim);
    }
}
