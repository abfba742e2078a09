/*
 * Eases this object's world position and rotation toward a target Transform every frame while in
 * the Following state, then eases it back to the pose recorded by Follow once Unfollow is called.
 * Update reads target and the stored pose, so Follow has to have run before State is Following.
 * Each frame covers a fixed fraction of the remaining gap, so the approach slows as it nears and
 * its speed depends on frame rate. Axis constraints pin chosen world coordinates to the starting
 * position, but only while following.
 */
using UnityEngine;

public class AxisConstrainedFollower : IFollower
{
    public enum FollowState
    {
        NotFollowing,
        Following,
        Unfollowing,
    }

    public bool ConstrainX;
    public bool ConstrainY;
    public bool ConstrainZ;
    public Quaternion ConstraintRotation = Quaternion.identity;
    public Transform target;
    public FollowState State = FollowState.NotFollowing;
    /// <summary>
    /// Fraction of the remaining gap covered per frame: at 0.08, ten frames leave about 0.92^10 ≈
    /// 0.43 of the original distance.
    /// </summary>
    public float PositionLerpRate = 0.08f;
    public float RotationLerpRate = 0.1f;
    public bool FollowPosition = true;
    public bool FollowRotation = true;

    private Transform initialParent;
    private Vector3 initialPosition;
    private Quaternion initialRotation;

    public static readonly float NearlyEqualAngle = 0.01f;
    public static readonly float NearlyEqualPosition = 0.01f;

    /// <summary>
    /// Records the pose and parent to return to; calling it again mid-follow overwrites them with
    /// the current, partly moved pose.
    /// </summary>
    public override void Follow(Transform target)
    {
        this.target = target;
        this.initialParent = transform.parent;
        this.initialPosition = transform.position;
        this.initialRotation = transform.rotation;
        State = FollowState.Following;
    }

    public override void Unfollow()
    {
        State = FollowState.Unfollowing;
    }

    /// <summary>
    /// Halts in place, without easing back or reassigning the parent.
    /// </summary>
    public override void StopFollowing()
    {
        State = FollowState.NotFollowing;
    }

    void Update()
    {
        switch (State)
        {
            case FollowState.NotFollowing:
                break;

            case FollowState.Following:
                if (FollowPosition)
                {
                    transform.position = Vector3.Lerp(transform.position, target.position, PositionLerpRate);
                }
                if (FollowRotation)
                {
                    transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, RotationLerpRate);
                }
                // Runs after the lerps so locked axes are snapped back over whatever the lerp
                // moved; the Unfollowing branch never applies constraints.
                ApplyConstraints();
                break;

            case FollowState.Unfollowing:
                if (FollowPosition)
                {
                    transform.position = Vector3.Lerp(transform.position, initialPosition, PositionLerpRate);
                }
                if (FollowRotation)
                {
                    transform.rotation = Quaternion.Lerp(transform.rotation, initialRotation, RotationLerpRate);
                }
                if (transform.NearlyEqual(initialPosition, initialRotation, NearlyEqualPosition, NearlyEqualAngle)) 
                {
                    State = FollowState.NotFollowing; 
                    // Reassigns the parent captured by Follow only once the return is judged
                    // complete.
                    transform.parent = initialParent;
                }
                break;
        }
    }

    private void ApplyConstraints()
    {
        // Works in world space: with ConstrainY set and a starting y of 1.5, the object tracks the
        // target in x and z while y stays 1.5.
        var position = transform.position;
        if (ConstrainX)
        {
            position.x = initialPosition.x;
        }
        if (ConstrainY)
        {
            position.y = initialPosition.y;
        }
        if (ConstrainZ)
        {
            position.z = initialPosition.z;
        }
        transform.position = position;
    }
}
