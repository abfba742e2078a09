/*
 * Drives a potion that can be picked up through a state machine kept in kState. It moves between
 * drawer and desk through Animator triggers, follows the wand pivot while held, and pours into a
 * target cauldron. OnClick asks PlayerManager to hold the potion only when it is Idle, and OnHold
 * then starts following. While the potion follows, Update watches for overlap with the cauldron
 * and moves the potion there; it then starts waitForPour, which ends by sending the potion back to
 * its cached start position. Each animated transition sets a trigger and starts a coroutine that
 * polls the base layer's state name before it sets the resting state and raises the matching
 * event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PuzzlePotion : IInteractive, IHoldable {
  private static readonly string toDeskTrigger = "TriggerToDesk";
  private static readonly string toDrawerTrigger = "TriggerToDrawer";
  private static readonly string closeDrawerTrigger = "TriggerCloseDrawer";

  [Tooltip("Rate at which the potions moves when following the wand.")]
  public float kPositionLerpRate = 0.08f;
  [Tooltip("Rate at which the potions rotates when following the wand.")]
  public float kRotationLerpRate = 0.1f;
  [Tooltip("Speed at which this potion lerps")]
  public float kSpeed = 0.8f;
  [Tooltip("Position in world space of the constraint hemisphere.")]
  public Vector3 kHemispherePosition = new Vector3(0f, -0.5f, 0f);
  [Tooltip("Radius of the constraint hemisphere")]
  public float kHemisphereRadius = 0.5f;
  [Tooltip("This must be a kind of bell curve")]
  public AnimationCurve kCurveY = AnimationCurve.EaseInOut(0, 0, 1, 1);
  [Tooltip("The distance from the cauldron at which point it effects this potions transform")]
  public float kCauldronPullRadius = 0.1f;
  [Tooltip("The distance from the cauldron at which point the potion moves towards it and pours")]
  public float kCauldronPourRadius = 0.05f;

  [Tooltip("The potion state.")]
  public PuzzlePotionState kState;
  [Tooltip("The colour of the potion for puzzle logic")]
  public PotionColor kPotionColor;
  [Tooltip("Reference to the cauldron which is the potion target")]
  public Cauldron kTargetCauldron;
  [Tooltip("The particle system to play when pouring")]
  public ParticleSystem kPouringParticles;
  [Tooltip("The transform to follow.")]
  public Transform kFollowTarget;
  [Tooltip("Delay after playing pouring particles")]
  public float kPourDelay;
  [Tooltip("Duration of pour particles")]
  public float kPourDuration;
  [Tooltip("Spatialized audio source that plays when the potion is lifted")]
  public GvrAudioSource pickupAudioSource;
  [Tooltip("Spatialized audio source that plays when the potion is replaced")]
  public GvrAudioSource replaceAudioSource;

  private Transform initialParent;
  private Vector3 initialPosition;
  private Quaternion initialRotation;
  private int initialLayer;

  public enum PotionColor {Purple, Red, Green};

  public enum PuzzlePotionState {
    IdleDrawer,
    AnimatingToDesk,
    Idle,
    NotFollowing,
    Following,
    Unfollowing,
    MoveToCauldron,
    Pour,
    AnimatingToDrawer,
    IdleDrawerOpen,
  }

  [Tooltip("Invoked when the animate to desk animation finishes")]
  public PuzzlePotionEvent OnFinishAnimateToDesk = new PuzzlePotionEvent();

  [Tooltip("Invoked when finishes pouring")]
  public PuzzlePotionEvent OnFinishPour = new PuzzlePotionEvent();

  [Tooltip("Invoked animating back into drawer finishes")]
  public PuzzlePotionEvent OnFinishAnimateToDrawer = new PuzzlePotionEvent();

  [Tooltip("Invoked close drawer anim finishes")]
  public PuzzlePotionEvent OnFinishAnimateIntoDrawer = new PuzzlePotionEvent();

  private Animator anim;

  public class PuzzlePotionEvent : UnityEvent<PuzzlePotion> {}

  private AnimationCurve easeInEaseOutCurve = AnimationCurve.EaseInOut(0.0f, 0f, 1f, 1f);

  private Timer moveTimer;
  private Vector3 moveFrom;

  private ItemMovement movement;

  /// <summary>
  /// Static, so it is shared by every potion: waitForPour sets it for the whole pour, and no potion
  /// can be picked up while any potion is pouring.
  /// </summary>
  private static bool sBlockClick = false;

  private void Awake() {
    movement = new ItemMovement(gameObject);
    anim = GetComponent<Animator>();
  }

  private void Start() {
    movement.CacheInitialTransforms();
  }

  /// <summary>
  /// Returns true only when the click is used, which happens when the potion rests on the desk and
  /// no pour is running.
  /// </summary>
  public override bool OnClick() {
    if (kState == PuzzlePotionState.Idle && !sBlockClick) {
      Singleton<PlayerManager>.Instance.Hold(gameObject);
      return true;
    }

    return false;
  }

  /// <summary>
  /// Stores the current layer so OnRelease can restore it, then moves the potion onto the built-in
  /// layer that default physics raycasts skip, so the held potion does not block pointing.
  /// </summary>
  public void OnHold() {
    initialLayer = gameObject.layer;
    gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

    Follow(Singleton<PivotManager>.Instance.WandLevitatePivot.transform);
  }

  /// <summary>
  /// Only a potion that is still following goes home on release; one that is already moving to the
  /// cauldron or pouring keeps going.
  /// </summary>
  public void OnRelease() {
    gameObject.layer = initialLayer;

    if (kState == PuzzlePotionState.Following) {
      Unfollow();
    }
  }

  public void Follow(Transform target) {
    if (pickupAudioSource != null) {
      pickupAudioSource.Play();
    }

    movement.Follow(target.gameObject);
    kState = PuzzlePotionState.Following;
  }

  /// <summary>
  /// MoveTo returns the trip length, and the replace sound is scheduled just before arrival: a 0.6
  /// s trip plays it after 0.55 s.
  /// </summary>
  public void Unfollow() {
    float duration = movement.MoveTo(movement.kInitialPosition);

    if (replaceAudioSource) {
      replaceAudioSource.PlayDelayed(duration - 0.05f);
    }

    kState = PuzzlePotionState.Unfollowing;
  }

  public void MoveToCauldron() {
    // Sets the potion moving toward the cauldron's pull point; Update finishes the move and starts
    // the pour.
    movement.MoveTo(kTargetCauldron.kPotionPullPoint.transform.position);
    kState = PuzzlePotionState.MoveToCauldron;
  }

  public void AnimateToDesk() {
    kState = PuzzlePotionState.AnimatingToDesk;
    anim.SetTrigger(toDeskTrigger);
    StartCoroutine(waitForAnimToDesk());
  }

  public void AnimateToDrawer() {
    kState = PuzzlePotionState.AnimatingToDrawer;
    anim.SetTrigger(toDrawerTrigger);
    StartCoroutine(waitForAnimToDrawer());
  }

  /// <summary>
  /// Leaves kState unchanged until the coroutine sees the in-drawer animator state.
  /// </summary>
  public void AnimateIntoDrawer() {
    anim.SetTrigger(closeDrawerTrigger);
    StartCoroutine(waitForAnimIntoDrawer());
  }

  /// <summary>
  /// WaitUntil checks the lambda once per frame, so kState stays AnimatingToDesk until the base
  /// layer is in IdleDesk.
  /// </summary>
  private IEnumerator waitForAnimToDesk() {
    var waitUntilOnDesk =
        new WaitUntil(() => { return anim.GetCurrentAnimatorStateInfo(0).IsName("IdleDesk"); });

    yield return waitUntilOnDesk;

    kState = PuzzlePotionState.Idle;
    OnFinishAnimateToDesk.Invoke(this);
  }

  private IEnumerator waitForAnimToDrawer() {
    var waitUntilInDrawer =
        new WaitUntil(() => { return anim.GetCurrentAnimatorStateInfo(0).IsName("IdleOpenDrawer"); });

    yield return waitUntilInDrawer;

    kState = PuzzlePotionState.IdleDrawerOpen;
    OnFinishAnimateToDrawer.Invoke(this);
  }

  private IEnumerator waitForAnimIntoDrawer() {
    var waitUntilInDrawer =
        new WaitUntil(() => { return anim.GetCurrentAnimatorStateInfo(0).IsName("IdleDrawer"); });

    yield return waitUntilInDrawer;

    kState = PuzzlePotionState.IdleDrawer;
    OnFinishAnimateIntoDrawer.Invoke(this);
  }

  /// <summary>
  /// Runs in this order: block clicks, start the pour animation, wait for it, wait kPourDelay, play
  /// the particles, wait kPourDuration, then wait for the animator to return to IdleDesk.
  /// </summary>
  private IEnumerator waitForPour() {
    sBlockClick = true;
    anim.SetTrigger("TriggerPour");

    var waitForPourBegin = new WaitUntil(() => { return anim.GetCurrentAnimatorStateInfo(0).IsName("Pour"); });

    yield return waitForPourBegin;

    yield return new WaitForSeconds(kPourDelay);

    kPouringParticles.Play();

    yield return new WaitForSeconds(kPourDuration);

    // wait til pour animation finishes
    var waitUntilPourFinished =
        new WaitUntil(() => { return anim.GetCurrentAnimatorStateInfo(0).IsName("IdleDesk"); });
    yield return waitUntilPourFinished;

    kPouringParticles.Stop();
    // Sets Unfollowing, so Update carries the potion back home after the pour.
    Unfollow();

    OnFinishPour.Invoke(this);

    // Clicks are unblocked only after the OnFinishPour listeners have run.
    sBlockClick = false;
  }

  /// <summary>
  /// Only Following, Unfollowing and MoveToCauldron do work each frame; every other state waits on
  /// a coroutine or a caller.
  /// </summary>
  private void Update() {
    switch (kState) {
      case PuzzlePotionState.IdleDrawer:
      case PuzzlePotionState.Idle:
        break;

      case PuzzlePotionState.Following:
        movement.FollowUpdate();

        if (IsInsideCauldronCollider()) {
          // The state changes in the same frame, so the overlap check starts only one move to the
          // cauldron.
          MoveToCauldron();
        }

        break;

      case PuzzlePotionState.Unfollowing:
        if (movement.MoveUpdate(0.1f)) {
          kState = PuzzlePotionState.Idle;
        }
        break;

      case PuzzlePotionState.MoveToCauldron:
        if (movement.MoveUpdate(0.2f)) {
          // The state is set to Pour before the coroutine starts, so this case cannot start a
          // second pour.
          kState = PuzzlePotionState.Pour;
          StartCoroutine(waitForPour());
        }
        break;

    }
  }

  public bool IsHoveringOverCauldron() {
    var ray = Singleton<InputManager>.Instance.Raycaster.CurrentRay;

    RaycastHit hit;
    // Collider.Raycast tests only the cauldron's collider, up to 5 units along the input ray, so
    // other objects in front of it are ignored.
    if (kTargetCauldron.kCollider.Raycast(ray, out hit, 5)) {
      return true;
    }

    return false;
  }

  public bool IsInsideCauldronCollider() {
    // Compares axis-aligned world bounds, so this can be true before the actual shapes touch.
    return GetComponent<Collider>().bounds.Intersects(kTargetCauldron.kCollider.bounds);
  }

  public void StopPour() {
    kPouringParticles.Stop();
  }
}
