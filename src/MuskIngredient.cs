/*
 * Runs one drawer ingredient through a state machine held in kState, from the drawer to the desk,
 * into the player's hold and then either back to its resting place or into the mortar.
 * AnimateToDesk plays the desk animation, and its coroutine is the only code that moves the
 * ingredient into Idle. In Idle a click hands the object to PlayerManager. While it follows the
 * wand pivot, Update tests the pointer ray against the mortar's collider each frame and sends the
 * ingredient there on a hit. A second coroutine waits for the IdleMortar animator state, then
 * registers the ingredient on the mortar and raises OnPlacedInMortar. The static sBlockClick is
 * shared by every ingredient.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class MuskIngredient : IInteractive, IHoldable
{
    /// <summary>
    /// In the starting IdleDrawer state OnClick refuses every click until AnimateToDesk has
    /// finished.
    /// </summary>
    public MuskIngredientState kState = MuskIngredientState.IdleDrawer;

    public MuskIngredientType kIngredientType;

    [Tooltip("Reference to the mortar")]
    public Mortar kMortar;

    [Tooltip("Invoked when the animate to desk animation finishes")]
    public MuskIngredientEvent OnFinishAnimateToDesk = new MuskIngredientEvent();
    /// <summary>
    /// OnBeginFallIntoMortar fires when the fall animation is triggered. OnPlacedInMortar fires
    /// only after the animator reaches IdleMortar and kMortar.kIngredientInMortar is set.
    /// </summary>
    public MuskIngredientEvent OnBeginFallIntoMortar = new MuskIngredientEvent();
    public MuskIngredientEvent OnPlacedInMortar = new MuskIngredientEvent();

    public GvrAudioSource pickupAudioSource;
    public GvrAudioSource replaceAudioSource;    

    private const string toDeskTrigger = "TriggerToDesk";

    private ItemMovement movement;
    /// <summary>
    /// Holds the layer from before OnHold so that OnRelease can restore it.
    /// </summary>
    private int initialLayer;
    private Animator anim;

    /// <summary>
    /// Shared by all ingredients: once any ingredient enters MoveToMortar it is set to true, and
    /// every ingredient then refuses clicks until a Start resets it.
    /// </summary>
    public static bool sBlockClick = false;

    private void Awake()
    {
        movement = new ItemMovement(gameObject);
        anim = GetComponent<Animator>();
    }

    private void Start()
    {
        sBlockClick = false;
        movement.CacheInitialTransforms();
    }

    public override bool OnClick()
    {
        // An ingredient can be picked up only from Idle, and not while any ingredient is heading
        // into the mortar.
        if (kState == MuskIngredientState.Idle && !sBlockClick)
        {
            PlayerManager.Instance.Hold(gameObject, true);
            return true;
        }

        return false;
    }

    public void OnHold()
    {
        initialLayer = gameObject.layer;
        // The Ignore Raycast layer is skipped by default physics raycasts, so the held item does
        // not catch the pointer.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        Follow(PivotManager.Instance.WandLevitatePivot.transform);
    }

    public void OnRelease()
    {
        gameObject.layer = initialLayer;

        // Releasing after the move to the mortar has begun leaves the ingredient on that path;
        // only a following item returns home.
        if (kState == MuskIngredientState.Following)
        {
            Unfollow();
        }
    }

    public void Follow(Transform target)
    {
        if (pickupAudioSource)
        {
            pickupAudioSource.Play();
        }

        movement.Follow(target.gameObject);
        kState = MuskIngredientState.Following;
    }

    public void Unfollow()
    {
        // The length MoveTo returns times the replace sound 0.05 s before the move ends; a length
        // of 0.4 plays it after 0.35 s.
        float animLength = movement.MoveTo(movement.kInitialPosition);
        if (replaceAudioSource)
        {
            replaceAudioSource.PlayDelayed(animLength - 0.05f);
        }
        kState = MuskIngredientState.Unfollowing;
    }

    private void Update()
    {
        switch (kState)
        {
            case MuskIngredientState.IdleDrawer:
            case MuskIngredientState.Idle:
                break;

            case MuskIngredientState.Following:

                movement.FollowUpdate();

                // The drop starts as soon as the pointer crosses the mortar, without waiting for
                // release.
                if (IsHoveringOverMortar())
                {
                    MoveToMortar();
                }
                break;

            case MuskIngredientState.Unfollowing:

                // A true result from MoveUpdate is treated as arrival.
                if (movement.MoveUpdate(0f))
                {
                    kState = MuskIngredientState.Idle;
                }

                break;
                                     
            case MuskIngredientState.MoveToMortar:

                sBlockClick = true;
                if (movement.MoveUpdate(0f))
                {
                    // The state is set before AnimateIntoMortar because AnimatingIntoMortar has no
                    // case here, so later frames leave the ingredient to the animator.
                    kState = MuskIngredientState.AnimatingIntoMortar;
                    AnimateIntoMortar();
                }
                break;
        }
    }    

    public void MoveToMortar()
    {
        movement.MoveTo(kMortar.kAbove.transform.position);
        kState = MuskIngredientState.MoveToMortar;
    }

    public bool IsHoveringOverMortar()
    {
        var ray = InputManager.Instance.Raycaster.CurrentRay;
        var collider = kMortar.GetComponent<Collider>();

        RaycastHit hitInfo;
        // Collider.Raycast tests only the mortar's collider, up to 5 units along the ray, so other
        // objects in the way do not block the hit.
        if (collider.Raycast(ray, out hitInfo, 5))
        {
            return true;
        }
        return false;
    }

    public void AnimateToDesk()
    {
        kState = MuskIngredientState.AnimatingToDesk;
        anim.SetTrigger(toDeskTrigger);
        StartCoroutine(waitForAnimToDesk());
    }

    private IEnumerator waitForAnimToDesk()
    {
        // Polls layer 0 every frame until its current state is named IdleDesk.
        var waitUntilOnDesk = new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("IdleDesk"));

        yield return waitUntilOnDesk;

        kState = MuskIngredientState.Idle;

        OnFinishAnimateToDesk.Invoke(this);
    }

    public void AnimateIntoMortar()
    {
        OnBeginFallIntoMortar.Invoke(this);
        anim.SetTrigger("TriggerToMortar");
        StartCoroutine(waitForAnimIntoMortar());
    }

    private IEnumerator waitForAnimIntoMortar()
    {
        var waitUntilInMortar = new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("IdleMortar"));

        yield return waitUntilInMortar;

        // Grinding has no Update case; from here the mortar's kIngredientInMortar reference is
        // what the pestle uses.
        kState = MuskIngredientState.Grinding;

        kMortar.kIngredientInMortar = this;
        OnPlacedInMortar.Invoke(this);
    }  

    public enum MuskIngredientState
    {
        IdleDrawer,
        AnimatingToDesk,
        Idle,
        NotFollowing,
        Following,
        Unfollowing,
        MoveToMortar,
        AnimatingIntoMortar,
        Grinding
    }

    public enum MuskIngredientType
    {
        Ginger,
        Ginseng,
        Mandrake
    }

    public class MuskIngredientEvent : UnityEvent<MuskIngredient>
    {

    }

}
