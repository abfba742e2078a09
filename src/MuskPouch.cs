/*
 * Moves a pouch that is picked up with the wand, follows the wand within a height band and drifts
 * toward the mortar when close, then empties into the mortar. Follow records the pouch's current
 * parent, position and rotation on each pickup. On release, Unfollowing eases the pouch back to
 * those values and snaps them exactly once it is close enough. Pointing at the mortar's collider
 * while following switches to MoveToMortar, which eases to kMortar.PouchTargetPosition and then
 * fires the Release animator trigger. Once the animator reaches the Exit state,
 * OnPouchFinishAnimating is raised and the object is deactivated. BeginPour, EndPour and
 * BeginVanish only toggle flags on the effect components and tell the mortar to disappear.
 */
using UnityEngine;
using UnityEngine.Events;

public class MuskPouch : IInteractive, IHoldable
{
    [Tooltip("The potion state.")]
    public PouchState kState;
    [Tooltip("Reference to the cauldron which is the potion target")]
    public Mortar kMortar;
    [Tooltip("The transform to follow.")]
    public Transform kFollowTarget;
    public ErumpentPuzzleFx kPouchFx;

    /// <summary>
    /// Fraction of the remaining distance covered each frame, not per second; at 0.08 with 1 unit
    /// to go, the first frame moves 0.08.
    /// </summary>
    [Tooltip("Rate at which the potions moves when following the wand.")]
    public float kPositionLerpRate = 0.08f;

    [Tooltip("Should the potion follow the target's position?")]
    public bool kFollowPosition = true;

    [Tooltip("Position in world space of the constraint hemisphere.")]
    public Vector3 kHemispherePosition = new Vector3(0, -0.5f, 0);

    [Tooltip("Radius of the constraint hemisphere")]
    public float kHemisphereRadius = 0.5f;

    public GvrAudioSource pickupAudioSource;
    public GvrAudioSource replaceAudioSource;

    [Tooltip("The distance from the cauldron at which point it effects this potions transform")]
    public float kMortarPullRadius = 0.1f;

    public VanishingEffect kVanisingEffect;

    public UnityEvent OnPouchToMortar = new UnityEvent();
    public UnityEvent OnPouchFinishAnimating = new UnityEvent();

    private Transform initialParent;
    private Vector3 initialPosition;
    private Quaternion initialRotation;
    private int initialLayer;

    /// <summary>
    /// Arrival tolerances: a per-frame lerp only approaches its target, so exact equality would
    /// never be reached.
    /// </summary>
    private static readonly float NearlyEqualPosition = 0.01f;
    private static readonly float NearlyEqualAngle = 0.01f;

    private Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public override bool OnClick()
    {
        if (kState == PouchState.Idle)
        {
            PlayerManager.Instance.Hold(gameObject, true);
            return true;
        }

        return false;
    }

    public void OnHold()
    {
        initialLayer = gameObject.layer;
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        Follow(PivotManager.Instance.WandLevitatePivot.transform);
    }

    public void OnRelease()
    {
        gameObject.layer = initialLayer;

        if (kState == PouchState.Following)
        {
            Unfollow();
        }
    }

    public void Follow(Transform target)
    {
        kFollowTarget = target;

        // Captured on every pickup, so the pouch returns to where it was last picked up rather
        // than to a fixed start.
        initialParent = transform.parent;
        initialPosition = transform.position;
        initialRotation = transform.rotation;

        if (pickupAudioSource)
        {
            pickupAudioSource.Play();
        }

        kState = PouchState.Following;
    }

    public void Unfollow()
    {
        kState = PouchState.Unfollowing;
    }

    /// <summary>
    /// Jumps straight to Idle, skipping the return easing.
    /// </summary>
    public void StopFollowing()
    {
        kState = PouchState.Idle;
    }

