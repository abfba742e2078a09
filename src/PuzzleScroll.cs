/*
 * Controls a scroll whose state machine follows its Animator. A click on a closed scroll opens it;
 * a click on an open scroll closes it to the desk only once every puzzle is complete. Opening
 * shows and enables the icons for unfinished puzzles, and an icon's click comes back through
 * SelectBeast, which starts that puzzle through ShedLevelManager. CloseToDrawer coordinates the
 * scroll animation with a Drawer. Each transition is finished by a coroutine that polls the base
 * layer's current state name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PuzzleScroll : IInteractive {
  public enum ScrollState {
    Opening, ReverseOpening, Open, Closing, Closed, ClosingToDrawer, ClosedInDrawer
  }

  private static readonly string sOpenTrigger = "Open";
  private static readonly string sCloseToDeskTrigger = "CloseToDesk";
  private static readonly string sCloseToDrawerTrigger = "CloseToDrawer";
  private static readonly string sCloseDrawerTrigger = "CloseDrawer";

  [Tooltip("Reference to the shed level manager")]
  public ShedLevelManager kLevelManager;
  [Tooltip("Reference to animator to control animation from script")]
  public Animator kAnimator;
  [Tooltip("The logical state of the scroll.")]
  public ScrollState kState = ScrollState.Closed;
  [Tooltip("The icons on this scroll")]
  public ScrollPuzzleIcon[] kPuzzleIcons;
  public Drawer kDrawer;
  public GameObject kShadowCard;
  [Tooltip("Enable and disable click")]
  public bool kCanClick = true;
  [Tooltip("Called when the open scroll animation finishes")]
  public UnityEvent OnScrollFinishOpen = new UnityEvent();
  [Tooltip("Called when the close scroll animation finishes")]
  public UnityEvent OnScrollFinishClose = new UnityEvent();

  private void Start() {
    // Connects the open-finished event to OnFinishOpening, which waitForOpenState raises once the
    // scroll is fully open.
    OnScrollFinishOpen.AddListener(OnFinishOpening);

    foreach (var icon in kPuzzleIcons) {
      // Icons start hidden; Open shows only those whose puzzle is not yet complete.
      icon.gameObject.SetActive(false);
    }
  }

  public override bool OnClick() {
    switch (kState) {
      case ScrollState.Closed:
        Open();
        return true;
      case ScrollState.Open:
        if (Singleton<PlayerManager>.Instance.Progression.CompletedAllPuzzles) {
          // An open scroll ignores clicks until PlayerManager reports that all puzzles are
          // complete.
          CloseToDesk();
          return true;
        }
        break;
    }

    return false;
  }

  private bool allowIconClickBeforeFullyOpen = true;

  public void Open() {
     // prevent queueing open + close states via clicks while animation is happening
    kCanClick = false;

    kAnimator.SetTrigger(sOpenTrigger);

    kState = ScrollState.Opening;

    if (allowIconClickBeforeFullyOpen) {
      foreach (var icon in kPuzzleIcons) {
        // Icons for completed puzzles stay hidden and cannot be clicked.
        if (!Singleton<PlayerManager>.Instance.Progression.PuzzleHasBeenCompleted(icon.kPuzzleType)) {
          icon.gameObject.SetActive(true);
          icon.kCanClick = true;
        }
      }
    }

    StartCoroutine(waitForOpenState());

    if (!allowIconClickBeforeFullyOpen) {
      foreach (var icon in kPuzzleIcons) {
        if (!Singleton<PlayerManager>.Instance.Progression.PuzzleHasBeenCompleted(icon.kPuzzleType)) {
          icon.gameObject.SetActive(true);
          icon.kCanClick = true;
        }
      }
    }
  }

  private void OnFinishOpening() {
    if (!allowIconClickBeforeFullyOpen) {
      foreach (var icon in kPuzzleIcons) {
        if (!Singleton<PlayerManager>.Instance.Progression.PuzzleHasBeenCompleted(icon.kPuzzleType)) {
          icon.kCanClick = true;
        }
      }
    }
  }

  /// <summary>
  /// The wait needs both the open-idle animator state and a state that is still Opening.
  /// </summary>
  private IEnumerator waitForOpenState() {
    yield return new WaitUntil(() => { return kAnimator.GetCurrentAnimatorStateInfo(0).IsName("spellBook_openIdle")
        && kState == ScrollState.Opening; });

    // prevent it from being set to Open state if open state after
    // CloseToDesk triggered by completion of all puzzles before open state is reached
    if (kState == ScrollState.Opening) {
      kState = ScrollState.Open;

      // Puts the opening speed back to normal, since SelectBeast may have raised it.
      kAnimator.SetFloat("OpenSpeed", 1f);
      OnScrollFinishOpen.Invoke();
    }
  }

  public void CloseToDrawer() {
    kShadowCard.SetActive(false);
    kAnimator.SetTrigger(sCloseToDrawerTrigger);
    kDrawer.Open();
    // The state changes right away, so OnClick stops responding during the close.
    kState = ScrollState.ClosingToDrawer;

    foreach (var icon in kPuzzleIcons) {
      // no clicking while closing
      icon.kCanClick = false;
    }

    StartCoroutine(waitForCloseToDrawerState());
  }

  private IEnumerator waitForCloseToDrawerState() {
    yield return new WaitUntil(() => { return kAnimator.GetCurrentAnimatorStateInfo(0).IsName("spellBook_atDrawer"); });

    // Only once the scroll reaches the drawer does the drawer close, and ClosedInDrawer is set
    // before that animation ends.
    kAnimator.SetTrigger(sCloseDrawerTrigger);
    kState = ScrollState.ClosedInDrawer;
    kDrawer.Close();

    yield return new WaitUntil(() => { return kAnimator.GetCurrentAnimatorStateInfo(0).IsName("spellbook_inDrawer"); });

    // Raised only by this path; CloseToDesk does not invoke it.
    OnScrollFinishClose.Invoke();
  }

  public void CloseToDesk() {
    StartCoroutine(waitForCloseToDesk());
  }

  private IEnumerator waitForCloseToDesk() {
    kState = ScrollState.Closing;
    kAnimator.SetTrigger(sCloseToDeskTrigger);

    // Waiting for the close state first means the idle check can only pass after closing has
    // actually started.
    yield return new WaitUntil(() => { return kAnimator.GetCurrentAnimatorStateInfo(0).IsName("spellBook_close"); });
    yield return new WaitUntil(() => { return kAnimator.GetCurrentAnimatorStateInfo(0).IsName("spellBook_idle"); });

    kState = ScrollState.Closed;
  }

  /// <summary>
  /// Returns whether the puzzle was started; ScrollPuzzleIcon disables itself only when this
  /// returns true.
  /// </summary>
  public bool SelectBeast(EBeastPuzzle puzzle_type) {
    if (kState == ScrollState.Opening) {
      var normalizedTime = kAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
      // During opening, selection is refused until 80% of the current clip has played.
      if (normalizedTime <= 0.8f) {
        return false; // return that it has not yet selected
      } else {
        // Speeds up the rest of the open in proportion to what is left: at normalizedTime 0.9 the
        // speed becomes 1.1.
        kAnimator.SetFloat("OpenSpeed", 1f + (1f - normalizedTime));

        kLevelManager.BeginPuzzle(puzzle_type);
        return true; // return that it has selected
      }
    } else if (kState == ScrollState.Open) {
      kLevelManager.BeginPuzzle(puzzle_type);
      return true; // return that it has selected
    }
    return false;
  }
}
