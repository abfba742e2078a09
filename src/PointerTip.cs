/*
 * Eases a pointer tip's glow brightness and colour toward targets chosen by SetHitting and
 * SetHovering. Each frame it writes the results into the materials of two optional particle
 * systems. Their renderers are looked up on first use and cached. Both setters overwrite the same
 * targets, so whichever was called last decides the look.
 */
using UnityEngine;

public class PointerTip : MonoBehaviour
{
    public ParticleSystem kWorldParticles;
    public ParticleSystem kLumos;

    public float kAdaptionRate = 0.25f;
    public float kHitBrightness;
    public float kHoverBrightness;
    public Color kHitTint;
    public Color kHoverTint;

    private ParticleSystemRenderer m_pLumos;
    private ParticleSystemRenderer m_pWorld;

    private bool m_bIsHitting;
    private bool m_bIsHovering;

    private Color m_cCurrentTint;
    private Color m_cTargetTint;
    private float m_fCurrentBrightness;
    private float m_fTargetBrightness;
    
    public bool IsHitting
    {
        get { return m_bIsHitting; }

        set { this.SetHitting( value ); }
    }

    public bool IsHovering
    {
        get { return m_bIsHovering; }

        set { this.SetHovering( value ); }
    }

    void Update()
    {
        // Each frame moves kAdaptionRate of the way to the target: at 0.25, brightness heading
        // from 0 to 2 goes 0.5, then 0.875.
        m_fCurrentBrightness = m_fCurrentBrightness + (m_fTargetBrightness - m_fCurrentBrightness) * kAdaptionRate;
        m_cCurrentTint = m_cCurrentTint + (m_cTargetTint - m_cCurrentTint) * kAdaptionRate;

        if( kLumos != null )
        {
            // The lookup is retried every frame until a renderer is found, then reused.
            if( m_pLumos == null )
            {
                m_pLumos = kLumos.GetComponent<ParticleSystemRenderer>();
            }

            if( m_pLumos != null )
            {
                m_pLumos.material.SetFloat( "_HDR", m_fCurrentBrightness );
            }
        }

        if( kWorldParticles != null )
        {
            if( m_pWorld == null )
            {
                m_pWorld = kWorldParticles.GetComponent<ParticleSystemRenderer>();
            }

            if( m_pWorld != null )
            {
                // The core colour is the tint halfway to white: a red tint (1,0,0) gives
                // (1,0.5,0.5).
                m_pWorld.material.SetColor( "_CoreColor", Color.Lerp( m_cCurrentTint, 
                                                                Color.white, 0.5f ) );
                m_pWorld.material.SetColor( "_TintColor", m_cCurrentTint );
            }
        }
    }

    public void SetHitting( bool bEnable )
    {
        m_bIsHitting = bEnable;

        if( bEnable )
        {
            m_fTargetBrightness = kHitBrightness;
            m_cTargetTint = kHitTint;
        }
        else
        {
            // Turning hitting off targets zero brightness, so the lumos glow fades out at the
            // adaption rate.
            m_fTargetBrightness = 0f;
            m_cTargetTint = kHitTint;
        }
    }

    public void SetHovering( bool bEnable )
    {
        m_bIsHovering = bEnable;

        if( bEnable )
        {
            m_fTargetBrightness = kHoverBrightness;
            m_cTargetTint = kHoverTint;
        }
        else
        {
        }
    }
}
