/*
 * Configures the GVR headset at startup (no positional tracking, 0.7 render scale, sustained
 * performance on) and keeps the first instance in a static field. Each frame it levels the camera
 * after a controller recenter and quits on Escape.
 */
using UnityEngine;
using UnityEngine.VR;

public class BaseFramework : Singleton<BaseFramework> {
    public bool IsReleaseVersion = false;
    public const float RenderScale = 0.7f;

    private bool sustainedPerformanceMode = true;

    #region Singleton pattern
    static BaseFramework instance = null;
    #endregion

    private void Awake()
    {
        InputTracking.disablePositionalTracking = true;
        VRSettings.renderScale = RenderScale;
        Debug.LogFormat("VRSettings.renderScale={0}, VRSettings.eyeTextureWidth={1}, VRSettings.eyeTextureHeight={2}", VRSettings.renderScale, VRSettings.eyeTextureWidth, VRSettings.eyeTextureHeight);
        // Goes through the property, not the field, so the value also reaches GvrSettings and is
        // logged.
        this.SustainedPerformanceMode = true;

        // Singleton pattern
        if (instance != null)
        {
            // A second instance only logs. It is not destroyed and does not replace the stored
            // one.
            Debug.LogError("Second BaseFramework in scene.");
        }
        else
        {
            instance = this;
        }
    }

    private void Update()
    {
        if (GvrController.Recentered)
        {
            // Zeroing the Euler y keeps pitch and roll but drops yaw, so the view faces world
            // forward after a recenter.
            Vector3 rot = Camera.main.transform.rotation.eulerAngles;
            rot.y = 0;
            Camera.main.transform.rotation = Quaternion.Euler(rot);
            InputTracking.disablePositionalTracking = true;
        }

        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public bool SustainedPerformanceMode
    {
        get
        {
            return this.sustainedPerformanceMode;
        }
        set
        {
            this.sustainedPerformanceMode = value;
            // The getter returns this cached field and never reads GvrSettings back, so writes
            // must go through this setter to stay in step.
            GvrSettings.SustainedPerformanceMode = this.sustainedPerformanceMode;
            Debug.LogFormat("SustainedPerformanceMode {0}.",
            this.sustainedPerformanceMode ? "Enabled" : "Disabled");
        }
    }
}
