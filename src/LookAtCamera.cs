using UnityEngine;

public class LookAtCamera : MonoBehaviour {
    #region Variables (Private)
    Vector3 normal;
    #endregion

    public float distance;

	// Use this for initialization
	void Start () {
        // Camera.main must exist; LookAt aims the object's forward axis at the camera every frame.
        transform.LookAt(Camera.main.transform);
	}
	
	// Update is called once per frame
	void Update () {
        transform.LookAt(Camera.main.transform);
	}
}
