/*
 * Common base through which callers start a follower, send it back, or halt it, without knowing
 * its concrete type.
 */
using UnityEngine;

public abstract class IFollower : MonoBehaviour {

    public abstract void Follow(Transform target);
    public abstract void Unfollow();
    public abstract void StopFollowing();

}
