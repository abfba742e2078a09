/*
 * Drives a pointer's trail and its selection particle burst. Update eases the trail tint toward
 * the target tint chosen by SetHitting or SetHovering. It scales the trail width by the fade that
 * SetRayDistance derives from ray length. It keeps the interaction particles at the pose stored by
 * the last burst. DoBurst shapes the emitter after the target's collider, sizes and colours
 * particles from the IInteractive target's fields, then restarts the system. ForceUpdate applies
 * all this outside the frame loop.
 */
using UnityEngine;

public class PointerTarget : MonoBehaviour
{
    // Objects
    public TrailRenderer kTrail;
    public ParticleSystem kInteractionParticles;

    // Tunables
    public float kWidth;
    public float kBaseParticleSize = 0.1f;
    public float kAdaptionRate;
    public float kMinimumRayDistance;
    public float kMaximumRayDistance = 1000f;
    public float m_fDistanceFade = 1f;
    public Color kHitTint;
    public Color kHoverTint;
    public Color m_cCurrentTint;
    public Color m_cTargetTint;

    // Internals
    bool m_bIsHitting;
    bool m_bIsHovering;

    private Vector3 m_vBurstPosition = Vector3.zero;
    private Quaternion m_qBurstRotation = Quaternion.identity;
    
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
        // Each frame closes kAdaptionRate of the gap, so the rate is per frame, not per second: at
        // 0.25 a gap of 1 shrinks to 0.75, then 0.5625; 0 freezes the tint and 1 snaps it.
        m_cCurrentTint = m_cCurrentTint + (m_cTargetTint - m_cCurrentTint) * kAdaptionRate;

        if( kTrail != null )
        {
            kTrail.material.SetColor( "_TintColor", m_cCurrentTint );
            // The trail reaches full kWidth only when the fade is 1.
            kTrail.startWidth = kWidth * m_fDistanceFade;
        }

        if( kInteractionParticles != null )
        {
            // Written every frame, so the particles stay pinned at the last burst's world pose
            // instead of following this object's transform.
            kInteractionParticles.transform.position = m_vBurstPosition;
            kInteractionParticles.transform.rotation = m_qBurstRotation;
        }
    }

    public void ForceUpdate()
    {
        this.Update();
    }

    public void DoSelectionBurst( IInteractive pTarget )
    {
        // Only targets that opt in through kSpawnParticlesOnInteract get a burst.
        if( pTarget.kSpawnParticlesOnInteract )
        {
            if( kInteractionParticles != null )
            {
                DoBurst( kInteractionParticles, pTarget );
            }
            else
            {
                Debug.LogWarning( "kInteractionParticles is null" );
            }
        }
    }

    public void DoBurst( ParticleSystem pParticleSystem, IInteractive pTarget )
    {
        // The system is activated and stopped, children included, so the Play at the end restarts
        // the burst from scratch.
        pParticleSystem.gameObject.SetActive( true );
        pParticleSystem.Stop( true );

        m_vBurstPosition = pTarget.transform.position;
        m_qBurstRotation = pTarget.transform.rotation;

        // Example: base size 0.1 times a target size of 2 gives particles of 0.2.
        pParticleSystem.startSize = kBaseParticleSize * pTarget.kSpawnParticlesSize;

        var pShape = pParticleSystem.shape;
        var pCollider = pTarget.gameObject.GetComponent<Collider>();
        if( pCollider != null )
        {
            if( pCollider is BoxCollider )
            {
                BoxCollider pBox = pCollider as BoxCollider;
                pShape.shapeType = ParticleSystemShapeType.BoxShell;
                pShape.box = pBox.size;
                // Collider centres are in local space; rotating the centre by the target's
                // rotation moves the burst origin onto the collider's middle.
                m_vBurstPosition += m_qBurstRotation * pBox.center;
            }
            else if( pCollider is SphereCollider )
            {
                SphereCollider pSphere = pCollider as SphereCollider;
                pShape.shapeType = ParticleSystemShapeType.SphereShell;
                pShape.radius = pSphere.radius / 2f;
                m_vBurstPosition += m_qBurstRotation * pSphere.center;
            }

            // A capsule is emitted as a sphere shell of half its radius, offset by its centre like
            // the sphere case.
            if( pCollider is CapsuleCollider )
            {
                CapsuleCollider pCapsule = pCollider as CapsuleCollider;
                pShape.shapeType = ParticleSystemShapeType.SphereShell;
                pShape.radius = pCapsule.radius / 2f;
                m_vBurstPosition += m_qBurstRotation * pCapsule.center;
            }
            else if( pCollider is MeshCollider )
            {
                MeshCollider pMesh = pCollider as MeshCollider;
                pShape.shapeType = ParticleSystemShapeType.MeshShell;
                // The mesh shell emits from the collider mesh's surface, while the burst position
                // stays at the target's own position.
                pShape.mesh = pMesh.sharedMesh;
            }
        }
        else
        {
            // Without a collider, a zero-radius sphere emits every particle from one point.
            pShape.shapeType = ParticleSystemShapeType.Sphere;
            pShape.radius = 0f;
        }

        var pRenderer = pParticleSystem.GetComponent<ParticleSystemRenderer>();

        if( pRenderer != null )
        {
            // Colours go to the renderer's material instance, taken from the target's interaction
            // colours.
            pRenderer.material.SetColor( "_CoreColor", pTarget.kInteractionEffectCoreColour );
            pRenderer.material.SetColor( "_TintColor", pTarget.kInteractionEffectGlowColour );
        }

        pParticleSystem.Play( true );
    }

    public void SetRayDistance( float fDistance )
    {
        // Fade is 0 outside [min, max], ramps linearly up to twice the minimum, then holds at 1:
        // with min 2, distance 3 gives (3-2)/2 = 0.5, and anything above 4 gives 1.
        if( fDistance < kMinimumRayDistance || fDistance > kMaximumRayDistance )
        {
            m_fDistanceFade = 0f;
        }
        else if( fDistance > kMinimumRayDistance * 2f )
        {
            m_fDistanceFade = 1f;
        }
        else
        {
            m_fDistanceFade = (fDistance - kMinimumRayDistance) / kMinimumRayDistance;
        }
    }

    public void SetHitting( bool bEnable )
    {
        m_bIsHitting = bEnable;

        if( bEnable )
        {
            // The setters only choose the target tint; Update eases the trail toward it over the
            // following frames.
            m_cTargetTint = kHitTint;
        }
        else
        {
            m_cTargetTint = kHitTint;
        }
    }

    public void SetHovering( bool bEnable )
    {
        m_bIsHovering = bEnable;

        if( bEnable )
        {
            m_cTargetTint = kHoverTint;
        }
        else
        {
        }
    }
}
