/*
 * Animates the alpha of a mesh's _Color over Duration seconds through a three-state machine that
 * RampUp and RampDown switch and Update advances once per frame. Start must run before color is
 * used, because it fetches the renderer's material. With GetToAlphaFromMaterial set, the ramp
 * target becomes the material's starting alpha. Each ramp ends by returning to Idle and zeroing
 * CurrentTime, so the next ramp starts from the beginning.
 */
using UnityEngine;

public class AnimateTransparency : MonoBehaviour
{
    public TransparencyState State = TransparencyState.Idle;
    public bool GetToAlphaFromMaterial = true;
    public float toAlpha = 0.45f;
    public float Duration = 0.7f;
    public float CurrentTime = 0f;

    private float fromAlpha;
    private Material material;

    public Color color
    {
        get
        {
            return material.GetColor( "_Color" );
        }
        set
        {
            material.SetColor( "_Color", value );
        }
    }

    void Start()
    {
        var pRenderer = this.GetComponent<MeshRenderer>();
        // Renderer.material gives this renderer its own material instance, so colour changes touch
        // only this mesh.
        this.material = pRenderer.material;

        if( GetToAlphaFromMaterial == true )
        {
            var origColor = color;
            toAlpha = origColor.a;
            color = origColor;
        }

        // CurrentTime starts at 0, so the first ramp after Start runs for its full Duration.
        CurrentTime = 0f;
    }
    void Update()
    {
        switch( State )
        {
            case TransparencyState.Idle:
                {

                }
                break;

            case TransparencyState.RampingUp:
                {
                    // Clamping keeps CurrentTime within [0, Duration] even after a long frame, so
                    // t never goes past 1.
                    this.CurrentTime = Mathf.Clamp( this.CurrentTime + Time.deltaTime, 0, this.Duration );

                    float t = Mathf.Clamp01( CurrentTime / Duration );
                    // Alpha scales linearly with t: with toAlpha 0.45 and fromAlpha 0, t = 0.5
                    // gives alpha 0.225.
                    var a = t * ( toAlpha - fromAlpha );

                    var newColor = color;
                    newColor.a = a;
                    color = newColor;

                    // The ramp ends once t is within 0.01 of 1; because of the clamp, t lands
                    // exactly on 1 when Duration is reached.
                    if( VectorExtensions.NearlyEqual( t, 1f, 0.01f ) )
                    {
                        Debug.LogFormat( "Finished ramping up. From = {0}, to = {1}. a = {2}, t = {3}", fromAlpha,
                                                                        toAlpha, t, a );
                        State = TransparencyState.Idle;
                        this.CurrentTime = 0f;
                    }
                }
                break;

            case TransparencyState.RampingDown:
                {
                    this.CurrentTime = Mathf.Clamp( this.CurrentTime + Time.deltaTime, 0, this.Duration );

                    // t runs from 1 down to 0 as time passes, so alpha falls from the full span
                    // toward zero.
                    float t = 1f - Mathf.Clamp01( CurrentTime / Duration );
                    var a = t * ( toAlpha - fromAlpha );

                    var newColor = color;
                    newColor.a = a;
                    color = newColor;

                    if( VectorExtensions.NearlyEqual( t, 0f, 0.01f ) )
                    {
                        Debug.LogFormat( "Finished ramping down. From = {0}, to = {1}. a = {2}, t = {3}", fromAlpha,
                                                                        toAlpha, t, a );
                        State = TransparencyState.Idle;
                        this.CurrentTime = 0f;
                    }
                }
                break;
        }
    }

    public enum TransparencyState
    {
        Idle,
        RampingUp,
        RampingDown
    };

    /// <summary>
    /// Only the state changes here, not CurrentTime; starting one ramp partway through another
    /// carries on from the elapsed time (0.3 s into a 0.7 s ramp-up, RampDown starts at t = 1 -
    /// 0.3/0.7).
    /// </summary>
    public void RampUp()
    {
        this.State = TransparencyState.RampingUp;
    }

    public void RampDown()
    {
        this.State = TransparencyState.RampingDown;
    }
}
