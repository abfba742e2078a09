using UnityEngine;

public class ScaleAtRuntime : MonoBehaviour {

    public Vector3 Scale = Vector3.one;

	// Use this for initialization
	void Awake () {
        // Applied in Awake so other scripts see the scale from their Start onward.
        transform.localScale = Scale;
	}
}
