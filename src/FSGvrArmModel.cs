/*
 * Simulates a shoulder, elbow and wrist each frame from the controller's orientation and
 * acceleration, and exposes the joint positions through read-only properties. Update first places
 * the shoulder and an elbow "sweet spot" for the chosen hand, rotated by the yaw between camera
 * and controller. While the controller is connected, UpdateFromController low-pass filters
 * gravity-compensated acceleration; otherwise ResetState decays it. The filtered acceleration is
 * then integrated into velocity and elbow movement, and ApplyArmConstraints pulls the elbow back
 * toward its sweet spot, places the wrist and relaxes bone lengths. Start must run first to seed
 * the joints and the first-update flag.
 */
using UnityEngine;
using UnityEngine.VR;

/// <summary>
/// Start calls GetComponent&lt;GvrController&gt;() and reads its flags without a null check, so
/// this attribute keeps that component on the same object.
/// </summary>
[RequireComponent(typeof(GvrController))]
public class FSGvrArmModel : MonoBehaviour
{
    // Handedness of the user - depending on this setting the
    // arm may come out of the left or right of the view.
    public enum Handedness { Right = 0, Left = 1, Unknown = 2 }

    // Filtering
    private const float ACCEL_FILTER_STRENGTH = 0.9f;
    /// <summary>
    /// Velocity is multiplied by this every frame, so with no acceleration it falls to about 37%
    /// after 100 frames (0.99^100 ≈ 0.366).
    /// </summary>
    private const float VELOCITY_FILTER_SUPPRESS = 0.990f;
    /// <summary>
    /// Gravity-compensated acceleration below this magnitude counts as rest, and both filtered
    /// acceleration and velocity are halved instead of filtered.
    /// </summary>
    private const float MIN_ACCEL = 1.0f;

    // Arm preferences
    public Handedness handedness = Handedness.Right;
    /// <summary>
    /// Every joint offset and bone length is multiplied by this; for example the forearm is 0.140 *
    /// 1.72 ≈ 0.241 m.
    /// </summary>
    public float userHeightMeters = 1.720f;

    // Constants
    private const float UPPER_ARM_LENGTH = 0.150f;
    private const float LOWER_ARM_LENGTH = 0.140f;
    private static readonly Vector3 defaultShoulderRight = new Vector3(0.1111f, -0.1111f, -0.020f);
    private static readonly Vector3 defaultShoulderLeft = new Vector3(-0.1111f, -0.1111f, -0.020f);
    private static readonly Vector3 defaultShoulderUnknown = new Vector3(0.000f, -0.1111f, -0.020f);
    private static readonly Vector3 defaultElbowRight = new Vector3(0.0111f, -0.050f, 0.150f);
    private static readonly Vector3 defaultElbowLeft = new Vector3(-0.0111f, -0.050f, 0.150f);
    /// <summary>
    /// The unknown-hand elbow has no forward offset, so its sweet spot lies straight below the
    /// shoulder.
    /// </summary>
    private static readonly Vector3 defaultElbowUnknown = new Vector3(0.000f, -0.050f, 0.000f);
    /// <summary>
    /// The elbow may stray at most 0.100 * 1.72 = 0.172 m from its sweet spot at the default
    /// height.
    /// </summary>
    private const float MAX_ELBOW_DIST = 0.100f;
    private const float GRAVITY_FORCE = 9.807f;
    /// <summary>
    /// Each of the 5 passes moves a joint by VERLET_ALPHA * 0.5 of the remaining length error;
    /// lengths at or below VERLET_EPSILON are skipped to avoid dividing by near zero.
    /// </summary>
    private const int VERLET_ITERS = 5;
    private const float VERLET_ALPHA = 0.20f;
    private const float VERLET_EPSILON = 0.001f;

    // Pointer
    public float pointerTiltAngle = 17f;
    public bool useAccelerometer = true;


    // Singleton pattern
    private static FSGvrArmModel instance = null;
    /// <summary>
    /// Looks up the component on GvrController.instance once and caches it, but returns null while
    /// the cached component is inactive or disabled.
    /// </summary>
    public static FSGvrArmModel Instance
    {
        get
        {
            if (instance == null)
            {
                GvrController controller = GvrController.instance;
                if (controller != null)
                {
                    instance = controller.GetComponent<FSGvrArmModel>();
                }
            }

            return instance != null && instance.isActiveAndEnabled ? instance : null;
        }
    }

