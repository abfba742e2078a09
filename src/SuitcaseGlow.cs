/*
 * Drives a suitcase glow: FadeIn and FadeOut set a state that Update advances over the set
 * duration, writing alpha to each glow material. Every frame it also scrolls the main texture
 * offset of those materials and, when bouncing, sets the object's height from the lid bone's x
 * rotation. Both fades share kCurrentTime, which is reset to zero when a fade finishes.
 */
using UnityEngine;

public class SuitcaseGlow : MonoBehaviour
{
	private const float kEqualThreshold = 0.01f;

	private const string kTextureName = "_MainTex";

	public MeshRenderer[] GlowRenderers;

	public FadeState kFadeState;

	private float kHighAlpha = 0.65f;

	private float kLowAlpha;

	private float kCurrentTime;

	public Vector2 kPanRate;

	private Vector2 kPanOffset = Vector2.zero;

	public float kFadeInDuration = 1f;

	public float kFadeOutDuration = 2f;

	public GameObject kSuitcaseLidBone;

	public bool kDoBounce = true;

	private Vector3 kCurrentScale;

	private Vector3 kInitialLocalScale;

	private void Start()
	{
		foreach (MeshRenderer meshRenderer in this.GlowRenderers)
		{
			Color color = meshRenderer.material.color;
			color.a = this.kLowAlpha;
			meshRenderer.material.color = color;
		}
		this.kInitialLocalScale = transform.localScale;
		this.kCurrentScale = this.kInitialLocalScale;
		// Only y is zeroed; x and z keep the initial scale, and Update's bounce replaces y.
		this.kCurrentScale.y = 0f;
	}

	private void Update()
	{
		switch (this.kFadeState)
		{
		case FadeState.FadingIn:
		{
			// A zero duration makes percent NaN here.
			this.kCurrentTime = Mathf.Clamp(this.kCurrentTime + Time.deltaTime, 0f, this.kFadeInDuration);
			float percent = this.kCurrentTime / this.kFadeInDuration;
			// The clamp stops kCurrentTime at the duration, so percent can reach 1; the state then
			// returns to Idle with the timer reset for the next fade.
			if (VectorExtensions.NearlyEqual(percent, 1f, 0.01f))
			{
				percent = 1f;
				this.kFadeState = FadeState.Idle;
				this.kCurrentTime = 0f;
			}
			// With the default alphas, 0.5 s into a one-second fade in gives percent 0.5 and alpha
			// 0.325.
			float alpha = percent * (this.kHighAlpha - this.kLowAlpha);
			for (int i = 0; i < this.GlowRenderers.Length; i++)
			{
				MeshRenderer meshRenderer = this.GlowRenderers[i];
				Color color = meshRenderer.material.color;
				color.a = alpha;
				meshRenderer.material.color = color;
			}
			break;
		}
		case FadeState.FadingOut:
		{
			this.kCurrentTime = Mathf.Clamp(this.kCurrentTime + Time.deltaTime, 0f, this.kFadeOutDuration);
			float percent = 1f - this.kCurrentTime / this.kFadeOutDuration;
			if (VectorExtensions.NearlyEqual(percent, 0f, 0.01f))
			{
				percent = 0f;
				this.kFadeState = FadeState.Idle;
				this.kCurrentTime = 0f;
			}
			float alpha = percent * (this.kHighAlpha - this.kLowAlpha);
			for (int i = 0; i < this.GlowRenderers.Length; i++)
			{
				MeshRenderer meshRenderer = this.GlowRenderers[i];
				Color color = meshRenderer.material.color;
				color.a = alpha;
				meshRenderer.material.color = color;
			}
			break;
		}
		}
		// Each frame adds sin(rate times deltaTime), about rate times deltaTime for small values;
		// a rate of 0.5 at 0.016 s adds about 0.008.
		this.kPanOffset.x = this.kPanOffset.x + Mathf.Sin(this.kPanRate.x * Time.deltaTime);
		this.kPanOffset.y = this.kPanOffset.y + Mathf.Sin(this.kPanRate.y * Time.deltaTime);
		for (int k = 0; k < this.GlowRenderers.Length; k++)
		{
			this.GlowRenderers[k].material.SetTextureOffset("_MainTex", this.kPanOffset);
		}
		if (this.kDoBounce)
		{
			// A lid angle of 120 degrees gives a factor of 1, so y is the initial y minus 0.3; at
			// 60 degrees it is twice the initial y minus 0.3.
			this.kCurrentScale.y = -0.3f + this.kInitialLocalScale.y * (120f / this.kSuitcaseLidBone.transform.rotation.eulerAngles.x);
			gameObject.transform.localScale = this.kCurrentScale;
		}
	}

	public void FadeIn()
	{
		// The timer is not reset, so calling this one second into the default two-second fade out
		// clamps the time to 1 and the fade in finishes at once.
		this.kFadeState = FadeState.FadingIn;
	}

	public void FadeOut()
	{
		this.kFadeState = FadeState.FadingOut;
	}

	public enum FadeState
	{
		Idle,
		FadingIn,
		FadingOut
	}
}
