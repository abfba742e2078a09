/*
 * Spins the object about its local y axis at Rate degrees per second.
 */
using UnityEngine;

public class Rotationaliser : MonoBehaviour {
    #region Variables (Public)
    public float Rate = 1f;
    #endregion
    #region Variables (Private)
    private float rot;
    #endregion
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        rot += Time.deltaTime * Rate;
        // Wrapping keeps the accumulated angle within ±360 so it stays bounded over long runs;
        // Euler treats 370 and 10 the same.
        while (rot > 360f) {
            rot -= 360f;
        }
        while (rot < -360f) {
            rot += 360f;
        }
        transform.localRotation = Quaternion.Euler(0, rot, 0);
	}
}
