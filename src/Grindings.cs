/*
 * Jumps the Animator to one of three fill states at a given normalized time, using the state index
 * as a 0–2 array index.
 */
using UnityEngine;

public class Grindings : MonoBehaviour
{
	private static readonly string sIdleState = "Idle";
	private static readonly string[] sFillStates = new string[3] {"Fill1", "Fill2", "Fill3"};

	private Animator anim;

	private void Awake()
	{
		anim = GetComponent<Animator>();
	}

	public void Fill(int state, float alpha)
	{
		anim.Play(sFillStates[state], -1, alpha);
	}
}
