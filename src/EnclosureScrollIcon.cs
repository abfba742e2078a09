/*
 * Drives a glowing icon's material: a fade state machine scales _TintColor between zero and the
 * current tint, and ray hover swaps both the tint and the _MainTex texture. When kCanClick is set
 * the fade scaling is not applied; the full tint is shown and, with kUseScale, the renderer's x
 * and z scale pulse with a cosine of time. Fades are timed by two Timers built in Awake, and a
 * finished fade-out deactivates the whole GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnclosureScrollIcon : IInteractive 
{
    public enum FadeState
    {
        Hidden,
        Visible,
        FadingIn,
        FadingOut
    }

    [Tooltip("Enable and disable click")]
    public bool kCanClick;

    [Tooltip("Default texture to use when not hovering")]
    public Texture kDefaultTexture;

    [Tooltip("Texture to use on hover")]
    public Texture kHoverTexture;

    [Tooltip("Renderer to get material instance from")]
    public MeshRenderer kRenderer;

    [Tooltip("Rate at which the icons do a sin glow")]
    public float kGlowRate = 3.5f;


    Texture defaultTexture;
    Vector3 defaultLocalScale;
    Color tint;
    AnimationCurve lightIntensity;

    [Tooltip("?")]
    public bool kUseScale = true;

    [Tooltip("Duration to fade in.")]
    public float kFadeInDuration = 1.25f;

    [Tooltip("Duration to fade out.")]
    public float kFadeOutDuration = 1.25f;

    public FadeState kFadeState = FadeState.Visible;

    public Vector2 kSourceMinMax = Vector2.zero;
    public Vector2 kTargetMinMax = Vector2.zero;


    public Color kTint = Color.grey;
    public Color kTintOnHover = new Color(0.898f, 0.698f, 0.443f);

    Timer fadeInTimer;
    Timer fadeOutTimer;

    void Awake()
    {
        tint = kTint;
        // Reading kRenderer.material gives this renderer its own material instance, so texture and
        // colour changes here stay off other renderers sharing the asset.
        defaultTexture = kDefaultTexture != null ? kDefaultTexture : kRenderer.material.GetTexture("_MainTex");
        kRenderer.material.SetTexture("_MainTex", defaultTexture);
       	// Eases from 0 to 1 over 0..1; fade-in reads it forward, fade-out reads it at 1 minus
       	// alpha.
       	lightIntensity = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f); 
        defaultLocalScale = kRenderer.transform.localScale;

        // Durations are read once here, so later edits to kFadeInDuration or kFadeOutDuration do
        // not reach these timers.
        fadeInTimer = new Timer(kFadeInDuration);
        fadeOutTimer = new Timer(kFadeOutDuration);
    }

    void Update()
    {
        float lightIntensityValue = 1f;

        switch (kFadeState)
        {
            case FadeState.Hidden:
                lightIntensityValue = 0f;
                break;
            case FadeState.Visible:
                break;
            case FadeState.FadingOut:
                var alphaOut = fadeOutTimer.UpdateAndGetAlpha();
                lightIntensityValue = lightIntensity.Evaluate(1f - alphaOut);
                if (fadeOutTimer.HasElapsed)
                {
                    fadeOutTimer.Reset();
                    kFadeState = FadeState.Hidden;
                    // Deactivating stops Update; FadeIn does not reactivate the object.
                    gameObject.SetActive(false);
                }
                break;
            case FadeState.FadingIn:
                var alphaIn = fadeInTimer.UpdateAndGetAlpha();
                lightIntensityValue = lightIntensity.Evaluate(alphaIn);
                if (fadeInTimer.HasElapsed)
                {
                    fadeInTimer.Reset();
                    kFadeState = FadeState.Visible;
                }
                break;
        }

        if (kCanClick)
        {
            var intensityValue = remap(Mathf.Sin(kGlowRate * Time.time), kSourceMinMax.x, kSourceMinMax.y, kTargetMinMax.x, kTargetMinMax.y);
            var scaleValue = remap(Mathf.Cos(kGlowRate * Time.time), kSourceMinMax.x, kSourceMinMax.y, kTargetMinMax.x, kTargetMinMax.y);
            kRenderer.material.SetColor("_TintColor", tint);

            if (kUseScale)
            {
                // With kSourceMinMax (-1, 1) and kTargetMinMax (0, 1), a cosine of 0 remaps to
                // 0.5, adding 0.025 to x and z scale.
                kRenderer.gameObject.transform.localScale = defaultLocalScale + new Vector3(scaleValue * 0.05f, 0f, scaleValue * 0.05f);
            }
        }
        else
        {
            // In Hidden the factor is zero, so every channel, alpha included, is zero.
            kRenderer.material.SetColor("_TintColor", tint * lightIntensityValue);
        }
    }

    public void FadeIn()
    {
        kFadeState = FadeState.FadingIn;
        fadeInTimer.Reset();
    }

    public void FadeOut()
    {
        kFadeState = FadeState.FadingOut;
        fadeOutTimer.Reset();
    }

    public void Hide()
    {
        kFadeState = FadeState.Hidden;
        kRenderer.material.SetColor("_TintColor", Color.clear);
    }

    public override void OnBeginRayHit(Ray ray, RaycastHit hit)
    {
        tint = kTintOnHover;
        kRenderer.material.SetTexture("_MainTex",kHoverTexture);
    }

    public override void OnEndRayHit(Ray ray, RaycastHit hit)
    {
        tint = kTint;
        kRenderer.material.SetTexture("_MainTex", defaultTexture);
    }

    /// <summary>
    /// Linear map from [from1, to1] onto [from2, to2]; values outside the source range extrapolate.
    /// </summary>
    static float remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