    public Quaternion ControllerRelativeToCamera
    {
        get
        {
            // Expresses the controller orientation in the camera's frame, then keeps only the yaw
            // so pitch and roll of the head do not move the arm.
            Quaternion withHeadMotion = Quaternion.Inverse(Camera.main.transform.rotation) * GvrController.Orientation;
            return Quaternion.Euler(0, withHeadMotion.eulerAngles.y, 0);
        }
    }

    public Quaternion CameraRelativeToController
    {
        get
        {
            // Reverse of ControllerRelativeToCamera, again yaw only; UpdateHandedness uses it to
            // turn the shoulder offset.
            Quaternion withHeadMotion = Quaternion.Inverse(GvrController.Orientation) * Camera.main.transform.rotation;
            return Quaternion.Euler(0, withHeadMotion.eulerAngles.y, 0);
        }
    }

    // Publicly accessible joint array.
    // It should be updated at the end of FSGvrArmModel.Update() so arm model consumers
    // do not need to update themseleves with respect to this component.
    public Quaternion wristRotation { get; private set; }
    public Vector3 wristPosition { get; private set; }
    public Vector3 elbowPosition { get; private set; }
    public Vector3 shoulderPosition { get; private set; }
    public Vector3 rayDirection { get; private set; }

    /// <summary>
    /// Recomputed each frame by UpdateHandedness; the elbow is drawn back toward it.
    /// </summary>
    private Vector3 elbowSweetSpot;
    private Vector3 filteredVelocity;
    private Vector3 filteredAccel;
    /// <summary>
    /// True after Start and after ResetState, so the next connected frame seeds the filter from the
    /// raw reading and zeroes velocity.
    /// </summary>
    private bool firstUpdate;

    void OnDestroy()
    {
        // Clears the static cache so Instance searches again instead of returning a destroyed
        // component.
        instance = null;
    }

    void Start()
    {
        // This is a static, application-wide flag, not a per-component setting.
        InputTracking.disablePositionalTracking = true;
        // Fetch the GvrController component
        GvrController controller = GetComponent<GvrController>();
		// Disabling stops later Updates, but the rest of Start still runs and seeds the joints.
		if (!controller.enableAccel || !controller.enableGyro) {
			Debug.LogWarning("Enable Accel and Gyro in GvrController to use GvrArmModel.");
			enabled = false;
		}

        CreateArmJoints();

        // Reset update flag
        firstUpdate = true;
    }

    void Update()
    {

        // Shoulder and sweet spot must be current before the elbow is moved and constrained below.
        UpdateHandedness();
        if (GvrController.State == GvrConnectionState.Connected)
        {
            UpdateFromController();
        }
        else
        {
            // wristRotation is not updated here, so the wrist keeps its last rotation while
            // disconnected.
            ResetState();
        }

        UpdateVelocity();
        TransformElbow();

        ApplyArmConstraints();

        // Update the ray
        UpdateRay();
    }

    private void CreateArmJoints()
    {
        UpdateHandedness();

        elbowPosition = elbowSweetSpot;
        // Wrist starts one forearm length along world forward, since no controller rotation is
        // known yet.
        wristPosition = elbowPosition + Vector3.forward * (LOWER_ARM_LENGTH * userHeightMeters);
    }

    private void UpdateHandedness()
    {
        if (handedness == Handedness.Right)
        {
            // Only the shoulder offset is rotated; the elbow offset is then added unrotated.
            shoulderPosition = CameraRelativeToController * (defaultShoulderRight * userHeightMeters);
            elbowSweetSpot = shoulderPosition + defaultElbowRight * userHeightMeters;
        }
        else if (handedness == Handedness.Left)
        {
            shoulderPosition = CameraRelativeToController * (defaultShoulderLeft * userHeightMeters);
            elbowSweetSpot = shoulderPosition + defaultElbowLeft * userHeightMeters;
        }
        else
        {
            shoulderPosition = CameraRelativeToController * (defaultShoulderUnknown * userHeightMeters);
            elbowSweetSpot = shoulderPosition + defaultElbowUnknown * userHeightMeters;
        }
    }

