/*
 * Fades the beam material's colour and brightness toward targets set by the hitting and hovering
 * state, scaled by a fade that dims the beam when it is short. SetHitting and SetHovering each
 * overwrite the same targets, so whichever was called last decides them.
 */
using UnityEngine;

public class PointerRay : MonoBehaviour {

    public MeshRenderer kBeamGeo;
    public float kAdaptionRate;
    public float kMinimumRayDistance;

    public float kHitBrightness;
    public float kHoverBrightness;

    public Color kHitTint;
    public Color kHoverTint;

    private bool m_bIsHitting = false;
    private bool m_bIsHovering = false;

    private Color m_cCurrentTint;
    private Color m_cTargetTint;

    private float m_fCurrentBrightness;
    private float m_fTargetBrightness;

    // Used to fade down the ray avoid clipping with reticle/tippy
    private float m_fDistanceFade = 1;

    public bool IsHitting
    {
        get { return m_bIsHitting; }
        set { SetHitting(value); }
    }

    public bool IsHovering
    {
        get { return m_bIsHovering; }
        set { SetHovering(value); }
    }

    /// <summary>
    /// Each frame closes a kAdaptionRate fraction of the gap; at 0.1 the value covers about 65% of
    /// a step in 10 frames.
    /// </summary>
    void Update()
    {
        // Update Brightness
        m_fCurrentBrightness = m_fCurrentBrightness + (m_fTargetBrightness - m_fCurrentBrightness) * kAdaptionRate;
        m_cCurrentTint  = m_cCurrentTint  + (m_cTargetTint  - m_cCurrentTint ) * kAdaptionRate;

        if (kBeamGeo != null)
        {
            kBeamGeo.material.SetColor("_Colour", m_cCurrentTint);
            kBeamGeo.material.SetFloat("_HDR", m_fCurrentBrightness * m_fDistanceFade);
        }
    }


    public void SetRayDistance(float fDistance)
    {
        if (fDistance < kMinimumRayDistance)
        {
            m_fDistanceFade = 0.0f;
        }
        else if (fDistance > kMinimumRayDistance * 2.0f)
        {
            m_fDistanceFade = 1.0f;
        }
        else
        {
            // Linear between kMinimumRayDistance and twice it; with a minimum of 0.5, a distance
            // of 0.75 gives 0.5.
            m_fDistanceFade = (fDistance - kMinimumRayDistance) / kMinimumRayDistance;
        }
    }


    //State system stuff

    public void SetHitting(bool bEnable)
    {
        m_bIsHitting = bEnable;
        if (bEnable)
        {
            m_fTargetBrightness = kHitBrightness;
            m_cTargetTint = kHitTint;
        }
        else
        {
            // Brightness target drops to zero, so the beam fades out over following Updates.
            m_fTargetBrightness = 0.0f;
            m_cTargetTint = kHitTint;
        }
    }

    public void SetHovering(bool bEnable)
    {
        // Turning hover off leaves the targets as they were until the next SetHitting call.
        m_bIsHovering = bEnable;
        if (bEnable)
        {
            m_fTargetBrightness = kHoverBrightness;
            m_cTargetTint = kHoverTint;
        }
        else
        {
            
        }
    }
}
