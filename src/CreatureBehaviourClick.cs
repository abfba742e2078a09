/*
 * Forwards a click to the object tagged LEVEL_MANAGER as a message and to a SpellBook_Icon, but
 * only after a cooldown: a click counts once more than wait seconds have passed since the last
 * accepted click or reset. Ray hover is relayed to the same icon.
 */
using UnityEngine;

public class CreatureBehaviourClick : IInteractive
{
	public string message;
	public GameObject icon;
	public Color lightColorOnHover = new Color(0.454f,0.454f,0.427f);
	private GameObject flow;
	private Color tint;
	private bool clickBoxState = false;
	private float count = 0;
	private float wait = 4.0f;

	protected virtual void Start () 
	{
		tint = icon.GetComponent<SpellBook_Icon>().tintOnHover;
	}

	protected virtual void Update () 
	{
		if(!clickBoxState)
		{
			count += Time.deltaTime;
			// The cooldown starts at 4 s; after updateClickBoxState it stays 3.25 s for every
			// later cooldown.
			if (count > wait)
			{
				clickBoxState = true;
			}
		}
	}

	public override bool OnClick()
	{

		if (clickBoxState)
		{			
			GameObject.FindGameObjectWithTag("LEVEL_MANAGER").GetComponent<LevelManager>().HandleMessage(message);
			icon.GetComponent<SpellBook_Icon>().onClick();
			count = 0;
			clickBoxState = false;
			return true;
		}
		return false;
	}

	public override void OnBeginRayHit(Ray ray,RaycastHit hit)
	{
	}

	public override void OnEndRayHit(Ray ray,RaycastHit hit)
	{
		icon.GetComponent<SpellBook_Icon>().offHover();
	}

	public override void OnUpdateRayHit(Ray ray,RaycastHit hit)
	{
		// Called on every frame the ray stays on the object, so onHover repeats.
		icon.GetComponent<SpellBook_Icon>().onHover();
	}

	/// <summary>
	/// Passing false restarts the cooldown from zero.
	/// </summary>
	public void updateClickBoxState(bool state)
	{
		clickBoxState = state;
		count = 0;
		wait = 3.25f;
	}
}
