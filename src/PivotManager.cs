/*
 * Global holder for the scene's pivot objects. HandPivot chooses the left or right pivot from
 * PlayerHandedness each time it is read.
 */
using UnityEngine;

public class PivotManager : Singleton<PivotManager> {
    public Handedness PlayerHandedness = Handedness.RightHanded;

    public GameObject LeftHandPivot;
    public GameObject RightHandPivot;
    public GameObject HandPivot {
        get { return PlayerHandedness == Handedness.LeftHanded ? LeftHandPivot : RightHandPivot; }
    }
    public GameObject WandLevitatePivot;
    public GameObject ScrollPivot;

    void OnDrawGizmos() {
    }
}