    private void Update()
    {
        switch (kState)
        {
            case PouchState.Idle:
                break;

            case PouchState.Following:

                if (kFollowPosition)
                {
                    var followPos = kFollowTarget.position;
                    // The target height is clamped between the floor y and 0.5; with the defaults,
                    // a wand at y 1.2 gives 0.5 and one at -0.8 gives -0.5.
                    followPos.y = Mathf.Clamp(followPos.y, kHemispherePosition.y, .5f);

                    var newPos = Vector3.Lerp(transform.position, followPos, kPositionLerpRate);

                    // Clamps again because a pouch that is already below the floor would stay
                    // below it after a lerp toward a clamped target.
                    if (newPos.y < kHemispherePosition.y)
                    {
                        newPos.y = kHemispherePosition.y;
                    }                                

                    var offset = kMortar.transform.position - newPos;

                    float distance = offset.magnitude;

                    if(distance < kMortarPullRadius)
                    {
                        // Pull strength grows toward the centre: at distance 0.025 with radius 0.1
                        // it is 0.75, so z moves 75% of the way to the pouch target, and at the
                        // edge it is 0.
                        float proximityLerp = 1 - (distance / kMortarPullRadius);
                        newPos.z = Mathf.Lerp(newPos.z, kMortar.PouchTargetPosition.z, proximityLerp);
                    }

                    // This frame's position is still applied below; MoveToMortar takes over from
                    // the next frame.
                    if (IsHoveringOverMortar())
                    {
                        kState = PouchState.MoveToMortar;
                    }

                    transform.position = newPos;
                }
                break;

            case PouchState.Unfollowing:

                if (kFollowPosition)
                {
                    transform.position = Vector3.Lerp(transform.position, initialPosition, kPositionLerpRate);
                }

                // Once within tolerance, the stored parent, position and rotation are restored
                // exactly to remove the small gap the lerp leaves.
                if (transform.NearlyEqual(initialPosition, initialRotation, NearlyEqualPosition, NearlyEqualAngle))
                {
                    kState = PouchState.Idle;

                    transform.parent = initialParent;
                    transform.position = initialPosition;
                    transform.rotation = initialRotation;
                }

                break;

            case PouchState.MoveToMortar:

                var abovePosition = kMortar.PouchTargetPosition;

                transform.position = Vector3.Lerp(transform.position, abovePosition, kPositionLerpRate);

                // On arrival the event fires and the Release trigger starts the animation;
                // Animating no longer moves the pouch from code.
                if (transform.position.NearlyEqual(abovePosition, NearlyEqualPosition))
                {
                    OnPouchToMortar.Invoke();
                    anim.SetTrigger("Release");
                    kState = PouchState.Animating;
                }
                break;

            case PouchState.Animating:
                if (anim.GetCurrentAnimatorStateInfo(0).IsName("Exit"))
                {
                    kState = PouchState.Exit;
                    OnPouchFinishAnimating.Invoke();
                    // Deactivating the object also stops this Update.
                    gameObject.SetActive(false);
                }
                break;
        }
    }

    public bool IsHoveringOverMortar()
    {
        var ray = InputManager.Instance.Raycaster.CurrentRay;
        var collider = kMortar.GetComponent<Collider>();

        RaycastHit hitInfo;
        if (collider.Raycast(ray, out hitInfo, 5))
        {
            return true;
        }
        return false;
    }

    public void BeginPour()
    {       
        kPouchFx.kPour = true;
    }

    public void EndPour()
    {       
        // Ending the pour hands off to the mortar before the pour effect is switched off.
        kMortar.Disappear();
        kPouchFx.kPour = false;
    }

    public void BeginVanish()
    {
        kVanisingEffect.kVanish = true;
    }

    public enum PouchState
    {
        /// <summary>
        /// IdleInactive has no Update case and OnClick ignores it, so the pouch stays inert until
        /// kState is set to Idle.
        /// </summary>
        IdleInactive,
        Idle,
        Following,
        Unfollowing,
        MoveToMortar,
        Animating,
        Exit
    }
}
