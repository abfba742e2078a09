/*
 * Drives a wand model from the GVR controller. While it is connected, each frame shows the wand,
 * eases its pivot toward the camera heading and copies the controller orientation onto the wand.
 * Touchpad touches switch the particle emission, which Awake starts disabled.
 */
using UnityEngine;


public class ControllerManager : MonoBehaviour
{
    public GameObject wand;
    public GameObject wand_pivot;
    public GameObject particles;



    void Awake ()
    {
        ParticleSystem _ps = particles.GetComponent<ParticleSystem>();
        // The emission module is a handle onto the particle system, so setting enabled on this
        // local copy changes the live system.
        var wandParticles = _ps.emission;
        wandParticles.enabled = false;
    }

    private void Update()
    {
        UpdatePointer();
        UpdateStatusMessage();
    }

    private void UpdatePointer()
    {
        // Returns before touching anything, so once shown the wand stays active and emission keeps
        // its last state while disconnected.
        if (GvrController.State != GvrConnectionState.Connected)
        {
            return;
        }

        wand.SetActive(true);
        Vector3 pivotAngle = Camera.main.transform.rotation.eulerAngles;
        // Moves a fixed 0.02 of the remaining gap each frame, with roll zeroed, so the lag depends
        // on frame rate.
        wand_pivot.transform.rotation = Quaternion.Slerp(wand_pivot.transform.rotation, Quaternion.Euler(pivotAngle.x, pivotAngle.y, 0), 0.02f);
        wand.transform.rotation = GvrController.Orientation * Quaternion.Euler(120, 0, 0);

        ParticleSystem _ps = particles.GetComponent<ParticleSystem>();
        var wandParticles = _ps.emission;

        if (GvrController.TouchDown)
        {
            wandParticles.enabled = true;
        }

        if (GvrController.TouchUp)
        {
            wandParticles.enabled = false;
        }

    }

    private void UpdateStatusMessage() {
        // Every listed state is accepted with no action. Only a value outside them logs an error.
        switch (GvrController.State) {
            case GvrConnectionState.Connected:
                break;

            case GvrConnectionState.Disconnected:
                break;

            case GvrConnectionState.Scanning:
                break;

            case GvrConnectionState.Connecting:
                break;

            case GvrConnectionState.Error:
                break;
            default:
                Debug.LogError("Invalid controller state: " + GvrController.State);
                break;
          }
    }


}
