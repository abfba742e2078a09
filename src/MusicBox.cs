/*
 * Runs the music box puzzle. Parts report each finished rotation, and the puzzle is solved when
 * every part rests at rotation index 3. Solving starts a spin that Update drives each frame from
 * timers and curves: it turns the box, swings four trail pivots, shapes the trail widths and tint
 * alpha, and keeps four particle systems running for the spin's length. Separately, FadeIn and
 * FadeOut blend every part's alpha over kFadeDuration.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;

public class MusicBox : MonoBehaviour
{
    [Tooltip("Each rotating part of the music box")]
    public MusicBoxPart[] kParts;
    [Tooltip("Controls spin at the end of puzzle")]
    public AnimationCurve kSpinCurve;
    public TrailRenderer kTrailA, kTrailB, kTrailC, kTrailD;
    public Transform kTrailAPivot, kTrailBPivot, kTrailCPivot, kTrailDPivot;

    public ParticleSystem kParticleA, kParticleB, kParticleC, kParticleD;

    public AnimationCurve kTrailAEndWidth;
    public AnimationCurve kTrailBEndWidth;
    public AnimationCurve kTrailCEndWidth;
    public AnimationCurve kTrailDEndWidth;

    public Material kTrailMaterial;
    public AnimationCurve kTrailTransparency;

    [Tooltip("Duration to fade in and fade out")]
    public float kFadeDuration = 1f;
    public bool kDebugSpin = false;

    public float kTrailAWidthMultiplier = 1f;
    public float kTrailBWidthMultiplier = 1f;
    public float kTrailCWidthMultiplier = 1f;
    public float kTrailDWidthMultiplier = 1f;

    public UnityEvent OnCompletePuzzle = new UnityEvent();
    public GvrAudioSource puzzleCompleteAudio;

    private bool assignPartRotationRandomly = false;
    private bool puzzleComplete = false;
    private bool isSpinning = false;
    private float spinAngleDelta = 0f;
    private Timer fadeTimer = null;
    private Timer spinTimer = null;
    private Timer trailATimer = null, trailBTimer = null, trailCTimer = null, trailDTimer = null, materialTimer = null;
    private Timer particleTimer = null;
    private bool isFadingIn = false;
    private bool isFadingOut = false;
    private float trailADelta = 0f, trailBDelta = 0f, trailCDelta = 0f, trailDDelta = 0f;

    private void Awake()
    {
        fadeTimer = new Timer(kFadeDuration);
        Keyframe lastKeyframe = kSpinCurve.keys[kSpinCurve.keys.Length - 1];
        // The spin and particle timers both last until the spin curve's final keyframe time, so
        // the particles stop when the curve ends.
        spinTimer = new Timer(lastKeyframe.time);
        trailATimer = new Timer(1f);
        trailBTimer = new Timer(1f);
        trailCTimer = new Timer(1f);
        trailDTimer = new Timer(1f);
        materialTimer = new Timer(1f);
        particleTimer = new Timer(lastKeyframe.time);
    }

    private void Start()
    {
        // Any count other than three replaces the inspector list with the child parts.
        if(kParts.Length != 3)
            kParts = GetComponentsInChildren<MusicBoxPart>();

        if(assignPartRotationRandomly)
            AssignPartRotation();
    }

    private void AssignPartRotation()
    {
        int listSize = MusicBoxPart.sRotations.Length;
        List<int> tops = Enumerable.Range(0, listSize).ToList<int>();
        foreach(MusicBoxPart part in kParts)
        {
            // With five rotations and three parts, the indexes are drawn from [0,5), then [0,4),
            // then [0,3), because listSize shrinks after each draw.
            int randIndex = Random.Range(0, listSize--);
            part.kRotationIndex = randIndex;
            tops.RemoveAt(randIndex);
            part.SetRotation(part.kRotationIndex);
        }
    }

    public void OnPartRotated(MusicBoxPart part)
    {
        // Index 3 is 270 degrees in MusicBoxPart.sRotations; a single part elsewhere returns
        // early.
        int endRotationIndex = 3;
        foreach(MusicBoxPart p in kParts)
        {
            if(p.kRotationIndex != endRotationIndex)
                return;
        }
        //Puzzle complete, winning frame reached
        puzzleComplete = true;
        isSpinning = true;
        if (puzzleCompleteAudio)
            puzzleCompleteAudio.Play();
        OnCompletePuzzle.Invoke();
    }

    public void FadeIn()
    {
        fadeTimer.Reset();
        isFadingIn = true;
        SetFade(0f);
    }

    public void FadeOut()
    {
        fadeTimer.Reset();
        isFadingOut = true;
        SetFade(1f);
    }

    public void SetFade(float alpha)
    {
        foreach(MusicBoxPart part in kParts)
            part.Fade = alpha;
    }

    private void Update()
    {
        // puzzleComplete is never cleared, so the spin keeps updating every frame after
        // completion.
        if(puzzleComplete && isSpinning)
        {
            // The curve value is added as a per-frame rotation in degrees, not set as an absolute
            // angle, so the total turn depends on frame rate.
            spinAngleDelta = kSpinCurve.Evaluate(spinTimer.UpdateAndGetCurrentTime());
            transform.Rotate(Vector3.up, spinAngleDelta);
            // Scaling by cos(Time.time) makes each pivot swing back and forth, with its direction
            // flipping about every π seconds.
            kTrailAPivot.Rotate(Vector3.right, spinAngleDelta*Mathf.Cos(Time.time));
            kTrailBPivot.Rotate(Vector3.forward, spinAngleDelta*Mathf.Cos(Time.time));
            kTrailCPivot.Rotate(Vector3.right, spinAngleDelta*Mathf.Cos(Time.time));
            kTrailDPivot.Rotate(Vector3.forward, spinAngleDelta*Mathf.Cos(Time.time));
            trailADelta = kTrailAEndWidth.Evaluate(trailATimer.UpdateAndGetCurrentTime());
            trailBDelta = kTrailBEndWidth.Evaluate(trailBTimer.UpdateAndGetCurrentTime());
            trailCDelta = kTrailCEndWidth.Evaluate(trailCTimer.UpdateAndGetCurrentTime());
            trailDDelta = kTrailDEndWidth.Evaluate(trailDTimer.UpdateAndGetCurrentTime());
            // For example, a curve value of 0.5 with a multiplier of 2 gives an end width of 1.
            kTrailA.endWidth = kTrailAWidthMultiplier*trailADelta;
            kTrailB.endWidth = kTrailBWidthMultiplier*trailBDelta;
            kTrailC.endWidth = kTrailCWidthMultiplier*trailCDelta;
            kTrailD.endWidth = kTrailDWidthMultiplier*trailDDelta;
            Color color = kTrailMaterial.GetColor("_TintColor");
            color.a = kTrailTransparency.Evaluate(materialTimer.UpdateAndGetCurrentTime());
            // Writing to kTrailMaterial changes the tint on every renderer that uses this
            // material.
            kTrailMaterial.SetColor("_TintColor", color);
            // A stopped system restarts only while the particle timer is still running.
            if(!kParticleA.isPlaying && !particleTimer.HasElapsed)
            {
                kParticleA.Play();
            }
            if(!kParticleB.isPlaying && !particleTimer.HasElapsed)
            {
                kParticleB.Play();
            }
            if(!kParticleC.isPlaying && !particleTimer.HasElapsed)
            {
                kParticleC.Play();
            }
            if(!kParticleD.isPlaying && !particleTimer.HasElapsed)
            {
                kParticleD.Play();
            }
            // Once the timer has elapsed the systems are stopped and the checks above leave them
            // stopped.
            particleTimer.Update();
            if(particleTimer.HasElapsed)
            {
                kParticleA.Stop();
                kParticleB.Stop();
                kParticleC.Stop();
                kParticleD.Stop();
            }
        }
        if(isFadingIn || isFadingOut)
        {
            float normAlpha = fadeTimer.UpdateAndGetAlpha();
            // Fading out inverts the timer alpha. If both flags are set, the fade-out direction
            // wins, and both flags clear together when the timer ends.
            SetFade(isFadingOut ? 1-normAlpha : normAlpha);
            if(fadeTimer.HasElapsed)
                isFadingIn = isFadingOut = false;
        }
    }
}
