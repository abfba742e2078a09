/*
 * Runs the thunderbird puzzle from start to finish. Begin hides the music box, and after a
 * two-second delay it shows the gesture and listens for completion. Update plays the instructions
 * at most once and then repeats reminders until the gesture is done. Completing the gesture opens
 * the instructions scroll, plays effects and fades in the music box. Completing the music box
 * fades it out, deactivates it and reports to ShedLevelManager. Each completion listener removes
 * itself when called, so its step runs only once.
 */
using System.Collections;
using UnityEngine;

public class ThunderbirdPuzzle : MonoBehaviour {
  public enum ThunderbirdPuzzleState { NotStarted, ShowGesture, PerformGesture, SpawnMusicBox, InPuzzle, PuzzleComplete };
  public ThunderbirdPuzzleState kState;

  public MusicBox kMusicBox;

  public GestureHandler kGesture;

  // Play particle system then delay by this amount in seconds before activating the music box gameobject
  [Tooltip("Play particle system then delay by this amount in seconds before activating the music box gameobject")]
  public float kAppearDelay = 1f;

  public GameObject kAppearFx;
  public GameObject kSuccessFx;

  // Wait this long after puzzle completed before fading out
  [Tooltip("Wait this long after puzzle completed before fading out")]
  public float kFadeDelay = 3f;
  // Wait this long after fade out to deactivate
  [Tooltip("Wait this long after fade out to deactivate")]
  public float kDeactivateDelay = 3f;

  [Tooltip("Reference to the instructions scroll")]
  public GenericScroll kInstructionsScroll;

  [Tooltip("Overlay texture and animation to use")]
  public GenericScroll.ScrollData kInstructionsScrollData;

  public ShedLevelManager kLevelManager;

  /// <summary>
  /// Created once and reused, so each call to Begin waits the same two seconds.
  /// </summary>
  private WaitForSeconds startDelay = new WaitForSeconds(2f);
  /// <summary>
  /// Replaced in the ShowGesture step before it is first checked.
  /// </summary>
  private Timer delayTimer = new Timer(1f);
  public void Begin() {
    kState = ThunderbirdPuzzleState.NotStarted;
    kMusicBox.gameObject.SetActive(false);

    StartCoroutine(DelayThenShowGesture());
  }

  public void Update() {
    switch (kState) {
      case ThunderbirdPuzzleState.NotStarted:
      break;

      case ThunderbirdPuzzleState.ShowGesture:
      // The instruction line plays only if the gesture has not already been explained.
      if (!Singleton<VOManager>.Instance.GestureHasBeenExplained()) {
        Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_09_GESTURE_INSTRUCTIONS, VOManager.SLIGHT_PAUSE);
      }
      // Adds the last line's length to the spacing so the next reminder cannot overlap it.
      delayTimer = new Timer(VOManager.REMINDER_SPACING + Singleton<VOManager>.Instance.GetLastVOLength());
      // ShowGesture runs for only one frame and then hands over to the reminder loop.
      kState = ThunderbirdPuzzleState.PerformGesture;
      break;

      case ThunderbirdPuzzleState.PerformGesture:
      // Reminders repeat on this timer until OnGestureComplete moves the state to SpawnMusicBox,
      // which Update does not handle.
      if (delayTimer.UpdateAndCheckIfElapsed()) {
        Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_10_GESTURE_REMINDER, VOManager.SLIGHT_PAUSE);
        delayTimer = new Timer(VOManager.REMINDER_SPACING + Singleton<VOManager>.Instance.GetLastVOLength());
      }
      break;
    }
  }

  private void OnGestureComplete() {
    kGesture.gameObject.SetActive(false);
    // Removing the listener keeps a later completion event from repeating this setup.
    kGesture.OnComplete.RemoveListener(OnGestureComplete);

    ShowInstructionsScroll();

    kState = ThunderbirdPuzzleState.SpawnMusicBox;
    Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_16_THUNDERBIRD_PUZZLE_INTRO, VOManager.VO_SPACING);

    kAppearFx.SetActive(true);
    // The appear effect starts right away, and the music box appears kAppearDelay seconds later.
    StartCoroutine(DelayThenFadeIn(kAppearDelay));

    kMusicBox.OnCompletePuzzle.AddListener(OnPuzzleComplete);
  }

  private void ShowInstructionsScroll() {
    kInstructionsScroll.SetData(kInstructionsScrollData);
    kInstructionsScroll.gameObject.SetActive(true);

    kInstructionsScroll.Appear();
    kInstructionsScroll.Open();
  }

  private void OnPuzzleComplete() {
    kMusicBox.OnCompletePuzzle.RemoveListener(OnPuzzleComplete);
    kSuccessFx.SetActive(true);

    kInstructionsScroll.Disappear();

    StartCoroutine(DelayThenFadeOut());
  }

  private IEnumerator DelayThenShowGesture() {
    yield return startDelay;
    kGesture.gameObject.SetActive(true);
    kGesture.OnComplete.AddListener(OnGestureComplete);
    kState = ThunderbirdPuzzleState.ShowGesture;
  }

  private IEnumerator DelayThenFadeIn(float delay) {
    yield return new WaitForSeconds(delay);

    kMusicBox.gameObject.SetActive(true);
    kMusicBox.FadeIn();
  }

  private IEnumerator DelayThenFadeOut() {
    yield return new WaitForSeconds(kFadeDelay);

    Singleton<VOManager>.Instance.PlayVO(VOManager.VO.VO_17_THUNDERBIRD_PUZZLE_OUTRO);

    kMusicBox.FadeOut();
    // Waits for the music box fade plus kDeactivateDelay, so the object is deactivated only after
    // it has faded out.
    yield return new WaitForSeconds(kMusicBox.kFadeDuration + kDeactivateDelay);

    kMusicBox.gameObject.SetActive(false);

    kLevelManager.EndPuzzle(EBeastPuzzle.Thunderbird);
  }
}
