/*
 * Fades the _TintColor alpha of every GlowRenderers material between 0 and 0.5, using a small
 * state machine that Update steps while FadingIn or FadingOut and leaves alone while Idle. Start
 * sets all renderers to full alpha. FadeIn and FadeOut only switch state, and FadeOut also stops
 * the particle system. Each fade clamps its elapsed time to its duration and snaps to the end
 * value once NearlyEqual reports it within kEqualThreshold, then returns to Idle with the time
 * cleared.
 */
using UnityEngine;

public class GodRayFade : MonoBehaviour {
    private const float kEqualThreshold = 0.01f;
    public enum FadeState
    {
        Idle,
        FadingIn,
        FadingOut,
    }
    public FadeState kFadeState;
    public float kFadeInDuration = 1.0f;
    public float kFadeOutDuration = 2.0f;
    private float kHighAlpha = 0.5f;
    private float kLowAlpha = 0.0f;
    private float kCurrentTime = 0.0f;
    public MeshRenderer[] GlowRenderers;
    public ParticleSystem particles;
	// Use this for initialization
	void Start () {
        foreach(MeshRenderer renderer in GlowRenderers)
        {
            Color color = renderer.material.GetColor("_TintColor");
            color.a = kHighAlpha;
            renderer.material.SetColor("_TintColor", color);
        }
	}
	
	// Update is called once per frame
	void Update () {
        switch(kFadeState)
        {
            case FadeState.Idle:
                break;
            case FadeState.FadingIn:
                kCurrentTime += Time.deltaTime;
                // Clamping keeps the ratio at or below 1, so even a long frame lands on the end
                // value.
                kCurrentTime = Mathf.Clamp(kCurrentTime, 0, kFadeInDuration);

                float percentTransition = kCurrentTime/kFadeInDuration;
                if (percentTransition.NearlyEqual(1.0f, kEqualThreshold))
                {
                    percentTransition = 1.0f;
                    kFadeState = FadeState.Idle;
                    kCurrentTime = 0.0f;
                }

                // With kFadeInDuration 1 and 0.25 seconds elapsed, alpha is 0.25 × 0.5 = 0.125.
                float alpha = percentTransition*(kHighAlpha-kLowAlpha);
                foreach (MeshRenderer renderer in GlowRenderers)
                {
                    Color currentColor = renderer.material.GetColor("_TintColor");
                    currentColor.a = alpha;
                    renderer.material.SetColor("_TintColor", currentColor);
                }
                break;
            case FadeState.FadingOut:
                kCurrentTime += Time.deltaTime;
                kCurrentTime = Mathf.Clamp(kCurrentTime, 0, kFadeOutDuration);

                // Fading out counts the ratio down: with kFadeOutDuration 2 and 0.5 seconds
                // elapsed, the ratio is 0.75 and alpha is 0.375.
                percentTransition = 1.0f-(kCurrentTime/kFadeOutDuration);
                if(percentTransition.NearlyEqual(0.0f, kEqualThreshold))
                {
                    percentTransition = 0.0f;
                    kFadeState = FadeState.Idle;
                    kCurrentTime = 0.0f;
                }

                alpha = percentTransition*(kHighAlpha-kLowAlpha);
                foreach(MeshRenderer renderer in GlowRenderers)
                {
                    Color currentColor = renderer.material.GetColor("_TintColor");
                    currentColor.a = alpha;
                    renderer.material.SetColor("_TintColor", currentColor);
                }
                break;
        }
	}

    /// <summary>
    /// Time is cleared only when a fade finishes; switching direction mid-fade converts the time
    /// built up, so the alpha carries on from where it is.
    /// </summary>
    public void FadeIn()
    {
        if (kFadeState == FadeState.FadingOut)
            kCurrentTime = (1.0f - kCurrentTime/kFadeOutDuration)*kFadeInDuration;
        kFadeState = FadeState.FadingIn;
    }

    public void FadeOut()
    {
        if (kFadeState == FadeState.FadingIn)
            kCurrentTime = (1.0f - kCurrentTime/kFadeInDuration)*kFadeOutDuration;
        kFadeState = FadeState.FadingOut;
        particles.Stop();
    }
}
