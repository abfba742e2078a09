/*
 * At start, assigns this object's renderer material to each listed renderer.
 */
using UnityEngine;

public class ApplyMaterialToAll : MonoBehaviour
{
	public Renderer[] renderers;

	private void Start()
	{
		foreach (Renderer renderer in this.renderers)
		{
			renderer.material = GetComponent<Renderer>().material;
		}
	}

	private void Update()
	{
	}
}
