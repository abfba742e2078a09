/*
 * Shows and hides a mesh with a delay, using a value that Show and Hide drive up or down at one
 * unit per second. The renderer turns on once a rising value passes kVisibleThreshold and off once
 * a falling value drops below kInvisibleThreshold. Movement stops at 0 or kMaxValue.
 */
using UnityEngine;

[RequireComponent( typeof( MeshRenderer ) )]
public class WarningMessage : MonoBehaviour
{
    // Tunables
    public float kMaxValue = 1f;
    public float kVisibleThreshold = 0.25f;
    public float kInvisibleThreshold = 0.75f;

    // Interals
    public float kCurrentValue;
    public float kDirection;

    private MeshRenderer m_renderer;

    void Start()
    {

    }

    void Awake()
    {
        m_renderer = GetComponent<MeshRenderer>();
    }

    void Update()
    {
        // With the defaults, Show from 0 makes the mesh visible after about 0.25 s, and Hide from
        // 1 hides it after about 0.25 s.
        kCurrentValue += Time.deltaTime * kDirection;

        if( kDirection > 0f && kCurrentValue > kVisibleThreshold && !m_renderer.enabled )
        {
            m_renderer.enabled = true;
        }

        if( kDirection < 0f && kCurrentValue < kInvisibleThreshold && m_renderer.enabled )
        {
            m_renderer.enabled = false;
        }

        // Clamping and zeroing the direction stops the value at either end until Show or Hide is
        // called again.
        if( kCurrentValue > kMaxValue )
        {
            kCurrentValue = kMaxValue;
            kDirection = 0f;
        }

        if( kCurrentValue < 0f )
        {
            kCurrentValue = 0f;
            kDirection = 0f;
        }
    }

    public void Show()
    {
        this.kDirection = 1f;
    }

    public void Hide()
    {
        this.kDirection = -1f;
    }
}
