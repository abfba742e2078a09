using UnityEngine;

/// <summary>
/// Animates the global shader LOD from LOD0 to LOD1 over AnimationDuration, going forwards or
/// backwards.
/// </summary>
public class MipMapDepthOfField : MonoBehaviour, BasicAnimation
{
    [SerializeField, HideInInspector]
    private float lodLevel;
    /// <summary>
    /// Animate from 0 to 1.
    /// </summary>
    public BasicAnimationState state;
    /// <summary>
    /// LOD level at time 0.
    /// </summary>
    [Tooltip("LOD level at time 0.")]
    public float LOD0;
    /// <summary>
    /// Animation time in seconds.
    /// </summary>
    [Tooltip("Animation time in seconds.")]
    public float AnimationDuration = 3;
    /// <summary>
    /// LOD level at time duration.
    /// </summary>
    [Tooltip("LOD level at time duration.")]
    public float LOD1 = 5;
    /// <summary>
    /// Read/write property for setting the global mip level of detail.
    /// </summary>
    public float LOD {
        get { return lodLevel; }
        set {
            lodLevel = value;
            // This is a global shader property, so it affects every material that reads _LODLevel,
            // not only this object's.
            Shader.SetGlobalFloat("_LODLevel", lodLevel);
        }
    }
    /// <summary>
    /// Read-only property for getting the current time in the animation sequence
    /// </summary>
    public float CurrentTime {
        get { return currentTime; }
    }
    // The current time in the animation sequence
    private float currentTime;
    /// <summary>
    /// Method from BasicAnimation interface. Start an animation.
    /// </summary>
    /// <param name="state">Forwards or backwards</param>
    public void Animate(BasicAnimationState state) {
        // Time carries on from its current value, so reversing direction partway through continues
        // smoothly from the same point.
        this.state = state;
    }
    void Awake() {
        // Reset the stored level of detail
        lodLevel = 0;
    }
    void Update() {
        // Animate forwards or backwards
        switch (state) {
            case BasicAnimationState.Stopped:
                // No animations
                return;
            case BasicAnimationState.Forward:
                // Animate
                currentTime = Mathf.Clamp(CurrentTime + Time.deltaTime, 0f, AnimationDuration);

                // Within 0.01 s of either end the time snaps to the end and the animation stops.
                if (Mathf.Abs(currentTime - AnimationDuration) < 0.01f) {
                    currentTime = AnimationDuration;
                    state = BasicAnimationState.Stopped;
                }

                updateFromAlpha(CurrentTime / AnimationDuration);
                break;
            case BasicAnimationState.Backwards:
                currentTime = Mathf.Clamp(CurrentTime - Time.deltaTime, 0f, AnimationDuration);

                if (Mathf.Abs(currentTime) < 0.01f) {
                    currentTime = 0f;
                    state = BasicAnimationState.Stopped;
                }

                updateFromAlpha(CurrentTime / AnimationDuration);
                break;
        }
        // This runs every frame in both moving states, so LOD is set twice on those frames.
        // Stopped returns earlier and leaves LOD untouched.
        updateFromAlpha(CurrentTime / AnimationDuration);
    }
    /// <summary>
    /// Update properties, given an alpha.
    /// </summary>
    /// <param name="alpha">Alpha value, a value between 0 and 1.</param>
    private void updateFromAlpha(float alpha) {
        LOD = Mathf.Lerp(LOD0, LOD1, alpha);
    }
}
