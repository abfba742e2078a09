/*
 * Portal object: a click fades out scene audio, plays the departure sound and loads TargetLevel
 * two seconds later. Hover toggles HoverObject. With PassThroughCursor the object sits on Ignore
 * Raycast so the shared ray passes through it, and Update tests the current ray against its own
 * collider to drive cursor hover and clicks.
 */
using UnityEngine;


public class Transitioner : IInteractive {

    [Tooltip("Name of the scene to transition to.")]
    public string TargetLevel;
    [Tooltip("Generic GameObject to enable or disable when hovered over such as a particle system.")]
    public GameObject HoverObject;



	[Tooltip("Can click this object but cursor will pass through it")]
	public bool PassThroughCursor = false;
	private Collider m_collider;
	/// <summary>
	/// Saved only when PassThroughCursor is set; Update puts this layer back during its own check.
	/// </summary>
	int m_initial_layer;

	// Use this for initialization
	void Awake () 
	{
		m_collider = GetComponent<Collider>();
		if (PassThroughCursor)
		{
			m_initial_layer = gameObject.layer;
			gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		}
	}
	
	public override void OnBeginRayHit(Ray ray, RaycastHit hit)
	{
		if (HoverObject != null) 
		{
			HoverObject.SetActive(true);
		}
	}

    public override void OnEndRayHit(Ray ray, RaycastHit hit)
    {
        if (HoverObject != null)
        {
            HoverObject.SetActive(false);
        }
    }

    public override bool OnClick()
    {
        if (!string.IsNullOrEmpty(TargetLevel))
        {
            Singleton<AudioManager>.Instance.SoftKillSceneAudio();
            Singleton<AudioManager>.Instance.PlayApparateDepartAudio(AudioManager.APPARATE_DEPART_PAUSE);
            // Invoke looks the method up by name, so renaming LoadTargetLevel stops the load from
            // happening.
            Invoke("LoadTargetLevel", 2f);
            return true;
        }

		// An empty level name logs an error and reports the click as not handled.
		Debug.LogErrorFormat("Transitioner {0} has empty level name", gameObject.name);
		return false;
    }

    void LoadTargetLevel()
    {
		Debug.LogFormat("Loading {0}", TargetLevel);
		Singleton<GameManager>.Instance.LoadLevel(TargetLevel);
    }

    public override void OnUpdateRayHit(Ray ray, RaycastHit hit)
    {
    }

	void Update()
	{

		if (PassThroughCursor)
		{
			Ray r = Singleton<InputManager>.Instance.Raycaster.CurrentRay;
			gameObject.layer = m_initial_layer;
			RaycastHit hit;
			// Only hits within 10 units of the ray origin count.
			if (m_collider.Raycast(r, out hit, 10))
			{
				Singleton<PlayerManager>.Instance.PlayerCursor.kHitEffect.SetHovering(true);
				Singleton<PlayerManager>.Instance.PlayerCursor.kHitEffect.ForceUpdate();
				if (Singleton<InputManager>.Instance.ClickButtonDown)
				{
					Singleton<PlayerManager>.Instance.Interact(gameObject);
				}
			}

			// The object goes back to Ignore Raycast so other raycasts keep passing through it.
			gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		}
	}
}
