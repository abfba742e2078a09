/*
 * Spins the object about its local up axis, thirty degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		transform.Rotate(Vector3.up, 30f * Time.deltaTime);
	}
}