    private void UpdateFromController()
    {
        wristRotation = ControllerRelativeToCamera * GvrController.Orientation;

        // This local shadows the field: it holds this frame's raw acceleration in the wrist frame,
        // while this.filteredAccel is the running filter.
        Vector3 filteredAccel = wristRotation * GvrController.Accel;

        // A controller at rest reads about +9.807 on y after rotation, which this brings to about
        // zero.
        filteredAccel.y -= GRAVITY_FORCE;

        // On first update, initialize value to controller value.
        if (firstUpdate)
        {
            filteredVelocity = Vector3.zero;
            this.filteredAccel = filteredAccel;
            firstUpdate = false;
        }

        // Otherwise the filter keeps 90% of the old value and takes 10% of the new one, so a step
        // change reaches about 65% after 10 frames.
        if (filteredAccel.magnitude < MIN_ACCEL)
        {
            this.filteredAccel *= 0.50f;
            filteredVelocity *= 0.50f;
        }
        else
        {
            // Low-pass filter
            this.filteredAccel = 
                this.filteredAccel * ACCEL_FILTER_STRENGTH + filteredAccel * (1 - ACCEL_FILTER_STRENGTH);
        }
    }

    private void UpdateVelocity()
    {
        // Integrates acceleration over the frame before damping, so velocity depends on frame
        // time.
        filteredVelocity += filteredAccel * Time.deltaTime;
        filteredVelocity *= VELOCITY_FILTER_SUPPRESS;
    }

    private void ResetState()
    {
        // Controller is recentering or not connected - drift to sweet spot.
        filteredVelocity *= 0.5f;
        filteredAccel *= 0.5f;
        // Forces the next connected frame to reseed the filter.
        firstUpdate = true;
    }

    private void TransformElbow()
    {
        // With the accelerometer off the elbow snaps to the sweet spot and velocity has no effect.
        if (useAccelerometer)
        {
            // New elbow position = previous pos + speed * time
            elbowPosition = elbowPosition + filteredVelocity * Time.deltaTime;
        }
        else
        {
            elbowPosition = elbowSweetSpot;
        }
    }

    private void ApplyArmConstraints()
    {
        // Keep the elbow within reach of its sweet spot.
        float dist = Vector3.Distance(elbowSweetSpot, elbowPosition);
        // Example: at 1.72 m the limit is 0.172; a distance of 0.300 moves the elbow 0.128 toward
        // the sweet spot, leaving it exactly on the limit.
        if (dist > MAX_ELBOW_DIST * userHeightMeters)
        {
            float distToMove = dist - MAX_ELBOW_DIST * userHeightMeters;
            elbowPosition = elbowPosition + (elbowSweetSpot - elbowPosition).normalized * distToMove;
        }

        // Wrist pos according to elbow position.
        wristPosition = elbowPosition + wristRotation * Vector3.forward * (LOWER_ARM_LENGTH * userHeightMeters);

        for (int i = 0; i < VERLET_ITERS; i++)
        {
            Vector3 elbowToWrist = elbowPosition - wristPosition;
            float magnitude = elbowToWrist.magnitude;
            if (magnitude > VERLET_EPSILON)
            {
                // The forearm error is split between both ends in opposite directions, closing
                // about 20% of it per pass.
                float distanceToMove = (LOWER_ARM_LENGTH * userHeightMeters) - magnitude;
                Vector3 movement = elbowToWrist * (distanceToMove * VERLET_ALPHA * 0.50f / magnitude);
                elbowPosition = elbowPosition + movement;
                wristPosition = wristPosition - movement;
            }

            Vector3 shoulderToElbow = shoulderPosition - elbowPosition;
            magnitude = shoulderToElbow.magnitude;
            if (magnitude > VERLET_EPSILON)
            {
                // The shoulder is fixed, so only the elbow moves, closing about 10% of the
                // upper-arm error per pass.
                float distanceToMove = (UPPER_ARM_LENGTH * userHeightMeters) - magnitude;
                Vector3 movement = shoulderToElbow * (distanceToMove * VERLET_ALPHA * 0.50f / magnitude);
                elbowPosition = elbowPosition - movement;
            }
        }
    }

    private void UpdateRay()
    {
        // A positive angle about the right axis tilts forward downward; the result does not depend
        // on controller state.
        rayDirection = Quaternion.AngleAxis(this.pointerTiltAngle, Vector3.right) * Vector3.forward;
    }

    private void OnDrawGizmos()
    {
    }
}
