/*
 * Each time the bottle is enabled, it triggers its animation and waits for the MedicineAnim state
 * to be entered and then left. It then waits kHideDelay if that is positive, raises OnAnimationEnd
 * and deactivates itself, so enabling it again replays the sequence. BeginFill, EndFill and
 * BeginVanish drive the linked pour and vanish effects through their public flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MedicineBottle : MonoBehaviour {
    public float kHideDelay = 0f;
    public GraphornPuzzleFx kFillEffect;
    public VanishingEffect kVanisingEffect;

    // -----------------------------
    // Events for parent to listen
    // -----------------------------
    public UnityEvent OnAnimationEnd = new UnityEvent();

    // -----------------------------

    private Animator kAnimator;
    private static readonly string sTriggerName = "Trigger";
    private static readonly string sIdleName = "Idle";
    private static readonly string sAnimName = "MedicineAnim";
    private void Awake() {
        kAnimator = GetComponent<Animator>();
    }

    private void OnEnable() {
        StartCoroutine(animationRoutine());
    }

    private IEnumerator animationRoutine() {
        kAnimator.SetTrigger(sTriggerName);
        // Waiting for entry first matters: checking only that the state is not MedicineAnim would
        // pass at once, before the trigger takes effect.
        yield return new WaitUntil(() => kAnimator.GetCurrentAnimatorStateInfo(0).IsName(sAnimName));
        yield return new WaitUntil(() => !kAnimator.GetCurrentAnimatorStateInfo(0).IsName(sAnimName));

        if (kHideDelay > 0f) {
            yield return new WaitForSeconds(kHideDelay);
        }

        // Callback the parent object.        
        OnAnimationEnd.Invoke();
        gameObject.SetActive(false);
    }

    public void BeginFill() {
        // The fill effect may start inactive, so it is switched on before its flag is set.
        if (!kFillEffect.gameObject.activeSelf) {
            kFillEffect.gameObject.SetActive(true);
        }
        kFillEffect.kPour = true;
    }
    public void EndFill() {
        // Clearing kPour makes the fill effect reset its counter and stop its flow in its own
        // Update.
        kFillEffect.kPour = false;
    }

    public void BeginVanish() {
        kVanisingEffect.kVanish = true;
    }
}
