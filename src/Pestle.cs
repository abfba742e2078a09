/*
 * Turns twisting of the controller into grinding progress for the ingredient in the mortar. While
 * Grinding, each frame measures the change in GvrController.Orientation and adds it to
 * sumGrindAngle. The ratio sumGrindAngle / 360 scrubs the mortar's grind animation and the
 * ingredient's Grind animation, and fills the grindings. The same progress drives particle bursts
 * and fades the grinding sound. At 360 the pestle returns to IdleInactive, raises the mortar's
 * ground count and raises OnFinishGrindEvent with the ingredient. ActivateGrinding must run first
 * so that a grind animation has been chosen.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Pestle : MonoBehaviour
{
    /// <summary>
    /// A grind completes when the summed per-frame angles, after doubling, reach this value.
    /// </summary>
    private const float maxGrindAngle = 360;
    private const float minAngleThreshold = 1;
    /// <summary>
    /// Frame rotation is capped at 3° and ignored at 1° or less, so at most 6° counts per frame and
    /// a grind takes at least 60 counted frames.
    /// </summary>
    private const float maxAngleDelta = 3;

    private const float NearlyEqualPosition = 0.01f;
    private const float NearlyEqualAngle = 0.01f;

    [Tooltip("Current state of the pestle")]
    public PestleState kState;

    public Mortar kMortar;
    public ParticleSystem kGrindPartices;
    public Grindings kGrindings;
    public GvrAudioSource kGrindAudio;

    public MuskIngredient.MuskIngredientEvent OnFinishGrindEvent;

    #region Internal

    private int initialLayer;

    private Quaternion previousOrientation;

    private static Quaternion sFollowRotation = Quaternion.AngleAxis(180, Vector3.forward);

    public float sumGrindAngle = 0;

    /// <summary>
    /// Particle bursts wait for this 0.3 timer between plays instead of starting every frame.
    /// </summary>
    private Timer burstDelay;

    private Animator anim;

    private string currentGrindAnimation;

    private List<string> grindingAnimations = new List<string>()
    {
        "Tamp",
        "LeftRight",
        "Loop"
    };

    private bool isPickedUp;

    #endregion

    public Pestle()
    {
        OnFinishGrindEvent = new MuskIngredient.MuskIngredientEvent();

        previousOrientation = Quaternion.identity;

        burstDelay = new Timer(.3f);
    }

    // Use this for initialization
    public void Start()
    {
        kGrindAudio.volume = 0;
        // The Animator used for pickup, release and grinding belongs to the mortar, not the
        // pestle.
        anim = kMortar.GetComponent<Animator>();
    }

    public void Update()
    {
        switch (kState)
        {
            case PestleState.IdleInactive:
                // Tracking orientation while idle makes the first grinding frame measure only
                // fresh rotation, not everything since the last grind.
                previousOrientation = GvrController.Orientation;
                // Fades by 0.0375 per frame, so full volume reaches 0 in about 27 frames.
                kGrindAudio.volume = Mathf.Max(kGrindAudio.volume - 0.0375f, 0);
                break;

            case PestleState.Grinding:

                transform.parent = kMortar.kSmashPivot;

                // For example, 2.5° in a frame passes the 1° threshold and counts as 5; 7° is
                // capped to 3 and counts as 6.
                var delta = Quaternion.Angle(GvrController.Orientation, previousOrientation);

                delta = delta < maxAngleDelta ? delta : maxAngleDelta;

                previousOrientation = GvrController.Orientation;

                if (delta > minAngleThreshold)
                {
                    delta *= 2;

                    if (kGrindPartices != null && burstDelay.UpdateAndCheckIfElapsed())
                    {
                        burstDelay.Reset();
                        kGrindPartices.Play();
                    }

                    // Alpha is computed before this frame's delta is added, so the animations stay
                    // one step behind the sum and stop short of 1.
                    var alpha = sumGrindAngle / maxGrindAngle;

                    playGrindingAnimation(alpha);
                    HideIngredient(alpha);

                    kGrindings.Fill(kMortar.kNumberOfIngredientsGround, alpha);

                    sumGrindAngle += delta;

                    if (sumGrindAngle >= maxGrindAngle)
                    {
                        sumGrindAngle = 0;
                        kState = PestleState.IdleInactive;
                        // The count is increased before the event is raised, so listeners see the
                        // new total.
                        kMortar.kNumberOfIngredientsGround += 1;
                        OnFinishGrindEvent.Invoke(kMortar.kIngredientInMortar);
                    }            
                    else
                    {
                        if (!kGrindAudio.isPlaying)
                        {
                            kGrindAudio.Play();
                        }

                        // Rises by 0.02 per counted frame, so it takes 50 such frames to reach
                        // full volume.
                        kGrindAudio.volume = Mathf.Min(kGrindAudio.volume + 0.02f, 1.0f);
                    }
                }
                else
                {
                    kGrindAudio.volume = Mathf.Max(kGrindAudio.volume - 0.0375f, 0);
                }
                break;
        }
    }

    public enum PestleState
    {
        IdleInactive,        
        Pickup,
        PickupIdle,
        Grinding,
        Release
    }

    public void ActivateGrinding()
    {
        // The integer Random.Range excludes its upper bound. Removing the chosen name stops the
        // same animation from being picked twice.
        int randomIndex = Random.Range(0, grindingAnimations.Count);
        currentGrindAnimation = grindingAnimations[randomIndex];

        grindingAnimations.RemoveAt(randomIndex);

        kState = PestleState.Grinding;
    }

    public void Pickup()
    {
        // Once the coroutine reaches PickupIdle, isPickedUp makes later calls do nothing.
        if (!isPickedUp)
        {
            kState = PestleState.Pickup;
            StartCoroutine(pickupRoutine());
        }
    }

    private IEnumerator pickupRoutine()
    {
        anim.SetTrigger("Pickup");
        yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("PickupIdle"));

        kState = PestleState.PickupIdle;
        isPickedUp = true;
    }

    private void playGrindingAnimation(float alpha)
    {
        // Playing at normalized time alpha each frame scrubs the animation to match grinding
        // progress instead of letting it play on its own.
        anim.Play(currentGrindAnimation, -1, alpha);        
    }

    public void StopGrinding()
    {
        anim.Play("Release", -1, 0);
    }

    private void HideIngredient(float alpha)
    {
        // Keeps the ingredient's own Grind animation at the same progress as the mortar's, so the
        // ingredient shrinks away as grinding goes on.
        var ingredientAnim = kMortar.kIngredientInMortar.GetComponent<Animator>();
        ingredientAnim.Play("Grind", -1, alpha);
    }
}
