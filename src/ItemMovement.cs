/*
 * Moves one GameObject around. CacheInitialTransforms records its parent, pose and layer so the
 * Revert methods can restore them. MoveTo followed by per-frame MoveUpdate calls glides it along
 * an eased path with an optional vertical arc. Follow followed by per-frame FollowUpdate eases it
 * toward another object.
 */
using UnityEngine;

public class ItemMovement
{
    public float kMoveSpeed = 0.5f;
    public Timer kMoveTimer = new Timer(0.0f);
    public static readonly AnimationCurve sEaseInEaseOut = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// This curve is static and not readonly, so every instance shares it. The static constructor
    /// adds two keys to it; it starts and ends at 0.
    /// </summary>
    public static AnimationCurve sRampUpEaseOut = AnimationCurve.EaseInOut(0, 0, 1, 0);
    public float kPositionLerpRate = 0.08f;

    public float kMoveDistance;

    public GameObject kItem;
    public Transform kInitialParent;
    public Vector3 kInitialPosition;
    public Quaternion kInitialRotation;
    public int kInitialLayer;

    public GameObject kFollowTarget;

    public Vector3 kMoveFrom;
    public Vector3 kMoveTo;
    public static readonly Hemisphere sHemisphere;

    /// <summary>
    /// With keys at (0.05, 0.06) and (0.55, 0.8), the lift curve rises from 0, passes 0.8 at alpha
    /// 0.55 and returns to 0 at alpha 1.
    /// </summary>
    static ItemMovement()
    {
        sRampUpEaseOut.AddKey(0.05f, 0.06f);
        sRampUpEaseOut.AddKey(0.55f, 0.8f);

        sHemisphere = new Hemisphere(new Vector3(0, -0.5f, 0), 0.5f);
    }

    public ItemMovement(GameObject item)
    {
        kItem = item;
    }

    public void CacheInitialTransforms()
    {
        kInitialParent = kItem.transform.parent;
        kInitialPosition = kItem.transform.position;
        kInitialRotation = kItem.transform.rotation;
        kInitialLayer = kItem.layer;
    }

    public void RevertToInitialLayer()
    {
        kItem.layer = kInitialLayer;
    }

    public void RevertToInitialParent()
    {
        kItem.transform.parent = kInitialParent;
    }

    public void RevertToInitialTransform()
    {
        kItem.transform.position = kInitialPosition;
        kItem.transform.rotation = kInitialRotation;
    }

    public float MoveTo(Vector3 target)
    {
        kMoveFrom = kItem.transform.position;
        kMoveTo = target;

        kMoveDistance = Vector3.Distance(kMoveFrom, kMoveTo);
        // The duration scales with distance at a fixed speed. For example, 1.5 units at 0.5 per
        // second gives 3 seconds, and a zero distance gives a zero duration.
        float move_duration = kMoveDistance / kMoveSpeed;
        kMoveTimer.Reset(move_duration);

        return move_duration;
    }

    public bool MoveUpdate(float y_add_max = 0)
    {
        // Call once per frame after MoveTo. It returns true once the move timer has elapsed.
        float move_alpha = sEaseInEaseOut.Evaluate(kMoveTimer.UpdateAndGetAlpha());

        Vector3 target = Vector3.Lerp(kMoveFrom, kMoveTo, move_alpha);

        if (y_add_max > 0)
        {
            // The lift is added on top of the straight lerp. For example, y_add_max 0.2 gives 0.16
            // extra height at eased alpha 0.55 and none at either end.
            float offset = sRampUpEaseOut.Evaluate(move_alpha) * y_add_max;
            target.y += offset;
        }

        kItem.transform.position = target;

        return kMoveTimer.HasElapsed;
    }

    public void Follow(GameObject target)
    {
        kFollowTarget = target;
    }

    public void FollowUpdate()
    {
        Vector3 target = kFollowTarget.transform.position;
        // The target's height is floored at the hemisphere's centre height of -0.5.
        target.y = Mathf.Max(target.y, sHemisphere.kPosition.y);

        // Each call closes 8% of the remaining gap, so how fast the item approaches depends on how
        // often FollowUpdate runs.
        kItem.transform.position = Vector3.Lerp(kItem.transform.position, target, kPositionLerpRate);
    }

    public void PullTowards(Vector3[] pulls)
    {
        foreach (Vector3 item in pulls)
        {
        }
    }

    public struct Hemisphere
    {
        public Vector3 kPosition;
        public float kRadius;

        public Hemisphere(Vector3 position, float radius)
        {
            kPosition = position;
            kRadius = radius;
        }
    }
}
