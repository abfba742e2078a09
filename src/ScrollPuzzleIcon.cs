/*
 * Acts as a clickable puzzle icon on the scroll. While clickable it pulses its material tint and,
 * optionally, its scale, and the glow fades in once over kFadeInDuration. Ray hover swaps the
 * texture and base tint. A click asks the owning PuzzleScroll to select this icon's puzzle and
 * disables the icon if that succeeds.
 */
using UnityEngine;

public class ScrollPuzzleIcon : IInteractive {
  [Tooltip("Rate at which the icons do a sin glow")]
  public float kGlowRate = 3.5f;
  [Tooltip("?")]
  public bool kUseScale = true;
  [Tooltip("Duration to fade in.")]
  public float kFadeInDuration = 1.25f;
  public Vector2 kSourceMinMax = Vector2.zero;
  public Vector2 kTargetMinMax = Vector2.zero;
  public Color kTint = Color.grey;
  public Color kTintOnHover = new Color(0.898f, 0.698f, 0.443f);

  [Tooltip("The type of puzzle clicking this icon begins.")]
  public EBeastPuzzle kPuzzleType;
  [Tooltip("Reference to the shed level manager")]
  public ShedLevelManager kLevelManager;
  [Tooltip("Enable and disable click")]
  public bool kCanClick;
  public PuzzleScroll kScroll;
  [Tooltip("Texture to use on hover")]
  public Texture kHoverTexture;

  private Material material;
  private Texture defaultTexture;
  private Vector3 defaultLocalScale;

  private Color tint;
  private AnimationCurve lightIntensity;
  private float fadeInTime;

  private void Awake() {
    tint = kTint;
    // Renderer.material gives this renderer its own material instance, so tint and texture changes
    // affect only this icon.
    material = GetComponent<MeshRenderer>().material;
    defaultTexture = material.GetTexture("_MainTex");
    // Maps elapsed fade time from 0 to kFadeInDuration onto an eased intensity from 0 to 1.
    lightIntensity = AnimationCurve.EaseInOut(0, 0, kFadeInDuration, 1);
    defaultLocalScale = transform.localScale;
  }

  private void Start() {
    material.SetColor("_TintColor", Color.clear);
  }

  private void Update() {
    if (kCanClick) {
      float intensity = 1f;
      // fadeInTime is never reset, so the fade runs once per icon, and the hover handlers also
      // advance it.
      if (fadeInTime < kFadeInDuration) {
        fadeInTime += Time.deltaTime;
        intensity = lightIntensity.Evaluate(fadeInTime);
      }
      // Sine drives the glow and cosine the scale, a quarter cycle apart, each remapped from the
      // source range to the target range.
      float glowValue = remap(Mathf.Sin(kGlowRate * Time.time), kSourceMinMax.x, kSourceMinMax.y, kTargetMinMax.x, kTargetMinMax.y);
      float scaleValue = remap(Mathf.Cos(kGlowRate * Time.time), kSourceMinMax.x, kSourceMinMax.y, kTargetMinMax.x, kTargetMinMax.y);
      material.SetColor("_TintColor", tint * glowValue * intensity);
      if (kUseScale) {
        // Only x and z grow, by 0.05 times the remapped value: a value of 1 adds 0.05 on each
        // axis.
        transform.localScale = defaultLocalScale + new Vector3(scaleValue * 0.05f, 0f, scaleValue * 0.05f);
      }
    } else {
      // A non-clickable icon shows its current tint with no pulse.
      material.SetColor("_TintColor", tint);
    }
  }

  public override bool OnClick() {
    if (kCanClick) {
      if (kScroll.SelectBeast(kPuzzleType)) {
        Singleton<AudioManager>.Instance.PlaySpellSoundEffect();
        kCanClick = false;
      }
    }
    // Always returns false, even when the puzzle starts.
    return false;
  }

  public override void OnBeginRayHit(Ray ray, RaycastHit hit) {
    float intensity = 1f;
    if (fadeInTime < kFadeInDuration) {
      fadeInTime += Time.deltaTime;
      intensity = lightIntensity.Evaluate(fadeInTime);
    }
    // Stores the hover tint, which Update then multiplies by the pulse while the icon is
    // clickable.
    tint = (kTintOnHover * intensity);
    material.SetTexture("_MainTex", kHoverTexture);
  }

  public override void OnEndRayHit(Ray ray, RaycastHit hit) {
    float intensity = 1f;
    if (fadeInTime < kFadeInDuration) {
      fadeInTime += Time.deltaTime;
      intensity = lightIntensity.Evaluate(fadeInTime);
    }
    tint = (kTint * intensity);
    material.SetTexture("_MainTex", defaultTexture);
  }

  private static float remap(float value, float from1, float to1, float from2, float to2) {
    // Linear remap: value 0.5 from the range 0 to 1 into the range 2 to 4 gives 3.
    return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
  }
}
