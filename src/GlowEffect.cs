/*
 * Drives the _TintColor of this object's material once enable() sets glow. A sine of rate times
 * time, remapped from -1..1 into intensityRange, scales the tint, and with scaleAnim a cosine
 * remapped into scaleRange sets the x and y scale. fadeOut() then ramps a multiplier from 1 to 0
 * over m_fadeDuration, and while glow is off the tint is held black.
 */
using UnityEngine;

public class GlowEffect : MonoBehaviour {
    Vector2 sourceMinMax = Vector2.zero;
    public Vector2 intensityRange = Vector2.zero;
    public Color tint = Color.black;
    public Vector3 scale = Vector2.one;
    public Vector2 scaleRange = Vector2.one;
    Material mat;
    Transform trans;
    public float rate;
    public bool scaleAnim = false;
    bool m_fadeOut = false;
    float m_fade = 0;
    float m_fadeScale = 1;
    public float m_fadeDuration = 0;
	// Use this for initialization
	void Start () {
        mat = gameObject.GetComponent<MeshRenderer>().material;
        sourceMinMax.x = -1.0f;
        sourceMinMax.y = 1.0f;
        trans = gameObject.GetComponent<Transform>();
        trans.localScale = scale;
	}
	
	// Update is called once per frame
	void Update () {
        if (glow)
        {
            float intensity = remap(Mathf.Sin(rate * Time.time), sourceMinMax.x, sourceMinMax.y, intensityRange.x, intensityRange.y);
            // With m_fadeDuration 0 this never runs and the multiplier stays 1. With 2 seconds,
            // the multiplier is 0.75 after 0.5 seconds.
            if (m_fadeOut && m_fade < m_fadeDuration)
            {
                m_fade += Time.deltaTime;
                // The fade scales the tint linearly from full to black over the duration.
                m_fadeScale = Mathf.Clamp01(1.0f - remap(m_fade, 0, m_fadeDuration, 0, 1.0f));

            }
            mat.SetColor("_TintColor", tint * m_fadeScale * intensity);

            if (scaleAnim)
            {
                float _ScaleNormCurve = remap(Mathf.Cos(rate * Time.time), sourceMinMax.x, sourceMinMax.y, scaleRange.x, scaleRange.y);
                trans.localScale = new Vector3(_ScaleNormCurve, _ScaleNormCurve, 1.0f);
            }
        }
        else
        {
            mat.SetColor("_TintColor", Color.black);
        }
	}

    public bool glow = false;
    public void enable()
    {
        glow = true;
    }

    public void fadeOut()
    {
        m_fadeOut = true;
    }

    /// <summary>
    /// Linear map from one range to another: remap(0, -1, 1, 0.5, 1.5) gives 1.0.
    /// </summary>
    float remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
