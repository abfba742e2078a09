/*
 * Sets the object's height each frame from the lid bone's x rotation, while the other axes keep
 * their start scale.
 */
using UnityEngine;

public class SuitcaseLightBounce : MonoBehaviour {
    #region Variables (Public)
    public GameObject lidBone;
    public GameObject rootBone;
    public float power = 2f;
    public bool usePerlin = true;
    public bool animate = true;
    #endregion
    #region Variables (Private)
    Vector3 baseScale;
    Vector3 CurrentScale;
    #endregion

    // Use this for initialization
	void Start () {
        baseScale = transform.localScale;
        CurrentScale = baseScale;
        // Height starts at zero, so the object is flat until the first Update runs.
        CurrentScale.y = baseScale.y * 0f;
	}
	
	// Update is called once per frame
	void Update () {
        if (!animate) {
            return;
        }

        // For example, a base height of 1 and a lid angle of 240 degrees give -0.3 + 0.5 = 0.2.
        CurrentScale.y = -.3f + (baseScale.y) * (120f / lidBone.transform.rotation.eulerAngles.x);
        gameObject.transform.localScale = CurrentScale;
	}
}
