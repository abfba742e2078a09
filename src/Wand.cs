/*
 * Singleton for the wand. It tracks controller connection, and on each change it switches the
 * WandFloater to start or stop floating and shows or hides the spinner. Enabled sets the
 * component, the object and the renderers together. UpdateOrientation places the wand at the arm
 * model's wrist and aims it at a target, but only while connected.
 */
using UnityEngine;

public class Wand : Singleton<Wand> {
    [Tooltip("Reference to Daydream logo object for when controller disconnects.")]
    public DaydreamSpinner Spinner;
    [Tooltip("Whether the controller is currently connected.")]
    public bool IsConnected;

    public bool Enabled {
        get {
            // Reports true only when both the component is enabled and the object is active in the
            // hierarchy.
            return enabled && gameObject.activeInHierarchy;
        } 
        set {
            enabled = value;
            gameObject.SetActive(value);
            // The renderers are switched one by one as well as the object, to match the Renderers
            // tooltip.
            foreach (Renderer r in Renderers) { r.enabled = value; }
        }
    }

    [Tooltip("Workaround")]
    public Renderer[] Renderers;

    public GameObject kWindParticles;

    [Tooltip("Lerp rate to follow error pivot")]
    public float ErrorPivotLerpRate = 0.01f;

    [Tooltip("Lerp rate to align the wand upwards")]
    public float ErrorRotationLerpRate = 0.1f;

    public void OnControllerConnected() {
        IsConnected = true;
        // This requires a WandFloater on the same object; without one GetComponent returns null
        // and this line throws.
        GetComponent<WandFloater>().State = WandFloater.WandFloaterState.StopFloating;
        SetSpinnerEnabled(false);
    }

    public void OnControllerDisconnected() {
        IsConnected = false;
        GetComponent<WandFloater>().State = WandFloater.WandFloaterState.StartFloating;
        SetSpinnerEnabled(true);
    }

    public void SetSpinnerEnabled(bool value) {
        Spinner.gameObject.SetActive(value);
    }

    void Update() {

    }

    public void EnableWindParticles() {
        // Missing particles are tolerated, so this is safe to call in scenes that have none.
        if (kWindParticles != null) {
            kWindParticles.gameObject.SetActive(true);
        }
    }

    public void DisableWindParticles() {
        if (kWindParticles != null) {
            kWindParticles.gameObject.SetActive(false);
        }
    }

    public void UpdateOrientation(Vector3 WandTarget) {
        if (IsConnected)
        {
            transform.position = ArmModel.Instance.ConstrainedWristPosition;
            // Passing Vector3.up as the up hint keeps the wand from rolling as it aims.
            transform.LookAt(WandTarget, Vector3.up);
        }
    }
}
