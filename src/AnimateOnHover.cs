/*
 * Placeholder component whose Start and Update are empty, so attaching it changes nothing.
 */
using UnityEngine;

public class AnimateOnHover : MonoBehaviour 
{
	void Start () 
	{
		
	}

	void Update () 
	{
		
	}
}
