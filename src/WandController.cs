using UnityEngine;

/// <summary>
/// Controls the real-life wand controller, estimating its position
/// from the controller's IMU.
/// </summary>
public class WandController : MonoBehaviour {
    /// <summary>
    /// Filter out acceleration less than 1 m/s^2.
    /// It's likely that the device needs to be moved 45+ degress to get this kind of acceleration if it's only effected by gravity. 
    /// </summary>
    private const float kMinimumAcceleration = 1;
    /// <summary>
    /// Filter acceleration to smooth out the signal.
    /// Higher value means more smoothing.
    /// </summary>
    private const float kAccelerationFilter = 0.9f;
    /// <summary>
    /// Filter velocity to prevent it from growing forever because of integration errors.
    /// </summary>
    private const float kVelocityFilter = 0.99f;
    /// <summary>
    /// The simulated shoulder's joint position. 
    /// </summary>
    public Vector3 Pivot;
    /// <summary>
    /// The wand controller's position, calculated by applying IMU movements to the center of rotation.
    /// </summary>
    public Vector3 Position;
    /// <summary>
    /// The velocity, filtered to remove integration drift.
    /// </summary>
    private Vector3 filteredVelocity = Vector3.zero;
    /// <summary>
    /// The acceleration, smoothed by applying a filter.
    /// </summary>
    private Vector3 filteredAcceleration = Vector3.zero;
    /// <summary>
    /// Determines whether to reset all IMU readings.
    /// </summary>
    private bool reset = true;
    /// <summary>
    /// Effect of gravity. 
    /// </summary>
    private const float kGravity = 9.807F;
    /// <summary>
    /// The maximum distance for which the pivot can be constrained to.
    /// </summary>
    private const float kMaxPivotDriftDistance = 0.1f;
    void Start() {
    }
    /// <summary>
    /// Update position from controller.
    /// </summary>
    void Update() {
        // While the controller is disconnected nothing is integrated, and the next connected frame
        // starts over from zero velocity.
        if (GvrController.State == GvrConnectionState.Connected) {
            // The order matters: the acceleration and velocity are integrated first, the pivot is
            // refreshed, then Position is moved and finally pulled back toward the fresh pivot.
            UpdateFromController();
            UpdatePivot();
            UpdatePosition();
            ApplyConstraints();
        } else {
            reset = true;
        }
    }
    /// <summary>
    /// Keep the position within the maximum drift distance of the pivot.
    /// </summary>
    private void ApplyConstraints() {
       
        // Pulls Position back onto the sphere of kMaxPivotDriftDistance around the pivot. At a
        // distance of 0.15 it moves 0.05 toward the pivot.
        float distance = Vector3.Distance(Pivot, Position);
        if (distance > kMaxPivotDriftDistance) {
            float difference = distance - kMaxPivotDriftDistance;
            Position += (Pivot - Position).normalized * difference;
        }
    }
    /// <summary>
    /// Update the position from controller's IMU.
    /// </summary>
    private void UpdateFromController() {
        // Rotate the acceleration into world space.
        Vector3 true_acceleration = GvrController.Orientation * GvrController.Accel;
        // Undo acceleration due to gravity.
        true_acceleration.y -= kGravity;

        // Do reset.
        if (reset) {
            filteredVelocity = Vector3.zero;
            // Seeding the filter with the current reading stops it from ramping up from zero after
            // a reset.
            filteredAcceleration = true_acceleration;
            reset = false;
        }

        // Readings under 1 m/s² after gravity removal are treated as rest. Halving the filtered
        // values each frame then brings the velocity quickly to a stop.
        if (true_acceleration.magnitude < kMinimumAcceleration) {
            // No actual acceleration. Magnitude probably is close to 0.
            filteredAcceleration *= 0.5f;
            filteredVelocity *= 0.5f;
        } else {
            // Have actual acceleration.
            filteredAcceleration = filteredAcceleration * kAccelerationFilter + true_acceleration * (1f - kAccelerationFilter);
        }

        filteredVelocity += filteredAcceleration * Time.deltaTime;
        // A 1% decay each frame limits the drift from integration errors. About 63% of the
        // velocity is left after 46 frames with no input.
        filteredVelocity *= kVelocityFilter;
    }
    /// <summary>
    /// Set simulated pivot to the hand pivot.
    /// </summary>
    private void UpdatePivot() {
        // Assumes PivotManager's instance and HandPivot both exist. A missing one throws here
        // every frame.
        Pivot = Singleton<PivotManager>.Instance.HandPivot.transform.position;
    }
    /// <summary>
    /// Apply IMU reading to the controller position.
    /// </summary>
    private void UpdatePosition() {
        Position += filteredVelocity * Time.deltaTime;
    }
    /// <summary>
    /// Debug gizmo display.
    /// </summary>
    public void OnDrawGizmos() {
        GizmoExtensions.DrawLabeledWireSphere(Color.red, Pivot, 0.01f, "Wand Controller Pivot");
        GizmoExtensions.DrawLabeledWireSphere(Color.blue, Position, 0.01f, "Wand Controller Position");
    }
}
