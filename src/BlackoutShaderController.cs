/*
 * Fades a target renderer's _Color alpha between 0 and 1 over Duration seconds: FadeOut drives
 * alpha up to opaque and FadeIn drives it down to clear. Both directions share one time value, so
 * reversing a fade partway continues from the current alpha. A finished fade returns to Idle and
 * raises its UnityEvent. A finished FadeIn also deactivates this GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class BlackoutShaderController : MonoBehaviour
{
    public enum FadeState
    {
        Idle = 0,
        FadingIn,
        FadingOut
    };

    public FadeState State = FadeState.Idle;
    public float Duration = 1f;
    public float m_fCurrentTime = 0f;
    public GameObject Target;
    private Material TargetMaterial;

    public UnityEvent OnFadeOutFinish = new UnityEvent();
    public UnityEvent OnFadeInFinish = new UnityEvent();

    private float m_fAlpha = 1f;
    public float Alpha
    {
        get { return m_fAlpha; }

        set
        {
            // The setter writes straight into TargetMaterial, so it needs Start to have found a
            // renderer first.
            m_fAlpha = Mathf.Clamp01( value );

            Color c = TargetMaterial.GetColor( "_Color" );
            c.a = m_fAlpha;
            TargetMaterial.SetColor( "_Color", c );
        }
    }

    void Start()
    {
        // Without an explicit Target, the controller fades its own renderer.
        if( Target == null )
        {
            Target = this.gameObject;
        }

        Renderer pRenderer = Target.GetComponent<Renderer>();
        if( pRenderer != null )
        {
            TargetMaterial = pRenderer.material;
        }
        else
        {
            Debug.LogWarning( "Error: Cannot find material on target." );
        }
    }

    void Update()
    {
        switch( State )
        {
            case FadeState.Idle:
                {
                    // Do nothing
                }
                break;

            case FadeState.FadingOut:
                {
                    m_fCurrentTime = Mathf.Clamp( m_fCurrentTime + Time.deltaTime, 0, Duration );
                    // Alpha is the elapsed fraction: with Duration 1, 0.25 s elapsed gives alpha
                    // 0.25.
                    this.Alpha = m_fCurrentTime / Duration;

                    // Exact equality works here because the clamp pins m_fCurrentTime to Duration,
                    // which makes the ratio exactly 1.
                    if( this.Alpha == 1f )
                    {
                        State = FadeState.Idle;
                        OnFadeOutFinish.Invoke();
                    }
                }
                break;

            case FadeState.FadingIn:
                {
                    m_fCurrentTime = Mathf.Clamp( m_fCurrentTime - Time.deltaTime, 0, Duration );
                    this.Alpha = m_fCurrentTime / Duration;

                    // The clamp pins the time at 0, so alpha reaches exactly 0 and this branch
                    // fires.
                    if( this.Alpha == 0f )
                    {
                        State = FadeState.Idle;
                        OnFadeInFinish.Invoke();
                        // Deactivating the object stops its Updates until something reactivates
                        // it.
                        this.gameObject.SetActive( false );
                    }
                }
                break;
        }
    }

    public void FadeIn()
    {
        State = FadeState.FadingIn;
    }

    public void FadeOut()
    {
        State = FadeState.FadingOut;
    }
}
