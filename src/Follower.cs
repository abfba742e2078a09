/*
 * Eases a transform toward a target each frame while Following, and back to the pose saved by
 * Follow while Unfollowing. During Following the height is held inside a band and depth is pulled
 * toward any nearby pull objects. When the return gets within tolerance, the transform snaps to
 * the saved position, rotation and parent and stops. StopFollowing halts in place without
 * restoring anything.
 */
using UnityEngine;

public class Follower : IFollower 
{
    public enum FollowState 
    {
        NotFollowing,
        Following,
        Unfollowing
    };

	public static readonly float NearlyEqualAngle = 0.01f;
	public static readonly float NearlyEqualPosition = 0.01f;
	public GameObject[] PullObjects;
	public float PullObjectRadius;

	/// <summary>
	/// These are the fractions of the remaining gap covered each frame, so the speed of the motion
	/// depends on frame rate.
	/// </summary>
	public float PositionLerpRate = 0.08f;
	public float RotationLerpRate = 0.1f;
	public Transform target;
	public bool FollowPosition = true;
	public bool FollowRotation = true;
	public FollowState State;
	public bool HemisphereConstraint = true;
	public Vector3 HemispherePosition = new Vector3(0f, -0.5f, 0f);
	public float HemisphereRadius = 0.5f;
	private Transform initialParent;
	private Vector3 initialPosition;
	private Quaternion initialRotation;

    /// <summary>
    /// Stores the pose that Unfollow returns to. Calling Follow again while already following
    /// overwrites it with the current pose.
    /// </summary>
    public override void Follow(Transform target) 
    {
		this.target = target;
		initialParent = transform.parent;
		initialPosition = transform.position;
		initialRotation = transform.rotation;
		State = FollowState.Following;
	}

    public override void Unfollow()
    {
        State = FollowState.Unfollowing;
    }

    public override void StopFollowing()
    {
        State = FollowState.NotFollowing;
    }
	
	// Update is called once per frame
	void Update () {
		switch (State) 
		{
		case FollowState.Following:
				if (FollowPosition) 
				{
					Vector3 pos = target.position;
					
					// The target height is held between the hemisphere height and 0.5. With the
					// default y of -0.5, a target at y 1.2 is aimed at 0.5.
					pos.y = Mathf.Clamp (pos.y, HemispherePosition.y, 0.5f);
					Vector3 newPosition = Vector3.Lerp (transform.position, pos, PositionLerpRate);
					Vector3 offset = HemispherePosition - newPosition;
					float offsetMag = offset.magnitude;
					// Lerping from a start point below the band can still land under it, so the
					// floor is applied again here.
					if (newPosition.y < HemispherePosition.y)
					{
						newPosition.y = HemispherePosition.y;
					}

					foreach (GameObject pullOb in PullObjects) 
					{
						offset = pullOb.transform.position - newPosition;
						offsetMag = offset.magnitude;

						if (offsetMag < PullObjectRadius) 
						{
							// The pull weight runs from 1 at the object's centre down to 0 at
							// PullObjectRadius. For example, radius 0.5 and distance 0.1 give 0.8,
							// so z moves 80% of the way to the object. Only z is pulled, and each
							// later object acts on the already pulled position.
							float targDist = 1f - (offsetMag / PullObjectRadius);
							newPosition.z = Mathf.Lerp(newPosition.z, pullOb.transform.position.z, targDist);
						}
					}
					transform.position = newPosition;
				}

				if (FollowRotation) 
				{
					transform.rotation = Quaternion.Lerp (transform.rotation, target.rotation, RotationLerpRate);
				}
			break;

		case FollowState.Unfollowing:
				if (FollowPosition) 
				{
					transform.position = Vector3.Lerp (transform.position, initialPosition, PositionLerpRate);
				}

				if (FollowRotation) 
				{
					transform.rotation = Quaternion.Lerp (transform.rotation, initialRotation, RotationLerpRate);
				}
				
				// Once the transform is within tolerance, the exact saved pose and parent are
				// restored so the lerp leaves no residue.
				if (transform.NearlyEqual (initialPosition, initialRotation, NearlyEqualPosition, NearlyEqualAngle)) 
				{
					State = FollowState.NotFollowing;
					transform.parent = initialParent;
					transform.position = initialPosition;
					transform.rotation = initialRotation;

				}
			break;
		}
	}

	void OnDrawGizmos()
	{
		foreach (GameObject pullOb in PullObjects) 
		{
			GizmoExtensions.DrawLabeledWireSphere(Color.blue, pullOb.transform.position, PullObjectRadius,"Puller");
		}
	}
}
