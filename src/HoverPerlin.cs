/*
 * Makes the object hover around its Start position using Perlin noise offsets of up to amount on
 * each axis. It can optionally fade the offset in from zero over RampUpDuration after each enable.
 */
using UnityEngine;

public class HoverPerlin : MonoBehaviour {
    #region Variables (Public)
    public float amount = 0.02f;
    public float speed = 0.25f;
    public bool RampUp;
    public float RampUpDuration = 1.0f;
    #endregion

    #region Variables (Private)
    Vector3 startPos;
    private float enabledTime;
    #endregion
	
	// Use this for initialization
	void Start () {
        startPos = transform.position;
	}

    void OnEnable() {
        // Each enable restarts the ramp. Real time is used, so the ramp ignores Time.timeScale.
        enabledTime = Time.realtimeSinceStartup;
    }
	
	// Update is called once per frame
	void Update () {
        // Each axis samples the noise along a different line, so the components vary
        // independently. The noise lies roughly between 0 and 1, so the offset sits on the
        // positive side of startPos.
        Vector3 offset = new Vector3(amount * Mathf.PerlinNoise(speed * Time.time, 0), amount * Mathf.PerlinNoise(1f, speed * Time.time), amount * Mathf.PerlinNoise(.5f, speed * Time.time));
	
        if (RampUp) {
            float time = Time.realtimeSinceStartup - enabledTime;
            float ramp = Mathf.Clamp01(time / RampUpDuration);
            transform.position = startPos + ramp * offset;
        } else {
            transform.position = startPos + offset;
        }
	}
}
