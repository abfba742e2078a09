using UnityEngine;
using UnityEngine.UI;

public class DaydreamSpinner : MonoBehaviour {

    public bool Spin;
    public GameObject Icon;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 cameraPosition = Camera.main.transform.position;
        // Levelling the target to this object's height makes the icon turn only about the vertical
        // axis.
        cameraPosition.y = transform.position.y;
        transform.LookAt(cameraPosition);
        if (Spin)
            Icon.transform.Rotate(Vector3.up, 2f);
	}
}
