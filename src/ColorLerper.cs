/*
 * Blends a colour from ColorA to ColorB over Duration seconds and writes it to each named property
 * of each target material on every frame the blend is moving. CurrentTime is the position within
 * the blend: Forward raises it toward Duration, Backwards lowers it toward zero, and reaching
 * either end sets Stopped so Update does nothing more.
 */
using UnityEngine;


public class ColorLerper : MonoBehaviour 
{
    public enum ColorLerpState
    {
        Stopped,
        Forward,
        Backwards
    }

    [Tooltip("Materials to affect the color of.")]
    public Material[] TargetMaterials;

    [Tooltip("Properties to set e.g. _EmissionColor.")]
    public string[] TargetProperties;

    [Tooltip("Lerp from.")]
    public Color ColorA = Color.red;

    [Tooltip("Lerp to.")]
    public Color ColorB = Color.blue;

    [Tooltip("Duration of lerp in seconds.")]
    public float Duration = 3;

    public ColorLerpState State;

    public float CurrentTime;
    /// <summary>
    /// Last colour written; white until the first blend step runs.
    /// </summary>
    public Color CurrentColor = Color.white;

    void Update()
    {
        switch (State)
        {
            case ColorLerpState.Forward:
                CurrentTime = Mathf.Clamp(CurrentTime + Time.deltaTime, 0, Duration);
                // With Duration 3 and CurrentTime 1.5 this gives 0.5, the midpoint colour.
                var alpha = Mathf.Clamp01(CurrentTime / Duration);
                update(alpha);
                if (alpha == 1f)
                {
                    State = ColorLerpState.Stopped;
                }
                break;

            case ColorLerpState.Backwards:
                CurrentTime = Mathf.Clamp(CurrentTime - Time.deltaTime, 0, Duration);
                var alphaB = Mathf.Clamp01(CurrentTime / Duration);
                update(alphaB);
                if (alphaB == 0f)
                {
                    State = ColorLerpState.Stopped;
                }
                break;

            case ColorLerpState.Stopped:
                break;
        }
    }

    /// <summary>
    /// Zeroes the time and runs backwards, so the next frame applies ColorA and stops. Unity also
    /// calls a method named Reset in the editor when the component is reset.
    /// </summary>
    public void Reset()
    {
        CurrentTime = 0f;
        State = ColorLerpState.Backwards;
    }

    public void LerpToColor(Color from, Color to)
    {
        ColorA = from;
        ColorB = to;
        CurrentTime = 0f;
        State = ColorLerpState.Forward;
    }

    /// <summary>
    /// Starts from the shown colour and blends over the whole Duration.
    /// </summary>
    public void LerpToColor(Color to)
    {
        ColorA = CurrentColor;
        ColorB = to;
        CurrentTime = 0f;
        State = ColorLerpState.Forward;
    }

    void update(float alpha)
    {
        CurrentColor = Color.Lerp(ColorA, ColorB, alpha);
        foreach (var material in TargetMaterials)
        {
            foreach (var property in TargetProperties)
            {
                // Properties that a material lacks are skipped rather than set.
                if (material.HasProperty(property))
                {
                    material.SetColor(property, CurrentColor);
                }
            }
        }
    }
}
