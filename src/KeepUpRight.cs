using UnityEngine;

public class KeepUpRight : MonoBehaviour {

	// Use this for initialization
	public Quaternion LocalRotation;
	void Start () {
		LocalRotation = transform.localRotation;
	}
	
	// Update is called once per frame
	void Update () {
		// Undoes any change to the local rotation every frame, restoring the value captured at
		// Start.
		transform.localRotation = LocalRotation;
	}
}
