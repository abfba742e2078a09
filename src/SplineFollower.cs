/*
 * While held, moves the object onto a spline and keeps it at the spline point nearest a point
 * kDistance along the input ray. On release it lerps back to where it was picked up. OnHold and
 * OnRelease set the start state and Update advances it: LerpToSpline, then FollowingSpline, and
 * after release ReverseAroundSpline, LerpFromSpline and finally Idle. current_time is shared by
 * both timed transitions.
 */
using UnityEngine;

public class SplineFollower : IInteractive, IHoldable {
   	public enum FollowMode
	{
		OnSpline,
		ZConstrained,
	};

	public enum FollowState 
	{
		Idle,
		LerpToSpline,
		FollowingSpline,
		ReverseAroundSpline,
		LerpFromSpline
	};

	#region Variables (Public)
	public Vector3 FollowPoint 
	{
		get 
		{ 
		    // Without an InputManager the follow point falls back to the world origin.
		    if (Singleton<InputManager>.Instance) 
            {
                Ray r = Singleton<InputManager>.Instance.Raycaster.CurrentRay;
                return r.origin + kDistance * r.direction;
            }
            else 
            {
				return Vector3.zero;
            }
		}
	}
	public FollowState kState;
	public FollowMode kFollowMode = FollowMode.ZConstrained;
	public Spline kSpline;
	public float kDistance = 1f;
	public float LerpDuration = 0.5f;
	public float ReverseDuration = 0.75f;
	#endregion

	#region Variables (Private)
	Vector3 initial_position;
	Vector3 final_position;
	GameObject wand_pivot;
	int default_layer;
	private float current_time = 0f;
	#endregion

	// Use this for initialization
	void Start () 
	{
		// The pivot is cached once here; ZConstrained mode copies its height every frame.
		wand_pivot = Singleton<PivotManager>.Instance.WandLevitatePivot;
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch (kState)
		{
		case FollowState.Idle:
			break;
			
		case FollowState.LerpToSpline:
			// Clamping makes current_time land exactly on LerpDuration, so lerp reaches exactly 1
			// and the exact comparison below ends the state. For example, 0.5 s at 60 fps takes
			// about 30 frames.
			current_time = Mathf.Clamp(current_time + Time.deltaTime, 0f, LerpDuration);
			float lerp = Mathf.Clamp01(current_time / LerpDuration);

			// The end point is searched again every frame, so the approach tracks the moving ray.
			Spline.SegmentParamPair ppair = kSpline.FindNearestInAllSegments(FollowPoint, 500);
			Vector3 start_pos = kSpline.Evaluate(ppair.Segment, ppair.T);
			transform.position = Vector3.Lerp(initial_position, start_pos, lerp);

			if (lerp == 1f)
			{
				current_time = 0f;
				kState = FollowState.FollowingSpline;
			}
			break;

		case FollowState.FollowingSpline:
			Spline.SegmentParamPair spair = kSpline.FindNearestInAllSegments(FollowPoint, 500);
			
			if (kFollowMode == FollowMode.OnSpline)
			{
                transform.position = Vector3.Lerp(transform.position, kSpline.Evaluate(spair.Segment, spair.T), 0.5f);
				break;
			}
            
            // Each frame covers half the remaining distance to the spline point. In ZConstrained
            // mode the height is then replaced by the wand pivot's height.
            Vector3 pos = Vector3.Lerp(transform.position, kSpline.Evaluate(spair.Segment, spair.T), 0.5f);
            pos.y = wand_pivot.transform.position.y;
			transform.position = pos;
			break;

		case FollowState.ReverseAroundSpline:
			// This state does no motion and hands over to LerpFromSpline on the next frame.
			kState = FollowState.LerpFromSpline;
			break;
			
		case FollowState.LerpFromSpline:
			// The return lerps from the position recorded at release back to the pickup position,
			// using LerpDuration.
			current_time = Mathf.Clamp(current_time + Time.deltaTime, 0f, LerpDuration);
			float lerp2 = Mathf.Clamp01(current_time / LerpDuration);

			transform.position = Vector3.Lerp(final_position, initial_position, lerp2);

			if (lerp2 == 1f)
			{
				current_time = 0f;
				kState = FollowState.Idle;
			}
			break;
		}
	}

	public override bool OnClick()
	{
		Singleton<PlayerManager>.Instance.Hold(gameObject, true);
		return true;
	}

	public void OnHold()
	{
		initial_position = transform.position;
		kState = FollowState.LerpToSpline;

		default_layer = gameObject.layer;
		// While held the object is moved to Ignore Raycast so the input ray passes through it;
		// OnRelease restores the saved layer.
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
	}

	public void OnRelease()
	{
		final_position = transform.position;
		kState = FollowState.ReverseAroundSpline;
		// The timer is reset because a release can come in the middle of LerpToSpline, which
		// leaves time already counted.
		current_time = 0f;

		gameObject.layer = default_layer;
	}

	void OnDrawGizmos()
	{
        if (Application.isPlaying) 
        {
			// The gizmo only searches segment 0, so on a spline with several segments the drawn
			// point can differ from the one Update uses.
			float param = kSpline.FindNearestInSegment(0, FollowPoint, -1);
			GizmoExtensions.DrawLabeledWireSphere(Color.white, FollowPoint, 0.1f, "Follow Point");
			GizmoExtensions.DrawLabeledWireSphere(Color.grey, kSpline.Evaluate(0, param), 0.1f, "Spline Point");
        }
	}
}
