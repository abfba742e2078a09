/*
 * Fades a renderer's material alpha along kAlphaCurve. Animate zeroes the clock and sets the start
 * value, and Update adds each frame's time and divides it by the duration. A currentTime of -1
 * means idle.
 */
using UnityEngine;

/// <summary>
/// Drives the alpha of a shadow card's material along a curve, over the duration given to Animate.
/// </summary>
public class ShadowCardCurve : MonoBehaviour
{
    [Tooltip("Alpha of the card over the animation, with time normalized to 0..1.")]
    public AnimationCurve kAlphaCurve;

    private Material material;
    private float duration;
    private float currentTime = -1f;

    void Awake()
    {
        material = GetComponent<Renderer>().material;
    }

    public void Animate(float duration)
    {
        this.duration = duration;
        currentTime = 0f;
        SetAlpha(0f);
    }

    void Update()
    {
        if (currentTime < 0f)
        {
            return;
        }

        currentTime += Time.deltaTime;
        // A duration of zero or less jumps to the curve's end value on the next frame.
        float t = duration > 0f ? Mathf.Clamp01(currentTime / duration) : 1f;
        SetAlpha(t);
        if (t >= 1f)
        {
            currentTime = -1f;
        }
    }

    private void SetAlpha(float t)
    {
        Color color = material.GetColor("_Color");
        color.a = kAlphaCurve.Evaluate(t);
        material.SetColor("_Color", color);
    }
}
