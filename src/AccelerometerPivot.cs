using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class AccelerometerPivot : MonoBehaviour {

    Vector3 velocity = Vector3.zero;
    MovingAverage averagePosition = new MovingAverage(5);
	readonly Vector3 gravity = new Vector3(0, -9.8f, 0);

    void Start() {
    }

    void FixedUpdate() {

        // Gravity is rotated into the controller frame and added to the accelerometer reading to
        // cancel it out, and the sum is rotated back into the world frame of the velocity.
        Vector3 accel = GvrController.Orientation * (GvrController.Accel + Quaternion.Inverse(GvrController.Orientation) * gravity);
        velocity += Time.deltaTime * accel;
        Vector3 position = transform.position + Time.deltaTime * velocity;
        averagePosition.Push(position);

        // Keeps 90 percent of the current position and 10 percent of the five-sample average to
        // damp drift and noise.
        transform.position = Vector3.Lerp(averagePosition.Average(), transform.position, 0.9f);
    }
}
