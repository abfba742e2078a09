using UnityEngine;

public class LerpToTargetRotation : MonoBehaviour {
    public GameObject target;
    /// <summary>
    /// This is a fraction per frame, so how fast the rotation converges depends on frame rate.
    /// </summary>
    public float speed = 0.05f; //Percentage of the way from current rotation to target rotation.

    /**
     * Slerp toward the controller's orientation each frame.
     */
    void Update() {
        // The target field is not used here. The object always follows the controller orientation.
        transform.rotation = Quaternion.Slerp(transform.rotation, GvrController.Orientation, speed);
    }
}
