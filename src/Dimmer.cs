/*
 * Fades a set of lights and reflection probes to zero intensity and darkens the scene's ambient
 * colours over Duration seconds once DimLights is called. Awake writes BaseAmbientLevel into all
 * three ambient colours. Start records each light's and probe's starting intensity. The Alpha
 * setter lerps every light and probe from its recorded value toward zero and scales the ambient
 * colour by 1 - alpha. Update moves from Dimming to LightsDown and raises OnLightsDown.
 */
using UnityEngine;
using UnityEngine.Events;

public class Dimmer : MonoBehaviour
{
    public enum DimmerState
    {
        // At the start, the lights are on
        LightsUp = 0,
        // While animating, they are in the process of being animated
        Dimming,
        // Finally, they are fully dimmed
        LightsDown
    };

    public Color BaseAmbientLevel = new Color( 0.212f, 0.227f, 0.259f );
    public float Duration = 1f;
    public Light[] Lights;
    public ReflectionProbe[] Probes;
    public float[] LightDefaultIntensities;
    public float[] ProbeDefaultIntensities;
    public float CurrentTime;
    public DimmerState State = DimmerState.LightsUp;
    public UnityEvent OnLightsDown = new UnityEvent();

    private float m_fAlpha;

    public float Alpha
    {
        get { return m_fAlpha; }

        set
        {
            m_fAlpha = Mathf.Clamp01( value );

            // The default arrays are indexed in step with Lights and Probes, so both pairs of
            // arrays must have matching lengths, as Start arranges.
            for( int q = 0; q < Lights.Length; ++q )
            {
                // Example: a light with default 1.2 at alpha 0.25 gets intensity 0.9.
                Lights[q].intensity = Mathf.Lerp( LightDefaultIntensities[q], 0f, m_fAlpha );
            }

            for( int q = 0; q < Probes.Length; ++q )
            {
                Probes[q].intensity = Mathf.Lerp( ProbeDefaultIntensities[q], 0f, m_fAlpha );
            }

            // Ramp down the ambient level
            var cNewAmbient = ( 1f - m_fAlpha ) * BaseAmbientLevel;
            RenderSettings.ambientEquatorColor = cNewAmbient;
            RenderSettings.ambientGroundColor = cNewAmbient;
            RenderSettings.ambientSkyColor = cNewAmbient;
        }
    }

    void Start()
    {
        // The arrays are rebuilt from the current intensities, replacing any inspector values;
        // lights or probes added after Start are not covered.
        var iLights = Lights.Length;
        LightDefaultIntensities = new float[iLights];
        for( int q = 0; q < iLights; ++q )
        {
            LightDefaultIntensities[q] = Lights[q].intensity;
        }

        var iProbes = Probes.Length;
        ProbeDefaultIntensities = new float[iProbes];
        for( int q = 0; q < iProbes; ++q )
        {
            ProbeDefaultIntensities[q] = Probes[q].intensity;
        }
    }

    void Awake()
    {
        // Awake runs before Start and before any dimming, so the scene begins at the full base
        // ambient.
        var cNewAmbient = BaseAmbientLevel;
        RenderSettings.ambientEquatorColor = cNewAmbient;
        RenderSettings.ambientGroundColor = cNewAmbient;
        RenderSettings.ambientSkyColor = cNewAmbient;
    }

    void Update()
    {
        switch( State )
        {
            case DimmerState.LightsUp:
            {
                // Do nothing
            }
            break;

            case DimmerState.Dimming:
            {
                CurrentTime = Mathf.Clamp( CurrentTime + Time.deltaTime, 0, Duration );

                float fLerp = CurrentTime / Duration;
                // Within 0.01 of the end the alpha snaps to 1 and the state leaves Dimming, so
                // OnLightsDown fires once per dim.
                if( VectorExtensions.NearlyEqual( fLerp, 1f, 0.01f ) )
                {
                    this.Alpha = 1f;
                    State = DimmerState.LightsDown;

                    OnLightsDown.Invoke();
                }
                else
                {
                    this.Alpha = fLerp;
                }
            }
            break;

            case DimmerState.LightsDown:
            {
                // Do nothing
            }
            break;
        }
    }

    /// <summary>
    /// Calling this after LightsDown finishes on the next frame, because CurrentTime is still at
    /// Duration, and raises OnLightsDown again.
    /// </summary>
    public void DimLights()
    {
        this.State = DimmerState.Dimming;
    }
}
