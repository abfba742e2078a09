using UnityEngine;

/// <summary>
/// Raises this light's intensity and scales down the spot light once the glow starts.
/// </summary>
public class GlowLight : MonoBehaviour {

    public GameObject spotLight;

    public AnimationCurve lightIntensity = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve spotLightIntensity = AnimationCurve.Linear(0, 0, 1, 1);

    int SuitcaseState = 0;
    float intensity;
    float spotIntensity;
    float time;
    bool startGlow;
	// Use this for initialization
	void Start () {
        gameObject.GetComponent<Light>().intensity = intensity;
        spotIntensity = spotLight.GetComponent<Light>().intensity;
    }
	
	// Update is called once per frame
	void Update () {
        if (startGlow == false) return;

        if (intensity < 2)
        {
            // Follows the curve over time, reaching 2 when the curve reaches 1.
            intensity = 2 * lightIntensity.Evaluate(time);
            gameObject.GetComponent<Light>().intensity = intensity;
        }

        if (spotIntensity > 0)
        {
            // Scales the spot light's starting intensity down as the curve rises, reaching 0 when
            // the curve reaches 1.
            spotLight.GetComponent<Light>().intensity = spotIntensity * (1 - spotLightIntensity.Evaluate(time));
        }

        time += Time.deltaTime;
    }

    public void startGlowLight()
    {
        startGlow = true;
    }
}
